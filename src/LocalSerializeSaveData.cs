/*
 * Abstract serializable base holding a type code, an expiry value and a load counter, all zero at
 * construction and set through its public methods.
 */
using System;

[Serializable()]
public abstract class LocalSerializeSaveData
{
	protected uint datatype;
	protected uint expire;
	protected uint loadCount;

	public LocalSerializeSaveData()
	{
		datatype = 0;
		expire = 0;
		loadCount = 0;
	}
	
	public uint DataType
	{
		get { return datatype; }
	}
	
	public uint Expire
	{
		get { return expire; }
	}
	
	public uint LoadCount
	{
		get { return loadCount; }
	}
	
	public void setDataType( uint type )
	{
		datatype = type;
	}
	
	public void setExpire( uint unixtime )
	{
		expire = unixtime;
	}
	
	public void updateLoadCount()
	{
		// At uint.MaxValue this wraps to zero unless checked arithmetic is enabled.
		loadCount++;
	}
}
