/// <summary>
/// Connection type ids as named by the evolution screen.
/// </summary>
public static class CONNECTION_ID
{
	/// <summary>
	/// Master data comes with the multi load.
	/// </summary>
	public const int MASTER = ConnectorManager.CONNECT_MULTI;
}
