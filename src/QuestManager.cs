/*
 * Holds one shared QuestManager that carries the chosen quest and stage, the current battle phase
 * and the last quest result. Screens write questData before entering a stage and call
 * changeQuestPhase as the quest moves on. A per-frame caller runs UpdatePhase, which reports each
 * phase change to one registered callback. The story getters look stage text up by questData's
 * ids. The new-list getters filter questResult for entries marked new, and StageList uses them to
 * choose which stage rows to reveal with an animation.
 */
using System.Collections.Generic;

public class QuestManager
{

	private static QuestManager questInstance = null;
	
	// クエスト種別.
	// 基本クエスト.
	public const int QUEST_CATEGORY_NORMAL = 0;
	// チケットクエスト.
	public const int QUEST_CATEGORY_TIKET = 1;
	// 周回クエスト.
	public const int QUEST_CATEGORY_WEEK = 2;
	
	// クエスト種別
	public const int QUEST_TYPE_NORMAL   = 0;// 通常クエスト
	public const int QUEST_TYPE_EVENT    = 1;// イベントクエスト
	public const int QUEST_TYPE_TUTORIAL = 9;// チュートリアルクエスト
	/// <summary>
	/// Quest view statuses number NEW as 3, while the stage statuses below number NEW as 2, so the
	/// two sets cannot be swapped for each other.
	/// </summary>
	public const int QUEST_VIEW_STATUS_LOCK        = 1;// ロック中
	public const int QUEST_VIEW_STATUS_TICKET_LOCK = 2;// チケットロック中
	public const int QUEST_VIEW_STATUS_NEW         = 3;// 入れるけど未クリア
	public const int QUEST_VIEW_STATUS_CLEAR       = 4;// クリア済み
	
	// ステージの状態
	public const int QUEST_STAGE_VIEW_STATUS_LOCK = 1; // ロック中
	public const int QUEST_STAGE_VIEW_STATUS_NEW  = 2; // 入れるけど未クリア
	public const int QUEST_STAGE_VIEW_STATUS_MOVE = 3; // ステージ移動用
	/// <summary>
	/// Checks elsewhere for status &gt; 3 match only CLEAR (4) and COMP (10) among these stage
	/// statuses.
	/// </summary>
	public const int QUEST_STAGE_VIEW_STATUS_CLEAR = 4; // クリア済み
	public const int QUEST_STAGE_VIEW_STATUS_COMP = 10; // 完全クリア
	
	// 戦闘結果メッセージ種類.
	public const int QUEST_RESULT_TYPE_WIN  = 1; // 成功.
	public const int QUEST_RESULT_TYPE_LOSE = 2; // 失敗.
	
	/// <summary>
	/// This is a public struct field, not a property, so a write such as Instance.questData.questId
	/// = x changes the stored value directly.
	/// </summary>
	public staticQuestData questData;
	
	public struct staticQuestData
	{
		public uint   questId;
		public uint   stageId;
		public ulong  friendId;
		public int    deckId;
		public string keyCode;
		public string reqTime;
	}
	
	public enum QUEST_PHASE
	{
		SETUP = 0,
		SETUP_STAGE,
		PRE_STORY,
		BATTLE,
		SHOP,
		SHOP_END,
		RESULT_STORY,
		RESULT,
		
	}
	public delegate void onChangeQuestPhaseFunction( QUEST_PHASE phase, QUEST_PHASE lastPhase );
	
	
	/// <summary>
	/// questPhasse is the phase set most recently, and memQuestPhasse is the phase seen at the last
	/// UpdatePhase call. Both start as SETUP, so nothing is reported until the phase changes.
	/// </summary>
	QUEST_PHASE questPhasse;
	QUEST_PHASE memQuestPhasse;
	
	public int questType;
	
	
	public QuestResultData questResult = null;
	
	public BattleManager.StageData stageRes;
	
	

	// terminal関連
	public bool newGetFlagClearFlag = false;
	
	public bool NewGetFlagClearFlag
	{
		get
		{
			return newGetFlagClearFlag;
		}
		set
		{
			newGetFlagClearFlag = value;
		}
	}
	
	public static QuestManager Instance
	{
		// The object is created on first access, and every later access returns that same object.
		get { 
                if (questInstance == null)
                {
					questInstance = new QuestManager();
                }
			return questInstance;
		}
	}
	
	public QuestManager()
	{
        this.questData.questId = uint.MinValue;
        this.questData.stageId = uint.MinValue;
        this.questData.friendId =ulong.MinValue;
        this.questData.deckId = 0;
        this.questData.keyCode = string.Empty;
        this.questData.reqTime = string.Empty;
   	}
	
	
	/// <summary>
	/// This only records the phase; the callback fires later, from UpdatePhase.
	/// </summary>
	public void changeQuestPhase( QUEST_PHASE phase )
	{
		questPhasse = phase;
	}
	// クエストフェーズ.
	public QUEST_PHASE QuestPhasse {
		get {
			return this.questPhasse;
		}
	}
	
	
	public QUEST_PHASE MemQuestPhasse {
		get {
			return this.memQuestPhasse;
		}
	}
	
	
	// クエスト
	onChangeQuestPhaseFunction onChangeQuestPhaseFunc;
	public onChangeQuestPhaseFunction OnChangeQuestPhaseFunc
	{
		set{
			onChangeQuestPhaseFunc = value;
		}
	}
	
	public void UpdatePhase()
	{
		// The callback fires once per change, with the new phase first and the previous one
		// second. Two changes between calls report only the latest, and changing back to the
		// remembered phase before the next call reports nothing.
		if( questPhasse != memQuestPhasse 
		  && onChangeQuestPhaseFunc != null ) {
			onChangeQuestPhaseFunc( questPhasse, memQuestPhasse );
		}
		
		memQuestPhasse = questPhasse;
	}
	
	public string getPreStoryParams()
	{
		string str = null;
  
	    // Returns null both when no stage params exist for questData's ids and when startStory is
	    // empty.
	    QuestStageParams stageParams = GameDataCache.getQuestStageParams( questData.questId, questData.stageId);
	
	    if (stageParams != null) {
	        if (stageParams.startStory != string.Empty) {
	            str = stageParams.startStory;
	        }
	    }
	    return str;
	}
	
	
	public string getResultStoryParams()
	{
		string str = null;
  
	    QuestStageParams stageParams = GameDataCache.getQuestStageParams(questData.questId, questData.stageId);
	
	    if (stageParams != null) {
	
	        if (stageParams.endStory != string.Empty) {
	            str = stageParams.endStory;
	        }
	    }
	    return str;
	}
	
	
	/// <summary>
	/// Picks startStory in PRE_STORY and endStory in RESULT_STORY and returns the stored string
	/// even when it is empty. Any other phase gives null.
	/// </summary>
	public string getCurrentStoryParams()
	{
		string str = null;

	    QuestStageParams stageParams = GameDataCache.getQuestStageParams(questData.questId, questData.stageId);

	    if (stageParams != null) {
	        
	        if (questPhasse == QUEST_PHASE.PRE_STORY) {
	            str = stageParams.startStory;
	        }

	        if (questPhasse == QUEST_PHASE.RESULT_STORY) {
	            str = stageParams.endStory;
	        }
	    }
	    
	    return str;
	}
	
	public List<QuestParams> getNewQuestList()
	{
		List<QuestParams> questList = new List<QuestParams>();
		
		if( Instance.questResult != null && Instance.questResult.updateQuestList != null )
		{
			foreach( QuestParams p in Instance.questResult.updateQuestList )
			{
				if( p.status == QUEST_VIEW_STATUS_NEW )
				{
					// As a side effect, questData.questId ends as the id of the last new quest in
					// list order.
					Instance.questData.questId = p.questId;
					questList.Add(p);
				}
			}
		}
		
		return questList;
	}
	
	/// <summary>
	/// Joins new stages from the updated list and then the added list; a stage present in both
	/// lists appears twice.
	/// </summary>
	public List<QuestStageParams> getNewQuestStageList(){
	    List<QuestStageParams> stageList = new List<QuestStageParams>();
		if( Instance.questResult != null )
		{
			if( Instance.questResult.updateQuestStageList != null )
			{
			    foreach( QuestStageParams p in Instance.questResult.updateQuestStageList )
			    {
			        if( p.status == QUEST_STAGE_VIEW_STATUS_NEW ) {
			            stageList.Add(p);
			        }
			    }
			}
			
			if( Instance.questResult.addQuestStageList != null )
			{
			    foreach(  QuestStageParams p in Instance.questResult.addQuestStageList  )
			    {
			        if( p.status == QUEST_STAGE_VIEW_STATUS_NEW ) {
			            stageList.Add(p);
			        }
			    }
			}
		}
 
	    return stageList;
	}
}
