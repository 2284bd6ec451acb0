/*
 * Holds the result of selling a material: its id, its count before and after, and the money
 * gained. itemId reads and writes the mid field.
 */
using System;
using libmwf;

[Serializable]
public class TradeSellMaterialResult : Connect.DataInterface
{
	public TradeSellMaterialResult()
	{
		this.mid = 0UL;
		this.oc = 0;
		// am is not set here, so addMoney stays 0 until parsed.
		this.nc = 0;
	}

	public ulong itemId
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

	public int addMoney
	{
		get
		{
			return this.am;
		}
		set
		{
			this.am = value;
		}
	}

	public ulong mid;

	public int oc;

	public int nc;

	public int am;
}
