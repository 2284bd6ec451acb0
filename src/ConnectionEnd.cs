/// <summary>
/// Values a finished connection hands on to the caches.
/// </summary>
public static class ConnectionEnd
{
	public static class CONNECT_TYPE_HTTP
	{
		/// <summary>
		/// Picture book display_status of a card now held in a slot (0: shown and open to details).
		/// </summary>
		public const int SLOT_COLLECTION = 0;
	}
}
