/// <summary>
/// The simple tutorials (TutorialSimple); a type's value is its number of pages.
/// </summary>
public static class TutorialMessage
{
	public enum TutorialType
	{
		OFFICE_KITCHENETTE = 3
	}
}
