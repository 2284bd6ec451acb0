// Stand-in for the web view plugin's NGUI widget UIWebViewWidget (not in the repository): a UIWebView sized by
// the caller from an NGUI widget under the given UI root; the sizes are kept.
using UnityEngine;

public class UIWebViewWidget : UIWebView
{
	/// <summary>
	/// View size in UI pixels, set by the caller from its widget.
	/// </summary>
	public Vector2 webViewSize;

	public GameObject uiRoot;

	public void setUIRoot(GameObject root)
	{
		this.uiRoot = root;
	}
}
