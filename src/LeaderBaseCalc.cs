using System;

/// <summary>
/// One calculation of a leader skill, from the card master. baseCalcValue is the trigger chance in
/// percent; ReserveType1 the correction type stored one above SkillCorrectionCalcType,
/// ReserveValue1 its value; ReserveType2 the ENCHANT_BUFF_TYPE; ReserveValue2 the SkillCalcBase
/// of the base point; ReserveType3/Value3 an attribute restriction (type 0: none).
/// </summary>
[Serializable]
public class LeaderBaseCalc
{
	public AppDefine.SkillBaseCalcType baseCalcType;
	public int baseCalcValue;
	public int skillCalcTarget;
	public int baseCalcReserveType1;
	public int baseCalcReserveValue1;
	public int baseCalcReserveType2;
	public int baseCalcReserveValue2;
	public int baseCalcReserveType3;
	public int baseCalcReserveValue3;

	/// <summary>
	/// The same effect as a unit buff lasting the whole battle, for leader skills applied once at
	/// the start.
	/// </summary>
	public CharacterBaseCalc createCharacterBaseCalc()
	{
		CharacterBaseCalc calc = new CharacterBaseCalc();
		calc.baseCalcType = AppDefine.SkillBaseCalcType.UNIT_BUFF;
		calc.baseCalcValue = baseCalcReserveValue2;
		// ADD and MUL have the same numbers in both enums.
		calc.baseCalcOffsetType1 = Math.Max( 0, baseCalcReserveType1 - 1 );
		calc.baseCalcOffsetValue1 = baseCalcReserveValue1;
		calc.baseCalcOffsetType2 = baseCalcReserveType2;
		calc.baseCalcOffsetValue2 = -1;
		calc.baseCalcOffsetType3 = baseCalcReserveType3;
		calc.baseCalcOffsetValue3 = baseCalcReserveValue3;
		calc.rangeType = (int)AppDefine.SkillRangeType.ALL;
		return calc;
	}
}
