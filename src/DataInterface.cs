/*
 * Holds the data objects exchanged with the server and passed between scenes: tutorial and
 * character-creation results, app info, decks and slots, user status, invites, items, shops and
 * gacha, evolution recipes, friends, messages, stories, quests and active users. Most types are
 * plain field holders whose constructors reset fields to zero, false, null or an empty string.
 * Types derived from libmwf.Connect.DataInterface wrap a response, and nested plain classes carry
 * the records inside it. Many fields use short names with a longer property alias, and both read
 * and write the same storage. Real logic is limited to a few places: ShopInfo turns its time
 * strings into Unix times, RecipeElement and Recipe classify and match evolution elements, Deck
 * and Slot log their contents, and the copy methods overwrite one instance with another's fields.
 */
using System.Collections.Generic;

[System.Serializable]
public class GetCharacterParameter : libmwf.Connect.DataInterface
{
    public bool isResult;
    public bool isCharacterParameterCreated;

    public GetCharacterParameter()
    {
        isResult = false;
        isCharacterParameterCreated = false;
    }

    /// <summary>
    /// Overwrites both flags with those of other; a null argument returns early and leaves this
    /// instance unchanged.
    /// </summary>
    public void copy(GetCharacterParameter other)
    {
        if (other == null)
            return;

        this.isResult = other.isResult;
        this.isCharacterParameterCreated = other.isCharacterParameterCreated;
    }
}

[System.Serializable]
public class TutorialProgress : libmwf.Connect.DataInterface
{
    public bool isResult;
    public TutorialProgressData progress;

    public TutorialProgress()
    {
        this.isResult = false;
        this.progress = null;
    }

    /// <summary>
    /// Copies the result flag and the progress reference. TutorialProgressData is a class, so after
    /// the copy both objects point at the same progress instance, and a change made through one is
    /// visible through the other. A null argument leaves this instance as it was.
    /// </summary>
    public void copy(TutorialProgress other)
    {
        if (other == null)
            return;

        this.isResult = other.isResult;
        this.progress = other.progress;
    }
}

[System.Serializable]
public class TutorialResultResponse : libmwf.Connect.DataInterface
{
    public bool isResult;

    public TutorialResultResponse()
    {
        this.isResult = false;
    }

    /// <summary>
    /// Overwrites isResult from other; a null argument is ignored and the current value is kept.
    /// </summary>
    public void copy(TutorialResultResponse other)
    {
        if (other == null)
            return;

        this.isResult = other.isResult;
    }
}

[System.Serializable]
public class TutorialProgressData
{
    /// <summary>
    /// The constructor leaves both progressId and status at 0 until the server data is filled in.
    /// </summary>
    public int progressId;
    public int status;

    public TutorialProgressData()
    {
        this.progressId = 0;
        this.status = 0;
    }
}

[System.Serializable]
public class TutorialStageData : libmwf.Connect.DataInterface
{
    public BattleManager.StageData stageData;
    /// <summary>
    /// Left null by the constructor; code reading it must handle an unset placement array.
    /// </summary>
    public int[] chipPlacement;

    public TutorialStageData()
    {
        this.stageData = null;
        this.chipPlacement = null;
    }
}

[System.Serializable]
public class TutorialQuestResultData : libmwf.Connect.DataInterface
{
    public QuestResultData resultData;
    public string leaderName;

    public TutorialQuestResultData()
    {
        this.resultData = null;
        this.leaderName = string.Empty;
    }
}

/// <summary>
/// Has no constructor, so mid starts at 0 and list stays null until it is assigned.
/// </summary>
[System.Serializable]
public class LimitBreakSubList
{
    public ulong mid;
    public ulong[] list;
}
//---------------------------------------------------------
// [アプリ情報] 情報取得API
//---------------------------------------------------------
[System.Serializable]
public class AppInfomation : libmwf.Connect.DataInterface
{ public AppInfoCommon data; }

/// <summary>
/// Has no constructor, so every string here stays null and both flags stay false until the fields
/// are filled.
/// </summary>
[System.Serializable]
public class AppInfoCommon
{
    public bool isExam;
    public bool existUpdate;

    public string resourceVersion;
    public string serverVersion;

    public string officialURL;			// 公式URL
    public string FAQURL;				// よくある質問URL
    public string inquiryPageURL;		// お問い合わせURL
    public string informationURL;		// インフォメーションURL

    public string updateURLIOS;			// IOSアップデート用URL
    public string updateURLAndroid;		// Android用アップデートURL
    public string reviewURL;			// レビューURL
    public string modelChangeURL;		// モデルチェンジURL
}

// ----------------------------------------------
// 汎用
// ----------------------------------------------
public class ConnectResultNotice : libmwf.Connect.DataInterface {
	/// <summary>
	/// Defaults to false when the response does not set it.
	/// </summary>
	public bool result;
}

public class ConnectReturnCode : libmwf.Connect.DataInterface {
	public int returnCode;
}

//---------------------------------------------------------
// [DL] マスターデータ
//---------------------------------------------------------
[System.Serializable]
public class RankMaster
{
	/// <summary>
	/// Unsigned pair with no constructor; both values start at 0.
	/// </summary>
	public uint rank;
	public uint value;
}

public class RankMasterList : libmwf.Connect.DataInterface {
	public RankMaster[] masterList;
	/// <summary>
	/// Starts with no list; masterList stays null until a response fills it.
	/// </summary>
	public RankMasterList() {
		this.masterList = null;
	}
}

//---------------------------------------------------------
// カードリストの取得
//---------------------------------------------------------
public class CardSlotList : libmwf.Connect.DataInterface {
	/// <summary>
	/// Null until filled, so an empty response is different from a zero-length array.
	/// </summary>
	public MenuCardParam[] cardSlots;
	public CardSlotList() {
		this.cardSlots = null;
	}
}

//---------------------------------------------------------
// デッキ情報
//---------------------------------------------------------
public class DLDeckList : libmwf.Connect.DataInterface {
	/// <summary>
	/// Null until filled; the constructor does not allocate an empty array.
	/// </summary>
	public Deck[] deckList;
	public DLDeckList() {
		this.deckList = null;
	}
}

public class GameUserStatusData : libmwf.Connect.DataInterface {
	public GameUserStatus userStatus;

	/// <summary>
	/// Does nothing, so userStatus stays null until it is assigned.
	/// </summary>
	public GameUserStatusData() {
	}
}

/// <summary>
/// クライアント Deckデータ
/// </summary>
[System.Serializable]
public class Deck {
	/// <summary>
	/// Starts at 0 from the constructor, together with inventory_id.
	/// </summary>
	public int deckType;			// デッキタイプ
	public ulong inventory_id;  		// 装備インベントリID
	/// <summary>
	/// The constructor leaves slots null, and debug reads it directly.
	/// </summary>
	public Slot[] slots;

	public Deck() {
		deckType = 0;
		inventory_id = (ulong)0;
		slots = null;
	}

	/// <summary>
	/// Logs deckType, inventory_id and the slot count, then asks each Slot to log itself. It reads
	/// slots.Length and iterates slots, so slots must already be assigned; the constructor alone
	/// leaves it null.
	/// </summary>
	public void debug() {
		MBEDebug.Log("deckType:" + deckType.ToString());
		MBEDebug.Log("inventory_id:" + inventory_id.ToString());
		MBEDebug.Log("slotCount:" + slots.Length.ToString());

		foreach (Slot slot in slots)
		{
			slot.debug();
		}
	}
}

/// <summary>
/// クライアント Slotデータ
/// </summary>
[System.Serializable]
public class Slot{
	public ulong slot_id;		// スロット番号
	public ulong instance_id;		// 配置したキャラクター
	public int status;			// 状態
	public Slot(){
		slot_id = (ulong)0;
		instance_id = (ulong)0;
		status = 0;
	}

	/// <summary>
	/// Writes slot_id, instance_id and status to the log, one line each; Deck.debug calls it once
	/// per slot.
	/// </summary>
	public void debug() {
		MBEDebug.Log("slot_id:" + slot_id.ToString());
		MBEDebug.Log("instance_id:" + instance_id.ToString());
		MBEDebug.Log("status:" + status.ToString());
	}
}

public class InviteData : libmwf.Connect.DataInterface
{
    /// <summary>
    /// Default null; the wrapper has no constructor that creates an InData.
    /// </summary>
    public InData inviteData;
}

[System.Serializable]
public class InData
{
    public string inviteCode;
    public int inviteCount;
    public int invitedCount;
    public InviteRewardData[] inviteRewardData;

    /// <summary>
    /// Starts with an empty invite code, zero counts and no reward array.
    /// </summary>
    public InData()
    {
        inviteCode = string.Empty;
        inviteCount = 0;
        invitedCount = 0;
        inviteRewardData = null;
    }
}

[System.Serializable]
public class InviteRewardData
{
    /// <summary>
    /// Each field is reset by the constructor, and the strings start empty rather than null.
    /// </summary>
    public int manageId;
    public string resource;
    public string category;
    public int count;
    public string display_name;
    public string display_item_unit;

    public InviteRewardData()
    {
        manageId = 0;
        resource = string.Empty;
        category = string.Empty;
        count = 0;
        display_name = string.Empty;
        display_item_unit = string.Empty;
    }
}

[System.Serializable]
public class GameUserStatus
{
    //<name of player>
    public string n;
    /// <summary>
    /// The name property and the field n share one value, so setting either changes what the other
    /// returns.
    /// </summary>
    public string name { get { return n; } set { n = value; } }

    //<level of player>
    public int lv;
    /// <summary>
    /// Alias for lv; the constructor does not set lv, so it keeps its default of 0.
    /// </summary>
    public int level { get { return lv; } set { lv = value; } }

    //<friend code of player>
    public string code;
    //<exp of player>
    public int exp;
    //<next exp of player>
    public int nexp;
    //<burst exp of player>
    public int bexp;
    //<comboupexp of player>
    public int snexp;
    //<profile of player>
    public string profile;

    //<deck capacity of player>
    public int mdc;
    /// <summary>
    /// Alias for mdc, which the constructor sets to 0 explicitly.
    /// </summary>
    public int deckCost { get { return mdc; } set { mdc = value; } }

    //<max number of slots that can be held in inventory>
    public int mislo;
    public int inventoryMaxSlot { get { return mislo; } set { mislo = value; } }

    //<max number of slots that can be extended>
    public int mexslo;
    public int extensionMaxSlot { get { return mexslo; } set { mexslo = value; } }

    //<max stamina of player>
    public int ms;
    public int staminaMax { get { return ms; } set { ms = value; } }

    //<the number of gems/RMoney currently possessed by player>
    public int fmoney;
    /// <summary>
    /// Alias over fmoney; payRmoney below does the same for pmoney, and the two are separate
    /// counts.
    /// </summary>
    public int freeRmoney { get { return fmoney; } set { fmoney = value; } }

    //<paid the number of gems/RMoney currently possessed by player>
    public int pmoney;
    public int payRmoney { get { return pmoney; } set { pmoney = value; } }
    //<gmoney of player>
    public int gmoney;
    //<friend list length of player>
    public int flen;
    /// <summary>
    /// Alias for flen; friendMax below wraps mflen the same way.
    /// </summary>
    public int friendCount { get { return flen; } set { flen = value; } }

    //<friend list max of player>
    public int mflen;
    public int friendMax { get { return mflen; } set { mflen = value; } }

    //<picmax of player>
    public int picmax;
    //<piccount of player>
    public int piccount;

    //<star of player>
    public int star;
    //<gpoint of player>
    public int gpoint;
    //<combo of player>
    public int combo;

    /// <summary>
    /// Sets n to empty and zeroes several counters. Fields it does not touch, such as lv, exp,
    /// nexp, flen, mflen, picmax and gpoint, keep their defaults of 0, and code and profile stay
    /// null.
    /// </summary>
    public GameUserStatus()
    {
        n = string.Empty;
        mdc = 0;
        mislo = 0;
        mexslo = 0;
        ms = 0;
        fmoney = 0;
        pmoney = 0;
        gmoney = 0;
        star = 0;
        combo = 0;
    }
}

[System.Serializable]
public class MessageStatus
{
    /// <summary>
    /// Both counts start at 0 from the constructor.
    /// </summary>
    public int unreadMsgCount;
    public int friendReqCount;

    public MessageStatus()
    {
        unreadMsgCount = 0;
        friendReqCount = 0;
    }
}

//---------------------------------------------------------
// アイテム系
//---------------------------------------------------------
[System.Serializable]
public class ItemParams
{
	/// <summary>
	/// All text fields start empty and all numbers start at 0.
	/// </summary>
	public string display_name;
	public string resource;
	public string explanation;
	public string master_category;
	public string countstr;
	public int price;
	public int limit;
	public int rare;

	public ItemParams()
	{
		display_name = string.Empty;
		resource = string.Empty;
		explanation = string.Empty;
		master_category = string.Empty;
		countstr = string.Empty;
		price = 0;
		limit = 0;
		rare = 0;
	}
}

[System.Serializable]
public class ItemInfo
{
	/// <summary>
	/// The constructor sets manageId to 0, count to 0 and leaves master null, so master must be
	/// checked before use.
	/// </summary>
	public ulong manageId;
	public int count;
	public ItemParams master;

	public ItemInfo()
	{
		count = 0;
		master = null;
		manageId = 0;
	}
}

[System.Serializable]
public class ItemList : libmwf.Connect.DataInterface
{
	/// <summary>
	/// Null until filled.
	/// </summary>
	public ItemInfo[] itemList;

	public ItemList()
	{
		itemList = null;
	}
}

//---------------------------------------------------------
// ショップ系
//---------------------------------------------------------
[System.Serializable]
public class ShopCampaignInfo
{
	/// <summary>
	/// Constructor resets both counters to 0 and all text fields to empty strings.
	/// </summary>
	public int limit_count;
	public int count_type;
	public string title_text;
	public string body_text;
	public string res;
	public string res_bg;

	public ShopCampaignInfo()
	{
		limit_count = 0;
		count_type = 0;
		title_text = string.Empty;
		body_text = string.Empty;
		res = string.Empty;
		res_bg = string.Empty;
	}
}

[System.Serializable]
public class SaleItemInfo
{
    /// <summary>
    /// Like the other short fields here, id has a longer property alias, itemId, that reads and
    /// writes the same value.
    /// </summary>
    public ulong id;
    public ulong itemId { get { return id; } set { id = value; } }
    public string n;
    public string name { get { return n; } set { n = value; } }

	public string res;
    public string resource { get { return res; } set { res = value; } }

    public int p;
    public int price { get { return p; } set { p = value; } }

    public int c;
    public int count { get { return c; } set { c = value; } }

    public int sc;
    public int subCount { get { return sc; } set { sc = value; } }

    public int mc;
    public int mainCount { get { return mc; } set { mc = value; } }

    public string prod;
    public string product { get { return prod; } set { prod = value; } }

    public ShopCampaignInfo campaign;
    public ShopCampaignInfo Campaign{ get{ return campaign; } set{ campaign = value; } }

    public int sn;
    public int sortNo{ get{ return sn; } set{ sn = value; } }

    /// <summary>
    /// Resets most fields through their property aliases, which has the same effect as writing the
    /// short fields. The sc and mc fields are not set here, so subCount and mainCount stay 0 by
    /// default; campaign starts null.
    /// </summary>
    public SaleItemInfo()
    {
        itemId = 0;
        name = string.Empty;
        resource = string.Empty;
        price = 0;
        count = 0;
        product = string.Empty;
        campaign = null;
		sn = 0;
	}
}

[System.Serializable]
public class ShopInfo
{
    /// <summary>
    /// The short fields of ShopInfo each pair with a property alias below that shares storage with
    /// them.
    /// </summary>
    public uint id;
    public uint shop_id { get { return id; } set { id = value; } }

    public int ct;
    public int category { get { return ct; } set { ct = value; } }

    public string n;
    public string name { get { return n; } set { n = value; } }

    public string res;
    public string resource { get { return res; } set { res = value; } }

    public string txt;
    public string explanation { get { return txt; } set { txt = value; } }

    public int s;
    public int open_status { get { return s; } set { s = value; } }

    public string ctxt;
    public string CampaignText { get { return ctxt; } set { ctxt = value; } }

	/// <summary>
	/// Converts the start string st with the yyyy-MM-dd HH:mm:ss format. An empty st falls back to
	/// the same 2000-01-01 00:00:00 value the constructor assigns, so a fresh ShopInfo and one with
	/// an empty start string report the same open time.
	/// </summary>
	public long OpenTime{
		get{
			if (st.Length <= 0) {
				return UnixTime.getUnixTimeByFormatString("2000-01-01 00:00:00", "yyyy-MM-dd HH:mm:ss");
			} else {
				return UnixTime.getUnixTimeByFormatString(st, "yyyy-MM-dd HH:mm:ss");
			}
		}
	}

	/// <summary>
	/// Mirrors OpenTime for the end string et, with the same format and the same 2000-01-01
	/// 00:00:00 fallback for an empty string.
	/// </summary>
	public long CloseTime{
		get{
			if (et.Length <= 0) {
				return UnixTime.getUnixTimeByFormatString("2000-01-01 00:00:00", "yyyy-MM-dd HH:mm:ss");
			} else {
				return UnixTime.getUnixTimeByFormatString(et, "yyyy-MM-dd HH:mm:ss");
			}
		}
	}

    /// <summary>
    /// Must use the yyyy-MM-dd HH:mm:ss layout that OpenTime parses; et below feeds CloseTime the
    /// same way.
    /// </summary>
    public string st;
    public string OpenTimeToString { get { return st; } set { st = value; } }
    public string et;
	public string CloseTimeToString { get { return et; } set { et = value; } }
	public int type;
	public int ShopType { get { return type; } set { type = value; } }

    public int sn;
	public int SortNo{ get{ return sn; } set{ sn = value; } }

    /// <summary>
    /// saleItemList is a read-only alias; slist itself can still be assigned directly.
    /// </summary>
    public SaleItemInfo[] slist;
    public SaleItemInfo[] saleItemList { get { return slist; } }

	/// <summary>
	/// True only when slist exists and has at least one entry. For example, a null list or a
	/// zero-length list both give false. It does not look at open_status or at the open and close
	/// times.
	/// </summary>
	public bool IsOpen{
		get{
			if (slist != null) {
				return slist.Length > 0;
			} else
				return false;
		}
	}

	/// <summary>
	/// Presets st and et to the date string used as the empty-string fallback, so OpenTime and
	/// CloseTime can be read on a new instance.
	/// </summary>
	public ShopInfo()
	{
		id = 0;
		ct = 0;
		type = 0;
		n = string.Empty;
		res = string.Empty;
		txt = string.Empty;
		ctxt = string.Empty;
		s = 0;
		st = "2000-01-01 00:00:00";
		et = "2000-01-01 00:00:00";
		sn = 0;
		slist = null;
	}
}

[System.Serializable]
public class ShopList : libmwf.Connect.DataInterface
{
	/// <summary>
	/// Null until filled; shopHash is a separate string that starts empty.
	/// </summary>
	public ShopInfo[] shopList;
	public string shopHash;

	public ShopList()
	{
		shopList = null;
		shopHash = string.Empty;
	}
}

[System.Serializable]
public class GachaShopList : libmwf.Connect.DataInterface
{
	public GachaShopInfo[] shopList;
	/// <summary>
	/// The constructor resets only shopList, so gachaStepInfo keeps its default of null.
	/// </summary>
	public GachaStepupInfo[] gachaStepInfo;
	public GachaShopList()
	{
		shopList = null;
	}
}

[System.Serializable]
public class NewGetFlagDownData : libmwf.Connect.DataInterface
{
	/// <summary>
	/// No constructor, so the array stays null until assigned.
	/// </summary>
	public NewGetFlagData[] newGetFlagList;
}

[System.Serializable]
public class PictureBookDownData : libmwf.Connect.DataInterface
{
	public PictureBookCard[] cardList;
}

[System.Serializable]
public class NewGetFlagData
{
	/// <summary>
	/// Pairs a card instance with its flag value, exactly as stored here.
	/// </summary>
	public ulong instance_id;
	public uint new_get_flag;
}

[System.Serializable]
public class GachaShopInfo
{
	// gacha_type values of the paid draws (4 is paid with a ticket item).
	public enum TYPE
	{
		PAY_ONCE = 1,
		PAY_MULTI = 2,
		TICKET = 4,
	}

	/// <summary>
	/// Identifies this gacha shop entry; gacha_type holds values such as those in TYPE.
	/// </summary>
	public uint lotteryshop_id;
	public int category;               //	ショップカテゴリ
	public int price;                  //	ショップ価格
	public int buy_count;              //	購入数
	public int multi_count;            //	連続抽選回数

	public string name;            //	ショップ名
	public string resource;        //	ショップ画像
	public string explanation;     //	説明文
	public string itemName;        //  アイテムの名前

	public int gacha_type;             //  ガチャ分類
	public int gacha_group;            //  ガチャ固有のグループ
	public ulong pmndid;
	public int sort_no;                //  ガチャの表示順
	public int open_status;            //  表示・抽選状態
	public int limit_count;            //  制限回数
	public int lot_count;              //  累計回数
	public bool is_close;              //  閉店状態
	/// <summary>
	/// Stored as int, while the start and end times below are ulong fields.
	/// </summary>
	public int close_time;
	public GachaInfoData[] info_card_list;
	public RareWeightData[] rare_weight_list;
	public LotItemData[] lot_item_list;     //	排出物
	/// <summary>
	/// The step fields chain entries: next_step_lottery_id holds the next step, and
	/// step_group_loop_count holds how many times the group loops.
	/// </summary>
	public int step_group_id;          //  ステップのグループID
	public uint next_lottery_id;
	public uint next_step_lottery_id;  //  次のステップ
	public int step_group_loop_count;  //  ステップのループ回数
	public string step_res_url;
	public ulong beginner_start_time;  //  ビギナー開催時間
	public ulong beginner_end_time;    //  ビギナー終了時間
	public ulong start_time;           //  開催開始時間
	public ulong end_time;             //  開催終了時間

	/// <summary>
	/// Zeroes every number, empties every string, sets is_close to false and leaves the three lists
	/// null.
	/// </summary>
	public GachaShopInfo()
	{
		lotteryshop_id = 0;
		category = 0;
		price = 0;
		buy_count = 0;
		multi_count = 0;
		name = string.Empty;
		resource = string.Empty;
		explanation = string.Empty;
		gacha_type = 0;
		gacha_group = 0;
		pmndid = 0;
		sort_no = 0;
		open_status = 0;
		limit_count = 0;
		lot_count = 0;
		is_close = false;
		close_time = 0;
		info_card_list = null;
		rare_weight_list = null;
		lot_item_list = null;
		step_group_id = 0;
		next_lottery_id = 0;
		next_step_lottery_id = 0;
		step_group_loop_count = 0;
		step_res_url = string.Empty;
		beginner_start_time = 0;
		beginner_end_time = 0;
		start_time = 0;
		end_time = 0;
	}
}

[System.Serializable]
public class GachaStepupInfo
{
	/// <summary>
	/// Starts at 0 along with the other step fields.
	/// </summary>
	public int gachaGroup;				//	ステップアップガチャのグループ番号
	public uint stepId;					//	抽選ガチャＩＤ
	public int stepNum;						//	ステップ数
	public int stepMax;						//	ステップの最大数
	public int setNum;

	public GachaStepupInfo()
	{
		gachaGroup = 0;
		stepId = 0;
		stepNum = 0;
		stepMax = 0;
		setNum = 0;
	}
}

/// <summary>
/// Not marked serializable, and its aliases are read-only, so the short fields are the only place
/// to set values.
/// </summary>
public class RareWeightData
{
    public int r;   //R	レアリティ
    public int rare { get { return r; } }
    /// <summary>
    /// The weight is held as a string, not a number.
    /// </summary>
    public string w;    //W 重み
    public string weight { get { return w; } }
}

[System.Serializable]
public class LotItemData
{
    /// <summary>
    /// Each short field has a getter-only alias; writes must go to the field itself.
    /// </summary>
    public string w;
    public string weight { get { return w; } }
    public string n;
    public string name { get { return n; } }
    public int r;
    public int rare { get { return r; } }
    public int c;
    public int category { get { return c; } }
    public int a;
    public int attribute { get { return a; } }
}

[System.Serializable]
public class GachaInfoData
{
    /// <summary>
    /// Typed with AppDefine enums, so the stored values go straight into those enum types.
    /// </summary>
    public AppDefine.Rarity r;      //レア度
    public AppDefine.Rarity rare { get { return r; } }
    public AppDefine.ChipAttribute att; //属性
    public AppDefine.ChipAttribute attribute { get { return att; } }

    public string n;    //名前
    public string name { get { return n; } }
    public string res;
    public string resource { get { return res; } }

    public AppDefine.CardCategory ct;//CardCategory
    public AppDefine.CardCategory card_category { get { return ct; } }
    public int ma;       //攻撃力最高値
    public int attack_max { get { return ma; } }
    public int mh;       //体力最高値
    public int hitpoint_max { get { return mh; } }
    public int mr;       //回復力最高値
    public int recovery_max { get { return mr; } }

    public string cv;       //声優
    public string cvname { get { return cv; } }
    public string sn;       //スキル名
    public string skill_name { get { return sn; } }
    public string sd;       //スキル
    public string skill_detail { get { return sd; } }
    public string lsn;
    public string leader_skill_name { get { return lsn; } }
    public string lsd;
    public string leader_skill_detail { get { return lsd; } }
}

[System.Serializable]
public class RecipeElement
{
    /// <summary>
    /// Holds the element type with an offset of 100; getElementType subtracts it before comparing
    /// with RecipeElementType.
    /// </summary>
    public int type;
    public int cond;
    /// <summary>
    /// For material elements it holds the manage id that isMatch compares; for a price element,
    /// Recipe.Price reads it as the price.
    /// </summary>
    public ulong value;

    public RecipeElement()
    {
        type = (int)0;
        cond = (int)0;
        value = (ulong)0;
    }

    /// <summary>
    /// A null card gives false. Only the five MATERIAL types can match, by comparing value with the
    /// card's manageId; any other type stays false. A match is then narrowed by cond: NONE keeps
    /// true, each LIMIT_BREAK_n needs limitBreakCount to equal n exactly (cond LIMIT_BREAK_2 with a
    /// count of 3 gives false), and LEVEL_MAX needs level to be at least level_max_default.
    /// LOVE_MAX and any cond value not listed leave the match true.
    /// </summary>
    public bool isMatch(MenuCardParam param)
    {
        bool ret = false;
        if (param == null)
        {
            return ret;
        }

        switch (getElementType())
        {
            case AppDefine.RecipeElementType.MATERIAL1:
            case AppDefine.RecipeElementType.MATERIAL2:
            case AppDefine.RecipeElementType.MATERIAL3:
            case AppDefine.RecipeElementType.MATERIAL4:
            case AppDefine.RecipeElementType.MATERIAL5:
                ret = (value == param.manageId);
                break;
        }

        if (ret)
        {
            switch (cond)
            {
                case (int)AppDefine.RecipeTypeConditions.NONE:
                    ret = true;
                    break;
                case (int)AppDefine.RecipeTypeConditions.LIMIT_BREAK_1:
                    ret = (param.limitBreakCount == 1);
                    break;
                case (int)AppDefine.RecipeTypeConditions.LIMIT_BREAK_2:
                    ret = (param.limitBreakCount == 2);
                    break;
                case (int)AppDefine.RecipeTypeConditions.LIMIT_BREAK_3:
                    ret = (param.limitBreakCount == 3);
                    break;
                case (int)AppDefine.RecipeTypeConditions.LIMIT_BREAK_4:
                    ret = (param.limitBreakCount == 4);
                    break;
                case (int)AppDefine.RecipeTypeConditions.LEVEL_MAX:
                    ret = (param.level_max_default <= param.level);
                    break;
                case (int)AppDefine.RecipeTypeConditions.LOVE_MAX:
                    break;
            }
        }

        return ret;
    }

    /// <summary>
    /// Removes the offset of 100: a stored type of 105 becomes the RecipeElementType whose value is
    /// 5.
    /// </summary>
    public AppDefine.RecipeElementType getElementType()
    {
        return (AppDefine.RecipeElementType)(type - 100);
    }
}

[System.Serializable]
public class EvolutionCardParam
{
    /// <summary> 体力 </summary>
    public int hitpoint;

    /// <summary> 攻撃力 </summary>
    public int attack;

    /// <summary> 回復力 </summary>
    public int recovery;

    /// <summary> 必要ゲームマネー </summary>
    public int cost;

    /// <summary> 表示名 </summary>
    public string display_name;

    /// <summary> リソース </summary>
    public string resource;

    public EvolutionCardParam()
    {
        hitpoint = 0;
        attack = 0;
        recovery = 0;
        cost = 0;
        display_name = string.Empty;
        resource = string.Empty;
    }
}

[System.Serializable]
public class Recipe
{
    public int recipeId;
    public RecipeElement[] elementList;
    public ulong afterManageId;
    /// <summary>
    /// Created by the constructor, unlike baseCardParam, which starts null.
    /// </summary>
    public MenuCardParam evolutionCardParam;
    public MenuCardParam baseCardParam;
    /// <summary>
    /// Starts at MATERIAL_SHORTAGE until something else sets it.
    /// </summary>
    public AppDefine.EvolutionType state;
	/// <summary>
	/// This field is separate from the Price property below, which reads the PRICE element and
	/// never looks at this field.
	/// </summary>
	public int price;

    /// <summary>
    /// Gives a new recipe an empty evolutionCardParam, no base card, no elements and a zero price.
    /// </summary>
    public Recipe()
    {
        recipeId = 0;
        afterManageId = (ulong)0;
        elementList = null;
        baseCardParam = null;
        evolutionCardParam = new MenuCardParam();
        state = AppDefine.EvolutionType.MATERIAL_SHORTAGE;
		price = 0;
    }

    /// <summary>
    /// Counts the elements whose type is one of MATERIAL1 to MATERIAL5 and ignores all others. A
    /// null list gives 0; a list with two material elements and one price element gives 2.
    /// </summary>
    public int MaterialCount
    {
        get
        {
            if (elementList == null)
            {
                return (0);
            }

            int count = 0;
            foreach (RecipeElement element in elementList)
            {
                switch (element.getElementType())
                {
                    case AppDefine.RecipeElementType.MATERIAL1:
                    case AppDefine.RecipeElementType.MATERIAL2:
                    case AppDefine.RecipeElementType.MATERIAL3:
                    case AppDefine.RecipeElementType.MATERIAL4:
                    case AppDefine.RecipeElementType.MATERIAL5:
                        ++count;
                        break;
                }
            }

            return count;
        }
    }

    /// <summary>
    /// Scans elementList for PRICE elements and casts their value to int. If there are several, the
    /// last one in list order wins; if there are none, or the list is null, the result is 0.
    /// </summary>
    public int Price
    {
        get 
		{
			int ret = 0;
			if (elementList == null) 
			{
				return ret;
			}

			foreach (RecipeElement element in elementList)
			{
				AppDefine.RecipeElementType type = element.getElementType();
				if (type != AppDefine.RecipeElementType.PRICE)
				{
					continue;
				}

				ret = (int)element.value;
			}

			return (ret);
        }
    }

    /// <summary>
    /// Looks up the wanted element type in AppDefine.ElementTypeIndexTable at index, and returns
    /// the first element of that type, or null if none exists. It iterates elementList without a
    /// null check, so the list must be assigned, and index must lie within the table.
    /// </summary>
    public RecipeElement getElementByIndex(int index)
    {
        foreach (RecipeElement element in elementList)
        {
            if (element.getElementType() != AppDefine.ElementTypeIndexTable[index])
            {
                continue;
            }

            return element;
        }

        return null;
    }
}

[System.Serializable]
public class RecipeList
{
    /// <summary>
    /// The constructor sets it to 0 and leaves recipeList null.
    /// </summary>
    public ulong manage_id;
    public Recipe[] recipeList;

    public RecipeList()
    {
        manage_id = (ulong)0;
        recipeList = null;
    }
}

#region CharacterListScene
/// <summary>
/// ステータスのアンロックなど、個別送信する用
/// </summary>
[System.Serializable]
public class ChangeLockStateConnectData : libmwf.Connect.DataInterface
{
    /// <summary>
    /// Sent as a single value for lock state changes.
    /// </summary>
    public int lockState;
}

/// <summary>
/// Pairs a card with whether it is placed in a deck.
/// </summary>
[System.Serializable]
public class CharacterListParam
{
    // カードの基本情報
    public MenuCardParam cardParameter;

    // デッキ編成したかどうか
    public bool isDeckSet;
}
#endregion

#region SupportScene
[System.Serializable]
public class SupportData
{
    // スカウト申請を送付してきているけど、フレンドになってないユーザー数
    public int notFriendCount;
    // フレンド数
    public int friendCount;
    // スカウト貢献ガチャポイント
    public int getGachaPoint;
    // 累計ガチャポイント
    public int totalGachaPoint;
    // 引いたガチャ回数
    public int gachaCount;

    /// <summary>
    /// The constructor sets it to null, and the count fields keep their default of 0.
    /// </summary>
    public GameUserStatus userStatus;

    public SupportData()
    {
        this.userStatus = null;
    }
}

[System.Serializable]
public class SupportDownloadData : libmwf.Connect.DataInterface
{
    // スカウト申請を送付してきているけど、フレンドになってないユーザー数
    public int notFriendCount;
    // フレンド数
    public int friendCount;
    // スカウト貢献ガチャポイント
    public int getGachaPoint;
    // 累計ガチャポイント
    public int totalGachaPoint;
    // 引いたガチャ回数
    public int gachaCount;

    /// <summary>
    /// Reset to null by the constructor and filled by copy or by the response.
    /// </summary>
    public GameUserStatus userStatus;

    public SupportDownloadData()
    {
        this.userStatus = null;
    }

    /// <summary>
    /// Copies the five counters and the userStatus reference from s. It has no null check, so s
    /// must not be null. After the copy, both objects share the same GameUserStatus instance.
    /// </summary>
    public void copy(SupportData s)
    {
        notFriendCount = s.notFriendCount;
        friendCount = s.friendCount;
        getGachaPoint = s.getGachaPoint;
        totalGachaPoint = s.totalGachaPoint;
        gachaCount = s.gachaCount;
        userStatus = s.userStatus;
    }
}

[System.Serializable]
public class SendDeckEditData : libmwf.Connect.DataInterface
{
    /// <summary> 
    /// サーバーにデッキの送信が成功したかどうか 
    /// </summary>
    public bool isResult;

    public SendDeckEditData()
    {
        // Starts false, so a response that never sets it reads as not sent.
        isResult = false;
    }
}
#endregion

#region FriendScene
[System.Serializable]
public class FriendParam
{
    //<characterId of player>
    public string characterId;
    //<friend code of player>
    public string friendCode;
    //<name of player>
    public string name;
    //<level of player>
    public int level;
    //<last login time>
    public int lastLoginTime;
    //<last update time>
    public int lastUpdateTime;
    //<last login of player>
    public string lastLogin;
    //<favorite>
    public bool favorite;

    //<leader card info of player>
    public MenuCardParam leader;
}

[System.Serializable]
public class DownloadFriendList : libmwf.Connect.DataInterface
{
	/// <summary>
	/// Has no initializer; the empty constructor leaves it null and friendMax at 0.
	/// </summary>
	public FriendParam[] friendList;
	public int friendMax;

	public DownloadFriendList()
	{
	}
}

[System.Serializable]
public class SerchResult : libmwf.Connect.DataInterface
{
    public Status status;
    /// <summary>
    /// Nested record for one search hit; leader holds an id string, and its level is held
    /// separately in leaderLevel.
    /// </summary>
    public class Status
    {
        public string characterId;        //id
        public string friendCode;        //code
        public string name;        //name
        public int level;        //level
        public string leader;        //leaderId
        public int leaderLevel;        //leaderLevel
        public string lastLogin;
    }

    /// <summary>
    /// Uses the search status type defined in FriendSerchScene.
    /// </summary>
    public FriendSerchScene.SerchStatus result;
}

[System.Serializable]
public class ReceiveResultData : libmwf.Connect.DataInterface
{
    // 承認の操作に成功したかどうか
    public int checkResult;
}
#endregion

#region CardViewScene
// ----------------------------------------------
// ストーリーマスター情報
// key : story_id
// ----------------------------------------------
[System.Serializable]
public class CardStoryData
{
    /// <summary>
    /// The key these records are stored under, as the section heading notes.
    /// </summary>
    public int story_id;
    public int card_unique_id;
    public int story_threshold;
    public string resource;
    public string display_name;
    public string character_name;
    public string asset_bundle;
    public AppDefine.ChipAttribute attribute;
    public AppDefine.CardCategory card_category;
    /// <summary>
    /// Starts at -1 instead of 0.
    /// </summary>
    public int status = -1;

    public CardStoryData()
    {
    }
}

[System.Serializable]
public class CardStoryList : libmwf.Connect.DataInterface
{
    /// <summary>
    /// Two string-keyed levels of dictionaries, with each inner value being one CardStoryData.
    /// </summary>
    public Dictionary<string, Dictionary<string, CardStoryData>> data;
}

[System.Serializable]
public class MainStoryList : libmwf.Connect.DataInterface
{
    /// <summary>
    /// A List rather than an array; it stays null until assigned.
    /// </summary>
    public List<MainStoryData> mainStoryList;
}

[System.Serializable]
public class MainStoryData
{
    public string story_id;
    public int status;

    /// <summary>
    /// Write-only property: setting localStatus writes status, and there is no getter.
    /// </summary>
    public int localStatus
    {
        set { this.status = value; }
    }
}
#endregion

#region GallaryScene
// 表示用カード情報
[System.Serializable]
public class PictureBookCard : libmwf.Connect.DataInterface
{
    /// <summary>
    /// Identifies the card; display_status holds its state as an int.
    /// </summary>
    public ulong manage_id;
    public int display_status;
    // No(リソースの番号を保有しているだけなので、表示順ではない)
    public int card_no;
    public string resource;
    public AppDefine.ChipAttribute attribute;
    public AppDefine.CardCategory card_category;
}
#endregion

#region MessageList
[System.Serializable]
public class Message
{
    /// <summary>
    /// Ids are strings, and status uses the four states listed in its comment.
    /// </summary>
    public string messageId;        // メール管理ID
    public string title;        // メールタイトル
    public string body;        // メール正文(HTMLもあり)
    public string sendTime;        // メール届いた時間
    public string senderName;        // メール送信者
    public string senderIcon;        // メール送信者画像
    public int status;        // 0未読メール / 1開封メール / 2添付ファイル未受取メール / 3添付ファイル受取済メール
    public string attach_resource;        // 添付ファイル画像
    public string attach_category;        // 添付ファイル区分
}

[System.Serializable]
public class DownloadFriendRequest
{
    public string characterId;
    public string name;
    public string leader;
    public int level;
    /// <summary>
    /// Kept as strings, with no parsing done here.
    /// </summary>
    public string recieveDate;
    public string lastLogin;
}

[System.Serializable]
public class MessageList : libmwf.Connect.DataInterface
{
    // メールデータの配列
    public Message[] messageList;
    // サーバーからとってくるフレンド申請
    public DownloadFriendRequest[] requestList;
}

[System.Serializable]
public class MessageRecieveResult : libmwf.Connect.DataInterface
{
    public bool result;        // 成功かどうか

    /// <summary>
    /// Received attachments as strings; the money, charge and gpoint counts below are kept beside
    /// them.
    /// </summary>
    public string[] attaches;

    public int money;
    public int charge;
    public int gpoint;

    /// <summary>
    /// Cards and items granted by the receive are returned in separate arrays.
    /// </summary>
    public MenuCardParam[] card;
    public ItemInfo[] addItemlist;
}

[System.Serializable]
public class MessageRecieveAllResult : libmwf.Connect.DataInterface
{
    // 成功したメールの配列
    public string[] ids;

    // 受け取った添付ファイルの配列
    public string[] attaches;

    // 受け取れなかった添付ファイルの配列
    public string[] failed;

    /// <summary>
    /// Totals received in a bulk receive; failed lists the attachments that could not be received.
    /// </summary>
    public int money;
    public int charge;
    public int gpoint;

    // 受け取ったカードの配列
    public MenuCardParam[] card;
    // うけとったアイテムの配列
    public ItemInfo[] addItemlist;
}

[System.Serializable]
public class MessageDeleteList : libmwf.Connect.DataInterface
{
    // 削除したメールの配列
    public string[] ids;
}
#endregion

[System.Serializable]
public class UpdateUserNameResult : libmwf.Connect.DataInterface
{
    /// <summary>
    /// Returned together with the flag that marks it as an NG word.
    /// </summary>
    public string checkword;
    public bool isNGWord;
}

// キャラクター情報登録の通信結果
[System.Serializable]
public class CreateCharacterData : libmwf.Connect.DataInterface
{
    public bool isResult;           // サーバーからの成功値
    public bool isNGWord;           // NGワードだった
    public bool isOutOfRange;       // 名前字数オーバー
    public int inviteResult;		// 招待結果

    public string name;             // 名前

    /// <summary>
    /// Clears every flag, sets inviteResult to 0 and empties the name, so a copy from a default
    /// instance resets all fields.
    /// </summary>
    public CreateCharacterData()
    {
        this.isResult = false;
        this.isNGWord = false;
        this.isOutOfRange = false;
        this.inviteResult = 0;
        this.name = string.Empty;
    }

    /// <summary>
    /// Copies all five fields from other; a null argument returns without changing anything.
    /// </summary>
    public void copy(CreateCharacterData other)
    {
        if (other == null)
            return;

        this.isResult = other.isResult;
        this.isNGWord = other.isNGWord;
        this.isOutOfRange = other.isOutOfRange;
        this.inviteResult = other.inviteResult;
        this.name = other.name;
    }
}

#region CompositionScene
[System.Serializable]
public class CompositionResultData : libmwf.Connect.DataInterface
{
    // 変更前の合成用ゲームマネー
    public int beforeGameMoney;
    // 合成に使用したゲームマネー
    public int totalGameMoneyCost;
    // 変更後の合成用ゲームマネー
    public int afterGameMoney;
    // 完璧かどうか
    public bool perfect;
    // レアカードが入っていたかどうか
    public bool inRareCard;
    // 同じカードがはいっていたかどうか
    public bool inSameCard;
    // 合成用ゲームマネーが足りているかどうか
    public bool shortageGameMoney;
    /// <summary>
	/// 消費したカードのLimitBreak情報が含まれているかどうか
	/// </summary>
	public bool isLimitBreak;

	// 消費カード情報
	public MenuCardParam[] param;
}
#endregion CompositionScene
#region PartyEditScene
[System.Serializable]
public class DownloadCompositionData : libmwf.Connect.DataInterface
{
    // ベースカードの配列
	public System.Collections.Generic.List<CharacterIconParam> baseCardList;
    // 素材カードの配列
	public System.Collections.Generic.List<CharacterIconParam> subCardList;
    // 現在選択されているデッキのインスタンスID配列
    public System.Collections.Generic.List<ulong> deckInstance;
}
#endregion

#region StartScene
// システムステータス取得
[System.Serializable]
public class StartData : libmwf.Connect.DataInterface
{
	/// <summary>
	/// The wrapper's data starts null; the values are read from StartDataCommon.
	/// </summary>
	public StartDataCommon data;

	public StartData()
	{
		data = null;
	}
}

[System.Serializable]
public class StartDataCommon
{
	public bool isResult;
    /// <summary>
    /// Null until filled, like the battleCode and cno defaults set below.
    /// </summary>
    public TutorialProgressData tutorialProgress;
    public string battleCode;
    public int cno;

    public StartDataCommon()
    {
        this.isResult = false;
        this.tutorialProgress = null;
        this.battleCode = string.Empty;
        this.cno = 0;
    }
}
#endregion

#region QuestMapScene
//---------------------------------------------------------
// クエスト
//---------------------------------------------------------
[System.Serializable]
public class QuestParams
{
	/// <summary>
	/// Unsigned id; ticketId below is a separate ulong.
	/// </summary>
	public uint questId;
	public string name;
	public string explanation;
	public int status;
	public int score;
	public int limit;
	public int stageMax;
	public int stageCount;
	public string resource;
	public string quest_resource;
	public int sortNo;
	public int category;
	public int questType;
	public int ticketLockCount;
	public string ticketLockItem;
	public ulong ticketId;
	/// <summary>
	/// Starts at 0 from the constructor.
	/// </summary>
	public int mLimitMinutes;

	public int campaign_type;
	public string campaign_resource;
	public int campaign_limit;
    // 新規開放 
    public bool isNewOpened;

	/// <summary>
	/// Resets most fields to zero or empty. quest_resource is not set, so it stays null, and
	/// isNewOpened stays false.
	/// </summary>
	public QuestParams()
	{
		name = string.Empty;
		explanation = string.Empty;
		status = 0;
		score = 0;
		limit = 0;
		questId = 0;
		stageMax = 0;
		stageCount = 0;
		resource = string.Empty;
		sortNo = 0;
		category = 0;
		questType = 0;
		ticketLockCount = 0;
		ticketLockItem = string.Empty;
		ticketId = 0;
		campaign_type = 0;
		campaign_resource = string.Empty;
		campaign_limit = 0;
		mLimitMinutes = 0;
	}
}
#endregion

#region PartySelectScene
[System.Serializable]
public class ActiveUserStatus
{
	//<characterId of player>
	public ulong characterId;
	//<friend code of player>
	public string friendCode;
	//<name of player>
	public string name;
	/// <summary>
	/// Kept as a string, while login and start are ints.
	/// </summary>
	public string limit;
	//<last login time>
	public int login;
	public int start;
	//<favorite>
	public int favorite;
	//<level of player>
	public int level;
    /// <summary>
    /// A bool flag next to favorite, which is held as an int.
    /// </summary>
    public bool isFriend;
    //<leader card info of player>
    public MenuCardParam leader;
}

[System.Serializable]
public class QuestData : libmwf.Connect.DataInterface
{
    /// <summary>
    /// Null until the response fills it.
    /// </summary>
    public QuestParams[] questParams;

	public QuestData()
	{
        questParams = null;
	}
}

[System.Serializable]
public class ActiveUserData : libmwf.Connect.DataInterface
{
    /// <summary>
    /// The constructor leaves this null; no empty array is created.
    /// </summary>
    public ActiveUserStatus[] activeUserList;

	public ActiveUserData()
	{
        activeUserList = null;
	}
}
#endregion

#region QuestListScene
/// <summary>
/// 再ナビゲートテキストデータ
/// </summary>
[System.Serializable]
public class NavigateTextData
{
    /// <summary>
    /// Each key holds a list of strings; the constructor starts with an empty key and no list.
    /// </summary>
    public string key;
    public string[] list;

    public NavigateTextData()
    {
        key = string.Empty;
        list = null;
    }
}
#endregion
