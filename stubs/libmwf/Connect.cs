// Stand-in for the maker's HTTP connection class Connect of libmwf (the maker's library is not in the repository).
// Callers name it both as the class "Connect" (base of VoltConnect, Connect.DataInterface, Connect.API_TYPE,
// some files without "using libmwf;") and as the namespace "libmwf.Connect" ("using libmwf.Connect;",
// libmwf.Connect.DataInterface). A class and a namespace cannot share one full name, so the class is global
// and the namespace libmwf.Connect holds DataInterface; Connect.DataInterface derives from it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LitJson;
using UnityEngine;

public class Connect : MonoBehaviour
{
	public delegate string TextParserDelegate(string json);

	public delegate int IntParserDelegate(string json);

	public delegate ulong UlongParserDelegate(string json);

	/// <summary>
	/// Connection type ids waited on through ConnectorManager; same values as its CONNECT_* ids.
	/// </summary>
	public enum API_TYPE
	{
		HEADERINFORMATION_API = 1,
		CHARACTERPOWERUP_API = 122,
	}

	public class DataInterface : libmwf.Connect.DataInterface
	{
	}

	public const float DEFAULT_TIME_OUT = 30f;

	public const int DEFAULT_RETRY_COUNT = 0;

	/// <summary>
	/// Error code when no reply came (network error, time-out, unreadable reply).
	/// </summary>
	public const int ERR_CODE_NO_REPLY = -1;

	private static TextParserDelegate dataTextParser;

	private static IntParserDelegate errTextParser;

	private static TextParserDelegate accessIdParser;

	private static UlongParserDelegate serverStatusParser;

	private static TextParserDelegate cardMasterVersionParser;

	private static Dictionary<string, TextParserDelegate> optionParameterParsers = new Dictionary<string, TextParserDelegate>();

	private string url = string.Empty;

	private Dictionary<string, string> param = new Dictionary<string, string>();

	private Dictionary<string, string> headerParam = new Dictionary<string, string>();

	private bool isJsonPost;

	private bool isConnecting;

	private bool isFinished;

	private string dataText;

	private int errCode;

	private Dictionary<string, string> optionParameters = new Dictionary<string, string>();

	private string timestamp = string.Empty;

	private WWW www;

	private Coroutine sending;

	/// <summary>
	/// Unix time (seconds) at which the last request was sent; it goes out as the "timestamp" field.
	/// </summary>
	public string Timestamp
	{
		get { return this.timestamp; }
	}

	public bool IsConnecting
	{
		get { return this.isConnecting; }
	}

	public bool IsFinished
	{
		get { return this.isFinished; }
	}

	public static void setDataTextParser(TextParserDelegate parser)
	{
		Connect.dataTextParser = parser;
	}

	public static void setErrTextParser(IntParserDelegate parser)
	{
		Connect.errTextParser = parser;
	}

	public static void setAccessIdParser(TextParserDelegate parser)
	{
		Connect.accessIdParser = parser;
	}

	public static void setServerStatusParser(UlongParserDelegate parser)
	{
		Connect.serverStatusParser = parser;
	}

	public static void setCardMasterVersionParser(TextParserDelegate parser)
	{
		Connect.cardMasterVersionParser = parser;
	}

	/// <summary>
	/// The parser's text for each reply is read back with getOptionParameter(name).
	/// </summary>
	public static void setOptionParameterParser(string name, TextParserDelegate parser)
	{
		Connect.optionParameterParsers[name] = parser;
	}

	public void setURL(string url)
	{
		this.url = url;
	}

	/// <summary>
	/// type is a P_GET kind (only P_GET.STRING exists); a key set again replaces its value.
	/// </summary>
	public void setParam(int type, string key, string value)
	{
		this.param[key] = value ?? string.Empty;
	}

	public void setHeaderParam(string key, string value)
	{
		this.headerParam[key] = value ?? string.Empty;
	}

	/// <summary>
	/// true: the parameters go out as one JSON object; false: as a form POST.
	/// </summary>
	public void setJsonPost(bool isJsonPost)
	{
		this.isJsonPost = isJsonPost;
	}

	public bool start<T>()
	{
		return this.start<T>(Connect.DEFAULT_TIME_OUT, Connect.DEFAULT_RETRY_COUNT);
	}

	/// <summary>
	/// Sends the request; T is the type the caller reads back with getResult. Each try waits up to
	/// timeOutSecond (engine time); a failed try is repeated retryCount times. Returns false when a
	/// request is already running or no URL is set.
	/// </summary>
	public virtual bool start<T>(float timeOutSecond, int retryCount)
	{
		if (this.isConnecting)
		{
			return false;
		}
		this.clearResult();
		if (string.IsNullOrEmpty(this.url))
		{
			MBEDebug.LogError("[Connect] no URL set");
			this.errCode = Connect.ERR_CODE_NO_REPLY;
			this.isFinished = true;
			return false;
		}
		this.isConnecting = true;
		this.sending = base.StartCoroutine(this.send(timeOutSecond, retryCount));
		return true;
	}

	public IEnumerator waitResult()
	{
		while (this.isConnecting)
		{
			yield return null;
		}
	}

	/// <summary>
	/// Maps the text the data parser took from the reply with LitJson; default when there was no
	/// reply or the text does not map to T.
	/// </summary>
	public T getResult<T>()
	{
		if (this.dataText == null)
		{
			return default(T);
		}
		try
		{
			return JsonMapper.ToObject<T>(this.dataText);
		}
		catch (Exception e)
		{
			MBEDebug.LogError("[Connect] getResult<" + typeof(T).Name + "> failed: " + e.Message);
			return default(T);
		}
	}

	public int getErrCode()
	{
		return this.errCode;
	}

	public string getOptionParameter(string name)
	{
		string value;
		return this.optionParameters.TryGetValue(name, out value) ? value : string.Empty;
	}

	/// <summary>
	/// Stops a running request and clears the URL, parameters and last result, so the instance can be
	/// reused.
	/// </summary>
	public void dispose()
	{
		if (this.sending != null)
		{
			base.StopCoroutine(this.sending);
			this.sending = null;
		}
		if (this.www != null)
		{
			this.www.Dispose();
			this.www = null;
		}
		this.isConnecting = false;
		this.url = string.Empty;
		this.param.Clear();
		this.headerParam.Clear();
		this.isJsonPost = false;
		this.clearResult();
	}

	private void clearResult()
	{
		this.isFinished = false;
		this.dataText = null;
		this.errCode = 0;
		this.optionParameters.Clear();
		this.timestamp = string.Empty;
	}

	private IEnumerator send(float timeOutSecond, int retryCount)
	{
		this.timestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
		this.param["timestamp"] = this.timestamp;
		string reply = null;
		for (int i = 0; i <= retryCount && reply == null; i++)
		{
			this.www = this.createWWW();
			float limit = Time.realtimeSinceStartup + timeOutSecond;
			while (!this.www.isDone && Time.realtimeSinceStartup < limit)
			{
				yield return null;
			}
			if (this.www.isDone && string.IsNullOrEmpty(this.www.error))
			{
				reply = this.www.text ?? string.Empty;
			}
			else
			{
				MBEDebug.LogWarning("[Connect] " + this.url + " : " + (this.www.isDone ? this.www.error : "time-out"));
			}
			this.www.Dispose();
			this.www = null;
		}
		if (reply != null)
		{
			this.parse(reply);
		}
		else
		{
			this.errCode = Connect.ERR_CODE_NO_REPLY;
		}
		this.sending = null;
		this.isConnecting = false;
		this.isFinished = true;
	}

	private WWW createWWW()
	{
		Dictionary<string, string> headers = new Dictionary<string, string>(this.headerParam);
		if (this.isJsonPost)
		{
			headers["Content-Type"] = "application/json";
			return new WWW(this.url, Encoding.UTF8.GetBytes(JsonMapper.ToJson(this.param)), headers);
		}
		WWWForm form = new WWWForm();
		foreach (KeyValuePair<string, string> kv in this.param)
		{
			form.AddField(kv.Key, kv.Value);
		}
		foreach (KeyValuePair<string, string> kv in form.headers)
		{
			if (!headers.ContainsKey(kv.Key))
			{
				headers[kv.Key] = kv.Value;
			}
		}
		return new WWW(this.url, form.data, headers);
	}

	/// <summary>
	/// Runs every registered parser on the reply text. A parser that throws makes the reply count as
	/// unreadable.
	/// </summary>
	private void parse(string reply)
	{
		try
		{
			this.dataText = (Connect.dataTextParser != null) ? Connect.dataTextParser(reply) : reply;
			this.errCode = (Connect.errTextParser != null) ? Connect.errTextParser(reply) : 0;
			if (Connect.accessIdParser != null)
			{
				Connect.accessIdParser(reply);
			}
			if (Connect.serverStatusParser != null)
			{
				Connect.serverStatusParser(reply);
			}
			if (Connect.cardMasterVersionParser != null)
			{
				Connect.cardMasterVersionParser(reply);
			}
			foreach (KeyValuePair<string, TextParserDelegate> kv in Connect.optionParameterParsers)
			{
				this.optionParameters[kv.Key] = kv.Value(reply);
			}
		}
		catch (Exception e)
		{
			MBEDebug.LogError("[Connect] unreadable reply from " + this.url + ": " + e.Message);
			this.dataText = null;
			this.errCode = Connect.ERR_CODE_NO_REPLY;
		}
	}
}
