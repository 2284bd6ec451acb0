/// <summary>
/// Data models of the home screen, as multiLoad request bits (the positions of AppDefine.MULTI_API_BIT_*).
/// </summary>
public static class ModelManagerHome
{
	[System.Flags]
	public enum SelectModels : ulong
	{
		MODEL_AUTO_MISSION = 1ul << 25,	// AUTOMISSION_LIST
	}
}
