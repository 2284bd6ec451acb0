/// <summary>
/// One calculation of a character skill, in the order of the skill data.
/// </summary>
public class CharacterSkillCalcBase
{
	private CharacterBaseCalc baseCalc;

	public CharacterSkillCalcBase(CharacterBaseCalc baseCalc)
	{
		this.baseCalc = baseCalc;
	}

	public CharacterBaseCalc BaseCalc
	{
		get { return baseCalc; }
	}
}
