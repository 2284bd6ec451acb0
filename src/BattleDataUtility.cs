/// <summary>
/// Kinds shared by the battle data.
/// </summary>
public static class BattleDataUtility
{
	// What a leader skill's target condition compares (the same numbers as TriggerTypeCategory).
	public enum LeaderParamType
	{
		ALL = 0,
		ATTRIBUTE = 1,
		CATEGORY = 2,
	}
}
