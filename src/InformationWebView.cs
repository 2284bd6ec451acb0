using UnityEngine;

/// <summary>
/// Web view of the information screens. A URL set before the view exists is loaded when it starts.
/// </summary>
public class InformationWebView : UIWebViewWidget
{
	public void setUrl(string iUrl)
	{
		if (webViewImpl != null)
		{
			webViewImpl.loadURL(iUrl);
		}
		else
		{
			url = iUrl;
		}
	}
}
