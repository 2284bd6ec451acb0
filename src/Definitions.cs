/// <summary>
/// Connection ids and request parameter kinds under the names AssetBundleManager uses. The ids are
/// ConnectorManager's: NONE (0) matches every type, the asset version check is
/// CONNECT_ASSET_GET_VERSION and the game data load is the multi load, CONNECT_MULTI.
/// </summary>
public static class Definitions
{
	public enum CONNECT_TYPE
	{
		NONE = 0,
		GET_GAME_DATA = ConnectorManager.CONNECT_MULTI,
		CHECK_ASSET_VERSON = ConnectorManager.CONNECT_ASSET_GET_VERSION,
	}

	/// <summary>Kind of a P_GET parameter; 0 is a plain string, as the other callers pass it.</summary>
	public enum ListType
	{
		String = 0,
	}
}
