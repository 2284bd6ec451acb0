/// <summary>
/// Fixed lines the navigator shows in the footer's message bar.
/// </summary>
public static class PlayerNaviWords
{
	public enum Type
	{
		ClosingCopyright
	}

	public class Words
	{
		public Type type;
		public string message;

		public Words(Type type, string message)
		{
			this.type = type;
			this.message = message;
		}
	}

	private static readonly Words[] wordsList = {
		new Words(Type.ClosingCopyright, "Copyright (C) All Rights Reserved.")
	};

	public static Words getStringByType(Type type)
	{
		foreach (Words words in wordsList)
		{
			if (words.type == type)
			{
				return words;
			}
		}
		return null;
	}
}
