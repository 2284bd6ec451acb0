/*
 * Holds the server's answer to a stock reset: whether it succeeded and an error code, false and 0
 * until parsed.
 */
using System;
using libmwf;

[Serializable]
public class LaboResetStockResult : Connect.DataInterface
{
	public LaboResetStockResult()
	{
		this.sucf = false;
		this.code = 0;
	}

	public bool isSuccess
	{
		get
		{
			return this.sucf;
		}
		set
		{
			this.sucf = value;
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

	public bool sucf;

	public int code;
}
