/*
 * Adapts the Connect HTTP client to this game's server. Static parsers registered here pull the
 * data block, error code, access id, server status, master version and error message out of each
 * reply. start adds the shared request parameters, shows the connection indicator and launches
 * Wait. Once the reply arrives, Wait shows maintenance or version popups, or, when popups are
 * enabled, a generic error popup that blocks until OnCloseError. After that popup it runs an
 * optional global error callback and moves to a recovery scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using libmwf;
using LitJson;
using UnityEngine;

public class VoltConnect : Connect
{
	public VoltConnect()
	{
	}

	/// <summary>
	/// Runs once before the type is first used, so the parsers are in place before any request;
	/// Awake registers them again for each instance.
	/// </summary>
	static VoltConnect()
	{
		Connect.setDataTextParser(new Connect.TextParserDelegate(VoltConnect.DataTextParse));
		Connect.setErrTextParser(new Connect.IntParserDelegate(VoltConnect.ErrTextParse));
		Connect.setAccessIdParser(new Connect.TextParserDelegate(VoltConnect.AccessIdParse));
		Connect.setServerStatusParser(new Connect.UlongParserDelegate(VoltConnect.ServerStatusParse));
		Connect.setCardMasterVersionParser(new Connect.TextParserDelegate(VoltConnect.CardMasterVersionParse));
		Connect.setOptionParameterParser("errorMsg", new Connect.TextParserDelegate(VoltConnect.ErrorMessageParse));
	}

	/// <summary>
	/// Static, so one callback serves every VoltConnect; Wait runs it after the generic error popup
	/// closes.
	/// </summary>
	public static void SetErrorReceive(VoltConnect.ErrorReceiveDelegate receiveFunc)
	{
		VoltConnect.errorReceiveFunc = receiveFunc;
	}

	public override bool start<T>(float timeOutSecond, int retryCount)
	{
		// Every request carries the device id, auth type, client version header, current access
		// id, asset version key and the cached master version.
		string temporaryString = LocalCache.getInstance.getTemporaryString("master_version", false, false);
		MBEDebug.LogWarning("uid:" + Account.Instance.getDeviceId());
		base.setParam(0, "uid", Account.Instance.getDeviceId());
		base.setParam(0, "authbaseType", Account.getAuthBaseType());
		base.setHeaderParam("client_ver", "1.0.19");
		base.setParam(0, "access", Account.Instance.AccessId);
		base.setParam(0, "asv", GameDataCache.AssetVersionKey);
		base.setParam(0, "mver", temporaryString);
		if (this.viewIndicator)
		{
			OverlayUIController.StartConnectionView();
		}
		bool result = base.start<T>(timeOutSecond, retryCount);
		// Wait runs beside the caller's own waitResult, so the caller reads its result while Wait
		// handles errors and the indicator.
		base.StartCoroutine(this.Wait());
		return result;
	}

	public void SetIsErrorPopup(bool isPopUp)
	{
		this.isPopUp = isPopUp;
	}

	public void SetViewIndicator(bool view)
	{
		this.viewIndicator = view;
	}

	private void Awake()
	{
		Connect.setDataTextParser(new Connect.TextParserDelegate(VoltConnect.DataTextParse));
		Connect.setErrTextParser(new Connect.IntParserDelegate(VoltConnect.ErrTextParse));
		Connect.setAccessIdParser(new Connect.TextParserDelegate(VoltConnect.AccessIdParse));
		Connect.setServerStatusParser(new Connect.UlongParserDelegate(VoltConnect.ServerStatusParse));
		Connect.setCardMasterVersionParser(new Connect.TextParserDelegate(VoltConnect.CardMasterVersionParse));
		Connect.setOptionParameterParser("errorMsg", new Connect.TextParserDelegate(VoltConnect.ErrorMessageParse));
	}

	private void OnDestroy()
	{
		this.dispose();
	}

	private IEnumerator Wait()
	{
		string error_message = "\n通信に失敗しました。\n回線の状況を確認してください。\n";
		yield return base.StartCoroutine(this.waitResult());
		if (this.viewIndicator)
		{
			OverlayUIController.EndConnectionView();
		}
		// A non-zero code is an error. Maintenance and version codes always open their popup with
		// the server's message; other codes are handled only when isPopUp is set.
		if (this.getErrCode() != 0)
		{
			MBEDebug.Log("[voltConnect]NETWORK_ERROR : " + this.getOptionParameter("errorMsg"));
			if (this.getErrCode() == VoltConnect.ERROR_CODE_MAINTE)
			{
				error_message = this.getOptionParameter("errorMsg");
				OverlayUIController.OpenPopupMaintenance(error_message);
			}
			else if (this.getErrCode() == VoltConnect.ERROR_CODE_VERSION)
			{
				error_message = this.getOptionParameter("errorMsg");
				OverlayUIController.OpenPopupVersion(error_message);
			}
			else if (this.isPopUp)
			{
				// When isCheckClosed is set and the device has a network, requests the server root
				// and looks for a STATUS header containing 200. A value such as 200 OK matches; if
				// none is found, the news page opens in the browser.
				if (GameDataCache.isCheckClosed && Application.internetReachability != NetworkReachability.NotReachable)
				{
					ExWWW connect = new ExWWW("https://api.game.example", -1, 5f, 0);
					bool healthstatus = false;
					connect.setExeFile(1);
					yield return base.StartCoroutine(connect.Execute());
					if (connect.IsSuccess)
					{
						MBEDebug.Log("server health check ok");
						foreach (KeyValuePair<string, string> kv in connect.o_www.responseHeaders)
						{
							if (kv.Key == "STATUS" && Regex.IsMatch(kv.Value, "200"))
							{
								healthstatus = true;
								MBEDebug.Log("find http status 200");
							}
							MBEDebug.Log(kv.Key + " -> " + kv.Value + "\n");
						}
					}
					else
					{
						MBEDebug.Log("server health check faild");
					}
					connect.Dispose();
					connect = null;
					if (!healthstatus)
					{
						Application.OpenURL("http://www.game.example/news/index.html");
					}
				}
				// A session error clears the stored access id so the next request does not send it
				// again.
				if (this.getErrCode() == VoltConnect.ERROR_CODE_SESSION_INVALID)
				{
					Account.Instance.AccessId = string.Empty;
				}
				SingletonMonoBehaviour<LobiRecManager>.Instance.ConnectError = true;
				// Closing the popup calls OnCloseError on this object, which ends the wait below;
				// the message shown here is always the generic one set at the top.
				OverlayUIController.OpenPopup("通信エラー", error_message, base.gameObject, "OnCloseError");
				this.isPopUpDisp = true;
				while (this.isPopUpDisp)
				{
					yield return null;
				}
				if (VoltConnect.errorReceiveFunc != null)
				{
					int errCode = this.getErrCode();
					yield return base.StartCoroutine(VoltConnect.errorReceiveFunc(errCode));
				}
				// The override scene is used once and then reset, with Start as the fallback when
				// none is set.
				string tmpNextScene = (!(this.overrideSceneName != string.Empty)) ? "Start" : this.overrideSceneName;
				this.overrideSceneName = string.Empty;
				SceneManager.Instance.SetErrorNextScene(tmpNextScene);
			}
		}
		yield break;
	}

	/// <summary>
	/// Cuts the data object out of the reply. For {"data":{"a":1},"access":"x"} the lazy match
	/// gives "a":1 and the result is {"a":1},; with no match it is {},.
	/// </summary>
	public static string DataTextParse(string json)
	{
		string pattern = "{\"data\":{(?<text>.*?)},\"access\":";
		Regex regix = new Regex(pattern);
		Match match = regix.Match(json);
		string text = "{" + match.Groups["text"].Value + "},";
		return text;
	}

	private static int ErrTextParse(string json)
	{
		// Returns the quoted error_code as an int, or 1 when the field is missing or empty; a
		// non-numeric value makes int.Parse throw.
		string pattern = "\"error_code\":\"(?<text>.*?)\"";
		Regex regix = new Regex(pattern);
		Match match = regix.Match(json);
		int result = 1;
		if (!string.IsNullOrEmpty(match.Groups["text"].Value))
		{
			result = int.Parse(match.Groups["text"].Value);
		}
		return result;
	}

	private static ulong ServerStatusParse(string json)
	{
		// Stores __st in GameDataCache.ServerStatus as well as returning it. A missing value gives
		// 0, and a non-numeric value makes ulong.Parse throw.
		string pattern = "\"__st\":\"(?<text>.*?)\"";
		Regex regix = new Regex(pattern);
		Match match = regix.Match(json);
		ulong num = 0UL;
		if (!string.IsNullOrEmpty(match.Groups["text"].Value))
		{
			num = ulong.Parse(match.Groups["text"].Value);
		}
		GameDataCache.ServerStatus = num;
		MBEDebug.LogWarning("__st : " + num);
		return num;
	}

	private static string CardMasterVersionParse(string json)
	{
		// A missing __ver gives an empty string, which still overwrites
		// GameDataCache.MasterVersion.
		string pattern = "\"__ver\":\"(?<text>.*?)\"";
		Regex regix = new Regex(pattern);
		Match match = regix.Match(json);
		string text = string.Empty;
		if (!string.IsNullOrEmpty(match.Groups["text"].Value))
		{
			text = match.Groups["text"].Value;
		}
		MBEDebug.LogWarning("__ver : " + text);
		GameDataCache.MasterVersion = text;
		return text;
	}

	private static string AccessIdParse(string json)
	{
		// Sets Account.Instance.AccessId from every reply it parses, to an empty string when no
		// access field is found.
		string pattern = "\"access\":\"(?<text>.*?)\",";
		Regex regix = new Regex(pattern);
		Match match = regix.Match(json);
		string value = match.Groups["text"].Value;
		Account.Instance.AccessId = value;
		return value;
	}

	private static string ErrorMessageParse(string json)
	{
		string pattern = "\"error_msg\":\"(?<text>.*?)\"}";
		Regex regix = new Regex(pattern);
		regix.Match(json);
		VoltConnect.ErrorMessage errorMessage = null;
		// Reads error_msg by mapping the whole trimmed reply with LitJson; a mapping failure is
		// logged and gives an empty string.
		try
		{
			errorMessage = LitJson.JsonMapper.ToObject<VoltConnect.ErrorMessage>(json.Trim());
		}
		catch
		{
			MBEDebug.LogError("toObject failed:" + json);
		}
		return (errorMessage != null) ? errorMessage.error_msg : string.Empty;
	}

	/// <summary>
	/// Names the scene Wait moves to after the next generic error; Wait resets it once used.
	/// </summary>
	public void setOverrideScene(string sceneName)
	{
		this.overrideSceneName = sceneName;
	}

	/// <summary>
	/// Sent by the error popup opened in Wait; clearing the flag lets Wait go on to the callback
	/// and scene change.
	/// </summary>
	public void OnCloseError()
	{
		this.isPopUpDisp = false;
	}

	/// <summary>
	/// True while the error popup waits for the player.
	/// </summary>
	public bool IsPopUpDisp
	{
		get
		{
			return this.isPopUpDisp;
		}
	}

	/// <summary>
	/// Codes Wait treats specially: 101 and 201 open their own popups, and 301 clears the access id
	/// before the generic popup.
	/// </summary>
	public const int ERROR_CODE_MAINTE = 101;

	public const int ERROR_CODE_VERSION = 201;

	public const int ERROR_CODE_SESSION_INVALID = 301;

	public const int ERROR_CODE_CHARACTER_ID = 401;

	private string overrideSceneName = string.Empty;

	private const string NEXT_SCENE = "Start";

	private bool isPopUpDisp;

	private bool isErrorDestroy;

	/// <summary>
	/// Default true: unless SetIsErrorPopup(false) is called, generic errors show a popup and
	/// change scene.
	/// </summary>
	private bool isPopUp = true;

	/// <summary>
	/// Default true: the connection indicator shows for each request unless SetViewIndicator(false)
	/// is called before start.
	/// </summary>
	private bool viewIndicator = true;

	private static VoltConnect.ErrorReceiveDelegate errorReceiveFunc;

	[Serializable]
	private class ErrorMessage
	{
		public string error_msg;
	}

	public delegate IEnumerator ErrorReceiveDelegate(int errCode);
}
