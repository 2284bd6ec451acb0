/// <summary>
/// Tutorial progress ids reported to the server (as TutorialDefine.TUTORIAL_TYPE).
/// </summary>
public static class TutorialEventManager
{
	public enum EVENT_ID
	{
		// The last step: the first login bonus.
		LOGIN_BONUS = 12
	}
}
