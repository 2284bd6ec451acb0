/*
 * Holds the server's answer to a lab trade. It carries the reward received, how each used
 * material's count changed, an error code, the new stock and an updated list of shops.
 */
using System;
using libmwf;

[Serializable]
public class LaboTradeResult : Connect.DataInterface
{
	public LaboTradeResult()
	{
		this.ri = null;
		this.mi = null;
		// sc, st and lList are not set here, so they keep the defaults 0, 0 and null until parsed.
		this.code = 0;
	}

	public LaboTradeRewardInfo rewardInfo
	{
		get
		{
			return this.ri;
		}
		set
		{
			this.ri = value;
		}
	}

	public LaboTradeUseMaterialInfo[] useMaterialList
	{
		get
		{
			return this.mi;
		}
		set
		{
			this.mi = value;
		}
	}

	public int errorCode
	{
		get
		{
			return this.code;
		}
		set
		{
			this.code = value;
		}
	}

	public int stockCount
	{
		get
		{
			return this.sc;
		}
		set
		{
			this.sc = value;
		}
	}

	public int stockType
	{
		get
		{
			return this.st;
		}
		set
		{
			this.st = value;
		}
	}

	public LaboData[] laboList
	{
		get
		{
			return this.lList;
		}
		set
		{
			this.lList = value;
		}
	}

	public LaboTradeRewardInfo ri;

	public LaboTradeUseMaterialInfo[] mi;

	public int sc;

	public int st;

	public int code;

	public LaboData[] lList;
}
