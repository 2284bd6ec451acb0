using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Holds the game's API connections (VoltConnect) by connection type, and the download connections
/// (ExWWW) of the asset bundles. A type id groups the connections that callers wait on together.
/// </summary>
public class ConnectorManager : MonoBehaviour
{
	// Connection type ids. Other names of the same ids (CONNECT_TYPES, CONNECTION_ID, ...) refer to these.
	public const int CONNECT_MULTI = 1;
	public const int CONNECT_GET_GAMEUSERSTATUS = 2;
	public const int CONNECT_GET_START_DATA = 3;
	public const int CONNECT_ASSET_GET_VERSION = 5;
	public const int CONNECT_CHECK_VERSION = 6;
	public const int CONNECT_CHECK_STATUS = 7;
	public const int CONNECT_BUTTLE_GET_STAGE = 8;
	public const int CONNECT_GET_LESSION_STAGE = 9;
	public const int CONNECT_QUEST_END = 10;
	public const int CONNECT_HOME_GETHEADERANDFOOTERDATA = 12;
	public const int CONNECT_HOME_GETHOMEDATA = 13;
	public const int CONNECT_TUTORIAL_INSRT_PROGRESS = 14;
	public const int CONNECT_TUTORIAL_GET_PROGRESS = 15;
	public const int CONNECT_TUTORIAL_GET_CHR_FLAG = 16;
	public const int CONNECT_TUTORIAL_UPDT_PROGRESS = 18;
	public const int CONNECT_TUTORIAL_CREATE_PARM = 19;
	public const int CONNECT_TUTORIAL_UP_DATE_PARM = 20;
	public const int CONNECT_QUEST_STAGE_ESCAPE = 21;
	public const int CONNECT_PICTURE_BOOK = 26;
	public const int CONNECT_SHOP_GACHA_LIST = 27;
	public const int CONNECT_TRADE_SHOP_LIST = 28;
	public const int URL_SHOP_BUY_PAY_ITEM = 29;
	public const int CONNECT_INVENTORY_DECKLIST = 30;
	public const int CONNECT_INVENTORY_CARDSLOTS = 31;
	public const int CONNECT_DECK_EDIT = 32;
	public const int CONNECT_POINT_EVENT_LIST = 33;
	public const int CONNECT_POINT_EVENT_REWARD_LIST = 34;
	public const int CONNECT_POINT_EVENT_RANKING_LIST = 35;
	public const int CONNECT_POINT_EVENT_RANKING_TOP_LIST = 36;
	public const int CONNECT_POINT_EVENT_RANKING_FRIEND_LIST = 37;
	public const int CONNECT_VPOST = 38;
	public const int CONNECT_SHOP_LIST = 103;

	/// <summary>
	/// Relative API paths ("controller/action") are taken from here.
	/// </summary>
	private const string API_ROOT = "https://api.game.example/app/api/";

	private const float TIME_OUT = 30f;

	private const int RETRY_COUNT = 0;

	/// <summary>
	/// A deleted connection lives this long (engine seconds) so that its own end of request
	/// (indicator, error popup) can run.
	/// </summary>
	private const float RELEASE_DELAY = 1f;

	public static class CONNECTOR_TYPE
	{
		public const int API = ConnectorManager.CONNECT_MULTI;
	}

	public static class ConnectorType
	{
		public const int GRAY = ConnectorManager.CONNECT_MULTI;
	}

	public static class GET_TYPE
	{
		public const int MANUAL = ConnectorManager.CONNECT_MULTI;
	}

	private static ConnectorManager instance;

	private List<CONNECTION_DATA> connections = new List<CONNECTION_DATA>();

	/// <summary>
	/// Deleted connections whose error popup may still be open; destroyed by destroyConnection.
	/// </summary>
	private List<VoltConnect> released = new List<VoltConnect>();

	private List<WWW_DATA> wwwList = new List<WWW_DATA>();

	private HashSet<WWW_DATA> wwwStarted = new HashSet<WWW_DATA>();

	public static ConnectorManager getInstance
	{
		get
		{
			if (instance == null)
			{
				GameObject obj = new GameObject("ConnectorManager");
				UnityEngine.Object.DontDestroyOnLoad(obj);
				instance = obj.AddComponent<ConnectorManager>();
			}
			return instance;
		}
	}

	/// <summary>
	/// Starts a request of type to url with param. errorSceneName is the scene an error popup leads
	/// to (empty: "Start").
	/// </summary>
	public void createConnectInstance<T>(int type, string url, List<P_GET> param, bool isViewIndicator = true, string errorSceneName = "", bool isJsonPost = false, bool isErrorPopup = true)
	{
		GameObject obj = new GameObject("VoltConnect_" + type);
		obj.transform.parent = base.transform;
		VoltConnect connect = obj.AddComponent<VoltConnect>();
		connect.setURL(url.Contains("://") ? url : ConnectorManager.API_ROOT + url);
		if (param != null)
		{
			foreach (P_GET p in param)
			{
				connect.setParam(p.type, p.key, p.value);
			}
		}
		connect.setJsonPost(isJsonPost);
		connect.SetViewIndicator(isViewIndicator);
		connect.SetIsErrorPopup(isErrorPopup);
		connect.setOverrideScene(errorSceneName ?? string.Empty);
		CONNECTION_DATA data = new CONNECTION_DATA();
		data.type = type;
		data.c = connect;
		data.isErrorPopup = isErrorPopup;
		this.connections.Add(data);
		connect.start<T>(ConnectorManager.TIME_OUT, ConnectorManager.RETRY_COUNT);
	}

	/// <summary>
	/// Waits until every connection of type has its reply (or has failed).
	/// </summary>
	public IEnumerator waitConnectionByType(int type)
	{
		while (this.connections.Exists(d => d.type == type && d.c != null && !d.c.IsFinished))
		{
			yield return null;
		}
	}

	/// <summary>
	/// Waits until no connection of type is left (all were deleted).
	/// </summary>
	public IEnumerator waitDestroyByType(int type)
	{
		while (this.connections.Exists(d => d.type == type && d.c != null))
		{
			yield return null;
		}
	}

	public List<CONNECTION_DATA> getFinishedConnection(int type)
	{
		this.connections.RemoveAll(d => d.c == null);
		return this.connections.FindAll(d => d.type == type && d.c.IsFinished);
	}

	public void deleteConnection(CONNECTION_DATA data)
	{
		this.connections.Remove(data);
		if (data.c == null)
		{
			return;
		}
		// VoltConnect holds its error popup on its own object until the popup closes.
		if (data.c.getErrCode() != 0 && data.isErrorPopup)
		{
			this.released.Add(data.c);
		}
		else
		{
			UnityEngine.Object.Destroy(data.c.gameObject, ConnectorManager.RELEASE_DELAY);
		}
	}

	/// <summary>
	/// Drops the API connections whose replies nobody read. Running ones go on: a request made just
	/// before a scene change (the footer's and the icons' pre-fetches) is read by its own coroutine and
	/// waited for by the next scene (OfficeKitchenetteTopScene.LoadCoroutine). One whose error popup
	/// still waits for the player is kept until a later change, so that the popup's close reaches it.
	/// </summary>
	public void destroyConnection()
	{
		List<VoltConnect> waiting = new List<VoltConnect>();
		foreach (VoltConnect connect in this.connections.Where(d => d.c != null && d.c.IsFinished).Select(d => d.c).Concat(this.released))
		{
			if (connect != null && connect.IsPopUpDisp)
			{
				waiting.Add(connect);
			}
			else if (connect != null)
			{
				UnityEngine.Object.Destroy(connect.gameObject);
			}
		}
		this.connections.RemoveAll(d => d.c == null || d.c.IsFinished);
		this.released = waiting;
	}

	/// <summary>
	/// Queues a download of url; startExecuteMulti starts it.
	/// </summary>
	public void createDownloadConnection(int type, string name, string url, int version, float timeOut, int retryCount)
	{
		this.addWWW(type, name, url, version, new ExWWW(url, type, timeOut, retryCount));
	}

	/// <summary>
	/// Queues an asset bundle load through the engine's versioned cache.
	/// </summary>
	public void createAssetBundleLoadFromCacheOrDownloadConnection(int type, string name, string url, int version, float timeOut, int retryCount)
	{
		this.addWWW(type, name, url, version, ExWWW.LoadFromCacheOrDownload(url, version, timeOut, retryCount));
	}

	/// <summary>
	/// Starts up to count queued downloads of type, in queue order.
	/// </summary>
	public void startExecuteMulti(int type, int count)
	{
		foreach (WWW_DATA data in this.wwwList)
		{
			if (count <= 0)
			{
				break;
			}
			if (!this.wwwStarted.Contains(data) && ConnectorManager.isType(data.type, type))
			{
				this.wwwStarted.Add(data);
				data.www.setExeFile();
				base.StartCoroutine(data.www.Execute());
				count--;
			}
		}
	}

	public int getConnectingWWWCount(int type)
	{
		return this.wwwList.FindAll(d => this.wwwStarted.Contains(d) && !d.www.IsDone && ConnectorManager.isType(d.type, type)).Count;
	}

	public List<WWW_DATA> getFinishedWWW(int type)
	{
		return this.wwwList.FindAll(d => this.wwwStarted.Contains(d) && d.www.IsDone && ConnectorManager.isType(d.type, type));
	}

	public void removeWWW(WWW_DATA data)
	{
		this.wwwList.Remove(data);
		this.wwwStarted.Remove(data);
	}

	private void addWWW(int type, string name, string url, int version, ExWWW www)
	{
		WWW_DATA data = new WWW_DATA();
		data.type = type;
		data.name = name;
		data.path = url;
		data.version = version;
		data.www = www;
		this.wwwList.Add(data);
	}

	/// <summary>
	/// A wanted type of 0 or less (Definitions.CONNECT_TYPE.NONE) takes every type.
	/// </summary>
	private static bool isType(int type, int wanted)
	{
		return wanted <= 0 || type == wanted;
	}
}
