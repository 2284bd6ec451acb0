using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The overlay over every screen: the screen fade, the loading view, the connection indicator
/// and the common popups. It lives on its own object, kept across scene loads; screens reach it
/// through its static members and Instance.
/// </summary>
public class OverlayUIController : SingletonMonoBehaviour<OverlayUIController>
{
	private const float LOADING_ACTION_TIME = 0.3f;
	// The fade covers the header and footer unless it is a small-screen fade.
	private const int DEPTH_FADE_FULL = 1000;
	private const int DEPTH_FADE_SMALL = 10;
	private const int DEPTH_LOADING = 1100;
	private const int DEPTH_CONNECTION = 1200;
	private const string POPUP_PREFAB_PATH = "Common/Prefabs/PopupSimple";

	private UISprite fadeSprite;
	private UISprite loadingSprite;
	private UISprite connectionSprite;
	private List<PopupSimple> popups = new List<PopupSimple>();

	private float fadeFrom;
	private float fadeTo;
	private float fadeTime;
	private float fadeElapsed;
	private bool isFading = false;

	private bool isLoadingView = false;
	private float loadingFrom;
	private float loadingTo;
	private float loadingTime;
	private float loadingElapsed;
	private bool isLoadingAction = false;

	private int connectionCount = 0;
	private string updateURL = string.Empty;
	private string informationURL = string.Empty;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		gameObject.AddComponent<UIPanel>();
		// The screen starts covered, and the first scene fades in.
		fadeSprite = AddSprite("Fade", DEPTH_FADE_FULL, Color.black);
		loadingSprite = AddSprite("Loading", DEPTH_LOADING, Color.black);
		loadingSprite.gameObject.SetActive(false);
		connectionSprite = AddSprite("Connection", DEPTH_CONNECTION, new Color(0f, 0f, 0f, 0.5f));
		connectionSprite.gameObject.SetActive(false);
	}

	private UISprite AddSprite(string name, int depth, Color color)
	{
		GameObject obj = new GameObject(name);
		obj.transform.parent = transform;
		UISprite sprite = obj.AddComponent<UISprite>();
		sprite.depth = depth;
		sprite.color = color;
		return sprite;
	}

	void Update()
	{
		if (isFading)
		{
			fadeElapsed += Time.deltaTime;
			float rate = (fadeTime > 0f) ? Mathf.Clamp01(fadeElapsed / fadeTime) : 1f;
			fadeSprite.alpha = fadeFrom + (fadeTo - fadeFrom) * rate;
			if (rate >= 1f) isFading = false;
		}
		if (isLoadingAction)
		{
			loadingElapsed += Time.deltaTime;
			float rate = (loadingTime > 0f) ? Mathf.Clamp01(loadingElapsed / loadingTime) : 1f;
			loadingSprite.alpha = loadingFrom + (loadingTo - loadingFrom) * rate;
			if (rate >= 1f)
			{
				isLoadingAction = false;
				if (!isLoadingView) loadingSprite.gameObject.SetActive(false);
			}
		}
	}

	// ---- fade

	private void StartFade(float time, Color color, bool isSmallScreen)
	{
		fadeSprite.depth = isSmallScreen ? DEPTH_FADE_SMALL : DEPTH_FADE_FULL;
		float from = fadeSprite.alpha;
		fadeSprite.color = new Color(color.r, color.g, color.b, from);
		fadeFrom = from;
		fadeTo = color.a;
		fadeTime = time;
		fadeElapsed = 0f;
		isFading = true;
		if (time <= 0f)
		{
			fadeSprite.alpha = fadeTo;
			isFading = false;
		}
	}

	/// <summary>Uncovers the screen.</summary>
	public static void FadeIn(float time = 0.15f)
	{
		OverlayUIController overlay = Instance;
		Color color = overlay.fadeSprite.color;
		color.a = 0f;
		overlay.StartFade(time, color, overlay.fadeSprite.depth == DEPTH_FADE_SMALL);
	}

	/// <summary>Covers the screen with the colour, to the alpha a.</summary>
	public static void FadeOut(float time, float r, float g, float b, float a = 1f, bool isSmallScreen = false)
	{
		Instance.StartFade(time, new Color(r, g, b, a), isSmallScreen);
	}

	public static void FadeOut(float time, Color color, bool isSmallScreen = false)
	{
		Instance.StartFade(time, color, isSmallScreen);
	}

	public static void FadeOut(float time = 0.15f)
	{
		Instance.StartFade(time, Color.black, false);
	}

	/// <summary>Ends when the fade has finished.</summary>
	public IEnumerator waitFade()
	{
		while (isFading)
		{
			yield return null;
		}
	}

	// ---- loading view

	public static bool IsLoadingView
	{
		get { return Instance.isLoadingView; }
	}

	private void StartLoadingAction(float to, bool isAnimation)
	{
		loadingSprite.gameObject.SetActive(true);
		loadingFrom = loadingSprite.alpha;
		loadingTo = to;
		loadingTime = isAnimation ? LOADING_ACTION_TIME : 0f;
		loadingElapsed = 0f;
		isLoadingAction = true;
		if (!isAnimation)
		{
			loadingSprite.alpha = to;
			isLoadingAction = false;
			loadingSprite.gameObject.SetActive(isLoadingView);
		}
	}

	/// <summary>Shows the loading view, fading it in with isAnimation.</summary>
	public static void loadingBegin(bool isAnimation)
	{
		OverlayUIController overlay = Instance;
		overlay.isLoadingView = true;
		overlay.StartLoadingAction(1f, isAnimation);
	}

	public static void loadingEnd(bool isAnimation = true)
	{
		OverlayUIController overlay = Instance;
		overlay.isLoadingView = false;
		overlay.StartLoadingAction(0f, isAnimation);
	}

	/// <summary>Ends when the loading view has finished showing or hiding.</summary>
	public IEnumerator waitLoadingAction()
	{
		while (isLoadingAction)
		{
			yield return null;
		}
	}

	// ---- connection indicator (nested requests keep it up until the last ends)

	public static void StartConnectionView()
	{
		OverlayUIController overlay = Instance;
		overlay.connectionCount++;
		overlay.connectionSprite.gameObject.SetActive(true);
	}

	public static void EndConnectionView()
	{
		OverlayUIController overlay = Instance;
		if (overlay.connectionCount > 0) overlay.connectionCount--;
		if (overlay.connectionCount == 0) overlay.connectionSprite.gameObject.SetActive(false);
	}

	// ---- popups

	private PopupSimple GetPopup()
	{
		foreach (PopupSimple popup in popups)
		{
			if (popup != null && !popup.IsOpen && !popup.gameObject.activeSelf) return popup;
		}
		GameObject obj = (GameObject)Instantiate(Resources.Load(POPUP_PREFAB_PATH));
		obj.transform.parent = transform;
		PopupSimple added = obj.GetComponent<PopupSimple>();
		popups.Add(added);
		return added;
	}

	/// <summary>Opens a popup; closing it sends notifyMsg to notifyObj.</summary>
	public static void OpenPopup(string title, string message, GameObject notifyObj = null, string notifyMsg = null)
	{
		Instance.GetPopup().Open(title, message, notifyObj, notifyMsg);
	}

	/// <summary>The maintenance notice; closing it opens the information page.</summary>
	public static void OpenPopupMaintenance(string message)
	{
		OpenPopup(WordDefine.START_TITLE_TEXT_MAINTENANCE, message, Instance.gameObject, "OnCloseMaintenance");
	}

	/// <summary>The update notice; closing it opens the store page.</summary>
	public static void OpenPopupVersion(string message)
	{
		OpenPopup(WordDefine.START_TITLE_TEXT_UPDATE, message, Instance.gameObject, "OnCloseVersion");
	}

	private void OnCloseMaintenance()
	{
		if (!string.IsNullOrEmpty(informationURL)) Application.OpenURL(informationURL);
	}

	private void OnCloseVersion()
	{
		if (!string.IsNullOrEmpty(updateURL)) Application.OpenURL(updateURL);
	}

	public static bool checkPopupOpen()
	{
		foreach (PopupSimple popup in Instance.popups)
		{
			if (popup != null && popup.IsOpen) return true;
		}
		return false;
	}

	/// <summary>Takes the page addresses of the notices from the application info.</summary>
	public void setURL()
	{
		AppInfoCommon info = GameDataCache.AppInfo;
		if (info == null) return;
		updateURL = info.updateURLAndroid;
		informationURL = info.informationURL;
	}
}
