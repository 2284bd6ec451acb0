/// <summary>
/// One API connection held by ConnectorManager: its type id and the connection that carries the reply.
/// </summary>
public class CONNECTION_DATA
{
	public int type;

	public VoltConnect c;

	/// <summary>
	/// Whether the connection shows its own popup on an error.
	/// </summary>
	public bool isErrorPopup;
}
