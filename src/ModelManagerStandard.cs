/// <summary>
/// Data models of the menus, as multiLoad request bits (the positions of AppDefine.MULTI_API_BIT_*).
/// </summary>
public static class ModelManagerStandard
{
	[System.Flags]
	public enum SelectModels : ulong
	{
		MODEL_USER_STATUS = 1ul << 0,				// USER_DATA
		MODEL_ACCOUNTING = 1ul << 0,				// USER_DATA (paid and free stones)
		MODEL_QUEST_MAP = (1ul << 1) | (1ul << 2),	// QUEST_NORMAL, QUEST_EVENT
		MODEL_SHOP = 1ul << 4,						// SHOP
		MODEL_GACHA_ALL = 1ul << 5,					// GACHA
		MODEL_TEAM_LIST = 1ul << 7,					// DECKLIST
		MODEL_ELECTRIC_GAGE = 1ul << 17,			// HEADERFOOTER_DATA (stamina gauge)
		MODEL_IS_LOTTERY_FREE_COUNT = 1ul << 17,	// HEADERFOOTER_DATA (footer gacha count)
	}
}
