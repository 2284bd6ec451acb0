/*
 * Describes one lab product: its id, stock count and stock type, the reward it gives and the
 * materials it needs. Each value is kept in a short public field behind a property.
 */
using System;
using libmwf;

[Serializable]
public class LaboProduct : Connect.DataInterface
{
	public LaboProduct()
	{
		this.pid = 0UL;
		this.sc = 0;
		this.st = 0;
		this.rd = null;
		this.m = null;
	}

	public ulong productId
	{
		get
		{
			return this.pid;
		}
		set
		{
			this.pid = value;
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

	public LaboRewardData reward
	{
		get
		{
			return this.rd;
		}
		set
		{
			this.rd = value;
		}
	}

	public LaboMaterialInfo material
	{
		get
		{
			return this.m;
		}
		set
		{
			this.m = value;
		}
	}

	public LaboMaterial[] MaterialList
	{
		get
		{
			// Returns null when no material info is set, so callers must check before reading the
			// list.
			return (this.m == null) ? null : this.m.materialList;
		}
	}

	public ulong pid;

	public int sc;

	public int st;

	public LaboRewardData rd;

	public LaboMaterialInfo m;
}
