/*
 * Keeps one unit's leader skill master data and the unit using it, both set by Initialize; the
 * name, explanation, category and calc getters read through data, so they throw while it is null.
 */
using UnityEngine;

/// <summary>
/// The leader skill of one battle unit.
/// </summary>
public class LeaderSkillParam : MonoBehaviour
{
	private LeaderSkillData data;
	private BattleUnit useUnit;

	public LeaderSkillData Data { get { return data; } }
	public BattleUnit UseUnit { get { return useUnit; } }
	public string DisplayName { get { return data.displayName; } }
	public string Explanation { get { return data.explanation; } }
	public AppDefine.LeaderSkillConditionCategory ConditionCategory { get { return data.conditionCategory; } }

	public LeaderBaseCalc[] BaseCalcParam
	{
		// A skill with no calcs yields an empty array, so callers can loop without checking for
		// null.
		get { return data.baseCalc ?? new LeaderBaseCalc[0]; }
	}

	public void Initialize(LeaderSkillData skillData, BattleUnit useUnit)
	{
		data = skillData;
		this.useUnit = useUnit;
	}
}
