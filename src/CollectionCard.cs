/*
 * Defines serializable data records for cards and a static helper for attribute text.
 * MenuCardParam holds one owned card's menu values in short public fields exposed through
 * longer-named properties, and derives its level cap and rarity sort key. It can also copy its
 * identifying fields into a PictureBookCard. CardMasterParams holds a card's master values,
 * CardSlot ties an instance to a slot, and CardData carries battle values that CardParam also
 * defines. AttributeString forwards attribute conversions to AppDefine for CardParam.
 */
using UnityEngine;
using System;

[Serializable]
public class MenuCardParam{
	// Default sort of the deck edit lists, stored as the card select's sort and order values.
	public enum SortType
	{
		BY_CREATE_TIME = (int)CharSelect_Individual.CardSortType.GET,
	}
	public enum SortOrder
	{
		ZA_OR_HIGHER_VALUE_LAST = (int)SummarySortAlgorithm.OrderType.Descending,
	}

	/// <summary>
	/// Starts at level 1 with dlm at 999 and lbc at 0, so LevelMax begins at 999. Fields not set
	/// here take C# defaults, such as 0 for the stats and null for res.
	/// </summary>
	public MenuCardParam()
    {
		mid = 0;
		instanceId = 0;
		slotId = 0;

		level = 1;
		love = 0;
		exp = 0;
		ls = 0;
		ns = 0;
		lbc = 0;
		dlm = 999;
        pex = 0;
		rsn = 0;
		master = null;
		}

	public ulong manageId {
    	get {
    		return mid;
    	}
    	set {
    		mid = value;
    	}
    }
	public int attack {
    	get {
    		return ap;
    	}
    	set {
    		ap = value;
    	}
    }
	public int attack_base {
    	get {
    		return bap;
    	}
    	set {
    		bap = value;
    	}
    }
	public int attack_love_effect {
    	get {
    		return leap;
    	}
    	set {
    		leap = value;
    	}
    }
	public int recovery_base {
    	get {
    		return brp;
    	}
    	set {
    		brp = value;
    	}
    }
	public int recovery_love_effect {
    	get {
    		return lerp;
    	}
    	set {
    		lerp = value;
    	}
    }
	public int recovery {
    	get {
    		return rp;
    	}
    	set {
    		rp = value;
    	}
    }
	/// <summary>
	/// Read-only, like attribute and price. These values change only through the public fields ct,
	/// at and p.
	/// </summary>
	public AppDefine.CardCategory card_category {
    	get {
    		return ct;
    	}
    }
	public AppDefine.ChipAttribute attribute {
		get {
			return at;
		}
	}
	public int hitpoint_base {
    	get {
    		return bhp;
    	}
    	set {
    		bhp = value;
    	}
    }
	public int hitpoint_love_effect {
    	get {
    		return lehp;
    	}
    	set {
    		lehp = value;
    	}
    }
	public int limitBreakCount {
    	get {
    		return lbc;
    	}
    	set {
    		lbc = value;
    	}
    }
	public int hitpoint {
    	get {
    		return hp;
    	}
    	set {
    		hp = value;
    	}
    }
	public int powerup_exp {
    	get {
    		return pex;
    	}
    	set {
    		pex = value;
    	}
    }
	public int base_exp {
    	get {
    		return bex;
    	}
    	set {
    		bex = value;
    	}
    }
	public int next_exp {
    	get {
    		return nex;
    	}
    	set {
    		nex = value;
    	}
    }
	public uint new_status {
    	get {
    		return ns;
    	}
    	set {
    		ns = value;
    	}
    }
	public int lock_status {
    	get {
    		return ls;
    	}
    	set {
    		ls = value;
    	}
    }
	public int price {
    	get {
    		return p;
    	}
    }
	public int level_max_default {
    	get {
    		return dlm;
    	}
    	set {
    		dlm = value;
    	}
    }
	
	public string resource {
    	get {
    		return res;
    	}
		set {
			res = value;
		}
    }

	/// <summary>
	/// Falls back to rare when rsn is 0 or negative: rsn 0 with rare 4 gives 4, and rsn 12 gives
	/// 12.
	/// </summary>
	public int rarity_sort_no  //入手時のsort_no指定が０の場合はrareと同じものを生成して返す
	{
		get
		{
			return rsn > 0 ? rsn : rare;
		}

    }
	/// <summary>
	/// Fills a new PictureBookCard from this card's id, resource, attribute, number and category,
	/// plus the given display_status, which is 0 by default.
	/// </summary>
	public PictureBookCard createPictureBookCard(int display_status=0)
	{
		return new PictureBookCard{
			manage_id = manageId ,
			resource = resource ,
			attribute = attribute ,
			card_no = card_no,
			display_status =display_status ,
			card_category = card_category
		};
	}

	public ulong mid;
	public ulong instanceId;
	public ulong slotId;

    public uint level;
    public uint love;
    public uint exp;
	public uint ns;
	public int ls;
	public int lbc;
    public int hp;
    public int bhp;
    public int lehp;
	public int ap;
    public int bap;
    public int leap;
	public int brp;
    public int lerp;
	public int rp;
    public int dlm;
	public string res;
	public int rare;
	public int cost;
	public int p;
	public AppDefine.ChipAttribute at;
	public AppDefine.CardCategory ct;
	public int card_no;
	public int pex;
	public int bex;
	public int nex;
	/// <summary>
	/// Each limit break adds 5 levels to the default cap: dlm 50 with lbc 2 gives 60.
	/// </summary>
	public int LevelMax
    {
		get
        {
			return level_max_default + limitBreakCount * 5;
        }
    }
	public int rsn;//ソート用
	public CardMasterParams master;
}

[Serializable]
public class CardMasterParams{
	/// <summary>
	/// Leaves attribute as NONE, card_category as CATEGORY_INFO, card_love_max at 50 and the set
	/// strings empty. cv_name, hitpoint, attack, recovery and rarity_sort_no are not set and keep
	/// C# defaults.
	/// </summary>
	public CardMasterParams()
    {
		manage_id = 0;
		m_growth_id = 0;
		m_leader_skill_id = 0;
		m_skill_id = 0;
		sort_no = 0;
		display_name = string.Empty;
		name_sort = string.Empty;
		explanation = string.Empty;
		resource = string.Empty;
		resource_voice = string.Empty;
		card_category = AppDefine.CardCategory.CATEGORY_INFO;
		card_type = 0;
		attribute = AppDefine.ChipAttribute.RED;
		rare = 0;
		cost = 0;
		sub_name = string.Empty;
		hitpoint_max = 0;
		attack_max = 0;
		level_max_default = 0;
		powerup_exp = 0;
		price = 0;
		recovery_max = 0;
		attribute = AppDefine.ChipAttribute.NONE;
		card_category = AppDefine.CardCategory.CATEGORY_INFO;
		card_no=0;
		card_love_max = 50;
		card_unique_id=0;
		characterSkillData = null;
		leaderSkillData = null;
		wordList = null;
	}
	/// <summary>
	/// Same fallback as MenuCardParam.rarity_sort_no: a rarity_sort_no of 0 yields rare.
	/// </summary>
	public int RaritySortNo
    {
		get
        {
			return rarity_sort_no > 0 ? rarity_sort_no : rare;
        }
    }
	public int manage_id;
	public uint m_growth_id;
	public int m_leader_skill_id;
	public int m_skill_id;
	public int sort_no;
	public string display_name;
	public string name_sort;
	public string explanation;
	public string resource;
	public string resource_voice;
	public string cv_name;
	public int card_type;
	public int rare;
	public int cost;
	public string sub_name;
	public int level_max_default;
	public int powerup_exp;
	public int price;
	public int hitpoint_max;
	public int hitpoint;
	public int attack_max;
	public int attack;
	public int recovery_max;
	public int recovery;
	public AppDefine.ChipAttribute attribute;
	public AppDefine.CardCategory card_category;
	public int card_no;
	public int card_love_max;
	public int card_unique_id;
	public int rarity_sort_no;  //アルバムソート優先ルール
	
	public CharacterSkillData[] characterSkillData;
	public LeaderSkillData leaderSkillData;
	public WordData[] wordList;
}




/// <summary>
/// Plain record tying a card instance to a slot with its lock status. It has no constructor, so all
/// three fields start at 0.
/// </summary>
[Serializable]
public class CardSlot
{
	public ulong instanceId;
	public ulong slotId ;
	public int lock_status;
}

[Serializable]
public class CardData
{
	/// <summary>
	/// hitpointMax starts at 1, and dropRarity and slotNo at -1. cardCategory and dropCategory are
	/// not set, so they stay at enum value 0 and null.
	/// </summary>
	public CardData()
	{
        manageId = 0;
		spriteName = string.Empty;
        cardName = string.Empty;
        level = 0;
        hitpoint = 0;
        hitpointMax = 1;
        skillpoint = 0;
        skillpointMax = 0;
		hitpointMax = 1;
        attackpoint = 0;
        recoverpoint = 0;
		event_point = 0;
		attributeId = AppDefine.ChipAttribute.NONE;
		cardJob = CardParam.CARD_JOB.NORMAL;
		characterSkillData = null;
		leaderSkillData = null;
		winWordData = null;
		waveWordData = null;
		failureWordData = null;
		resource_voice = string.Empty;
		exp = 0;
		drop_card_exp = 0;
		price = 0;
		dropRarity = -1;
		dropSpriteName = string.Empty;
		// Random.Range with int arguments excludes the upper bound, so each new instance gets a
		// display_size of 0 or 1.
		display_size = UnityEngine.Random.Range(0, 2);
		slotNo = -1;
		powerupSpriteName = string.Empty;
		powerupTriggerValue = 0;
		preemtiveSkillData = null;
		isPowerUped = false;
 		limitationList = null;
		isRevival = 0;
	}
	public uint manageId;				// カードの管理ＩＤ(master)
	
	public string spriteName;
	public string cardName;
	public int level;
	public int hitpoint;
	public int hitpointMax;
	public int skillpoint;
	public int skillpointMax;
	public int attackpoint;
	public int recoverpoint;
	public int exp;
	public int drop_card_exp;
	public int price;
	public int dropRarity;
	public string dropCategory;
	public int display_size;
	public int event_point;
	public string dropSpriteName;
	public AppDefine.ChipAttribute attributeId;
	public AppDefine.CardCategory cardCategory;
	public CardParam.CARD_JOB cardJob;
	public CharacterSkillData[] characterSkillData;
	public LeaderSkillData leaderSkillData;
	public WordData[] winWordData;
	public WordData[] waveWordData;
	public WordData[] failureWordData;
	public string resource_voice;
	
	//　カードスロット
	public int slotNo;

	public CharacterSkillData preemtiveSkillData;
	// 汎用成長機能用のスプライト名
	// アプリ起動時に読み込まれる必要があるので、Cardデータから引く
	public string powerupSpriteName;
	// 汎用成長機能用のトリガー値
	// アプリ起動時に読み込まれる必要があるので、Cardデータから引く
	public int powerupTriggerValue;
	// パーティカード一括チェックON/OFFで全部OFFにされた後に
	// Loadで再度読み込まれた時に再度OFFにならないようにするフラグ
	// 下記命名はプランナーが始めに命名した(とされる)、adv_movieパラメータを汎用化したもの。
	public bool isPowerUped;

	// カードのレアリティ毎のレベルキャップ/経験値倍率を管理するリストが有った場合に、DBから拾われる
	public int[] limitationList;

	//復活ステータス値
	public int isRevival;
}

/// <summary>
/// 属性文字列解決クラス
/// </summary>
public static class AttributeString
{
	/// <summary>
	/// 属性文字列取得
	/// </summary>
	/// <param name="attribute">属性</param>
	/// <returns>属性文字列</returns>
	public static string getAttributeString(AppDefine.ChipAttribute attribute)
	{
		// CardParam.getAttributeString reaches AppDefine through this wrapper.
		string attributeStr = AppDefine.ConvertAttributeString( attribute );

		return attributeStr;
	}

	/// <summary>
	/// 属性イメージ文字列取得
	/// </summary>
	/// <returns>属性文字列</returns>
	public static string getAttributeImgString(AppDefine.ChipAttribute attribute)
	{
		string attributeImageStr = AppDefine.ConvertAttributeImageString( attribute );
		
		return attributeImageStr;
	}
}
