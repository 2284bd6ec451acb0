/*
 * Collects the numbers the game and its server must agree on: multiLoad request bits and server
 * status bits as ulong flags, endpoint paths, and enums, many of them numbered to match stored
 * data, some with fixed values and gaps. Small classes carry values between the puzzle, the units
 * and the skills as plain field bundles. Static helpers turn attributes, rarities, categories and
 * sort types into sprite names, display strings, colours and NGUI colour markup. Each helper falls
 * back to an empty string or white for values it does not list.
 */
using System;
using UnityEngine;

/// <summary>
/// Game-wide constants, enums and small data holders shared by the screens, the battle and the
/// server connection. Values come from the code that uses them (numeric call sites, server
/// integers, comments).
/// </summary>
public class AppDefine
{
	//=========================================================================
	// Server API
	//=========================================================================

	// multiLoad request bits (VoltAPI.multiLoad), one per data block of user/get_all.
	public const ulong MULTI_API_BIT_USER_DATA				= 1ul << 0;
	/// <summary>
	/// Each constant is a separate power of two, so blocks combine with | and are tested with
	/// &amp;, e.g. USER_DATA | SHOP is 1 | 16 = 17. The 1ul literal keeps the shift in 64 bits,
	/// where an int 1 shifted by 32 or more would not give a new bit.
	/// </summary>
	public const ulong MULTI_API_BIT_QUEST_NORMAL			= 1ul << 1;
	public const ulong MULTI_API_BIT_QUEST_EVENT			= 1ul << 2;
	public const ulong MULTI_API_BIT_CARD_INVENTORY			= 1ul << 3;
	public const ulong MULTI_API_BIT_SHOP					= 1ul << 4;
	public const ulong MULTI_API_BIT_GACHA					= 1ul << 5;
	public const ulong MULTI_API_BIT_LIMITBREAK				= 1ul << 6;
	public const ulong MULTI_API_BIT_DECKLIST				= 1ul << 7;
	public const ulong MULTI_API_BIT_PICTUREBOOK			= 1ul << 8;
	public const ulong MULTI_API_BIT_NAVIGATETEXT			= 1ul << 9;
	public const ulong MULTI_API_BIT_EVOL_MATLIST			= 1ul << 10;
	public const ulong MULTI_API_BIT_SUPPORT_LIST			= 1ul << 11;
	public const ulong MULTI_API_BIT_EVOL_RECIPELIST		= 1ul << 12;
	public const ulong MULTI_API_BIT_MAIL_LIST				= 1ul << 13;
	public const ulong MULTI_API_BIT_FRIEND_REQUEST			= 1ul << 14;
	public const ulong MULTI_API_BIT_ITEM_LIST				= 1ul << 15;
	public const ulong MULTI_API_BIT_HOME_DATA				= 1ul << 16;
	public const ulong MULTI_API_BIT_HEADERFOOTER_DATA		= 1ul << 17;
	public const ulong MULTI_API_BIT_CARD_MASTER_LIST		= 1ul << 18;
	public const ulong MULTI_API_BIT_CARD_STORY_LIST		= 1ul << 19;
	public const ulong MULTI_API_BIT_MAIN_STORY_LIST		= 1ul << 20;
	public const ulong MULTI_API_BIT_MAIN_APPINFO			= 1ul << 21;
	public const ulong MULTI_API_BIT_MAIN_STARTDATA			= 1ul << 22;
	public const ulong MULTI_API_BIT_MAIN_ASSETVERSION		= 1ul << 23;
	public const ulong MULTI_API_BIT_COMMUNITY_MENU			= 1ul << 24;
	public const ulong MULTI_API_BIT_AUTOMISSION_LIST		= 1ul << 25;
	public const ulong MULTI_API_BIT_TRADE_LIST				= 1ul << 26;
	public const ulong MULTI_API_BIT_MATERIAL_ITEM_LIST		= 1ul << 27;
	public const ulong MULTI_API_BIT_MATERIAL_MASTER_LIST	= 1ul << 28;
	/// <summary>
	/// Bit 29 is the highest request bit in use, so asking for every block declared here is (1ul
	/// &lt;&lt; 30) - 1.
	/// </summary>
	public const ulong MULTI_API_BIT_LABO_LIST				= 1ul << 29;

	// Form parameter that carries the multiLoad bits.
	public const string PARAM_MULTIDATA_REQ = "req";

	// Server status bits (`__st`) that mark one client cache as stale. Scene.checkServerStatus
	// handles bits 0, 6, 9, 28-31 itself; a master version change raises 286 (bits 1-4 and 8).
	public const ulong SERVER_CHECK_STATUS					= 1ul << 0;
	/// <summary>
	/// A status word is read bit by bit, e.g. 24 is 8 | 16 and flags both SHOP_STATUS and
	/// GACHASHOP_STATUS; bits 6 and 9 have no constant here.
	/// </summary>
	public const ulong SERVER_QUEST_LIMIT_NORMAL_STATUS		= 1ul << 1;
	public const ulong SERVER_QUEST_LIMIT_EVENT_STATUS		= 1ul << 2;
	public const ulong SERVER_SHOP_STATUS					= 1ul << 3;
	public const ulong SERVER_GACHASHOP_STATUS				= 1ul << 4;
	public const ulong SERVER_ROOM_CHECK_STATUS				= 1ul << 5;
	public const ulong SERVER_INVENTORY_CARD_STATUS			= 1ul << 7;
	public const ulong SERVER_CARD_MASTER_STATUS			= 1ul << 8;
	public const ulong SERVER_HOME_CHECK_STATUS				= 1ul << 10;

	// Endpoints, relative to the API base ("controller/action").
	public const string URL_USER_GETALL						= "user/get_all";
	/// <summary>
	/// Each string must match the server's route exactly; the constant names can change freely, the
	/// strings cannot.
	/// </summary>
	public const string URL_START_GET_START_DATA			= "start/get_start_data";
	public const string URL_ASSET_GET_VERSION				= "asset_version/get_version";
	public const string URL_CHECK_VERSION					= "start/get_version";
	public const string URL_START_CHECK_STATUS				= "start/check_status";
	public const string URL_BATTLE_GET_STAGE				= "quest/get_stage";
	public const string URL_BATTLE_GET_LESSION				= "quest/get_lession_stage";
	public const string URL_QUEST_END						= "quest/end_quest";
	public const string URL_STAGE_ESCAPE					= "quest/escape_stage";
	public const string URL_HOME_GETHEADERFOOTERDATA		= "home/get_header_footer_data";
	public const string URL_HOME_GETHOMEDATA				= "home/get_home_data";
	public const string URL_TUTORIAL_INSRT_PROGRESS			= "tutorial/insert_progress";
	public const string URL_TUTORIAL_GET_PROGRESS			= "tutorial/get_progress";
	public const string URL_TUTORIAL_UPDT_PROGRESS			= "tutorial/update_progress";
	public const string URL_TUTORIAL_GET_CHR_FLAG			= "tutorial/get_character_flag";
	public const string URL_TUTORIAL_CREATE_PARM			= "tutorial/create_param";
	public const string URL_TUTORIAL_UP_DATE_PARM			= "tutorial/update_param";
	public const string URL_GET_GAMEUSERSTATUS				= "user_status/get_user_status";
	public const string URL_GET_PICTUREBOOK					= "picture_book/get_picture_book";
	public const string URL_GACHASHOP_LIST					= "lottery_shop/get_shop_list";
	public const string URL_SHOP_GET_SHOP_LIST				= "shop/get_shop_list";
	public const string URL_TRADE_SHOP_GET_LIST				= "trade/get_list";
	public const string URL_GET_DECKDATALIST				= "inventory/get_deck_list";
	public const string URL_GET_CARDINVENTORYSLOTS			= "inventory/get_card_inventory_slots";
	public const string URL_DECK_EDIT						= "inventory/deck_edit";
	public const string URL_POINT_EVENT_LIST				= "point_event/get_list";
	public const string URL_POINT_EVENT_REWARD_LIST			= "point_event/get_reward_list";
	public const string URL_POINT_EVENT_RANKING_LIST		= "point_event/get_ranking_list";
	public const string URL_POINT_EVENT_RANKING_TOP_LIST	= "point_event/get_ranking_top_list";
	public const string URL_POINT_EVENT_RANKING_FRIEND_LIST	= "point_event/get_ranking_friend_list";
	public const string URL_LVPOST							= "lobi/video_post";

	// Placeholder for an optional request value that is not sent.
	public const string COMMON_NOT_USE = "";

	//=========================================================================
	// Cards, chips, battle
	//=========================================================================

	// Attribute ids 0-5 are the six colours (BattleUnit.isTypeMatch decodes them digit by digit).
	public enum ChipAttribute
	{
		/// <summary>
		/// NONE sits at -1 so that the six colours keep 0-5. WILD becomes 6 and RANDOM 7
		/// implicitly, and the Convert helpers below have no case for either of them, nor for NONE.
		/// </summary>
		NONE = -1,
		RED = 0,
		YELLOW,
		GREEN,
		BLUE,
		PURPLE,
		BLACK,
		WILD,
		RANDOM,
	}

	// SPECIAL_CHIP (11) plus a category gives CHIP_FIELD 12 .. CHIP_ENDACTION 14 (LinkChipAlgorithm.CountType).
	public enum ChipCategory
	{
		/// <summary>
		/// PuzzleAction turns only NORMAL into an attack. Value 1 has no member, so a 1 from data
		/// would cast to an unnamed category.
		/// </summary>
		NONE = -1,
		NORMAL = 0,
		COUNT = 2,
		ACTION_SKILL = 3,
	}

	public enum ChipDebuffType
	{
		/// <summary>
		/// 0 means no debuff, so the enum's default value, as in a zeroed field, reads as NONE.
		/// </summary>
		NONE = 0,
		DONT_SKILL_USE = 1,
		DONT_MOVE = 2,
	}

	public enum ChipEffectType
	{
		NONE = 0,
	}

	public enum BATTLE_SIDE
	{
		PLAYER = 0,
		ENEMY = 1,
		BOTH = 2,
	}

	public enum BATTLE_PHASE
	{
		/// <summary>
		/// Members after PHASE_NONE number themselves 1, 2, 3 and so on, so inserting one shifts
		/// every later value, and any phase number kept elsewhere as an int shifts with it.
		/// </summary>
		PHASE_NONE = 0,
		PHASE_WAIT,
		PHASE_SPARK,
		PHASE_SPARK_END,
		PHASE_ATTACK,
		PHASE_WAIT_ATTACK,
		PHASE_DAMAGE,
		PHASE_DAMAGE_END,
		PHASE_SKILL,
		PHASE_SKILL_END,
		PHASE_POWERUP_END,
		PHASE_CHIP_RESET,
		PHASE_CHIP_RESET_END,
		PHASE_FAILURE,
		PHASE_FAILURE_END,
		PHASE_FADEOUT,
		PHASE_FADEOUT_END,
		PHASE_END,
	}

	public enum PUZZLE_ACTION
	{
		MOVE_CHIP = 0,
	}

	public enum ActionCategory
	{
		ATTACK = 0,
		SKILL = 1,
	}

	// Count indexes in CountInformation, the same numbers as LinkChipAlgorithm.CountType.
	public enum MatchType
	{
		/// <summary>
		/// Fixed at 9-11 to line up with those count indexes; changing them breaks that match.
		/// </summary>
		MATCH_CROSS = 9,
		MATCH_SPECIAL = 10,
		EXTRA_SPECIAL = 11,
	}

	public enum Rarity
	{
		/// <summary>
		/// getRarityString and getRaritySpriteString map these values. Only 0-4 have names, and
		/// anything else gives empty text.
		/// </summary>
		N = 0,
		R = 1,
		SR = 2,
		SR_PLUS = 3,
		SSR = 4,
	}

	public enum CardCategory
	{
		/// <summary>
		/// ConvertCardCategoryString and its short form name each of 0-6; other values give an
		/// empty string.
		/// </summary>
		CATEGORY_INFO = 0,
		CATEGORY_LIFE = 1,
		CATEGORY_COOK = 2,
		CATEGORY_HEALTH = 3,
		CATEGORY_EQUIPMENT = 4,
		CATEGORY_POWER_UP = 5,
		CATEGORY_EVOLUTION = 6,
	}

	public enum TriggerTypeCategory
	{
		NONE = 0,
		ATTRIBUTE = 1,
		CATEGORY = 2,
		MULTIATTRIBUTE = 3,
	}

	// Skill data (CharacterBaseCalc.baseCalcType).
	public enum SkillBaseCalcType
	{
		/// <summary>
		/// Numbering starts at 1, so a zeroed value matches no member.
		/// </summary>
		ATTACK = 1,
		HEAL = 2,
		CHIP_CHANGE = 3,
		CHIP_DESTROY = 4,
		UNIT_BUFF = 5,
		UNIT_DEBUFF = 6,
		ENCHANT = 7,
		CHIP_DEBUFF = 8,
		REVIVAL = 9,
		CALCULATION = 10,
	}

	public enum SkillCalcBase
	{
		/// <summary>
		/// ATTACK to RECOVERY (1-4) are ActionSkillDataTable.BasePoint 0-3 plus one, e.g. HP 2 is
		/// BasePoint HIT_POINT 1.
		/// </summary>
		NONE = 0,
		ATTACK = 1,
		HP = 2,
		HPMAX = 3,
		RECOVERY = 4,
		COUNTER_ATTACK = 5,
		TEN_TIMES_RECOVERY = 6,
	}

	// Leader skill data stores these one higher (PlayerUnitManager.calcTypeByLeaderSkill).
	public enum SkillCorrectionCalcType
	{
		/// <summary>
		/// E.g. a stored 3 is read back as MUL (2) after subtracting one.
		/// </summary>
		ADD = 0,
		EQU = 1,
		MUL = 2,
		PER_EQU = 3,
	}

	public enum SkillCalcTarget
	{
		PLAYER = 0,
		ENEMY = 1,
	}

	public enum SkillRangeType
	{
		ONE = 0,
		ALL = 1,
		USER = 2,
	}

	public enum TARGET_LOT_TYPE
	{
		/// <summary>
		/// Implicit values 0-5; as with the battle phases, inserting a member renumbers the later
		/// ones.
		/// </summary>
		RANDOM = 0,
		HITPOINT_LOW,
		HITPOINT_HIGH,
		ATTRIBUTE_HIGH,
		ATTRIBUTE_LOW,
		DAMAGE,
	}

	// Buff enchant types (BattleUnit.StatusEnchantInfo.enchantType of a buff).
	public enum ENCHANT_BUFF_TYPE
	{
		/// <summary>
		/// No member has value 2, so a stored 2 casts to an unnamed buff type rather than failing.
		/// </summary>
		ATTACK_UP = 1,
		RECOVERY_UP = 3,
		DAMAGE_CUT = 4,
		AUTO_RECOVERY = 5,
		SKILL_POINT = 6,
		POWER_UP = 7,
		MP_CONSUMPTION = 8,
		ADD_ATTACK = 9,
		TIME_EXTENSION = 10,
		COUNTER = 11,
		ATTACK_DOWN = 12,
		DEFENCE_DOWN = 13,
	}

	// Debuff enchant types: 2, 3 and 5 bind the unit, 6 delays the timer (BattleUnit).
	public enum ENCHANT_DEBUFF_TYPE
	{
		POISON = 1,
		PARALYSIS = 2,
		SLEEP = 3,
		THREAT = 4,
		SEAL = 5,
		TIME_DELAY = 6,
		CHARGE_DOWN = 7,
	}

	public enum ENCHANT_CALC_TYPE
	{
		ADD = 0,
		SUB = 1,
		MUL = 2,
		DIA = 3,
	}

	public enum LeaderSkillConditionCategory
	{
		PRESTART = 0,
		START = 1,
		DAMAGE = 2,
		WAVE = 3,
	}

	// Ranges [SYNC_DELETE, SPECIAL_DELETE), [ATTRIBUTE, COMBO) ... are checked half-open.
	// SYNC_DELETE + n and ATTRIBUTE + n read count index n; the MULTIPLE_* types carry six
	// decimal flag digits below them.
	public enum LeaderSkillTriggerType
	{
		NONE = 0,
		/// <summary>
		/// E.g. 103 is within [SYNC_DELETE, SPECIAL_DELETE) and reads count index 3, and 302 is
		/// within [ATTRIBUTE, COMBO) and reads index 2. 201 and 202 fall in [SPECIAL_DELETE,
		/// ATTRIBUTE).
		/// </summary>
		SYNC_DELETE = 100,
		SPECIAL_DELETE = 200,
		DELETE_CRROSS = 201,
		DELETE_SPECIAL = 202,
		ATTRIBUTE = 300,
		COMBO = 400,
		EVENT_PROBABILITY = 500,
		STATUS = 600,
		STATUS_HP_UP = 601,
		STATUS_HP_DOWN = 602,
		/// <summary>
		/// MULTIPLE_ATTRIBUTE covers 1000000-1999999 and MULTIPLE_SYNC_DELETE covers
		/// 2000000-2999999, with END as the upper bound. E.g. 1000101 has the lowest and
		/// third-lowest of its six flag digits set.
		/// </summary>
		MULTIPLE_ATTRIBUTE = 1000000,
		MULTIPLE_SYNC_DELETE = 2000000,
		END = 3000000,
	}

	public enum LeaderSkillActionType
	{
		SKILL_POINT = 0,
		COUNTER = 1,
	}

	// Indexes 0-19 are combination - 2: +10% from a 3-chain, at most +20%.
	public static readonly float[] COMBINATION_BONUS_VALUE_ARRAY = new float[]{
		0.0f, 0.1f, 0.2f, 0.2f, 0.2f, 0.2f, 0.2f, 0.2f, 0.2f, 0.2f,
		0.2f, 0.2f, 0.2f, 0.2f, 0.2f, 0.2f, 0.2f, 0.2f, 0.2f, 0.2f,
	};

	/// <summary>
	/// A bundle of one puzzle action's values; all fields are public and are filled by the single
	/// constructor.
	/// </summary>
	public class PuzzleAction
	{
		public PUZZLE_ACTION actionId;
		public ChipAttribute attribute;
		public ActionCategory category;
		public int num;
		public int combination;
		public BattleUnit unit;

		// Removing normal chips is an attack; action-skill and special chips are not.
		public PuzzleAction(PUZZLE_ACTION actionId, ChipAttribute attribute, ChipCategory chipCategory, int num, int combination, BattleUnit unit)
		{
			this.actionId = actionId;
			this.attribute = attribute;
			// Only NORMAL gives ATTACK; NONE (-1), COUNT (2) and ACTION_SKILL (3) all give SKILL.
			this.category = (chipCategory == ChipCategory.NORMAL) ? ActionCategory.ATTACK : ActionCategory.SKILL;
			this.num = num;
			this.combination = combination;
			this.unit = unit;
		}
	}

	/// <summary>
	/// The unit constructor copies the unit's index, attack point and attribute at that moment, so
	/// later changes to the unit don't reach this object.
	/// </summary>
	public class AttackerInfo
	{
		public int unitIndex;
		public float point;
		public ChipAttribute attribute;
		/// <summary>
		/// Neither constructor sets it, so it stays null until assigned.
		/// </summary>
		public CharacterBaseCalc baseCalc;
		/// <summary>
		/// Starts at -1, which no unit index of 0 or more can equal, so an unset target can be told
		/// apart.
		/// </summary>
		public int counterTarget = -1;
		public bool isAttackAll;

		public AttackerInfo(BattleUnit unit)
		{
			unitIndex = unit.UnitIndex;
			point = unit.Attackpoint;
			attribute = unit.Attribute;
		}

		public AttackerInfo(int unitIndex, float point, ChipAttribute attribute)
		{
			this.unitIndex = unitIndex;
			this.point = point;
			this.attribute = attribute;
		}
	}

	/// <summary>
	/// Nine values in constructor order; attackPoint and damage are floats while healPoint is an
	/// int.
	/// </summary>
	public class DamageInfo
	{
		public int attackUnitIndex;
		public int targetUnitIndex;
		public float attackPoint;
		public float damage;
		public int healPoint;
		public bool isKO;
		public bool isCounter;
		public ChipAttribute attackAttribute;
		public ChipAttribute targetAttribute;

		public DamageInfo(int attackUnitIndex, int targetUnitIndex, float attackPoint, float damage, int healPoint, bool isKO, bool isCounter, ChipAttribute attackAttribute, ChipAttribute targetAttribute)
		{
			this.attackUnitIndex = attackUnitIndex;
			this.targetUnitIndex = targetUnitIndex;
			this.attackPoint = attackPoint;
			this.damage = damage;
			this.healPoint = healPoint;
			this.isKO = isKO;
			this.isCounter = isCounter;
			this.attackAttribute = attackAttribute;
			this.targetAttribute = targetAttribute;
		}
	}

	public class CalcParameterInfo
	{
		public SkillCorrectionCalcType calcType;
		public SkillCalcBase calcBase;
		public int calcValue;
		/// <summary>
		/// rangeType is a plain int rather than SkillRangeType, so it is stored without a cast.
		/// </summary>
		public int rangeType;

		public CalcParameterInfo(SkillCorrectionCalcType calcType, SkillCalcBase calcBase, int calcValue, int rangeType)
		{
			this.calcType = calcType;
			this.calcBase = calcBase;
			this.calcValue = calcValue;
			this.rangeType = rangeType;
		}
	}

	/// <summary>
	/// Has no members, so an instance carries no data beyond its type.
	/// </summary>
	public class ChipRecoverInfo
	{
	}

	public class SkillEffectInfo
	{
		public int skillId;
		public int calcBaseIndex;
		public BattleUnit unit;
		/// <summary>
		/// targets is kept as passed, so the caller's array is shared, not copied.
		/// </summary>
		public BattleUnit[] targets;

		public SkillEffectInfo(int skillId, int calcBaseIndex, BattleUnit unit, BattleUnit[] targets)
		{
			this.skillId = skillId;
			this.calcBaseIndex = calcBaseIndex;
			this.unit = unit;
			this.targets = targets;
		}
	}

	/// <summary>
	/// Wraps a skill with its effect list; effectInfo shares the caller's array, like targets
	/// above.
	/// </summary>
	public class SkillCallInfo
	{
		public int skillId;
		public int weight;
		public BattleUnit unit;
		public SkillEffectInfo[] effectInfo;
		public bool isForce;

		public SkillCallInfo(int skillId, int weight, BattleUnit unit, SkillEffectInfo[] effectInfo, bool isForce)
		{
			this.skillId = skillId;
			this.weight = weight;
			this.unit = unit;
			this.effectInfo = effectInfo;
			this.isForce = isForce;
		}
	}

	//=========================================================================
	// Menus
	//=========================================================================

	public enum SortType
	{
		NO = 0,
		RARE = 1,
		LABO = 2,
	}

	public enum NARROW_BUTTON_TYPE
	{
		/// <summary>
		/// Attribute buttons sit one above ChipAttribute (ATTRIBUTE_BLUE is 4, BLUE is 3). Category
		/// buttons up to EQUIPMENT sit six above CardCategory (CATEGORY_INFO is 6, INFO is 0).
		/// </summary>
		ALL = 0,
		ATTRIBUTE_RED,
		ATTRIBUTE_YELLOW,
		ATTRIBUTE_GREEN,
		ATTRIBUTE_BLUE,
		ATTRIBUTE_PURPLE,
		CATEGORY_INFO,
		CATEGORY_LIFE,
		CATEGORY_COOK,
		CATEGORY_HEALTH,
		CATEGORY_EQUIPMENT,
		CATEGORY_MATERIAL,
	}

	// Recipe element types are stored + 100 on the server (RecipeElement.getElementType).
	public enum RecipeElementType
	{
		/// <summary>
		/// E.g. MATERIAL3 is stored as 103 and PRICE as 100. ElementTypeIndexTable maps slot i to
		/// value i + 1, so PRICE has no slot.
		/// </summary>
		PRICE = 0,
		MATERIAL1 = 1,
		MATERIAL2 = 2,
		MATERIAL3 = 3,
		MATERIAL4 = 4,
		MATERIAL5 = 5,
	}

	// Material slot index -> element type (Recipe.getElementByIndex).
	public static readonly RecipeElementType[] ElementTypeIndexTable = new RecipeElementType[]{
		RecipeElementType.MATERIAL1,
		RecipeElementType.MATERIAL2,
		RecipeElementType.MATERIAL3,
		RecipeElementType.MATERIAL4,
		RecipeElementType.MATERIAL5,
	};

	public enum RecipeTypeConditions
	{
		NONE = 0,
		LIMIT_BREAK_1 = 1,
		LIMIT_BREAK_2 = 2,
		LIMIT_BREAK_3 = 3,
		LIMIT_BREAK_4 = 4,
		LEVEL_MAX = 5,
		LOVE_MAX = 6,
	}

	public enum EvolutionType
	{
		/// <summary>
		/// OK is 0, and the shortage reasons follow as 1-3 implicitly.
		/// </summary>
		OK = 0,
		MATERIAL_SHORTAGE,
		PRICE_SHORTAGE,
		LEVEL_SHORTAGE,
	}

	public enum MissionState
	{
		EMPTY = 0,
		SETTING,
		START,
		FINISH,
	}

	public enum MissionResultType
	{
		SUCCESS = 0,
		STAMINA_SHORTAGE = 1,
	}

	// QuestParams.questType.
	public enum QUEST_TYPE
	{
		NORMAL = 0,
		LIMIT_EVENT = 1,
	}

	// Quest and stage status from the server: 1 is still locked, 3 newly opened.
	public enum QuestStatus
	{
		/// <summary>
		/// Only 1 and 3 are named here; 2 has no member, and FINISHED (4) is in QUEST_STATUS.
		/// </summary>
		NEW_QUEST = 1,
		NEW_OPEN = 3,
	}

	public enum QUEST_STATUS
	{
		FINISHED = 4,
	}

	// "result" of quest/end_quest: BattleScene sends 1 on a win, 2 on giving up.
	public enum QUEST_RESULT_TYPE
	{
		/// <summary>
		/// The giving-up value 2 has no member here.
		/// </summary>
		CLEAR = 1,
	}

	// QuestStageParams.TiedConditionsType.
	public enum QuestCondition
	{
		NO_CONDITION = 0,
		RARITY = 1,
		CATEGORY = 2,
		ATTRIBUTE = 3,
		DECK_COST_UP = 4,
		DECK_COST_DOWN = 5,
		CARD_COUNT_DOWN = 6,
	}

	public enum HOME_BANNER_TYPE
	{
		HOME_INFORMATION = 0,
		GACHA = 1,
		DAILY_QUEST = 2,
		EVENT_QUEST = 3,
		INVITE_FRIEND = 4,
		OUTER_SITE = 5,
		POINT_EVENT = 6,
		COMMUNITY = 7,
		URL_ANDROID = 8,
		URL_IOS = 9,
	}

	// Folder names under Tutorial/ (TutorialManager.getResourceRoot).
	public enum RESOURCE_TYPE
	{
		/// <summary>
		/// The member names are the folder names, so they stay lower case, and renaming one changes
		/// the resource path.
		/// </summary>
		background,
		bgm,
		se,
		voice,
	}

	// PlayerPrefs keys (used by name through ToString()).
	public enum PLAYERPREFS_KEYS
	{
		/// <summary>
		/// Keys are stored by member name, so reordering is harmless, but renaming one loses the
		/// value saved under the old name.
		/// </summary>
		CARD_MASTER_VERSION,
		CURRENT_DECK_TYPE,
		SORT_CHARACTER_LIST_TYPE,
		SORT_CHARACTER_LIST_ORDER,
		SORT_CHARACTER_SALE_TYPE,
		SORT_CHARACTER_SALE_ORDER,
		SORT_COMPOSITION_BASE_TYPE,
		SORT_COMPOSITION_BASE_ORDER,
		SORT_COMPOSITION_MATERIAL_TYPE,
		SORT_COMPOSITION_MATERIAL_ORDER,
		SORT_DECK_EDIT_INDIVIDUAL_TYPE,
		SORT_DECK_EDIT_INDIVIDUAL_ORDER,
		SORT_DECK_EDIT_TOGETHER_TYPE,
		SORT_DECK_EDIT_TOGETHER_ORDER,
		SORT_EVOLUTION_TYPE,
		SORT_EVOLUTION_ORDER,
		SORT_EVOLUTION_MATERIAL_TYPE,
		SORT_EVOLUTION_MATERIAL_ORDER,
		SORT_AUTO_MISSION_TYPE,
		SORT_AUTO_MISSION_ORDER,
		SORT_TRADE_TYPE,
		SORT_TRADE_ORDER,
		SORT_LABO_TYPE,
		SORT_LABO_ORDER,
	}

	/// <summary>
	/// Serializable so Unity can keep it as a component field; the empty constructor leaves obj and
	/// methodName null.
	/// </summary>
	[System.Serializable]
	public class SendMsg
	{
		public GameObject obj;
		public string methodName;

		public SendMsg()
		{
		}

		public SendMsg(GameObject obj, string methodName)
		{
			this.obj = obj;
			this.methodName = methodName;
		}
	}

	public class HelpSubItemData
	{
		public string resource;
		public string title;
		public string text;

		public HelpSubItemData(string resource, string title, string text)
		{
			this.resource = resource;
			this.title = title;
			this.text = text;
		}
	}

	/// <summary>
	/// A main help entry that holds its sub-item array as passed.
	/// </summary>
	public class HelpMainItemData
	{
		public string resource;
		public HelpSubItemData[] subItems;

		public HelpMainItemData(string resource, HelpSubItemData[] subItems)
		{
			this.resource = resource;
			this.subItems = subItems;
		}
	}

	//=========================================================================
	// Helpers
	//=========================================================================

	// Colour name used in sprite names ("at_" + name).
	public static string ConvertAttributeImageString(ChipAttribute attribute)
	{
		// NONE, WILD and RANDOM fall through to an empty string, so a sprite name built from the
		// result ends in a bare prefix such as "at_".
		switch (attribute) {
		case ChipAttribute.RED:		return "red";
		case ChipAttribute.YELLOW:	return "yellow";
		case ChipAttribute.GREEN:	return "green";
		case ChipAttribute.BLUE:	return "blue";
		case ChipAttribute.PURPLE:	return "purple";
		case ChipAttribute.BLACK:	return "black";
		}
		return string.Empty;
	}

	public static string ConvertAttributeString(ChipAttribute attribute)
	{
		// The same six cases as above, returning display text; the rest give an empty string.
		switch (attribute) {
		case ChipAttribute.RED:		return "赤";
		case ChipAttribute.YELLOW:	return "黄";
		case ChipAttribute.GREEN:	return "緑";
		case ChipAttribute.BLUE:	return "青";
		case ChipAttribute.PURPLE:	return "紫";
		case ChipAttribute.BLACK:	return "黒";
		}
		return string.Empty;
	}

	public static Color ConvertAttributeColor(ChipAttribute attribute)
	{
		// Anything outside the six colours, including WILD, comes out white.
		switch (attribute) {
		case ChipAttribute.RED:		return new Color(1f, 0.25f, 0.25f);
		case ChipAttribute.YELLOW:	return new Color(1f, 0.9f, 0.2f);
		case ChipAttribute.GREEN:	return new Color(0.3f, 0.9f, 0.3f);
		case ChipAttribute.BLUE:	return new Color(0.3f, 0.6f, 1f);
		case ChipAttribute.PURPLE:	return new Color(0.75f, 0.4f, 1f);
		case ChipAttribute.BLACK:	return new Color(0.3f, 0.3f, 0.3f);
		}
		return Color.white;
	}

	// NGUI markup "[rrggbb]text[-]".
	public static string addColorAttributeString(Color color, string text)
	{
		// Each channel is scaled to 0-255, truncated toward zero by the cast, then clamped for
		// values outside 0-1; e.g. red 0.25 gives 63.75, then 63.
		int r = Mathf.Clamp((int)(color.r * 255f), 0, 255);
		int g = Mathf.Clamp((int)(color.g * 255f), 0, 255);
		int b = Mathf.Clamp((int)(color.b * 255f), 0, 255);
		// x2 writes two lower-case hex digits, so RED's colour gives "[ff3f3f]text[-]".
		return string.Format("[{0:x2}{1:x2}{2:x2}]{3}[-]", r, g, b, text);
	}

	// A coloured mark for the attribute, for label text.
	public static string ConvertCardAttributeImageString(ChipAttribute attribute)
	{
		// E.g. WILD, which has no colour of its own, gives "[ffffff]●[-]".
		return addColorAttributeString(ConvertAttributeColor(attribute), "●");
	}

	public static string ConvertCardCategoryString(CardCategory category)
	{
		switch (category) {
		case CardCategory.CATEGORY_INFO:		return "情報家電";
		case CardCategory.CATEGORY_LIFE:		return "生活家電";
		case CardCategory.CATEGORY_COOK:		return "調理家電";
		case CardCategory.CATEGORY_HEALTH:		return "健康家電";
		case CardCategory.CATEGORY_EQUIPMENT:	return "設備家電";
		case CardCategory.CATEGORY_POWER_UP:	return "強化素材";
		case CardCategory.CATEGORY_EVOLUTION:	return "進化素材";
		}
		return string.Empty;
	}

	public static string ConvertCardCategoryStringShort(CardCategory category)
	{
		// Short forms of the same seven names; other values give an empty string.
		switch (category) {
		case CardCategory.CATEGORY_INFO:		return "情報";
		case CardCategory.CATEGORY_LIFE:		return "生活";
		case CardCategory.CATEGORY_COOK:		return "調理";
		case CardCategory.CATEGORY_HEALTH:		return "健康";
		case CardCategory.CATEGORY_EQUIPMENT:	return "設備";
		case CardCategory.CATEGORY_POWER_UP:	return "強化";
		case CardCategory.CATEGORY_EVOLUTION:	return "進化";
		}
		return string.Empty;
	}

	// Frames per second of a chip's sprite animation; the skill (WILD) chip runs faster.
	public static int ChipAnimationAttributeFramerate(ChipAttribute attribute)
	{
		// E.g. WILD runs at 15, and every other attribute, including NONE, at 10.
		return (attribute == ChipAttribute.WILD) ? 15 : 10;
	}

	// "SR+" style name; the gacha screens drop a trailing '+' for sprite names.
	public static string getRarityString(Rarity rarity)
	{
		switch (rarity) {
		case Rarity.N:			return "N";
		case Rarity.R:			return "R";
		case Rarity.SR:			return "SR";
		case Rarity.SR_PLUS:	return "SR+";
		case Rarity.SSR:		return "SSR";
		}
		return string.Empty;
	}

	public static string getRaritySpriteString(Rarity rarity)
	{
		// E.g. SR_PLUS gives "rare_SR_plus" and SSR gives "rare_SSR"; an unknown rarity gives just
		// "rare_".
		return "rare_" + getRarityString(rarity).Replace("+", "_plus");
	}

	// Card background texture: asset bundle path and the asset name inside it.
	public static string getCardBackGroundImageFileName(ChipAttribute attribute, Rarity rarity)
	{
		// E.g. BLUE and SR_PLUS give "bg_blue_SR_plus"; WILD gives an empty colour part, as in
		// "bg__N".
		return "bg_" + ConvertAttributeImageString(attribute) + "_" + getRarityString(rarity).Replace("+", "_plus");
	}

	public static string getCardBackGroundImagePath(ChipAttribute attribute, Rarity rarity)
	{
		// Adds the folder and the .ast extension, e.g. "CardBackGround/bg_red_SSR.ast".
		return "CardBackGround/" + getCardBackGroundImageFileName(attribute, rarity) + ".ast";
	}

	public static string getSelectSortNameByType(SortType type)
	{
		switch (type) {
		case SortType.NO:	return "sort_no";
		case SortType.RARE:	return "sort_rare";
		case SortType.LABO:	return "sort_labo";
		}
		return string.Empty;
	}

	// Stage conditions hold one bit per value (rarity, category or attribute).
	public static bool isBitMatchTiedConditions(int conditions, int value)
	{
		// The range check matters because C# masks an int shift count to its low five bits:
		// without it, 1 << 32 would be 1 and test bit 0.
		if (value < 0 || value >= 32) {
			return false;
		}
		// E.g. conditions 6 (binary 110) matches values 1 and 2 but not 0. Value 31 tests the sign
		// bit, which still compares as non-zero when set.
		return (conditions & (1 << value)) != 0;
	}
}
