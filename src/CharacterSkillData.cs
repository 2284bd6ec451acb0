using System;

/// <summary>
/// A character skill from the card master. limitationTurn: turns from the start of a battle
/// during which an enemy may not choose the skill.
/// </summary>
[Serializable]
public class CharacterSkillData
{
	public int skillId;
	public string displayName;
	public string explanation;
	public int skillPoint;
	public int coolTime;
	public int weight;
	public int limitationTurn;
	public int targetConditionType;
	public int targetConditionValue;
	public CharacterBaseCalc[] baseCalc;
}
