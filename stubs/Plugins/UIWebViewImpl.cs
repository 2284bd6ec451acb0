// Stand-in for the web view plugin's native view (not in the repository). There is no browser: the URL asked
// for is kept and nothing is loaded.
public class UIWebViewImpl
{
	public string RequestedUrl { get; private set; }

	public void loadURL(string url)
	{
		this.RequestedUrl = url;
	}

	public void clear()
	{
		this.RequestedUrl = null;
	}
}
