// Stand-in for the web view plugin's message from a page (WebMediatorMessage; the plugin is not in the
// repository): a raw message "path?key=value&..." split into its path and arguments.
using System;
using System.Collections.Generic;

public class WebMediatorMessage
{
	public string rawMessage;

	public string path;

	public Dictionary<string, object> args = new Dictionary<string, object>();

	public WebMediatorMessage(string rawMessage)
	{
		this.rawMessage = rawMessage ?? string.Empty;
		int query = this.rawMessage.IndexOf('?');
		this.path = (query < 0) ? this.rawMessage : this.rawMessage.Substring(0, query);
		if (query < 0)
		{
			return;
		}
		foreach (string pair in this.rawMessage.Substring(query + 1).Split('&'))
		{
			int eq = pair.IndexOf('=');
			if (eq > 0)
			{
				this.args[Uri.UnescapeDataString(pair.Substring(0, eq))] = Uri.UnescapeDataString(pair.Substring(eq + 1));
			}
		}
	}
}
