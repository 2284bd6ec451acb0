using UnityEngine;
using System.Collections;

/// <summary>
/// A character skill of one battle unit. UseCharacterSkill runs its calculations in order through
/// the unit's manager and the chip manager, then tells the receiver by name.
/// </summary>
public class CharacterSkill : MonoBehaviour
{
	// Longest wait for the chip board to settle after a chip skill.
	private const float CHIP_WAIT_MAX_TIME = 10.0f;

	private CharacterSkillData skillData;
	private CharacterSkillCalcBase[] calcList = new CharacterSkillCalcBase[0];
	private IBattleUnitManager battleUnitManager;
	private ChipManager chipManager;
	private BattleUnit userUnit;
	private int limitationCount;

	public CharacterSkillData SkillData { get { return skillData; } }
	public CharacterSkillCalcBase[] CharacterSkillCalcList { get { return calcList; } }
	public int SkillId { get { return skillData.skillId; } }
	public int SkillPoint { get { return skillData.skillPoint; } }
	public int CoolTime { get { return skillData.coolTime; } }
	public string DisplayName { get { return skillData.displayName; } }
	public string Explanation { get { return skillData.explanation; } }

	// Turns left before the skill may be chosen again (kept by the battle's auto-save).
	public int LimitationCount
	{
		get { return limitationCount; }
		set { limitationCount = value; }
	}

	public bool IsLimitation
	{
		get { return limitationCount > 0; }
	}

	public void Initialize(CharacterSkillData skillData, IBattleUnitManager battleUnitManager, ChipManager chipManager, BattleUnit userUnit)
	{
		this.skillData = skillData;
		this.battleUnitManager = battleUnitManager;
		this.chipManager = chipManager;
		this.userUnit = userUnit;
		limitationCount = skillData.limitationTurn;

		int count = ( skillData.baseCalc == null ) ? 0 : skillData.baseCalc.Length;
		calcList = new CharacterSkillCalcBase[count];
		for( int i = 0; i < count; ++i )
		{
			calcList[i] = new CharacterSkillCalcBase( skillData.baseCalc[i] );
		}
	}

	public void updateLimitationCount()
	{
		if( limitationCount > 0 )
		{
			--limitationCount;
		}
	}

	/// <summary>
	/// Waits waitTime, runs every calculation, and with isSkillWait waits for the chip board to
	/// settle before sending methodName to receiver.
	/// </summary>
	public IEnumerator UseCharacterSkill(GameObject receiver, string methodName, float waitTime, bool isSkillWait)
	{
		if( waitTime > 0.0f )
		{
			yield return new WaitForSeconds( waitTime );
		}

		bool isChipSkill = false;
		foreach( CharacterSkillCalcBase calc in calcList )
		{
			CharacterBaseCalc baseCalc = calc.BaseCalc;
			if( baseCalc == null )
			{
				continue;
			}
			switch( baseCalc.baseCalcType )
			{
			case AppDefine.SkillBaseCalcType.ATTACK:
				yield return StartCoroutine( battleUnitManager.invokeDamageSkill( baseCalc, userUnit.UnitIndex, null ) );
				break;
			case AppDefine.SkillBaseCalcType.HEAL:
				yield return StartCoroutine( battleUnitManager.invokeHealSkill( baseCalc, userUnit.UnitIndex, null ) );
				break;
			case AppDefine.SkillBaseCalcType.UNIT_BUFF:
			case AppDefine.SkillBaseCalcType.UNIT_DEBUFF:
			case AppDefine.SkillBaseCalcType.ENCHANT:
				yield return StartCoroutine( battleUnitManager.invokeEnchantSkill( baseCalc, userUnit.UnitIndex, null ) );
				break;
			case AppDefine.SkillBaseCalcType.CHIP_DEBUFF:
				yield return StartCoroutine( battleUnitManager.invokeChipDebuff( baseCalc, null ) );
				break;
			case AppDefine.SkillBaseCalcType.REVIVAL:
				yield return StartCoroutine( battleUnitManager.invokeRevival( baseCalc, null ) );
				break;
			case AppDefine.SkillBaseCalcType.CHIP_CHANGE:
				if( chipManager != null )
				{
					chipManager.NextState = ChipManager.State.STATE_SKILL;
					chipManager.ChangeChip( userUnit, baseCalc.baseCalcValue, (AppDefine.ChipAttribute)baseCalc.baseCalcOffsetType1, baseCalc.baseCalcOffsetValue1 );
					isChipSkill = true;
				}
				break;
			case AppDefine.SkillBaseCalcType.CHIP_DESTROY:
				if( chipManager != null )
				{
					chipManager.NextState = ChipManager.State.STATE_SKILL;
					chipManager.DestoryChip( userUnit, baseCalc.baseCalcValue, (AppDefine.ChipAttribute)baseCalc.baseCalcOffsetType1, baseCalc.baseCalcOffsetValue1 );
					isChipSkill = true;
				}
				break;
			default:
				// CALCULATION belongs to leader skills.
				break;
			}
		}

		if( isSkillWait && isChipSkill )
		{
			float time = 0.0f;
			while( !chipManager.IsEndAnimation() && time < CHIP_WAIT_MAX_TIME )
			{
				time += Time.deltaTime;
				yield return null;
			}
		}

		// At least one frame passes, so the user's skill phase has begun when the end arrives.
		yield return null;
		if( receiver != null )
		{
			receiver.SendMessage( methodName, SendMessageOptions.DontRequireReceiver );
		}
	}
}
