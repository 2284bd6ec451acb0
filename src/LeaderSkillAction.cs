/// <summary>
/// A leader-skill action queued for runActionByLeaderSkill.
/// </summary>
public class LeaderSkillAction
{
	public AppDefine.LeaderSkillActionType actionType;
	public AppDefine.ChipAttribute attribute;
	public int baseType;
	public int type;
	public int value;
	public int targetIndex;
	public BattleUnit useUnit;
}
