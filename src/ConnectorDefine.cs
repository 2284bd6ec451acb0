/// <summary>
/// Connection type ids as named by the home screen.
/// </summary>
public static class ConnectorDefine
{
	public static class CONNECTOR_TYPE
	{
		/// <summary>
		/// Home and support data come with the multi load.
		/// </summary>
		public const int API_HOME = ConnectorManager.CONNECT_MULTI;
		public const int API_SUPPORT = ConnectorManager.CONNECT_MULTI;
	}
}
