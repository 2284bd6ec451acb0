using UnityEngine;
using System.Collections.Generic;
using libmwf.Connect;
using GallerexGlobal.Data;

 [System.Serializable]
public class QuestStageData: DataInterface
{
	/// <summary>
	/// The array stays null until data is set, so an empty reply leaves no stage list to iterate.
	/// </summary>
	public QuestStageParams[] questStageParams;
	
	public QuestStageData(){
		questStageParams = null;
	}
}

[System.Serializable]
public class StaminaCheckResult: DataInterface
{
	public bool isSuccess;
	
	public StaminaCheckResult()
	{
		isSuccess = false;
	}
}

[System.Serializable]
public class RetryCheckResult: DataInterface
{
	public string key;
	
	public RetryCheckResult(){
		key = string.Empty;
	}
}

[System.Serializable]
public class UpdateStaminaResult: DataInterface
{
	public bool isSuccess;
	
	public UpdateStaminaResult(){
		isSuccess = false;
	}
}

[System.Serializable]
public class useTicketResult: DataInterface
{
	public bool isSuccess;
	public int useCount;
	
	public useTicketResult(){
		isSuccess = false;
		useCount = 0;
	}
}

//クエストデッキ情報.
[System.Serializable]
public class QuestDeckData
{
	///<summary>
	/// デッキID.
	///</summary>
	public int deckId;
	///<summary>
	/// カードスロット情報.
	///</summary>
	public MenuCardParam[] slotData;
	///<summary>
	/// プレイヤースキル名.
	///</summary>
	public string leaderSkillName;
	///<summary>
	/// プレイヤースキル内容.
	///</summary>
	public string leaderSkillInfo;
	
	public QuestDeckData()
	{
		deckId = 0;
		slotData = null;
		leaderSkillName = string.Empty;
		leaderSkillInfo = string.Empty;
	}
}

[System.Serializable]
public class QuestDeckListData: DataInterface
{
	public QuestDeckData[] myDeck;
	public MenuCardParam friendCard;
	public string friendLeaderSkillName;
	public string friendLeaderSkillInfo;
	
	public QuestDeckListData(){
		myDeck = null;
		friendCard = null;
		friendLeaderSkillName = string.Empty;
		friendLeaderSkillInfo = string.Empty;
	}
}

[System.Serializable]
public class CreateQuestData: DataInterface
{
	public string keyCode;
	public bool isStaminaShotage;
	
	public CreateQuestData(){
		keyCode = string.Empty;
		isStaminaShotage = false;
	}
}

[System.Serializable]
public class ResultCharacterData
{
	public string resource;
	public string vres;
    public int getExp;
    public int nowExp;
	public int[] nextLevelExp;
	public int nowLevel;
    public int oldLv;
	public int maxLevel;
    public int getLove;
    public int nowLove;
	public int maxLove;
	public int oldAtk;
	public int oldHp;
	public int oldRec;
	public int newAtk;
	public int newHp;
	public int newRec;
	public bool openCardStory;
	public string characterName;
	public int slotNo;
	
	public ResultCharacterData(){
		resource = string.Empty;
		vres = string.Empty;
	    getExp = 0;
    	nowExp = 0;
		nextLevelExp = null;
		nowLevel = 0;
    	oldLv = 0;
		maxLevel = 0;
   	 	getLove = 0;
   		nowLove = 0;
		maxLove = 0;
		openCardStory = false;
		characterName = string.Empty;
		slotNo = 0;
		oldAtk = 0;
		oldHp = 0;
		oldRec = 0;
		newAtk = 0;
		newHp = 0;
		newRec = 0;
	}
}

[System.Serializable]
public class ResultItemData
{
	public string resource;
	public string master_category;
	public bool isNew;
	public int rare;
	public ulong manageId;
	
	public ResultItemData(){
		resource = string.Empty;
		master_category = string.Empty;
		isNew = false;
		rare = 0;
		manageId = 0;
	}
}

[System.Serializable]
public class ResultRankupData
{
	public string rtext;
	public int orank;
	public int nrank;
	public int ocost;
	public int ncost;
	public int ostamina;
	public int nstamina;
	public int ofriend;
	public int nfriend;
	
	public ResultRankupData(){
		rtext = string.Empty;
		orank = 0;
		nrank = 0;
		ocost = 0;
		ncost = 0;
		ostamina = 0;
		nstamina = 0;
		ofriend = 0;
		nfriend = 0;
	}

	/// <summary>
	/// Prints each old and new pair between two separator lines. Only rtext is printed without a
	/// label.
	/// </summary>
	public void debugLog(){
		//テキストだけ変数を使って表示
		MBEDebug.Log ("-----------------------------------------------------------------------------------------------");
		MBEDebug.Log (rtext);
		MBEDebug.Log ("oldrank:" + orank);
		MBEDebug.Log ("newrank:" + nrank);
		MBEDebug.Log ("oldcost:" + ocost);
		MBEDebug.Log ("newcost:" + ncost);
		MBEDebug.Log ("oldstamina:" + ostamina);
		MBEDebug.Log ("newstamina:" + nstamina);
		MBEDebug.Log ("oldfriend:" + ofriend);
		MBEDebug.Log ("newfriend:" + nfriend);
		MBEDebug.Log ("-----------------------------------------------------------------------------------------------");
	}
}

/// <summary>
/// Holds one play's retry count, combo count and remaining turns, all 0 until set.
/// QuestStageParams.update keeps the lower retry, the higher combo and the lower turn.
/// </summary>
public class StarConditions
{
	public int retry;
	public int combo;
	public int turn;
	public StarConditions(){
		retry = 0;
		combo = 0;
		turn = 0;
	}
}

[System.Serializable]
public class QuestResultData: DataInterface
{
	//ヘッダ.
	public string questName;
	public string stageName;
	
	//スコア.
	public int rscore;     //リトライ回数条件
	public int mscore;          //コンボ数条件
	public int hscore;     //残りターン条件
	
	/// <summary>
	/// These have the same retry, combo and turn shape that QuestStageParams.update merges into a
	/// stage record.
	/// </summary>
	public StarConditions oldScore;
	public StarConditions updateScore;
	
	//スコア報酬.
	public ResultItemData[] rowScoreReward;
	public ResultItemData[] middleScoreReward;
	public ResultItemData[] highScoreReward;
	
	public string rowScoreRewardText;
	public string middleScoreRewardText;
	public string highScoreRewardText;
	
	//クリア報酬.
	public bool isQuestClear;
	public ResultItemData[] questReward;
	public string questRewardTitle;
	public string questRewardText;
		
	//戦闘に参加したキャラ毎のリザルトデータ.
	public ResultCharacterData[] charaData;
	
	//各通貨.
	public int getGold;
	public int updateGold;
	public int beforeGold;
	
	///<summary>
	/// ランク経験値とランクアップ情報リスト.
	///</summary>
	public int getRankExp;
	public int nowRankExp;
	public int[] nextLevelRankExp;
	public ResultRankupData[]  rUpList;
	
	///<summary>
	///旧ランク.
	///</summary>
	public int uOldRank;
	///<summary>
	///新ランク.
	///</summary>
	public int uNewRank;
	
	///<summary>
	/// 今回クリアのステージスター.
	///</summary>
	public int star;
	
	///<summary>
	/// 初回クリア確認用ログインID
	///</summary>
	public string flogint;
	
	///<summary>
	/// 報酬カード情報.
	///</summary>
	public ResultItemData[] stageRewardChara;
	///<summary>
	/// 報酬アイテム情報.
	///</summary>
	public ResultItemData[] stageRewardItem;
	///<summary>
	/// 取得したカード情報
	///</summary>
	public MenuCardParam[] getMenuCardParamList;
	///<summary>
	/// 更新されたカード情報.
	///</summary>
	public MenuCardParam[] updateMenuCardParamList;
	
	///<summary>
	/// 取得アイテム.
	///</summary>
	public ItemInfo[] addItemlist;
	public ItemInfo[] addMaterialItemlist;
	
	public List<ulong> newGetCharacter;
	
	///<summary>
	/// ガチャポイント取得数.
	///</summary>
	public int addGachaPoint;
	public int maxGachaPoint;
	public int newGachaPoint;
	
	///<summary>
	/// ウォレット取得数.
	///</summary>
	public int addWallet;

	///<summary>
	/// フレンドステージ挑戦で新規追加になったかどうか
	///</summary>
	public bool newFriend;

	///<summary>
	/// MVP
	///</summary>
	public int mvpIndex;

	///<summary>
	/// 状態変更されたクエストパラメータ
	///</summary>
	public QuestParams[] updateQuestList;

	/// <summary>
	/// 状態変更されたステージパラメータ
	/// </summary>
	public QuestStageParams[] updateQuestStageList;

	/// <summary>
	/// 新規開放されたステージパラメータ
	/// </summary>
	public QuestStageParams[] addQuestStageList;

	/// <summary>
	/// イベントリザルトデータ
	/// </summary>
	public PointEventResultData pointEventResult;

	/// <summary>
	/// updateGold, addItemlist, addMaterialItemlist, oldScore and updateScore are not assigned here
	/// and keep their defaults of 0 or null. A result that lacks them therefore has no
	/// StarConditions, and QuestStageParams.update only logs a null one.
	/// </summary>
	public QuestResultData(){
		uOldRank = 0;
		uNewRank = 0;
		
		rscore = 0;
		hscore = 0;
		mscore = 0;
		
		addGachaPoint = 0;
		maxGachaPoint = 0;
		newGachaPoint = 0;
		
		addWallet = 0;
		
		flogint = string.Empty;
		
		questName = string.Empty;
		stageName = string.Empty;
		rowScoreReward = null;
		middleScoreReward = null;
		highScoreReward = null;
		
		rowScoreRewardText = string.Empty;
		middleScoreRewardText = string.Empty;
		highScoreRewardText = string.Empty;
		
		isQuestClear = false;
		questReward = null;
		
		questRewardTitle = string.Empty;
		questRewardText = string.Empty;
		charaData = null;
		
		getMenuCardParamList = null;
		updateMenuCardParamList = null;
		
		getGold = 0;
		beforeGold = 0;
		
		getRankExp = 0;
		nowRankExp = 0;
		nextLevelRankExp = null;
		rUpList = null;
		
		stageRewardChara = null;
		stageRewardItem = null;
		
		newGetCharacter = null;
		
		newFriend = false;

		mvpIndex = 0;
		
		updateQuestList = null;
		updateQuestStageList = null;
		addQuestStageList = null;
		star = 0;

		pointEventResult = null;
	}
}

[System.Serializable]
public class PointEventResultData
{
	///<summary>
	/// 獲得したイベントポイント
	///</summary>
	public PointEventInfoData pointInfo;
	///<summary>
	/// 報酬受け取り情報
	/// 獲得したイベントポイントによって取得した"報酬リストの配列"
	///</summary>
	public PresentData[] presentList;

	public PointEventResultData(){
		pointInfo = null;
		presentList = null;
	}
}

[System.Serializable]
public class PointEventInfoData{
    ///<summary>
    /// 敵撃破ポイント
    /// <br />敵撃破ポイント_1体当たりのポイント値 * 母艦拠点破壊数
    ///</summary>
    public int eep;

    ///<summary>
    /// ユニットボーナス価
    /// <br />最終ユニットボーナス * ユニットボーナスのポイント値
    ///</summary>
    public int ubp;
    
    ///<summary>
    /// ターンボーナス価
    /// <br />(クエストステージのターン数 - 難易度が高い順のターン数) * ターンボーナスのポイント値
    ///</summary>
    public int tbp;

    ///<summary>
    /// コンボボーナス価
    /// <br />コンボボーナス_1コンボあたりのポイント値 * 連続撃破コンボ数
    ///</summary>
    public int cbp;

    ///<summary>
    /// ランク係数
    /// <br />1.1 or 1.2
    ///</summary>
    public int rt;

    ///<summary>
    /// 総獲得価
    /// <br />ステージクリアバトルリザルトイベントポイント数
    ///</summary>
    public int taep;

    ///<summary>
    /// 会話や本編を見る前のイベントポイント数
    ///</summary>
    public int oep;
    
    ///<summary>
    /// 現在のイベントポイント数
    ///</summary>
    public int nep;

    ///<summary>
    /// ターン数
    ///</summary>
    public int t;

    ///<summary>
    /// 報酬画面呼び出し用に個人で保持する総コンボ数
    ///</summary>
    public int c;

	public PointEventInfoData(){
		eep = 0;
		ubp = 0;
		tbp = 0;
		cbp = 0;
		rt = 0;
		taep = 0;
		oep = 0;
		nep = 0;
		t = 0;
		c = 0;
	}

	/// <summary>
	/// アクセサ
	/// </summary>
	public int EnemyEventPoint
	{
	    get{ return eep; }
	}

	/// <summary>
	/// アクセサ
	/// </summary>
	public int UnitBonusPoint
	{
		get{ return ubp; }
	}

	/// <summary>
	/// アクセサ
	/// </summary>
	public int TurnBonusPoint
	{
		get{ return tbp; }
	}

	/// <summary>
	/// アクセサ
	/// </summary>
	public int ComboBonusPoint
	{
		get{ return cbp; }
	}
	

	/// <summary>
	/// アクセサ
	/// </summary>
	public int RankType
	{
		get{ return rt; }
	}
	/// <summary>
	/// アクセサ
	/// </summary>
	public int TotalAddEventPoint
	{
		get{ return taep; }
	}
	
	/// <summary>
	/// アクセサ
	/// </summary>
	public int OldEventPoint
	{
		get{ return oep; }
	}

	/// <summary>
	/// アクセサ
	/// </summary>
	public int NowEventPoint
	{
		get{ return nep; }
	}
	
	/// <summary>
	/// アクセサ
	/// UIで表示させたい値がapi名表記と違うのでアクセサかけているよ
	/// </summary>
	public int Combo
	{
		get{ return c; }
	}

	/// <summary>
	/// アクセサ
	/// </summary>
	public int Turn
	{
		get{ return t; }
	}
}

[System.Serializable]
public class PresentData{
    ///<summary>
    /// 報酬メッセージ
    ///</summary>
    public string message;

    ///<summary>
    /// 母艦報酬一覧:クエスト報酬リスト参照
    ///</summary>
    public ItemInfo[] rewards;

    public PresentData(){
        message = string.Empty;
        rewards = null;
    }
}

[System.Serializable]
public class BannerData: DataInterface
{
	public string bannerUrl;
	public string resource;
	
	public BannerData(){
		bannerUrl = string.Empty;
		resource = string.Empty;
	}
	
}

[System.Serializable]
public class BannerInfo
{
	/// <summary>
	/// ＵＲＬ.
	/// </summary>
	public string url;

	/// <summary>
	/// リソース名.
	/// </summary>
	public string resource;

	/// <summary>
	/// リンク先タイプ.
	/// </summary>
	public AppDefine.HOME_BANNER_TYPE type;

	/// <summary>
	/// 優先度(大きい方が高)
	/// </summary>
	public int priority;
}

[System.Serializable]
public class HomeData{
	/// <summary>
	/// HomeData has no constructor, so every count starts at 0 and every string and array starts at
	/// null until the server fills them.
	/// </summary>
	public string icode;
	public int infoCount;
	public int mailCount;
	public int reqCount;
	public int tutoCount;
	public int kitchenetteCount;

	///<summary>
	/// 実績報酬受け取り可能状態フラグ
	///</summary>
	public int achievementStatus;

	///<summary>
	/// イベントアイコン
	///</summary>
	public string eventIconName;
	
	///<summary>
	/// カード識別子
	///</summary>
	public string cardIdentifier;
	
	///<summary>
	/// あいさつボイス
	///</summary>
	public string resource_voice;

	/// <summary>
	/// ユーザ名表示用
	/// </summary>
	public string displayName;

    /// <summary>
    /// ワードデータリスト
    /// </summary>
    public WordData[] wordDatas;

    /// <summary>
    /// バナーデータ
    /// </summary>
    public BannerInfo[] bannerList;
}

/// <summary>
/// ヘッダー・フッタ情報取得用参照クラス
/// </summary>
[System.Serializable]
public class resultHomeData : DataInterface
{
	public HomeData homedata;
}


/// <summary>
/// コンプキャンペーン情報.
/// </summary>
[System.Serializable]
public class CompCampaignData
{
	/// <summary>
	/// 期限.
	/// </summary>
    public string expireTime;

	/// <summary>
	/// 開催中フラグ.
	/// </summary>
    public int campaignEffect;
}

/// <summary>
/// HeaderFooterに渡す各センテンスのデータ
/// </summary>
[System.Serializable]
public class HeaderFooterData{
	/// <summary>
	/// HeaderFooterData has no constructor, so counters start at 0, and the time strings, iconData,
	/// multiIconData and compCampainInfo start at null.
	/// </summary>
	public int exp;
	public int expMax;
	public int expBase;
	public int electricGageNow;
	public int electricGageMax;
	public int rank;
	public int electricStorn;
	public int goald;
	public int updateTime;
	public int nowTime;
	
	public string maxStaminaTime;
	public string serverNowTime;
	
	public string factoryName;
	public string friendCode;

	//吹き出し要素格納用.
	public FooterIconData.IconData[] iconData;
	public FooterIconData.MultiIconData multiIconData;

    /// <summary>
    /// コンプキャンペーン情報　スタミナ回復量
    /// </summary>
    public CompCampaignData compCampainInfo;
}

[System.Serializable]
public class ResultHeaderFooterData: DataInterface
{
	public HeaderFooterData hfd;
}

[System.Serializable]
public class CommunityMenuData: DataInterface
{
	///<summary>
	/// 0 TOP
	/// 1 ユーザー集会所
	/// 2 おすすめ情報
	/// 3 セットアップマニュアル
	///</summary>
	public int type;
	public string url;
	public string resource;
	public int sort_no;
}

[System.Serializable]
public class VersionData: DataInterface
{
	public bool checkResult;
	
	public VersionData(){
		checkResult = false;
	}
}

[System.Serializable]
public class TextData: DataInterface
{
	public string textData;
	
	public TextData(){
		textData = string.Empty;
	}
}

[System.Serializable]
public class MaintenanceData: DataInterface
{
	public bool maintenanceFlg;
	
	public MaintenanceData(){
		maintenanceFlg = false;
	}
}

[System.Serializable]
public class AccountConectData: DataInterface
{
	public string accountId;
	public string userId;
	public string characterId;
}

[System.Serializable]
public class FriendRequestResult: DataInterface
{
	public bool isSuccess;
	
	public FriendRequestResult(){
		isSuccess = false;
	}
}

//有料アイテム.
[System.Serializable]
public class buyPayItemResult: DataInterface
{
	public int count;
	public int freecount;
	public int buy_price;
	public bool isCreated;
	public ShopInfo[] updateShopList;
	public string shopHash;
	
	/// <summary>
	/// shopHash starts empty and updateShopList null, so an unfilled result carries no shop
	/// changes.
	/// </summary>
	public buyPayItemResult(){
		count = 0;
		buy_price = 0;
		freecount = 0;
		isCreated = false;
		updateShopList = null;
		shopHash = string.Empty;
	}
}

//アイテム売却結果.
[System.Serializable]
public class buyItemResult: DataInterface
{
	public int count;
	public int price;
	
	public buyItemResult(){
		count = 0;
		price = 0;
	}
}

//アセットリスト.
[System.Serializable]
public class AssetVersionData{
	///<summary>
	/// アセット名
	///</summary>
	public string n;
	///<summary>
	/// アセットバージョン
	///</summary>
	public int v;
	///<summary>
	/// アセットステータス
	///</summary>
	public int s;
	
	public AssetVersionData(){
		n = string.Empty;
		v = 0;
		s = 0;
	}

	/// <summary>
	/// Each of these properties reads and writes its short field directly, so setting the property
	/// and setting the field are the same.
	/// </summary>
	public string fileName{
		get{ return n; }
		set{ n = value; }
	}
	public int version{
		get{ return v; }
		set{ v = value; }
	}
	public int status{
		get{ return s; }
		set{ s = value; }
	}
}

//アセットバージョンリスト.
[System.Serializable]
public class AssetVersionList: DataInterface
{
	public AssetVersionCommon data;

	public AssetVersionList(){
		data = null;
	}
}

[System.Serializable]
public class AssetVersionCommon{
	public AssetVersionData[] versionData;
	public string targetVersion;
	public string vKey;

	public AssetVersionCommon(){
		versionData = null;
		targetVersion = string.Empty;
		vKey = string.Empty;
	}
}

[System.Serializable]
public class CardMasterParamsContainer: DataInterface
{
	public CardMasterParams result;
}

[System.Serializable]
public class AchievementData: DataInterface
{
	public AchievementInfo[] oneTimeList;
	public AchievementInfo[] dailyList;
	public AchievementInfo[] weeklyList;
	public AchievementInfo[] monthlyList;
	
	public int addGachaPoint;
	public int addWallet;
	public int addGameMoney;
	
	public MenuCardParam[] addCardSlots;
	public ItemInfo[] addItemlist;

	// 実績リストの範囲外をリクエストしているか
	public bool isOutOfRange;
}

[System.Serializable]
public class RewardInfo{
	public int type;
	public int position;
	public int nextPosition;
	public RewardDescription[] rewardList;
	public RewardDescription[] nextRewardList;
	/// <summary>
	/// This is a jagged array, so each row is a separate array that may differ in length or be null
	/// on its own.
	/// </summary>
	public RewardDescription[][] rewardTable;

	/// <summary>
	/// nextRewardList is not assigned here and keeps its default of null.
	/// </summary>
	public RewardInfo(){
		type = 0;
		position = 0;
		nextPosition = 0;
		rewardList = null;
		rewardTable = null;
	}
}

//ログインボーナス.
//貰えるアイテム一覧取得
[System.Serializable]
public class LoginBonusInfo: DataInterface
{
	public RewardInfo[] rewards;
	
	// カムバックキャンペーン実施中なら
	// カムバックボーナスの文言.
	public ComebackInfo cinfo;

	public LoginBonusInfo(){
		rewards = null;
		cinfo = null;
	}
}

public class ComebackInfo{
	public string title;
	public string body;

	public ComebackInfo(){
		title = string.Empty;
		body = string.Empty;
	}

	/// <summary>
	/// d must not be null. Both strings are shared by reference, which is enough because strings
	/// are immutable.
	/// </summary>
	public void copy(ComebackInfo d){
		title = d.title;
		body = d.body;
	}
}

//シリアルコード.
[System.Serializable]
public class SerialCodeItem{
	public string name;
	public int count;
	
	public SerialCodeItem(){
		count = 0;
		name = string.Empty;
	}
}

[System.Serializable]
public class inputSerialCodeResult: DataInterface
{
	public bool result;
	public bool isLimit;
	public bool isTime;
	public string eventName;
	
	public SerialCodeItem[] rewardItemList;
	
	/// <summary>
	/// All flags start false and rewardItemList null, so an unfilled result reads as unsuccessful
	/// with no rewards.
	/// </summary>
	public inputSerialCodeResult(){
		result = false;
		isTime = false;
		isLimit = false;
		eventName = string.Empty;
		rewardItemList = null;
	}
}

//トークンセット結果.
[System.Serializable]
public class SetToken : DataInterface
{
	public bool result;
	
	public SetToken(){
		result = false;
	}
}

//プッシュ通知アクセス権情報取得受信用クラス.
[System.Serializable]
public class getPushPermission : DataInterface
{
    public bool eventFlag;
    public bool campaignFlag;
    public bool staminaFlag;
    
    public getPushPermission(){
        eventFlag = false;
        campaignFlag = false;
        staminaFlag = false;
    }
}

//プッシュ通知アクセス権状態送信クラス.
[System.Serializable]
public class setPushPermission : DataInterface
{
    public bool result;
    
    public setPushPermission(){
        result = false;
    }
}

//イベント一覧.
[System.Serializable]
public class PointEvent : DataInterface
{
    /// <summary>
    /// 現在開催中のイベントID
    /// </summary>
    public ulong event_id;

    /// <summary>
    /// 現在開催中のイベントに紐づくクエストID
    /// 未使用
    /// </summary>
	public ulong event_quest_id;

    /// <summary>
    /// 母艦ポイントタイプ
    /// 未使用
    /// </summary>
	public ulong event_point_type;
	
	///<summary>
	/// 母艦ラボ
	///</summary>
	public ulong event_labo_shop_id;
	
	///<summary>
	/// イベントページ上部の画像リソース名
	///</summary>
	public string event_page_top_resource;

	///<summary>
	/// ランキング報酬URL
	///</summary>
	public string event_ranking_reward_url;

	///<summary>
	/// 詳細URL
	///</summary>
	public string event_detail_url;	

    /// <summary>
    /// プレイヤーの総合順位
    /// </summary>
    public int player_rank;

    /// <summary>
    /// プレイヤーの消費ポイント
    /// </summary>
    public int player_point;
	
	/// <summary>
    /// プレイヤーの消費ポイントランクタイプ
    /// 1. 通常ポイント
    /// 2. １ランク上の対象イベント期間内
	/// 3. ２ランク上
    /// </summary>
    public int player_point_rt;
	
	/// <summary>
    /// 参加プレイヤー数
    /// </summary>
    public int all_player_num;

    /// <summary>
    /// ランキングステータス
    /// 0. ランキング未集計
    /// 1. ランキング集計終了
    /// </summary>
    public int ranking_status;

    /// <summary>
    /// プレイヤーの拠点順位
    /// </summary>
    public int spot_rank;
	
	/// <summary>
	/// イベントタイプ
	/// 0 ポイントイベント
	/// 1 シークレットガチャイベント
	/// 3 コラボポイントイベント
	/// </summary>
	public int event_type;
	
	/// <summary>
	/// イベント一覧画像アトラス
	/// </summary>
	public string landing_atlas_name;
	
	/// <summary>
	/// イベント一覧画像リソース
	/// </summary>
	public string landing_bg_resource;

    /// <summary>
    /// イベントアイテムリスト.
    /// </summary>
    public EventMaterialData[] materialList;

	/// <summary>
	/// Only materialList is set here. Numeric fields start at 0, and the string fields start at
	/// null rather than string.Empty, so text checks need a null test.
	/// </summary>
	public PointEvent(){
		materialList = null;
	}
}
//イベント用マテリアル.
public class EventMaterialData
{
	///<summary>
	/// 管理ID
	///</summary>
	public ulong mid;

	///<summary>
	/// 優先度
	///</summary>
    public int p;

    /// <summary>
    /// These properties are read-only, and nothing in this class sets mid or p, so both stay 0
    /// until data is written into the fields.
    /// </summary>
    public ulong ManageId
    {
		get{ return mid; }
    }

    public int Priority
    {
		get{ return p; }
    }
}

[System.Serializable]
public class PointEventList: DataInterface
{
    public PointEvent[] eventData;
}

//イベント報酬リスト.
[System.Serializable]
public class PointEventRewardData : DataInterface
{
	///<summary>
	/// イベントID
	///</summary>
	public ulong event_id;
	
	///<summary>
	/// 獲得ポイント値
	///</summary>
	public int event_point_value;
	
	///<summary>
	/// 獲得したポイントによる報酬
	///</summary>
	public RewardDescription[] rewardList;
}

[System.Serializable]
public class PointEventRewardList: DataInterface
{
    public PointEventRewardData[] eventRewardList;
}

//ランキング情報.
[System.Serializable]
public class PointEventRankData : DataInterface
{
    //ランキング値. (表示ランクに直接使用できるインデックス.)
    public int rank_value;
    //ユーザー獲得ポイント値.
    public uint rank_point;
	///<summary>
	/// キャラクター名
	///</summary>
	public string chara_name;
    //キャラクターリソース番号.
    public string chara_res;
    //キャラクターランク.
    public int chara_rank;
    //前回表示値.
    public int offset;
    //自分を表す識別子.
    public bool mine;
}

// ランキングAPIの戻り
[System.Serializable]
public class PointEventRankList : DataInterface
{
	//ランキング集計ステータス.
	///<summary>
	///  0. 集計前
	///  1. 集計済み
	///</summary>
	public int ranking_status;

    // ランキング情報.
    public PointEventRankData[] eventRankList;
	
}
//ランキング情報.
[System.Serializable]
public class PointEventRankTopList : DataInterface
{
	//ランキング集計ステータス.
	///<summary>
	///  0. 集計前
	///  1. 集計済み
	///</summary>
	public int ranking_status;

	// ランキング情報
    public PointEventRankData[] eventRankTopList;  // top_20

}
//フレンドランキング情報.
[System.Serializable]
public class PointEventRankFriendList : DataInterface
{
	//ランキング集計ステータス.
	///<summary>
	///  0. 集計前
	///  1. 集計済み
	///</summary>
	public int ranking_status;
	// フレンドランキング情報
    public PointEventRankData[] eventRankFriendList;  // player friend rank
}

[System.Serializable]
public class LobiVideoPosted : DataInterface
{
}

//自動クエスト一覧取得
[System.Serializable]
public class AutoMissionDataList: DataInterface
{
	///<summary>
	/// 挑戦権リスト
	///</summary>
	public AutoMissionData[] missionList;
	
	///<summary>
	/// 1回のメニュー開始で自動消費されるスタミナ
	///</summary>
	public int staminaBase;
	
	public AutoMissionDataList(){
		missionList = null;
		staminaBase = 0;
	}
}

///<summary>
/// 自動クエスト開始APIのパラメータ
///</summary>
[System.Serializable]
public class AutoMissionStart: DataInterface{
	public AutoMissionData[] umdl;
	
	public AutoMissionStart(){
		umdl = null;
	}
	
	/// <summary>
	/// This returns the array reference itself, so changes made through it show up in umdl.
	/// </summary>
	public AutoMissionData[] UpdateMissionList
	{
		get{ return umdl; }
	}
}

///<summary>
/// 自動クエスト完了API(成功・失敗)のパラメータ
///</summary>
[System.Serializable]
public class AutoMissionResult: DataInterface{
	public int r;//ハードコードするので型合わせ不要
	public AutoMissionReslutData[] mrdl;
	
	/// <summary>
	/// r is 0 and the list is null until data is set, so an unfilled result reads as code 0 with no
	/// entries.
	/// </summary>
	public AutoMissionResult(){
		r = 0;
		mrdl = null;
	}
	
	/// <summary>
	/// This returns the array reference itself, so changes made through it show up in mrdl.
	/// </summary>
	public AutoMissionReslutData[] MissionResultDataList
	{
		get{ return mrdl; }
	}
	
	public int Result
	{
		get{ return r; }
	}
}

///<summary>
/// 自動クエスト即完了API(スタミナ消費して達成)のパラメータ
///</summary>
[System.Serializable]
public class AutoMissionSkip: DataInterface{
	public int r;//ハードコードするので型合わせ不要
	public int ns;
	public int us;
	public HeaderFooterData hfd;
	///<summary>
	/// 自動クエストリスト
	///</summary>
	public AutoMissionData[] umdl;
	
	/// <summary>
	/// hfd is not reset here and stays null until set.
	/// </summary>
	public AutoMissionSkip(){
		r = 0;
		umdl = null;
		ns = 0;
		us = 0;
	}
	
	public int Result
	{
		get{ return r; }
	}
	
	public int NowStamina
	{
		get{ return ns; }
	}
	
	public int UseStamina
	{
		get{ return us; }
	}
	
	/// <summary>
	/// This returns the array reference itself, so changes made through it show up in umdl.
	/// </summary>
	public AutoMissionData[] UpdateMissionList
	{
		get{ return umdl; }
	}
}

///<summary>
/// 自動クエストデータ
///</summary>
[System.Serializable]
public class AutoMissionData: DataInterface{
	///<summary>
	///ソートナンバー
	///</summary>
	public int sn;
	///<summary>
	/// 所要時間.
	///</summary>
	public int t;
	///<summary>
	/// ステータス.
	///</summary>
	public int ss;

	///<summary>
	/// クエストID
	///</summary>
	public ulong mid;
	///<summary>
	/// カードスロットID
	///</summary>
	public ulong sid;
	///<summary>
	/// カードインスタンスID
	///</summary>
	public ulong iid;

	///<summary>
	/// 説明.
	///</summary>
	public string expl;
	///<summary>
	/// 説明.
	///</summary>
	public string expls;
	///<summary>
	/// 説明.
	///</summary>
	public string explr;
	///<summary>
	/// 開始時間.
	///</summary>
	public string st;
	///<summary>
	/// リザルト時間.
	///</summary>
	public string ft;
	
	/// <summary>
	/// fd is kept as text and only becomes a number through FinishDistance.
	/// </summary>
	public string frn;
	public string trn;
	public string fd;
	
	/// <summary>
	/// Strings start as string.Empty, so FinishDistance returns 0 and the text accessors return an
	/// empty value rather than null until data is set.
	/// </summary>
	public AutoMissionData(){
		mid = 0;
		sn = 0;
		t = 0;
		ss = 0;
		st = string.Empty;
		ft = string.Empty;
		sid = 0;
		iid = 0;
		expl = string.Empty;
		explr = string.Empty;
		expls = string.Empty;
		frn = string.Empty;
		trn = string.Empty;
		fd = string.Empty;
	}
	
	public ulong ManageId
	{
		get
		{
			return mid;
		}
	}
	public int SortNo
	{
		get
		{
			return sn;
		}
	}
	public int ErrandTime
	{
		get
		{
			return t;
		}
	}
	
	public string Explanation
	{
		get
		{
			return expl;
		}
	}
	public string ExplanationStart
	{
		get
		{
			return expls;
		}
	}
	public string ExplanationReslut
	{
		get
		{
			return explr;
		}
	}
	
	public string StartTime
	{
		get
		{
			return st;
		}
	}
	public string FinishTime
	{
		get
		{
			return ft;
		}
	}
	
	/// <summary>
	/// The text is parsed again on every read because nothing is cached, so a caller polling this
	/// each frame pays for the parse each time.
	/// </summary>
	public long FinishDistance
	{
		get{
			// An empty fd yields 0. Otherwise the whole string must be a decimal integer within
			// long range. long.Parse throws FormatException on other text and OverflowException
			// past the range. A null fd throws at the Length check before any parsing. Example:
			// "3600" gives 3600.
			if( fd.Length <= 0 ){
				return 0;
			}
			return long.Parse( fd );
		}
	}

	
	public ulong SlotId
	{
		get
		{
			return sid;
		}
		set
		{
			sid = value;
		}
	}
	public ulong InstanceId
	{
		get
		{
			return iid;
		}
		set
		{
			iid = value;
		}
	}
	public int Status
	{
		get
		{
			return ss;
		}
		set
		{
			ss = value;
		}
	}
	

	public string FrameResourceName{
		get{ return frn; }
	}
	public string TitleResourceName{
		get{ return trn; }
	}

}

///<summary>
/// 自動クエスト報酬データ
///</summary>
[System.Serializable]
public class AutoMissionReslutData: DataInterface{
	///<summary>
	/// 自動クエストデータ
	///</summary>
	public AutoMissionData umd;
	///<summary>
	/// 更新されたカード情報.
	///</summary>
	public MenuCardParam umc;
	///<summary>
	/// 成功ドロップ　カード ドロップ
	///</summary>
	public MenuCardParam[] dmcl;
	///<summary>
	/// 成功ドロップ　アイテム ドロップ
	///</summary>
	public ItemInfo[] dil;
	///<summary>
	/// 報酬
	///</summary>
	public int de;
	///<summary>
	/// 報酬
	///</summary>
	public int dl;
	///<summary>
	/// 報酬
	///</summary>
	public int dg;
	///<summary>
	/// 報酬
	///</summary>
	public int dw;
	///<summary>
	/// 報酬
	///</summary>
	public int dgp;
	///<summary>
	/// 報酬
	///</summary>
	public int ds;
	///<summary>
	/// 成功および大成功かどうか.
	///</summary>
	public int r;
	
	
	/// <summary>
	/// These values mirror the codes held in r, and the default r of 0 reads as ERROR.
	/// </summary>
	public enum ResultType
	{
		ERROR = 0,
		SUCCESS = 1,
		GREAT = 2,
	}
	
	/// <summary>
	/// r starts at 0, so an unfilled entry reports ERROR through Result.
	/// </summary>
	public AutoMissionReslutData(){
		umd = null;
		umc = null;
		dmcl = null;
		dil = null;
		de = 0;
		dl = 0;
		dg = 0;
		dw = 0;
		dgp = 0;
		ds = 0;
		r = 0;
	}
	
	public AutoMissionData UpdateMissionData
	{
		get
		{
			return umd;
		}
	}
	
	public MenuCardParam UpdateMenuCardParam
	{
		get
		{
			return umc;
		}
	}
	
	public MenuCardParam[] DropMenuCardParamList
	{
		get
		{
			return dmcl;
		}
	}
	
	public ItemInfo[] DropItemList
	{
		get
		{
			return dil;
		}
	}
	public int DropExp
	{
		get
		{
			return de;
		}
	}
	public int DropLove
	{
		get
		{
			return dl;
		}
	}
	public int DropGold
	{
		get{
			return dg;
		}
	}
	public int DropWallet
	{
		get
		{
			return dw;
		}
	}
	public int DropGachaPoint
	{
		get
		{
			return dgp;
		}
	}
	public int DropStar
	{
		get
		{
			return ds;
		}
	}
	public ResultType Result
	{
		get
		{
			// This is a plain cast with no range check. An r of 3 or -1 comes back as an unnamed
			// ResultType value instead of throwing, so a switch over Result falls to its default
			// branch for such codes.
			return (ResultType)r;
		}
	}
}

///<summary>
/// マルチ通信用
/// もらうデータは全部Response形式など
///</summary>
[System.Serializable]
public class MultiResponse: DataInterface
{
    ///<summary>
    /// 状態報告：結果.
    ///</summary>
    public bool checkResult;
	
	///<summary>
	///マスターリスト.
	///</summary>
	public LocalMasterData[] mlist;
	
	///<summary>
	///カードスロットリスト.
	///</summary>
	public MenuCardParam[] cardSlots;
	
	///<summary>
	/// クエストリスト.
	///</summary>
	public QuestParams[] questParams;
	
	///<summary>
	/// ステージリスト.
	///</summary>
	public QuestStageParams[] questStageParams;

	///<summary>
	/// リミットブレイク用リスト.
	///</summary>
	public LimitBreakSubList[] lbList;
	
	/// <summary>
	/// ユーザー情報.
	/// </summary>
	public GameUserStatus userStatus;
	
	/// <summary>
	/// ショップじょうほう.
	/// </summary>
	public ShopInfo[] shopList;
	
	/// <summary>
	/// ガチャショップ
	/// </summary>
	public GachaShopInfo[] gachaShopList;
	
	/// <summary>
	/// ガチャステップ段階
	/// </summary>
	public GachaStepupInfo[] gachaStepInfo;

	/// <summary>
	/// デッキリスト.
	/// </summary>
	public Deck[] deckList;

	/// <summary>
	/// コレクション情報
	/// </summary>
	public List<PictureBookCard> picList;
	
	///<summary>
	/// ナビゲートテキスト情報.
	///</summary>
	public NavigateTextData[] navList;
	
	///<summary>
	/// 進化素材カード
	///</summary>
	public MenuCardParam[] evolMatList;
	
	///<summary>
	/// 選択式ガチャ情報.
	///</summary>
	public SupportData supportData;
	
	///<summary>
	/// レシピリスト.
	///</summary>
	public RecipeList[] recipeList;
	
	///<summary>
	/// メッセージリスト.
	///</summary>
	public Message[] messageList;
	
	///<summary>
	/// フレンド申請一覧.
	///</summary>
	public DownloadFriendRequest[] requestList;

	//アイテム.
	public ItemInfo[] itemlist;
	public ItemInfo[] materialItemlist;
	//rougueshopマテリアル
	public ItemInfo[] mml;

	// ホーム情報取得.
	public HomeData homedata;

	// ヘッダー・フッター
	public HeaderFooterData hfd;
    
    // コミュニティ情報
    public CommunityMenuData[] communitymenu;

    /// <summary>
    /// カード＆キャラクターマスタ
    /// </summary>
	public CardMasterParams[] cardMasterList;
    
	// status/appinfo　APPデータ.
	public AppInfoCommon appinfo;
	// status/startData　スタートデータ.
	public StartDataCommon startdata;

    /// <summary>
    /// アセットバージョン定義
    /// </summary>
    public AssetVersionCommon assetversions;
	
	///<summary>
	/// 自動クエストリスト
	///</summary>
	public AutoMissionData[] missionList;

	// トレードショップ.
	public TradeShop[] tradeShopList;
	// ラボショップ.
	public LaboData[] lsl;
    
    //カードストーリー情報.
    public Dictionary<string /*ManageId*/, Dictionary<string/*StType*/, CardStoryData>> cardstory;
	//メインストーリー
	public List<MainStoryData> mainstory;
	
	//ショップハッシュ.
	public string shopHash;
	
	//1回のメニュー開始で自動で消費されるスタミナ.
	public int staminaBase;
	
	/// <summary>
	/// Reference fields not listed here, such as lbList, gachaStepInfo, picList, messageList,
	/// requestList and tradeShopList, still start at their default of null.
	/// </summary>
	public MultiResponse(){
		checkResult = false;
		mlist = null;
		cardSlots = null;
		questParams = null;
		questStageParams = null;
		userStatus = null;
		shopList = null;
		gachaShopList = null;
		deckList = null;
		navList = null;
		evolMatList = null;
		supportData = null;
		recipeList = null;
		itemlist = null;
		homedata = null;
		hfd = null;
		communitymenu = null;
		cardMasterList = null;
		appinfo = null;
		startdata = null;
		assetversions = null;
		materialItemlist = null;
		mml = null;
        lsl = null;
        // These two start as empty collections while every other reference field starts null, so a
        // freshly built response can be enumerated here without a null check.
        cardstory = new Dictionary<string, Dictionary<string, CardStoryData>>();
		mainstory = new List<MainStoryData>();
		
		shopHash = string.Empty;
		missionList = null;
		staminaBase = 0;
	}
}

//トレードショップ.
[System.Serializable]
public class TradeItem: DataInterface
{
	///<summary>
	/// 管理ID
	///</summary>
	public ulong manageId;
	///<summary>
	/// アイテム名
	///</summary>
	public string name;
	///<summary>
	/// カウント表示文字列
	///</summary>
	public string countStr;
	
	public TradeItem(){
		manageId = 0;
		name = string.Empty;
		countStr = string.Empty;
	}
}

//トレードアイテムの必要な素材情報.
[System.Serializable]
public class TradeNeedItem: DataInterface
{
	///<summary>
	/// 交換に必要なアイテム一括の番号
	///</summary>
	public ulong needGroupId;
	///<summary>
	/// 交換に必要なアイテム一括の数
    /// for example: stampC_step_1
	///</summary>
	public int num;
	///<summary>
	/// 交換に必要なアイテム
	/// for example: stampC_step_1
	///</summary>
	public TradeItem[] itemList;
	
	/// <summary>
	/// num and itemList are filled separately, and nothing here ties num to the length of itemList.
	/// </summary>
	public TradeNeedItem(){
		needGroupId = 0;
		itemList = null;
		num = 0;
	}
}

//トレードアイテム　ラインナップ.
[System.Serializable]
public class TradeProdectItem: DataInterface
{
	///<summary>
	/// 商品グループID.
	///</summary>
	public ulong productGroupId;
	///<summary>
	/// 表示ID.
	///</summary>
	public ulong displayId;
	///<summary>
	/// 商品ID.
	///</summary>
	public ulong productId;
    
	///<summary>
	/// ソート番号.
	///</summary>
	public int sortNo;
	
	public TradeProdectItem(){
		productGroupId = 0;
		displayId = 0;
		sortNo = 0;
		productId = 0;
	}
}

///<summary>
/// トレード情報.
///</summary>
[System.Serializable]
public class TradeInfo: DataInterface
{
	///<summary>
	/// 管理ID
	///</summary>
	public ulong tradeId;
	
	///<summary>
	/// 交換に必要なアイテム
	///</summary>
	public TradeNeedItem[] needList;

	///<summary>
	/// 交換で得られる戦技カード情報(setCard)
	///</summary>
	public TradeProdectItem[] productList;
	
	public TradeInfo(){
		tradeId = 0;
		needList = null;
		productList = null;
	}
}

///<summary>
/// トレードショップデータ.
///</summary>
[System.Serializable]
public class TradeShop: DataInterface
{
	///<summary>
	/// 管理ID
	///</summary>
	public ulong shopId;
	
	///<summary>
	/// ショップ内の交換情報.
	/// </summary>
	public TradeInfo[] info;
	
	///<summary>
	/// 順
	///</summary>
	public int sortNo;
	
	///<summary>
	/// リソース名前: item_chara_merger_shop_x.png
    /// x: 'descNum' tag value in messageList.json
	///</summary>
	public string resource;
	
	
	public TradeShop(){
		shopId = 0;
		info = null;
		sortNo = 0;
		resource = string.Empty;
	}
	
}

//トレードショップリスト.
[System.Serializable]
public class TradeShopListData: DataInterface
{
	public TradeShop[] tradeShopList;
	
	public TradeShopListData(){
		tradeShopList = null;
	}
}

//トレード使用アイテム更新情報.
[System.Serializable]
public class TradeUseItemInfo : DataInterface
{
	///<summary>
	/// 所持アイテムid
	///</summary>
	public ulong itemId;
	///<summary>
	/// 更新前所持数
	///</summary>
	public int oldCount;
	///<summary>
	/// 更新後所持数
	///</summary>
	public int newCount;
	
	public TradeUseItemInfo(){
		itemId = 0;
		oldCount = 0;
		newCount = 0;
	}
}

//交換アイテム情報.
[System.Serializable]
public class TradeResult: DataInterface
{
	///<summary>
	/// アイテムリスト
	///</summary>
	public MenuCardParam[] getCardList;
	
	///<summary>
	/// 使用したアイテム情報
	///</summary>
	public TradeUseItemInfo[] useItemInfo;
	
	///<summary>
	/// 結果コード
	///</summary>
	public int code;
	
	public TradeResult(){
		getCardList = null;
		useItemInfo = null;
		code = 0;
	}
}

///<summary>
/// ラボ利用素材情報.
///</summary>
[System.Serializable]
public class LaboMaterial : DataInterface
{
    public ulong tmid;//必要なもの
    public int c;//必要なもの
	
	public LaboMaterial(){
		tmid = 0;
		c = 0;
	}

	/// <summary>
	/// アクセサ.
	/// </summary>
	public ulong materialId
	{
		// This is a direct alias of tmid, and writing it changes the field itself.
		get
		{
			return tmid;
		}
		set
		{
			tmid = value;
		}
	}
	
	/// <summary>
	/// アクセサ.
	/// </summary>
	public int count
	{
		// This is a direct alias of c, and writing it changes the field itself.
		get
		{
			return c;
		}
		set
		{
			c = value;
		}
	}
}

///<summary>
/// ラボ利用素材情報リスト.
///</summary>
[System.Serializable]
public class LaboMaterialInfo : DataInterface
{
	public LaboMaterial[] mList;
	
	public LaboMaterialInfo(){
		mList = null;
	}
	
	/// <summary>
	/// アクセサ.
	/// </summary>
	public LaboMaterial[] materialList
	{
		// This returns and replaces the array reference itself, so a caller editing the returned
		// array changes mList too.
		get
		{
			return mList;
		}
		set
		{
			mList = value;
		}
	}

}
