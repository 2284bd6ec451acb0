// Stand-in for the web view plugin component UIWebView (not in the repository). The view opens and hides as
// asked, keeps the URL and post data it is given, and loads nothing; pages never send messages, so
// callBackMessage is only the hook subclasses override.
using System.Collections.Generic;
using UnityEngine;

public class UIWebView : MonoBehaviour
{
	/// <summary>
	/// Page opened by Load.
	/// </summary>
	public string url;

	/// <summary>
	/// The native view; null until the view is first loaded.
	/// </summary>
	public UIWebViewImpl webViewImpl;

	public Dictionary<string, string> postData = new Dictionary<string, string>();

	private bool isShown;

	public void setPostData(string key, string value)
	{
		this.postData[key] = value;
	}

	/// <summary>
	/// Opens the view on url; clear drops what the view held before.
	/// </summary>
	public void Load(bool clear)
	{
		if (this.webViewImpl == null)
		{
			this.beforeStart();
			this.webViewImpl = new UIWebViewImpl();
		}
		else if (clear)
		{
			this.webViewImpl.clear();
		}
		if (!string.IsNullOrEmpty(this.url))
		{
			this.webViewImpl.loadURL(this.url);
		}
		this.isShown = true;
	}

	public void loadUrl(string url)
	{
		if (this.webViewImpl == null)
		{
			this.beforeStart();
			this.webViewImpl = new UIWebViewImpl();
		}
		this.webViewImpl.loadURL(url);
	}

	public void show()
	{
		this.isShown = true;
	}

	public void hide()
	{
		this.isShown = false;
	}

	public bool isShow()
	{
		return this.isShown;
	}

	/// <summary>
	/// Called once before the native view is made.
	/// </summary>
	protected virtual void beforeStart()
	{
	}

	protected virtual void callBackMessage(WebMediatorMessage msg)
	{
	}
}
