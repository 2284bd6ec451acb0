/// <summary>
/// Server values of AutoMissionData.ss past the client's own 0 (empty) and 1 (setting).
/// </summary>
public static class AutoMissionSubState
{
	public const int NOT_STARTED = 2;
	public const int COMPLETED = 3;
}
