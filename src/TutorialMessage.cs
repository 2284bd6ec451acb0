/// <summary>
/// Texts of the simple tutorials (TutorialSimple), one set per screen.
/// </summary>
public static class TutorialMessage
{
	public enum TutorialType
	{
		OFFICE_KITCHENETTE
	}

	private static readonly string[][] messages = {
		// OFFICE_KITCHENETTE
		new string[] {
			"ここはオフィスキッチネットです。",
			"エリアを選ぶと、家電少女さんたちのお話を読むことができます。",
			"読みたいお話を選んでみてくださいね！"
		}
	};

	public static string[] getMessages(TutorialType type)
	{
		return messages[(int)type];
	}
}
