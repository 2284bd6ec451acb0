/// <summary>
/// Point event connection type ids, as named by the event screen.
/// </summary>
public static class CONNECT_TYPES
{
	public const int GET_POINTEVENT_LIST = ConnectorManager.CONNECT_POINT_EVENT_LIST;
	public const int GET_POINTEVENT_REWARD_LIST = ConnectorManager.CONNECT_POINT_EVENT_REWARD_LIST;
	public const int GET_POINTEVENT_RANKING = ConnectorManager.CONNECT_POINT_EVENT_RANKING_LIST;
	public const int GET_POINTEVENT_RANKING_TOP = ConnectorManager.CONNECT_POINT_EVENT_RANKING_TOP_LIST;
	public const int GET_POINTEVENT_RANKING_FRIEND = ConnectorManager.CONNECT_POINT_EVENT_RANKING_FRIEND_LIST;
}
