// Stand-in for the Lobi community SDK bridge (not in the repository): the community is not there; the URL
// asked for is kept.
public static class CommunityBridge
{
	public static string LastOpenedUrl { get; private set; }

	public static void officialCommunityHandler(string url)
	{
		CommunityBridge.LastOpenedUrl = url;
	}
}
