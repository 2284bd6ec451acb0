using System;

/// <summary>
/// A leader skill from the card master. conditionCategory says when it applies.
/// </summary>
[Serializable]
public class LeaderSkillData
{
	public int skillId;
	public string displayName;
	public string explanation;
	public AppDefine.LeaderSkillConditionCategory conditionCategory;
	public AppDefine.LeaderSkillTriggerType triggerConditionType;
	public int triggerConditionValue;
	public LeaderBaseCalc[] baseCalc;
}
