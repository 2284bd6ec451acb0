/// <summary>
/// Tables of the action skills.
/// </summary>
public static class ActionSkillDataTable
{
	// Stat a value is based on; the data stores these one higher (as AppDefine.SkillCalcBase).
	public enum BasePoint
	{
		ATTACK_POINT = 0,
		HIT_POINT = 1,
		HIT_POINT_MAX = 2,
		RECOVERY_POINT = 3,
	}
}
