/// <summary>
/// Connection type ids as named by the deck edit screen.
/// </summary>
public static class ConnectorData
{
	public static class ConnectorType
	{
		/// <summary>
		/// Deck data comes with the multi load.
		/// </summary>
		public const int DECK = ConnectorManager.CONNECT_MULTI;
	}
}
