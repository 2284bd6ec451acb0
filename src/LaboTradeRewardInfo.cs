/*
 * Names the reward a lab trade produced and how many were given, defaulting to an empty name and
 * 0.
 */
using System;
using libmwf;

[Serializable]
public class LaboTradeRewardInfo : Connect.DataInterface
{
	public LaboTradeRewardInfo()
	{
		this.c = 0;
		this.dn = string.Empty;
	}

	public string displayName
	{
		get
		{
			return this.dn;
		}
		set
		{
			this.dn = value;
		}
	}

	public int count
	{
		get
		{
			return this.c;
		}
		set
		{
			this.c = value;
		}
	}

	public string dn;

	public int c;
}
