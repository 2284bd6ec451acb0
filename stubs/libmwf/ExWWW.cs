// Stand-in for the maker's WWW wrapper ExWWW (the maker's library is not in the repository): a GET through the
// engine's WWW, or a cached asset bundle load, with a time-out per try (engine time) and retries.
using System;
using System.Collections;
using UnityEngine;

public class ExWWW : IDisposable
{
	private string url;

	private int type;

	private int version = -1;

	private bool useCache;

	private float timeOut;

	private int retryCount;

	private bool isReady;

	private int exeType;

	private bool isDone;

	public bool IsSuccess { get; private set; }

	public bool IsDone
	{
		get { return this.isDone; }
	}

	public string error { get; private set; }

	/// <summary>
	/// The engine request of the last try; kept until Dispose.
	/// </summary>
	public WWW o_www { get; private set; }

	public byte[] bytes
	{
		get { return (this.IsSuccess && this.o_www != null) ? this.o_www.bytes : null; }
	}

	public AssetBundle assetBundle
	{
		get { return (this.IsSuccess && this.o_www != null) ? this.o_www.assetBundle : null; }
	}

	/// <summary>
	/// type: the caller's connection type (negative for none).
	/// </summary>
	public ExWWW(string url, int type, float timeOut, int retryCount)
	{
		this.url = url;
		this.type = type;
		this.timeOut = timeOut;
		this.retryCount = retryCount;
	}

	public static ExWWW LoadFromCacheOrDownload(string url, int version, float timeOut, int retryCount)
	{
		ExWWW result = new ExWWW(url, -1, timeOut, retryCount);
		result.useCache = true;
		result.version = version;
		return result;
	}

	/// <summary>
	/// Readies the request for Execute; exeType is kept as given.
	/// </summary>
	public void setExeFile(int exeType = 0)
	{
		this.exeType = exeType;
		this.isReady = true;
	}

	public IEnumerator Execute()
	{
		if (!this.isReady)
		{
			this.error = "not ready (setExeFile not called)";
			this.isDone = true;
			yield break;
		}
		this.isReady = false;
		for (int i = 0; i <= this.retryCount; i++)
		{
			if (this.o_www != null)
			{
				this.o_www.Dispose();
			}
			this.o_www = this.useCache ? WWW.LoadFromCacheOrDownload(this.url, this.version) : new WWW(this.url);
			float limit = Time.realtimeSinceStartup + this.timeOut;
			while (!this.o_www.isDone && Time.realtimeSinceStartup < limit)
			{
				yield return null;
			}
			this.error = this.o_www.isDone ? this.o_www.error : "time-out";
			if (string.IsNullOrEmpty(this.error))
			{
				this.error = null;
				break;
			}
		}
		this.IsSuccess = (this.error == null);
		this.isDone = true;
	}

	public void Dispose()
	{
		if (this.o_www != null)
		{
			this.o_www.Dispose();
			this.o_www = null;
		}
	}
}
