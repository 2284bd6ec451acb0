// Stand-in for the maker's StringUtility (the maker's library is not in the repository).
using System.Text;

public static class StringUtility
{
	/// <summary>
	/// Joins the text in pieces of count characters with separator: ("123456789", 3, " ") gives "123 456 789".
	/// </summary>
	public static string SplitByCount(string text, int count, string separator)
	{
		if (string.IsNullOrEmpty(text) || count <= 0)
		{
			return text;
		}
		StringBuilder result = new StringBuilder();
		for (int i = 0; i < text.Length; i += count)
		{
			if (i > 0)
			{
				result.Append(separator);
			}
			result.Append(text, i, System.Math.Min(count, text.Length - i));
		}
		return result.ToString();
	}
}
