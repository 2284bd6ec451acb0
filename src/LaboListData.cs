/*
 * Wraps the array of lab shops from the server; laboList is null until parsing fills it.
 */
using System;
using libmwf;

[Serializable]
public class LaboListData : Connect.DataInterface
{
	public LaboListData()
	{
		this.lList = null;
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

	public LaboData[] lList;
}
