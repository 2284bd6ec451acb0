/*
 * Describes one lab shop as parsed through Connect: its id, sort order, resource name and the
 * products it offers. Each value lives in a short public field with a property around it.
 */
using System;
using libmwf;

[Serializable]
public class LaboData : Connect.DataInterface
{
	public LaboData()
	{
		this.sid = 0UL;
		this.sn = 0;
		this.pList = null;
		this.r = string.Empty;
	}

	public ulong shopId
	{
		get
		{
			return this.sid;
		}
		set
		{
			this.sid = value;
		}
	}

	public int sortNo
	{
		get
		{
			return this.sn;
		}
		set
		{
			this.sn = value;
		}
	}

	public string resource
	{
		get
		{
			return this.r;
		}
		set
		{
			this.r = value;
		}
	}

	public LaboProduct[] productList
	{
		get
		{
			return this.pList;
		}
		set
		{
			this.pList = value;
		}
	}

	public ulong sid;

	public int sn;

	public LaboProduct[] pList;

	public string r;
}
