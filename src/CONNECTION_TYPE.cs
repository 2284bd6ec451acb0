/// <summary>
/// Connection type ids as named by the option and kitchenette screens.
/// </summary>
public static class CONNECTION_TYPE
{
	/// <summary>
	/// Home data comes with the multi load.
	/// </summary>
	public const int HOME_INFO = ConnectorManager.CONNECT_MULTI;
	public const int OPTION_GET_PUSH = 150;
	public const int OPTION_SET_PUSH = 151;
}
