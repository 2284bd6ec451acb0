/*
 * Records one material used in a lab trade: its manage id and its count before and after the
 * trade, all 0 until parsed.
 */
using System;
using libmwf;

[Serializable]
public class LaboTradeUseMaterialInfo : Connect.DataInterface
{
	public LaboTradeUseMaterialInfo()
	{
		this.mid = 0UL;
		this.oc = 0;
		this.nc = 0;
	}

	public ulong manageId
	{
		get
		{
			return this.mid;
		}
		set
		{
			this.mid = value;
		}
	}

	public int oldCount
	{
		get
		{
			return this.oc;
		}
		set
		{
			this.oc = value;
		}
	}

	public int newCount
	{
		get
		{
			return this.nc;
		}
		set
		{
			this.nc = value;
		}
	}

	public ulong mid;

	public int oc;

	public int nc;
}
