/*
 * Describes what a lab trade gives: names and explanations for the reward and its skills, plus its
 * resource, id, count, level and stats. The fields are public for parsing, while the properties
 * only read them.
 */
using System;
using LitJson;

[Serializable]
public class LaboRewardData
{
	public LaboRewardData()
	{
		this.mt = string.Empty;
		this.dn = string.Empty;
		this.e = string.Empty;
		this.lsdn = string.Empty;
		this.lse = string.Empty;
		this.sdn = string.Empty;
		this.se = string.Empty;
		// res is the only string the constructor leaves unset, so Resource stays null unless
		// parsing fills it.
		this.ri = 0UL;
		this.c = 0;
		this.le = 0;
		this.at = 0;
		this.re = 0;
		this.hp = 0;
		this.r = 0;
	}

	public string MasterType
	{
		get
		{
			return this.mt;
		}
	}

	public string DisplayName
	{
		get
		{
			return this.dn;
		}
	}

	public string Explanation
	{
		get
		{
			return this.e;
		}
	}

	public string LeaderSkillDisplayName
	{
		get
		{
			return this.lsdn;
		}
	}

	public string LeaderSkillExplanation
	{
		get
		{
			return this.lse;
		}
	}

	public string SkillDisplayName
	{
		get
		{
			return this.sdn;
		}
	}

	public string SkillExplanation
	{
		get
		{
			return this.se;
		}
	}

	public string Resource
	{
		get
		{
			return this.res;
		}
	}

	public ulong RewardId
	{
		get
		{
			return this.ri;
		}
	}

	public int Count
	{
		get
		{
			return this.c;
		}
	}

	public int Level
	{
		get
		{
			return this.le;
		}
	}

	public int Hp
	{
		get
		{
			return this.hp;
		}
	}

	public int Attack
	{
		get
		{
			return this.at;
		}
	}

	public int Recovery
	{
		get
		{
			return this.re;
		}
	}

	/// <summary>
	/// Hitpoint reads the same hp field as Hp.
	/// </summary>
	public int Hitpoint
	{
		get
		{
			return this.hp;
		}
	}

	public int Rare
	{
		get
		{
			return this.r;
		}
	}

	public string mt;

	public string dn;

	public string e;

	public string lsdn;

	public string lse;

	public string sdn;

	public string se;

	public string res;

	public ulong ri;

	public int c;

	public int le;

	public int at;

	public int re;

	public int hp;

	public int r;
}
