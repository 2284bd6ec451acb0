/// <summary>
/// Connection type ids of the DataCacheConnector requests (ConnectorManager ids).
/// </summary>
public static class CONNECT_TYPE
{
	/// <summary>
	/// Apart from this first id, the values run in steps of one from 96 to 125, with 103 not used.
	/// </summary>
	public const int GET_ACTIVE_USER_LIST = 4;
	public const int GET_MASTER_INFO_BY_MANAGE_ID = 96;
	public const int GET_APP_INFO = 97;
	public const int GET_RANK_MASTER = 98;
	public const int GET_EVOLUTOIN_MATERIAL_LIST = 99;
	/// <summary>
	/// Names keep their spelling as written here; callers refer to them by these exact names.
	/// </summary>
	public const int INVENTRY_NEW_GET_FLAG_ALL_DOWN = 100;
	public const int GET_QUEST_LIST = 101;
	public const int GET_QUEST_STAGE_LIST = 102;
	public const int GET_SUPPORT_LIST = 104;
	public const int SAVE_CHANGE_LOCK_STATE = 105;
	public const int GET_INVITE_DATA = 106;
	public const int GET_FRIEND_LIST = 107;
	public const int SAVE_SERACH_FRIEND = 108;
	public const int SAVE_INVITE_CODE = 109;
	public const int GET_CARDH_STORY_LST = 110;
	public const int SAVE_REMOVE_FRIEND = 111;
	public const int SAVE_UPDATE_FRIEND_FAVORITE = 112;
	public const int GET_MAIL_LIST = 113;
	public const int SAVE_RECIEVE_MESSAGE = 114;
	public const int SAVE_RECIEVE_MESSAGE_ALL = 115;
	public const int SAVE_DELETE_MESSAGE = 116;
	public const int SAVE_DELETE_MESSAGE_ALL = 117;
	public const int SAVE_FRIEND_PERMIT = 118;
	public const int SAVE_FRIEND_REJECT = 119;
	public const int SAVE_UPDATE_USER_NAME = 120;
	public const int SAVE_CREATE_CHARACTER = 121;
	public const int SAVE_COMPOSITION_POWER_UP = 122;
	public const int GET_MAIN_STORY_LIST = 123;
	public const int UPDATE_MAIN_STORY_PROGRESS = 124;
	/// <summary>
	/// This is the highest id in the list; every value here is distinct from the others.
	/// </summary>
	public const int GET_ACHIEVEMENT_LIST = 125;
}
