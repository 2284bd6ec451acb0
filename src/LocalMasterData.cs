/*
 * Serializable record that adds an id, start and end values, and arrays of numeric and string
 * entries to the shared save-data base.
 */
using System;

[Serializable()]
public class LocalMasterData : LocalSerializeSaveData
{
	public ulong mid;
	public uint start;
	public uint end;
	
	public LocalMasterParameter[] p;
	public LocalMasterParameterString[] ps;
	
	public LocalMasterData()
	{
		mid = 0;
		start = 0;
		end = 0;
		
		// Both arrays start null, so readers must check before use.
		p = null;
		ps = null;
	}
	
	public ulong MasterId
	{
		get { return mid; }
	}
	
	public uint StartTime
	{
		get { return start; }
	}
	
	public uint EndTime
	{
		get { return end; }
	}
}
