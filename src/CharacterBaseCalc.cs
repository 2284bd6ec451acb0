using System;

/// <summary>
/// One calculation of a character skill, from the card master. baseCalcType says what it does.
/// ATTACK/HEAL: baseCalcValue is the SkillCalcBase, OffsetType1 the correction type, OffsetValue1
/// its value (OffsetType2/Value2 of an attack: drain as a percentage of the damage). Enchants:
/// OffsetType2 the enchant kind, OffsetValue1 the value, OffsetType1 the ENCHANT_CALC_TYPE,
/// OffsetValue2 the period in turns (negative: the whole battle), OffsetType3/Value3 the
/// TriggerTypeCategory and value the target must match. Chip skills: baseCalcValue the chip id
/// (change) or area kind (destroy), OffsetType1 the attribute, OffsetValue1 the count (0: all).
/// </summary>
[Serializable]
public class CharacterBaseCalc
{
	public AppDefine.SkillBaseCalcType baseCalcType;
	public int baseCalcValue;
	public int baseCalcOffsetType1;
	public int baseCalcOffsetValue1;
	public int baseCalcOffsetType2;
	public int baseCalcOffsetValue2;
	public int baseCalcOffsetType3;
	public int baseCalcOffsetValue3;
	public int rangeType;
	public int targetLotCount;
}
