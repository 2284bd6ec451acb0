/*
 * Runs one battle scene. It loads stage data (from the QuestManager cache or a server connection),
 * builds player and enemy units through the unit managers, and wires their callbacks back into
 * this component. Update then drives a phase state machine: a phase change triggers
 * OnChengeGamePhase once for entry actions, and later frames wait on the readiness of the player,
 * enemy and chip managers before moving on. AutoSave writes turn, wave, drops, board chips and
 * unit state into BattleAutoSaveData, which LoadCoroutine reads back to resume a battle. Menu,
 * retry, escape and debug buttons are UI entry points that either set phases directly or run tween
 * coroutines.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using libmwf.Connect;

/// <summary>
/// Owns the phase machine and the shared battle counters. Most of its serialized references are
/// assigned in the inspector, although Initialize replaces both tweeners by a name lookup.
/// </summary>
public class BattleManager : MonoBehaviour
{
	/// <summary>
	/// Stage definition read by LoadStageData and tutorialLoadStageData. Its chipList entries are
	/// passed to ChipManager.AddAppearChip. enemyDeckList holds one deck per wave, so its length
	/// becomes waveCountMax. playerDeck.slotList becomes playerCardList, and retky and encky are
	/// copied into keyCode and saveKey.
	/// </summary>
	[System.Serializable]
	public class StageData : DataInterface
	{
		public ChipManager.AppearChip[] chipList;
		public DeckData[] enemyDeckList;
		public DeckData playerDeck;

		public ChipData[] chipDataList;

		public string stageAssetBundle;

		public string retky;
		public string encky;

		public uint stageId;
		public uint questId;

		public uint chipControlTime;

		public string stageName;
		public string questName;

		public uint ctnu;	// 継続数

		/// <summary>
		/// Every deck and chip array starts out null, so only a deserialized instance carries
		/// battle content. ctnu starts at 0, which openRetryPopWindow treats as a stage where retry
		/// is offered.
		/// </summary>
		public StageData()
		{
			chipList = null;
			enemyDeckList = null;
			playerDeck = null;

			stageAssetBundle = "test";

			chipControlTime = 0;

			ctnu = 0;
		}
	}

	/// <summary>
	/// An ordered card list. For enemy decks, position i selects the i-th spawn point in the chosen
	/// EnemyAppearanceInfo entry.
	/// </summary>
	[System.Serializable]
	public class DeckData
	{
		public CardData[] slotList;

		public DeckData()
		{
			slotList = null;
		}
	}

	/// <summary>
	/// Snapshot written by AutoSave and read by LoadCoroutine through SerializeSaveData, keyed by
	/// saveKey and the app version.
	/// </summary>
	[System.Serializable]
	public class BattleAutoSaveData
	{
		/// <summary>
		/// Flattened form of BattleUnit.StatusEnchantInfo. The origin unit is kept as a side flag
		/// plus UnitIndex, so LoadCoroutine can look that unit up again in the matching manager
		/// after the units are rebuilt.
		/// </summary>
		[System.Serializable]
		public class BuffInfo
		{
			public int enchantType;
			public int effectCalcBase;
			public int effectCalcType;
			public int effectPeriod;
			public int originUnitIndex;
			public int effectAttribute;
			public int unitType;
			public int effectValue;
			public bool isBuff;
			public BuffInfo()
			{
				clear();
			}
			/// <summary>
			/// Copies each enchant field. The origin unit becomes unitType 1 for the player side or
			/// 0 for the enemy side, and originUnitIndex holds its UnitIndex. The int cast
			/// truncates effectValue if it is fractional, for example 12.7 becomes 12.
			/// </summary>
			public void save(BattleUnit.StatusEnchantInfo buffInfo)
			{
				enchantType = buffInfo.enchantType;
				effectCalcBase = buffInfo.effectCalcBase;
				effectCalcType = (int)buffInfo.effectCalcType;
				effectPeriod = buffInfo.effectPeriod;
				originUnitIndex = buffInfo.originUnit.UnitIndex;
				effectAttribute = buffInfo.effectAttribute;
				if(buffInfo.originUnit.IsPlayer)
				{
					unitType = 1;
				}
				else
				{
					unitType = 0;
				}
				effectValue = (int)(buffInfo.effectValue);
				isBuff = buffInfo.isBuff;
			}
			/// <summary>
			/// Neutral values for an empty entry: a period of -1, an origin index of -1 and a
			/// unitType of -1. The constructor calls this, and AutoSave also uses it for buffs
			/// whose effectPeriod is -1.
			/// </summary>
			public void clear()
			{
				enchantType = 0;;
				effectCalcBase = 0;
				effectCalcType = 1;
				effectPeriod = -1;
				originUnitIndex = -1;
				effectAttribute = -1;
				unitType = -1;
				effectValue = 0;
				isBuff = true;
			}
		}
		/// <summary>
		/// Per-slot enemy state. When isExist is false, no unit stood at that index at save time,
		/// and LoadCoroutine then leaves the matching enemyCardList entry unpatched.
		/// </summary>
		[System.Serializable]
		public class EnemyData
		{
			public int hitPoint;
			public int skillPoint;
			public int turnCount;
			public bool isBind;
			public bool isSkillBind;
			public bool isTernCountBind;
			public bool isExist;
			public bool isPowerUped;
			public BuffInfo[] buff;
			public BuffInfo[] debuff;
			/// <summary>
			/// Holds one LimitationCount per entry of the unit's CharacterSkillList, in the same
			/// order; LoadCoroutine copies it back into the card.
			/// </summary>
			public int[] limitationList;
			public int isRevival;	// スキル復活

			public EnemyData()
			{
				hitPoint = 0;
				skillPoint = 0;
				turnCount = 0;
				isBind = false;
				isSkillBind = false;
				isTernCountBind = false;
				isExist = false;
				isPowerUped = false;
				buff = null;
				debuff = null;
				limitationList = null;
				isRevival = 0;
			}
		}
		/// <summary>
		/// Per-slot player state. It has no hit points because the party's HP is saved once, as
		/// playerHP.
		/// </summary>
		[System.Serializable]
		public class PlayerData
		{
			public int skillPoint;
			public bool isBind;
			public bool isSkillBind;
			public bool isTernCountBind;
			public bool isExist;
			public BuffInfo[] buff;
			public BuffInfo[] debuff;
			public PlayerData()
			{
				skillPoint = 0;
				isBind = false;
				isSkillBind = false;
				isTernCountBind = false;
				isExist = false;
				buff = null;
				debuff = null;
			}
		}

		/// <summary>
		/// Total party hit points, passed to playerManager.initializeForHitPointAggregate on load;
		/// 0 is used on a fresh start.
		/// </summary>
		public int playerHP;
		public int turnCount;
		/// <summary>
		/// Stored zero-based: AutoSave writes waveCount - 1. For example, live wave 3 is saved as
		/// 2, which LoadCoroutine uses directly as the enemyDeckList index; the next march phase
		/// then increments it back to 3.
		/// </summary>
		public int waveCount;

		public int maxComboCount;

		public int acquiredMoney;
		public int acquiredRankExp;
		public int acquiredCardExp;
		public int eventPoint;

		/// <summary>
		/// When isLoseContinue is true, the save was taken at the lose screen, so a resumed battle
		/// jumps to PHASE_LOSE after the encounter fade-in. isWin works the same way for the win
		/// screen on the last wave.
		/// </summary>
		public bool isLoseContinue;
		public bool isWin;
		public bool isEnemyPreemitiveAction;

		public ChipManager.ChipSaveData[] chipList;
		public EnemyData[] enemyList;
		public PlayerData[] playerList;

		public string[] acquiredDropCardList;

		/// <summary>
		/// Leaves all arrays null, so this form only serves as a deserialization target. AutoSave
		/// needs the instance built with createArray set to true.
		/// </summary>
		public BattleAutoSaveData()
		{
			chipList = null;
			enemyList = null;
			playerList = null;
			turnCount = 0;
			waveCount = 0;
			maxComboCount = 0;

			playerHP = 0;

			acquiredMoney = 0;
			acquiredRankExp = 0;
			acquiredCardExp = 0;
			eventPoint = 0;

			isLoseContinue = false;
			isWin = false;
			isEnemyPreemitiveAction = false;

		}

		/// <summary>
		/// Allocates 84 chip slots and 6 enemy and 6 player slots, all pre-filled. AutoSave writes
		/// into these by index and never resizes them, so ChipMap must hold at most 84 chips; unit
		/// slots are always read for indices 0 to 5.
		/// </summary>
		public BattleAutoSaveData(bool createArray)
		{
			if(createArray)
			{
				int chipCount =  84;
				chipList = new ChipManager.ChipSaveData[chipCount];
				for(int i = 0; i < chipCount; ++i)
				{
					chipList[i] = new ChipManager.ChipSaveData();
				}
				int unitCount =  6;
				enemyList = new EnemyData[unitCount];
				for(int i = 0; i < unitCount; ++i)
				{
					enemyList[i] = new EnemyData();
				}
				playerList = new PlayerData[unitCount];
				for(int i = 0; i < unitCount; ++i)
				{
					playerList[i] = new PlayerData();
				}
			}
			else
			{
				chipList = null;
				enemyList = null;
				playerList = null;
			}
			playerHP = 0;
			turnCount = 0;
			waveCount = 0;
			maxComboCount = 0;

			acquiredMoney = 0;
			acquiredRankExp = 0;
			acquiredCardExp = 0;
			eventPoint = 0;

			isLoseContinue = false;
			isWin = false;
			isEnemyPreemitiveAction = false;
		}
	}
	//----------------------------------------------------------------------------------------
	// Enum
	//----------------------------------------------------------------------------------------
	public enum GAME_PHASE {
		/// <summary>
		/// Phases in battle order: START, MARCH (or MARCH_BOSS), ENCOUNT, an optional enemy first
		/// strike, the player-turn steps, then the enemy-turn steps, and back to PLAYER_TURN_START.
		/// When every enemy is gone, the battle goes to RELOAD and the next march, or to WIN after
		/// the last wave.
		/// </summary>
		PHASE_START,
		PHASE_RELOAD,
		PHASE_MARCH,
		PHASE_MARCH_BOSS,
		PHASE_ENCOUNT,
		PHASE_ENCOUNT_BOSS,

		PHASE_PREEMITIVE_ACTION_START,
		PHASE_PREEMITIVE_ACTION,

		PHASE_PLAYER_TURN_START,
		PHASE_PLAYER_TURN,
		PHASE_PLAYER_LEADER_SKILL,
		PHASE_PLAYER_END_ACTION,
		PHASE_PLAYER_TURN_END,
		
		PHASE_ENEMY_TURN_START,
		PHASE_ENEMY_TURN_ACTION,
		PHASE_ENEMY_TURN,
		PHASE_ENEMY_LEADER_SKILL,
		PHASE_ENEMY_END_ACTION,
		PHASE_ENEMY_TURN_END,
		
		PHASE_WIN,
		PHASE_LOSE,
		PHASE_ESCAPE,
		
		PHASE_DEBUG,
	};

	/// <summary>
	/// Set through NotifyChangeEvent. Update invokes it only in tutorial mode, with the new phase,
	/// before that phase's entry actions run.
	/// </summary>
	public delegate void NotifyChangeGamePhaseEvent(GAME_PHASE phase);

	//----------------------------------------------------------------------------------------
	// Const
	//----------------------------------------------------------------------------------------
	private const float		MONEY_ADD_TIME		= 1.0f;
	/// <summary>
	/// Folder prefix for stage bundles. For example, a resource named X is loaded from
	/// "Stage/X.ast" by loadStageModel.
	/// </summary>
	private const string	STAGE_ASSET_PATH	= "Stage/";
	private const string	STAGE_ASSET_NAME	= "Corridor";
	/// <summary>
	/// Matches the six enemy slots that the createArray constructor of BattleAutoSaveData
	/// allocates.
	/// </summary>
	public const int		ENEMY_MAX			= 6;

	//----------------------------------------------------------------------------------------
	// Property
	//----------------------------------------------------------------------------------------
	[SerializeField] private PlayerUnitManager			playerManager;
	[SerializeField] private EnemyUnitManager			enemyManager;
	[SerializeField] private ChipManager				chipManager;
	[SerializeField] private MenuWindow					menuWindow;
	[SerializeField] private SkillAIControler			skillAI;

	[SerializeField] private AutoModeObject				autoModeObj;

	// 誤タップ防止用スキルウインドウ
	[SerializeField] private	SkillWindow				skillWindow;

	[SerializeField] private GameObject chipWindow ;
	[SerializeField] private RetryWindow				retryWindow;
	[SerializeField] private GameObject					escapeWindow;
	[SerializeField] private GameObject					itemShortageWindow;
	[SerializeField] private GameObject					giveupWarning;

	[SerializeField] private StarInfoWidnow				starInfoWindow;

	[SerializeField] private AcquireInfoWindow			acquireInfoWindow;

	[SerializeField] private BattleMenuTitle			menuTitleWindow;
	[SerializeField] private GameObject					menuShadowBg;

	[SerializeField] private MultiTweenerController		allTweener;
	[SerializeField] private MultiTweenerController		titleTweener;

	[SerializeField] private UILabel					TurnValue;
	[SerializeField] private UILabel					DropValue;
	[SerializeField] private UILabel					MoneyValue;
	[SerializeField] private UILabel					EventPointValue;

	[SerializeField] private ColliderPanelController	chipColliderPanel;		// チップ周りのコライダー

	[SerializeField] private TextWaveEffect				waveTextEffect;
	[SerializeField] private TextActionEffect			preemitiveTextEffect;
	[SerializeField] private TextBossWaveEffect			bossTextEffect;

	[SerializeField] private CharacterWaveEffect		charaWaveEffect;

	[SerializeField] private BackUIController			backUIController;

	[SerializeField] private BattleMarchEffect			marchEffect;

	/// <summary>
	/// Filled from stageRes.playerDeck; LoadCoroutine writes saved skill points into it before the
	/// player units are created.
	/// </summary>
	[SerializeField] private CardData[]					playerCardList;
	/// <summary>
	/// Rebuilt for each wave by SetEnemyWaveDeck. LoadCoroutine patches its entries from the save
	/// before createBattleUnit reads them.
	/// </summary>
	[SerializeField] private CardData[]					enemyCardList;

	/*****************/
	// データ保存用
	/*****************/
	private uint stageId;
	private uint questId;

	/// <summary>
	/// Base64 text copied from stageRes.retky. sendQuestResult decodes it and XORs it with the
	/// request time before sending.
	/// </summary>
	[SerializeField] private string keyCode = string.Empty;

	/// <summary>
	/// Makes the WIN and LOSE entry work (closing windows, setting flags, saving) run once.
	/// RefleshOnRetry clears it so a retried battle can end again.
	/// </summary>
	private bool isWinLoseResults;

	// メニュー関連
	private bool isViewMenu;
	private bool isViewSkillWindow;
	private bool isViewChipWindow;

	/// <summary>
	/// The current phase; memGamePhase is the last phase whose entry actions have already run.
	/// </summary>
	[SerializeField] private GAME_PHASE gamePhase;
	[SerializeField] private GAME_PHASE memGamePhase;
	/// <summary>
	/// Set by OnChengeGamePhase when an entry action moves straight to another phase. Update then
	/// keeps memGamePhase stale, so the new phase's entry actions run on the next frame.
	/// </summary>
	private bool isChangePhase;

	[SerializeField] private StageData					stageRes;

	/// <summary>
	/// The unit whose skill window was opened last; pushUseSkillButton fires this unit's skill.
	/// </summary>
	private BattleUnit battleUnit ;
	
	private string	saveKey = string.Empty;		// 最後まで続けた時の保存名
	private string	reqTime = string.Empty;

	/// <summary>
	/// Incremented on each PHASE_PLAYER_TURN_START while the party can still fight, and shown with
	/// a suffix in TurnValue.
	/// </summary>
	[SerializeField] private int	turnCount;
	/// <summary>
	/// Starts at the zero-based deck index and is incremented when a march phase is entered, so
	/// during a wave it counts waves from 1. With 3 decks: it loads as 0, becomes 1 after the first
	/// march, and reaching 3 with no enemies left means WIN.
	/// </summary>
	private int		waveCount;
	private int		waveCountMax = 1;

	[SerializeField] private bool	isLoseContinue;
	[SerializeField] private bool	isWin;


	/// <summary>
	/// Maximum combo restored from the save; sendQuestResult reports whichever is larger, this
	/// value or ChipManager.MaxComboCount.
	/// </summary>
	[SerializeField] private int	isLoadComboCount;

	/// <summary>
	/// Becomes true once the enemies' first strike has run for the current wave. SetNextWaveEnemy
	/// resets it, and it is saved so that resuming the battle does not replay the first strike.
	/// </summary>
	[SerializeField] private bool	isEnemyPreemitiveAction;

	/// <summary>
	/// A single instance that AutoSave overwrites field by field on every save.
	/// </summary>
	[SerializeField] private BattleAutoSaveData	saveData = new BattleAutoSaveData(true);

	/*****************/
	// 演出周り
	/*****************/
	private bool isMoneyAnim;
	/// <summary>
	/// currentAnimMoney is the amount shown on screen and chases acquiredMoney; pulsAnimMoney is
	/// the catch-up speed in money per second.
	/// </summary>
	private int currentAnimMoney;
	private int pulsAnimMoney;
	private int currentBoxCount;
	/// <summary>
	/// Names of dropped cards. Its Count becomes currentBoxCount on load, and it is saved and shown
	/// in the acquire window.
	/// </summary>
	private List<string>	acquiredDropCardList = new List<string>();

	public Transform viewRoot;

	/// <summary>
	/// Indexed by the enemy count minus one; each entry lists a spawn position per enemy index. For
	/// example, three enemies use entry 2 and its positions 0 to 2.
	/// </summary>
	public EnemyAppearanceInfo[] enemyAppearanceArray;
	[System.Serializable] public struct EnemyAppearanceInfo { 	
		public Vector3[] enemyPosition;
	}

	/*****************/
	// ドロップ取得周り
	/*****************/
	private int acquiredMoney;
	private int acquiredRankExp;
	private int acquiredCardExp;
	private List<string> acquiredDropList = new List<string>();

	/// <summary>
	/// Marks that the chip timer was paused by a failure or wipe notice. An enemy PHASE_END during
	/// the player turn clears it and restarts the timer.
	/// </summary>
	private bool isFailureStop;

	/// <summary>
	/// Counts paid retries; sendQuestResult sends it as ctnu.
	/// </summary>
	private int retryCount;

	private int acquiredEventPoint;

	// ヘッダー変化用
	[SerializeField] private GameObject	header;
	[SerializeField] private UIWidget	headerEventWidget;
	[SerializeField] private UIWidget	headerNormalWidget;

	/// <summary>
	/// Holds the running header loop so that runHeaderChange can stop it before starting a new one.
	/// </summary>
	Coroutine runHCoroutine = null;

	// チュートリアル用
	NotifyChangeGamePhaseEvent notifyChangeEvent;
	bool					isFirstPlayerPhase	= true;
	/// <summary>
	/// In tutorial mode, this makes Update return at once, freezing the phase machine until the
	/// tutorial clears it.
	/// </summary>
	[SerializeField] bool	isPhaseStop;
	[SerializeField] bool	isTutorial;
	[SerializeField] bool	isEnemyTap;
	[SerializeField] bool	isHold;

	public GAME_PHASE GamePhase { get { return gamePhase; } private set { gamePhase = value; } }
	/// <summary>
	/// Ignored outside tutorial mode. It writes gamePhase without touching memGamePhase, so Update
	/// still runs the entry actions for the new phase.
	/// </summary>
	public GAME_PHASE SetGamePhaseFromTutorial { set { if(isTutorial){ gamePhase = value; } } }

	public bool IsEnemyTap { get { return isEnemyTap; } set { isEnemyTap = value; } }
	public bool IsHold { get { return isHold; } set { isHold = value; } }

	public NotifyChangeGamePhaseEvent NotifyChangeEvent { set { notifyChangeEvent = value;} }

	public bool	IsChangePhase { get { return isChangePhase; }  }

	public uint StageId { get { return stageId; } }
	public uint QuestId { get { return questId; } }

	public bool IsPhaseStop{ get { return isPhaseStop; } set { isPhaseStop = value;} }

	public int	WaveCountFromTutorial
	{
		get{ return waveCount;}
		set{ if(isTutorial){ waveCount = value; }}
	}

	//----------------------------------------------------------------------------------------
	// Method
	//----------------------------------------------------------------------------------------
	public void tutorialInitialize()
	{
		// Does the same manager wiring as Initialize with three differences: chip add-actions go
		// straight to playerManager.addAction without the phase check in playerAddAction, a long
		// press on an enemy opens the skill window, and the windows are not reset. Setting
		// isPhaseStop here keeps Update idle until the tutorial script releases it.
		isTutorial = true;
		isPhaseStop = true;

		GamePhase = GAME_PHASE.PHASE_START;
		memGamePhase = gamePhase;

		if (playerManager != null) {
			playerManager.OnPushUnitTouchEvent = new IBattleUnitManager.UnitEvent( pushSkillWindow );
			playerManager.OnPushChipEvent	= new IBattleUnitManager.ChipEvent(pushChipWindow);
			playerManager.PhaseOnChangeEvent = new IBattleUnitManager.PhaseEvent(unitManagerPhaseChangeNoticeEvent);
			playerManager.RunAttackEvent = new IBattleUnitManager.AttackEvent( enemyManager.beAttacked );
			playerManager.SetChipManager = chipManager;
			playerManager.DebuffEvent = new IBattleUnitManager.DebuffInvocationEvent(enemyManager.addEnchantDebuff);

			chipManager.setOnRunActionReadyFunc(new ChipManager.onRunActionReady( playerRunitRunAction ));
			chipManager.setOnAddAction( new ChipManager.onAddAction(playerManager.addAction));
			chipManager.setOnSkillTrigger( new ChipManager.onSkillTrigger(playerManager.skillTrigger) );
			chipManager.setOnChipDeleteVoicePlay(new ChipManager.onChipDeleteVoicePlay(playerChipDeleteVoicePlay));

		}

		if(enemyManager != null){
			enemyManager.OnPushUnitTouchEvent = new IBattleUnitManager.UnitEvent(pushTargetCharacter);
			enemyManager.OnPushUnitPressEvent = new IBattleUnitManager.UnitEvent(pushSkillWindow);
			enemyManager.OnAddDispMoneyEvent = new IBattleUnitManager.NoticeEvent(moneyAddAnimation);
			enemyManager.OnAddDispBoxEvent = new IBattleUnitManager.NoticeEvent(boxAddCount);
			enemyManager.DropCountEvent = new EnemyUnitManager.DropValueCountEvent(dropCountEvent);
			enemyManager.AddDropCardEvent = new EnemyUnitManager.StringArgumentEvent(dropAddCardEvent);

			enemyManager.PhaseOnChangeEvent = new IBattleUnitManager.PhaseEvent(unitManagerPhaseChangeNoticeEvent);
			enemyManager.DebuffEvent = new IBattleUnitManager.DebuffInvocationEvent(playerManager.addEnchantDebuff);
			enemyManager.RunAttackEvent = new IBattleUnitManager.AttackEvent(playerManager.beAttacked);
			enemyManager.SetChipManager = chipManager;
		}
	}

	public IEnumerator tutorialLoadCoroutine(string api_root,int[] chipPlacement )
	{
		// Refuses to run unless tutorialInitialize has set isTutorial first.
		if(!isTutorial)
		{
			RENTEVANDebug.LogWarning("battle tutorial is not run by not standby");
			yield break;
		}

		yield return StartCoroutine(tutorialLoadStageData(api_root));
		// The board is built from the given placement array instead of saved chip data; no
		// playerManager or auto-mode object is passed.
		chipManager.Initialize( chipManager.createChipMap(chipPlacement), null, null);

		TurnValue.text = turnCount.ToString();
		MoneyValue.text = acquiredMoney.ToString();
		EventPointValue.text = acquiredEventPoint.ToString();
		DropValue.text = currentBoxCount.ToString();

		SetEnemyWaveDeck(waveCount);

		for (int i = 0; i < playerCardList.Length; ++i) {
			yield return StartCoroutine(playerManager.createBattleUnit(playerCardList[i]));
		}

		for (int i = 0; i < enemyCardList.Length; ++i) {
			// The appearance entry depends only on how many enemies this wave has; if
			// enemyAppearanceArray is null, no enemy units are created.
			int tmpValue = enemyCardList.Length-1;
			if(enemyAppearanceArray != null)
			{
				EnemyAppearanceInfo tmp = enemyAppearanceArray[tmpValue];
				yield return StartCoroutine(enemyManager.createBattleUnit(chipManager, enemyCardList[i], tmp.enemyPosition[i] ));
				yield return null;
			}
		}
		
		GameObject skillAIObject = new GameObject("skillAI");
		skillAIObject.transform.parent = this.gameObject.transform;
		skillAI = skillAIObject.AddComponent<SkillAIControler>();
		skillAI.Initialize( enemyManager, playerManager, chipManager, this );
		enemyManager.SkillAI = skillAI;

		// Chooses the boss track when waveCount is already at or past the last deck index. For
		// example, with one deck, 1 - 1 <= 0 selects BGM_Puzzle2.
		if (waveCountMax - 1 <= waveCount) {
			SoundManager.Instance.PlayBGM("BGM_Puzzle2", 0.25f, 0.0f, true);
		} else {
			SoundManager.Instance.PlayBGM("BGM_Puzzle1", 0.25f, 0.0f, true);
		}

		// This 8-second limit replaces the control time that tutorialLoadStageData set from
		// stageRes.
		ControlTimeManager.Instance.Initialize(8.0f);
		playerManager.initializeForHitPointAggregate(0);
		playerManager.startFadeInOfUnit();

		if(OverlayUIController.IsLoadingView){
			OverlayUIController.loadingEnd( true );
			yield return StartCoroutine( OverlayUIController.Instance.waitLoadingAction() );
		}

		// Ends with the colliders enabled and the phase still at START, so the tutorial script
		// decides when the battle moves on.
		chipColliderPanel.SetColliderEnabled(true);

		yield break;
	}

	private IEnumerator tutorialLoadStageData(string api_root)
	{
		// Uses the StageData cached on QuestManager if there is one. Otherwise it waits for any
		// earlier connection of type 1007 to be destroyed, requests api_root, and takes the result
		// of the last finished connection.
		stageRes = QuestManager.Instance.stageRes as StageData;

		if(stageRes == null)
		{
			yield return StartCoroutine( ConnectorManager.getInstance.waitDestroyByType(1007) );

			//データを扱う用の接続オブジェクトを作る
			ConnectorManager.getInstance.createConnectInstance<BattleManager.StageData>(1007, api_root,  new List<P_GET>(), 
			                 false, string.Empty, false, true);
			//待機
			yield return StartCoroutine( ConnectorManager.getInstance.waitConnectionByType(1007) );
			List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(1007);
			if(0<clist.Count)
			{
				foreach(CONNECTION_DATA cd in clist)
				{
					stageRes = cd.c.getResult<BattleManager.StageData>();
					ConnectorManager.getInstance.deleteConnection(cd);
				}
			}
		}

		if(stageRes != null)
		{
			foreach(ChipManager.AppearChip chip in stageRes.chipList) {
				if ( chipManager != null ) {
					chipManager.AddAppearChip( chip );
				}
			}
			chipManager.SetChipDataList( stageRes.chipDataList );
			chipManager.SetAkillActionChipData(stageRes.chipDataList);

			// Each enemy deck is one wave, so three decks give waveCountMax 3.
			waveCountMax = stageRes.enemyDeckList.Length;

			playerCardList = stageRes.playerDeck.slotList;
			playerCardList = stageRes.playerDeck.slotList;

			saveKey		= stageRes.encky;
			keyCode		= stageRes.retky;

			questId		= stageRes.questId;
			stageId		= stageRes.stageId;

			ControlTimeManager.Instance.Initialize(stageRes.chipControlTime);
		}
		else
		{
			RENTEVANDebug.LogError("connect error ");
			yield break;
		}

		yield return StartCoroutine(loadStageModel(stageRes.stageAssetBundle));
		yield break;

	}

	private bool isTutorialStop()
	{
		// Update is frozen only when both flags are set, so isPhaseStop alone has no effect
		// outside tutorial mode.
		return ( isTutorial && isPhaseStop );
	}

	public BattleUnit getEnemyBattleUnitFromTutorial(int index)
	{
		if(isTutorial)
		{
			// Returns null outside tutorial mode.
			return enemyManager.getUnitByIndex(index);
		}
		return null;
	}


	// 初期化
	public void Initialize() {
		// Hides the chip, retry and escape windows, resets the phase to START, and connects the
		// manager callbacks to this component. The chip add-action callback is playerAddAction, so
		// chip matches queue attacks only during PHASE_PLAYER_TURN while enemies remain.
		isViewMenu = false;
		isViewSkillWindow = false;
		isViewChipWindow = false;

		if (chipWindow != null) {
			chipWindow.SetActive(isViewChipWindow);
		}
		if (retryWindow != null) {
			retryWindow.Initialize(this);
			retryWindow.gameObject.SetActive(false);
		}
		if (escapeWindow != null) {
			escapeWindow.SetActive(false);
		}

		GamePhase = GAME_PHASE.PHASE_START;
		memGamePhase = gamePhase;

		if (playerManager != null) {
			playerManager.OnPushUnitTouchEvent = new IBattleUnitManager.UnitEvent( pushSkillWindow );
			playerManager.OnPushChipEvent	= new IBattleUnitManager.ChipEvent(pushChipWindow);
			playerManager.PhaseOnChangeEvent = new IBattleUnitManager.PhaseEvent(unitManagerPhaseChangeNoticeEvent);
			playerManager.RunAttackEvent = new IBattleUnitManager.AttackEvent( enemyManager.beAttacked );
			playerManager.SetChipManager = chipManager;
			playerManager.DebuffEvent = new IBattleUnitManager.DebuffInvocationEvent(enemyManager.addEnchantDebuff);

			chipManager.setOnRunActionReadyFunc(new ChipManager.onRunActionReady( playerRunitRunAction ));
			chipManager.setOnAddAction( new ChipManager.onAddAction(playerAddAction));
			chipManager.setOnSkillTrigger( new ChipManager.onSkillTrigger(playerManager.skillTrigger) );
			chipManager.setOnChipDeleteVoicePlay(new ChipManager.onChipDeleteVoicePlay(playerChipDeleteVoicePlay));

		}

		if(enemyManager != null){
			enemyManager.OnPushUnitTouchEvent = new IBattleUnitManager.UnitEvent(pushTargetCharacter);
			enemyManager.OnAddDispMoneyEvent = new IBattleUnitManager.NoticeEvent(moneyAddAnimation);
			enemyManager.OnAddDispBoxEvent = new IBattleUnitManager.NoticeEvent(boxAddCount);
			enemyManager.DropCountEvent = new EnemyUnitManager.DropValueCountEvent(dropCountEvent);
			enemyManager.AddDropCardEvent = new EnemyUnitManager.StringArgumentEvent(dropAddCardEvent);

			enemyManager.PhaseOnChangeEvent = new IBattleUnitManager.PhaseEvent(unitManagerPhaseChangeNoticeEvent);
			enemyManager.DebuffEvent = new IBattleUnitManager.DebuffInvocationEvent(playerManager.addEnchantDebuff);
			enemyManager.RunAttackEvent = new IBattleUnitManager.AttackEvent(playerManager.beAttacked);
			enemyManager.SetChipManager = chipManager;
		}

		// The tweeners are looked up by name here, replacing any inspector assignment; the menu
		// coroutines rely on both being found.
		allTweener		= MultiTweenerController.GetTweener(gameObject, "BattleAll");
		titleTweener	= MultiTweenerController.GetTweener(gameObject, "BattleTitle");

		this.acquiredDropList	= new List<string>();
		isWinLoseResults = false;

		if (autoModeObj != null) {
			autoModeObj.initialize(chipManager);
		}

		retryCount = 0;
	}

	public void Finalize()
	{
		// Enemy units are deleted before either manager's preFinalize runs. SkipUnloadList, which
		// collected enemy sprite names during loading, is emptied before ResourceRemove.
		enemyManager.deleteBattleUnit();
		enemyManager.preFinalize();
		playerManager.preFinalize();

		charaWaveEffect.SkipUnloadList.Clear();
		charaWaveEffect.ResourceRemove();
	}

	// ロード開始
	public IEnumerator LoadCoroutine() {
		
		// Order matters: stage data, then the save file, labels, the enemy deck patched from the
		// save, unit creation, the chip board, skill AI and leader skills, party HP, bind and buff
		// restore, and finally the first phase. Buffs can only be restored after both sides' units
		// exist, because their origin units are looked up by index.
		yield return StartCoroutine(LoadStageData());

		// 中断していたらセーブデータ読み込み
		int i = 0;
		// Returns null when no save exists for saveKey and this version, in which case every value
		// below keeps its fresh-battle default.
		BattleAutoSaveData	loadData	= SerializeSaveData.Load<BattleAutoSaveData>("bas", saveKey, Version.Instance.getVersion());

		ChipManager.ChipSaveData[]		chipSaveData = null;
		BattleAutoSaveData.EnemyData[]	enemySaveData = null;
		BattleAutoSaveData.PlayerData[]	playerSaveData = null;
		int		playerHP	= 0;
		bool	isLoseStart	= false;
		bool	isWinStart	= false;

		if (loadData != null) {
			chipSaveData	= loadData.chipList;
			enemySaveData	= loadData.enemyList;
			playerSaveData	= loadData.playerList;
			playerHP		= loadData.playerHP;

			isLoseContinue	= loadData.isLoseContinue;
			isWin			= loadData.isWin;

			isEnemyPreemitiveAction	= loadData.isEnemyPreemitiveAction;
			isLoadComboCount			= loadData.maxComboCount;

			isLoseStart		= isLoseContinue;
			isWinStart		= isWin;

			turnCount		= loadData.turnCount;
			waveCount		= loadData.waveCount;

			acquiredMoney		= loadData.acquiredMoney;
			acquiredRankExp		= loadData.acquiredRankExp;
			acquiredCardExp		= loadData.acquiredCardExp;
			acquiredEventPoint	= loadData.eventPoint;

			// Saved drop names are appended to the list, and currentBoxCount is taken from its new
			// Count.
			if ( loadData.acquiredDropCardList != null ) {
				foreach ( string drop in loadData.acquiredDropCardList ) {
						acquiredDropCardList.Add ( drop );
				}
			}

			currentBoxCount	= acquiredDropCardList.Count;
		}

		if ( TurnValue ) {
			TurnValue.text = turnCount + "ターン目";
		}
		if (MoneyValue != null) {
			MoneyValue.text = acquiredMoney.ToString();
		}
		if (EventPointValue != null) {
			EventPointValue.text = acquiredEventPoint.ToString();
		}
		if (DropValue != null) {
			DropValue.text = currentBoxCount.ToString();
		}

		// Uses the saved zero-based wave index, so saved enemy slot i lines up with card i of that
		// wave's deck.
		SetEnemyWaveDeck (waveCount);
		if (enemySaveData != null) {
			int enemyIndex = 0;
			foreach (BattleAutoSaveData.EnemyData enemy in enemySaveData) {
				// Only slots that held a unit and fall inside the deck are patched. Hit points,
				// skill points, skill limits and the revival value are written into the cards
				// before createBattleUnit reads them, so the units spawn with the saved values.
				if (enemyCardList.Length > enemyIndex && enemy.isExist) {
					enemyCardList[enemyIndex].hitpoint	= enemy.hitPoint;
					enemyCardList[enemyIndex].skillpoint= enemy.skillPoint;
					enemyCardList[enemyIndex].limitationList= enemy.limitationList;
					enemyCardList[enemyIndex].isRevival= enemy.isRevival;
				}
				++enemyIndex;
			}
		}
		if (playerSaveData != null) {
			int playerIndex = 0;
			foreach (BattleAutoSaveData.PlayerData player in playerSaveData) {
				if (playerCardList.Length > playerIndex && player.isExist) {
					playerCardList[playerIndex].skillpoint		= player.skillPoint;
				}
				++playerIndex;
			}
		}

		for (i = 0; i < playerCardList.Length; ++i) {
			yield return StartCoroutine(playerManager.createBattleUnit(playerCardList[i]));
		}
		for (i = 0; i < enemyCardList.Length; ++i) {
			int tmpValue = enemyCardList.Length-1;
			if(enemyAppearanceArray != null)
			{
				EnemyAppearanceInfo tmp = enemyAppearanceArray[tmpValue];
				yield return StartCoroutine(enemyManager.createBattleUnit(chipManager, enemyCardList[i], tmp.enemyPosition[i] ));
				yield return null;
				// Records each wave enemy's sprite name in charaWaveEffect.SkipUnloadList;
				// Finalize and SetNextWaveEnemy empty that list.
				charaWaveEffect.SkipUnloadList.Add(enemyCardList[i].spriteName);
			}
		}

		// chipSaveData is null on a fresh start, so ChipManager receives no saved board.
		chipManager.Initialize( chipSaveData, playerManager, autoModeObj );

		GameObject skillAIObject = new GameObject("skillAI");
		skillAIObject.transform.parent = this.gameObject.transform;
		skillAI = skillAIObject.AddComponent<SkillAIControler>();
		skillAI.Initialize( enemyManager, playerManager, chipManager, this );
		enemyManager.SkillAI = skillAI;

		BattleUnit l_unit = playerManager.getLeaderUnit();
		BattleUnit lf_unit = playerManager.getFriendUnit();

		// Both the player's leader and the friend leader are set up. START-category leader skills
		// add their buffs here, before saved buffs are restored further down.
		leaderSkillSetUp(l_unit);
		leaderSkillSetUp(lf_unit);

		playerManager.initializeForHitPointAggregate(playerHP);

		// プレイヤーユニットの読み込み更新
		if (playerSaveData != null) {
			int index = 0;
			foreach (BattleAutoSaveData.PlayerData data in playerSaveData) {
				// Missing units are skipped, but the index still advances so that save slot i
				// always maps to unit i. Each buff's origin is looked up in the player manager
				// when unitType is 1 and in the enemy manager otherwise.
				BattleUnit unit	= playerManager.getUnitByIndex(index);
				if (unit == null) {
					++index;
					continue;
				}
				unit.IsBind			= data.isBind;
				unit.IsSkillBind	= data.isSkillBind;
				unit.IsTernCountBind= data.isTernCountBind;

				// バフ復帰
				BattleUnit userBuffUnit = null;
				if (data.buff != null) {
					foreach (BattleAutoSaveData.BuffInfo info in data.buff) {
						if (info.unitType == 1) {
							userBuffUnit = playerManager.getUnitByIndex(info.originUnitIndex);
						} else {
							userBuffUnit = enemyManager.getUnitByIndex(info.originUnitIndex);
						}
						BattleUnit.StatusEnchantInfo enchantInfo = new BattleUnit.StatusEnchantInfo(info);
						enchantInfo.originUnit = userBuffUnit;
						unit.AddEnchantBuff(enchantInfo, false);
					}
				}
				// デバフ復帰
				if (data.debuff != null) {
					foreach (BattleAutoSaveData.BuffInfo info in data.debuff) {
						if (info.unitType == 1) {
							userBuffUnit = playerManager.getUnitByIndex(info.originUnitIndex);
						} else {
							userBuffUnit = enemyManager.getUnitByIndex(info.originUnitIndex);
						}
						BattleUnit.StatusEnchantInfo enchantInfo = new BattleUnit.StatusEnchantInfo(info);
						enchantInfo.originUnit = userBuffUnit;
						unit.AddEnchantDebuff(enchantInfo, false);
					}
				}

				++index;
			}
		}
		// エネミーユニットの読み込み更新
		if (enemySaveData != null) {
			int index = 0;
			foreach (BattleAutoSaveData.EnemyData data in enemySaveData) {
				BattleUnit unit	= enemyManager.getUnitByIndex(index);
				if (unit == null) {
					++index;
					continue;
				}
				unit.IsBind			= data.isBind;
				unit.IsSkillBind	= data.isSkillBind;
				unit.IsTernCountBind= data.isTernCountBind;

				// Enemies also get back their action countdown, and the countdown label is
				// refreshed to show it.
				unit.TurnCount = data.turnCount;
				unit.updateTurnCountLabel();

				// バフ復帰
				BattleUnit userBuffUnit = null;
				if (data.buff != null) {
					foreach (BattleAutoSaveData.BuffInfo info in data.buff) {
						if (info.unitType == 1) {
							userBuffUnit = playerManager.getUnitByIndex(info.originUnitIndex);
						} else {
							userBuffUnit = enemyManager.getUnitByIndex(info.originUnitIndex);
						}
						BattleUnit.StatusEnchantInfo enchantInfo = new BattleUnit.StatusEnchantInfo(info);
						enchantInfo.originUnit = userBuffUnit;
						unit.AddEnchantBuff(enchantInfo, false);
					}
				}
				// デバフ復帰
				if (data.debuff != null) {
					foreach (BattleAutoSaveData.BuffInfo info in data.debuff) {
						if (info.unitType == 1) {
							userBuffUnit = playerManager.getUnitByIndex(info.originUnitIndex);
						} else {
							userBuffUnit = enemyManager.getUnitByIndex(info.originUnitIndex);
						}
						BattleUnit.StatusEnchantInfo enchantInfo = new BattleUnit.StatusEnchantInfo(info);
						enchantInfo.originUnit = userBuffUnit;
						unit.AddEnchantDebuff(enchantInfo, false);
					}
				}

				++index;
			}
		}

		// ヘッダー描画
		if(0 < acquiredEventPoint)
		{
			runHeaderChange();
		}

		if(l_unit.LeaderSkill == null && lf_unit.LeaderSkill == null) {
			// リーダースキルと被るので放置
			yield return StartCoroutine(SetLotteryWaveWord());
		}
		playerManager.startFadeInOfUnit();

		if(OverlayUIController.IsLoadingView){
			OverlayUIController.loadingEnd( true );
			yield return StartCoroutine( OverlayUIController.Instance.waitLoadingAction() );
		}

		// Resumes at the win screen only when the save was taken on a win, held enemy data, and
		// sits on the last deck index (for example 2 with three decks). Otherwise the battle
		// starts normally and enters PHASE_MARCH, whose entry increments waveCount.
		if (isWinStart && enemySaveData != null && (waveCountMax - 1) == waveCount) {
			// リトライして勝利画面からの再開
			GamePhase = GAME_PHASE.PHASE_WIN;
			isChangePhase = true;
		} else {
			if (waveCountMax - 1 <= waveCount) {
				SoundManager.Instance.PlayBGM("BGM_Puzzle2", 0.25f, 0.0f, true);
			} else {
				SoundManager.Instance.PlayBGM("BGM_Puzzle1", 0.25f, 0.0f, true);
			}
			chipColliderPanel.SetColliderEnabled(true);

			yield return StartCoroutine( startLeaderSkillEffect( playerManager.getLeaderUnit(), playerManager.getFriendUnit() ) );
			GamePhase = GAME_PHASE.PHASE_MARCH;
		}
	}

	// 更新
	void Update () {

		// Nothing runs while the tutorial has the phase frozen, not even QuestManager's update.
		if ( isTutorialStop() ) {
			return;
		}

		QuestManager.Instance.UpdatePhase();

		//アニメーション全て終了次第次の段階に移動
		isChangePhase= false;
		// フェイズが変わったか判定
		if( gamePhase != memGamePhase ) {
			if ( isTutorial ) {
				notifyChangeEvent.Invoke(gamePhase);
			}

			isChangePhase = OnChengeGamePhase();
		}
		if( isChangePhase == false) {
			memGamePhase = gamePhase ;
		}

		// Per-frame exit conditions for the current phase. Phases that only break here are left
		// through callbacks or other methods: START is left by LoadCoroutine, and ENEMY_TURN_START
		// by the enemy PHASE_END notice.
		switch ( gamePhase ) {
		case GAME_PHASE.PHASE_START:
			break;
		case GAME_PHASE.PHASE_RELOAD:
			break;
		case GAME_PHASE.PHASE_MARCH:
			// Waits until both the march animation and the character wave cut-in have finished.
			if ( marchEffect != null && marchEffect.IsMarching == false
				&& charaWaveEffect.IsFinished == true )
			{
				GamePhase = GAME_PHASE.PHASE_ENCOUNT;
			}
			break;
		case GAME_PHASE.PHASE_MARCH_BOSS:
			if ( marchEffect != null && marchEffect.IsMarching == false
				&& charaWaveEffect.IsFinished == true )
			{
				GamePhase = GAME_PHASE.PHASE_ENCOUNT_BOSS;
			}
			break;
		case GAME_PHASE.PHASE_ENCOUNT:
		case GAME_PHASE.PHASE_ENCOUNT_BOSS:
			// Waits until both sides have finished fading in. A battle resumed at the lose screen
			// goes straight to LOSE, and the enemy first strike is played at most once per wave.
			if ( playerManager.isFinishFadeInOfUnit() && enemyManager.isFinishFadeInOfUnit() )
			{
				if(isLoseContinue)
				{
					GamePhase = GAME_PHASE.PHASE_LOSE;
					isChangePhase = true;
				}else
				{
					if(enemyManager.IsCheckPreemitiveAction() && isEnemyPreemitiveAction == false)
					{
						GamePhase = GAME_PHASE.PHASE_PREEMITIVE_ACTION_START;
					}
					else
					{
						GamePhase = GAME_PHASE.PHASE_PLAYER_TURN_START;
						isFirstPlayerPhase = true;
					}
				}
			}
			break;
		case GAME_PHASE.PHASE_PREEMITIVE_ACTION_START:
			if ( preemitiveTextEffect.isEffectEnd() )
			{
				GamePhase = GAME_PHASE.PHASE_PREEMITIVE_ACTION;
			}
			break;
		case GAME_PHASE.PHASE_PREEMITIVE_ACTION:
			if ( playerManager.isReadyChangeNextPhase() && enemyManager.isReadyChangeNextPhase() )
			{
				GamePhase = GAME_PHASE.PHASE_PLAYER_TURN_START;
			}
			break;
		case GAME_PHASE.PHASE_PLAYER_TURN_START:
			// The player turn starts only when the board is in STATE_USER and both managers are
			// idle; the previous match information is cleared first.
			if ( chipManager.CurrentState == ChipManager.State.STATE_USER && playerManager.isReadyChangeNextPhase() && enemyManager.isReadyChangeNextPhase() )
			{
				chipManager.MatchInfoDelete();
				GamePhase = GAME_PHASE.PHASE_PLAYER_TURN;
			}
			break;
		case GAME_PHASE.PHASE_PLAYER_TURN:
			if ( playerManager.isReadyChangeNextPhase() && enemyManager.isReadyChangeNextPhase() ) {
				GamePhase = GAME_PHASE.PHASE_PLAYER_LEADER_SKILL;
			} else if ( enemyManager.checkBattleEnable() == false && playerManager.isReadyChangeNextPhase() && enemyManager.isReadyChangeNextPhase() ) {
				GamePhase = GAME_PHASE.PHASE_PLAYER_LEADER_SKILL;
			}

			break;
		case GAME_PHASE.PHASE_PLAYER_LEADER_SKILL:
			if ( playerManager.isReadyChangeNextPhase() && enemyManager.isReadyChangeNextPhase() ) {
				GamePhase = GAME_PHASE.PHASE_PLAYER_END_ACTION;
			} else if ( enemyManager.checkBattleEnable() == false && playerManager.isReadyChangeNextPhase() && enemyManager.isReadyChangeNextPhase() ) {
				GamePhase = GAME_PHASE.PHASE_PLAYER_END_ACTION;
			}
			break;
		case GAME_PHASE.PHASE_PLAYER_END_ACTION:
			// The end-action step also waits for the chip animations to finish, not just for the
			// units.
			if ( chipManager.IsEndAnimation()
				&& playerManager.isReadyChangeNextPhase() && enemyManager.isReadyChangeNextPhase() ) {
				GamePhase = GAME_PHASE.PHASE_PLAYER_TURN_END;
			}
			break;
		case GAME_PHASE.PHASE_PLAYER_TURN_END:
			if ( playerManager.isReadyChangeNextPhase() && enemyManager.isReadyChangeNextPhase() ) {
				GamePhase = GAME_PHASE.PHASE_ENEMY_TURN_START;
				chipManager.MatchInfoDelete();
			}
			break;
		case GAME_PHASE.PHASE_ENEMY_TURN_START:
			break;
		case GAME_PHASE.PHASE_ENEMY_TURN_ACTION:
			break;
		case GAME_PHASE.PHASE_ENEMY_TURN:
			if ( playerManager.isReadyChangeNextPhase() && enemyManager.isReadyChangeNextPhase() )
			{
				GamePhase = GAME_PHASE.PHASE_ENEMY_END_ACTION;
			}
			break;
		case GAME_PHASE.PHASE_ENEMY_LEADER_SKILL:
			if ( playerManager.isReadyChangeNextPhase() && enemyManager.isReadyChangeNextPhase() )
			{
				GamePhase = GAME_PHASE.PHASE_ENEMY_END_ACTION;
			}
			break;
		case GAME_PHASE.PHASE_ENEMY_END_ACTION:
			if (chipManager.IsEndAnimation()
				&& playerManager.isReadyChangeNextPhase() && enemyManager.isReadyChangeNextPhase()) {
				GamePhase = GAME_PHASE.PHASE_ENEMY_TURN_END;
			}
			break;
		// Closes the loop back to the player turn, clearing the enemy turn's match information.
		case GAME_PHASE.PHASE_ENEMY_TURN_END:
			if (enemyManager.isReadyChangeNextPhase() && playerManager.isReadyChangeNextPhase()) {
				GamePhase = GAME_PHASE.PHASE_PLAYER_TURN_START;
				chipManager.MatchInfoDelete();
			}

			break;
		case GAME_PHASE.PHASE_WIN:
			break;
		case GAME_PHASE.PHASE_LOSE:
			break;
		case GAME_PHASE.PHASE_ESCAPE:
			break;

		}
	}

	void ToPlayerPhase()
	{
	}

	void ToEnemyPhase()
	{
		StartCoroutine(ToEnemyPhaseChild());
	}

	IEnumerator ToEnemyPhaseChild()
	{
		// A false return from startStep means no enemy acts, so the turn skips ahead to
		// ENEMY_END_ACTION. Unity runs a coroutine up to its first yield inside StartCoroutine, so
		// this assignment happens during the entry call itself.
		bool isAction = enemyManager.startStep();
		if ( isAction == false ) {
			GamePhase = GAME_PHASE.PHASE_ENEMY_END_ACTION;
		}
		yield break;
	}

	/// <summary>
	/// Entry actions for the phase just reached. The return value tells Update whether an action
	/// redirected to another phase, in which case that phase's entry actions run on the next frame.
	/// </summary>
	protected bool OnChengeGamePhase() {
		
		switch ( gamePhase ) {
		case GAME_PHASE.PHASE_START:
			break;
		case GAME_PHASE.PHASE_RELOAD:
			// The next wave is set up asynchronously; SetNextWaveEnemy ends by choosing the normal
			// or boss march.
			StartCoroutine( SetNextWaveEnemy() );
			break;
		case GAME_PHASE.PHASE_MARCH:	// 行軍
			if ( marchEffect != null ) {
				// The increment happens before AutoSave, so the saved value (waveCount - 1) is the
				// deck index of the wave now starting. For example, entering wave 2 saves 1.
				++waveCount;
				if(!isTutorial)
				{
					AutoSave();
				}
				SoundManager.Instance.PlaySE("SE_Puzzle20", 0.5f, 0.0f, false);
				marchEffect.MarchStart(false);
				waveTextEffect.SetTextValue( waveCount, waveCountMax );
				waveTextEffect.EffectReset();
				waveTextEffect.EffectPlay();
				// The cut-in shown depends on what charaWaveEffect was last prepared with: a
				// leader skill, a friend leader skill, or a wave line.
				if (charaWaveEffect.State == CharacterWaveEffect.EffectType.LEADER_SKILL) {
					charaWaveEffect.StartLeaderCharacter();
				} else if (charaWaveEffect.State == CharacterWaveEffect.EffectType.FRIEND_LEADER_SKILL) {
					charaWaveEffect.StartFriendLeaderCharacter ();
				} else {
					charaWaveEffect.StartWaveCharacter();
				}
			}
			break;
		case GAME_PHASE.PHASE_MARCH_BOSS:	// 行軍
			if ( marchEffect != null ) {
				++waveCount;
				// Both managers are told that this is the last wave before the boss march begins.
				playerManager.IsLastWave = true;
				enemyManager.IsLastWave  = true;
				if(!isTutorial)
				{
					AutoSave();
				}
				SoundManager.Instance.PlaySE("SE_Puzzle20", 0.5f, 0.0f, false);
				marchEffect.MarchStart(true);
				SoundManager.Instance.PlayBGM("BGM_Puzzle2", 0.25f, 0.0f, true);
				charaWaveEffect.StartBossWaveCharacter();
				bossTextEffect.gameObject.SetActive(true);
			}
			break;
		case GAME_PHASE.PHASE_ENCOUNT:
		case GAME_PHASE.PHASE_ENCOUNT_BOSS:
			playerManager.startFadeInOfUnit();
			enemyManager.startFadeInOfUnit();
			break;
		case GAME_PHASE.PHASE_PREEMITIVE_ACTION_START:
			preemitiveTextEffect.EffectReset();
			preemitiveTextEffect.EffectPlay();
			break;
		case GAME_PHASE.PHASE_PREEMITIVE_ACTION:
			// The flag is set before the action, so a later AutoSave records that the first strike
			// has already happened.
			isEnemyPreemitiveAction = true;
			enemyManager.preemitiveActionStep();
			break;
		case GAME_PHASE.PHASE_PLAYER_TURN_START:
			// ターン加算
			if (playerManager != null) {

				if(!isTutorial)
				{
					// Saving happens before the turn counter is incremented. For example, entering
					// turn 5 saves 4, and a resumed battle increments it back to 5 here.
					AutoSave();
				}

				bool checkBattleBool = playerManager.checkBattleEnable();

				if ( checkBattleBool == true ) {
					++turnCount;
					if ( TurnValue ) {
						TurnValue.text = turnCount + "ターン目";
					}
				}

				// A party that cannot fight switches to LOSE before the chip board starts a new
				// turn.
				if ( playerManager.checkBattleEnable() == false ) {
					GamePhase = GAME_PHASE.PHASE_LOSE;
					isChangePhase = true;
					break;
				}

				if(chipManager != null)
				{
					chipManager.BeginTurn();
				}
				if(isFirstPlayerPhase)
				{
					isFirstPlayerPhase = false;
					ToPlayerPhase();
				}
			}
			break;
		case GAME_PHASE.PHASE_PLAYER_TURN:
			RENTEVANDebug.Log("PLAYER_TURN");

			// The enemy enchant and defense values and the chip debuff counters advance once per
			// player turn, before the player step starts.
			enemyManager.updateUnitEnchant();
			enemyManager.updateUnitDefensePoint();
			StartCoroutine(chipManager.updateChipDebuffCount());
			playerManager.startStep();
			break;
		case GAME_PHASE.PHASE_PLAYER_LEADER_SKILL:
			playerManager.runActionByLeaderSkill();
			break;
		case GAME_PHASE.PHASE_PLAYER_END_ACTION:
			chipColliderPanel.SetColliderEnabled(true);
			enemyManager.buffEndAction();		// バフを削除
			break;
		case GAME_PHASE.PHASE_PLAYER_TURN_END:
			if (playerManager != null ) {
				// If endStep returns false the battle goes to LOSE. Otherwise, when live enemies
				// have a pending power-up, it is started; its PHASE_POWERUP_END notice then moves
				// the battle to ENEMY_TURN_START.
				if ( playerManager.endStep() == false ) {
					GamePhase = GAME_PHASE.PHASE_LOSE;
					isChangePhase = true;
				} else if ( enemyManager != null && enemyManager.checkBattleEnable() == true && enemyManager.checkPowerUpUnit() ) {
					StartCoroutine( enemyManager.startPowerUp() );
				}
			}

			break;
		case GAME_PHASE.PHASE_ENEMY_TURN_START:
			if ( enemyManager != null ) {
				// With no enemies left, the battle goes to WIN when waveCount has reached
				// waveCountMax and to RELOAD otherwise. For example, with three decks, waveCount 3
				// means WIN and 2 means RELOAD.
				if ( enemyManager.checkBattleEnable() == false ) {
					chipColliderPanel.SetColliderEnabled( true );
					if ( waveCount == waveCountMax ) {
						GamePhase = GAME_PHASE.PHASE_WIN;
					} else {
						GamePhase = GAME_PHASE.PHASE_RELOAD;
					}

					isChangePhase = true;
					break;
				}

				ToEnemyPhase();
				isFirstPlayerPhase = true;
			}
			break;
		case GAME_PHASE.PHASE_ENEMY_TURN_ACTION:
			break;
		case GAME_PHASE.PHASE_ENEMY_TURN:
			break;
		case GAME_PHASE.PHASE_ENEMY_LEADER_SKILL:
			// During the enemy turn, the player's leader skills get their own chance to act.
			playerManager.runActionByLeaderSkill();
			break;
		case GAME_PHASE.PHASE_ENEMY_END_ACTION:
			playerManager.buffEndAction();		// バフを削除
			enemyManager.endAction();
			break;
		case GAME_PHASE.PHASE_ENEMY_TURN_END:
			if ( enemyManager != null ) {
				if ( enemyManager.endStep() == false ) {
					chipColliderPanel.SetColliderEnabled( true );

					if ( waveCount == waveCountMax ) {
						GamePhase = GAME_PHASE.PHASE_WIN;
					} else {
						GamePhase = GAME_PHASE.PHASE_RELOAD;
					}
					isChangePhase = true;

				}
			}

			break;
		case GAME_PHASE.PHASE_WIN:	// 勝利
			// The MVP data is refreshed on every WIN entry, before the once-only guard below.
			getMvpCharacter();
			if ( isWinLoseResults == false ) {
				if ( isViewMenu == true ) {
					pushMenu();
				}
				closeSkillWindow();
				closeChipWindow();
				isWinLoseResults = true;
				isWin			= true;
				if(!isTutorial)
				{
					AutoSave();
				}
			}
			break;
		case GAME_PHASE.PHASE_LOSE:	// 敗北
			if ( isWinLoseResults == false ) {
				if ( isViewMenu == true ) {
					pushMenu();
				}
				closeSkillWindow();
				closeChipWindow();
				// Saved as true so that reloading returns to the lose screen until a retry clears
				// it.
				isLoseContinue = true;
				isWinLoseResults = true;
				if(!isTutorial)
				{
					AutoSave();
				}
			}
			break;
		case GAME_PHASE.PHASE_ESCAPE:	// 逃げる
			// プレイヤーの敗北になるのでここで遷移はさせない
			break;
		}
		return isChangePhase;
	}
	
	

	//----------------------------------------------------------------------------------------
	// Player Event
	//----------------------------------------------------------------------------------------
	public void playerRunitRunAction()
	{
		// Called by ChipManager when its actions are ready. Attacks wait only during the player
		// turn while enemies remain.
		if ( GamePhase == GAME_PHASE.PHASE_PLAYER_TURN && enemyManager.checkBattleEnable())
		{
			playerManager.changePhaseWaitAttack();
		}
	}

	public void playerAddAction(AppDefine.PuzzleAction action, List<Vector3> positions)
	{
		if ( GamePhase == GAME_PHASE.PHASE_PLAYER_TURN && enemyManager.checkBattleEnable())
		{
			playerManager.addAction(action,positions);
		}
	}

	public void playerChipDeleteVoicePlay(List<int> attrList){
		playerManager.removeChipVoicePlay(attrList);
	}

	public void pushTargetCharacter(	BattleUnit unit) {
		// While the tutorial holds input, taps on enemies are ignored. Dead units cannot become
		// targets, but a tap on one still counts as a tutorial enemy tap.
		if ( isTutorial && IsHold ) {
			return;
		}
		if ( unit.IsAlive() )
		{
			playerManager.setTargetCharacter(unit, true);
		}

		if (isTutorial) {
			isEnemyTap = true;
		}
	}

	public void pushSkillWindow( BattleUnit unit) {

		if ( unit == null) {
			return;
		}

		// Only works while the chip timer is not running. With the skip option on, a usable player
		// unit pressed during PHASE_PLAYER_TURN fires its skill at once. Otherwise each press
		// flips isViewSkillWindow, and only the press that opens it also fills skillWindow.
		if(SingletonMonoBehaviour<ControlTimeManager>.Instance.IsStart == false)
		{
			if (SingletonMonoBehaviour<OptionSettings>.Instance.CheckSkipSkillWindow() && unit.enableSkill(true) && unit.IsPlayer && this.gamePhase == GAME_PHASE.PHASE_PLAYER_TURN) {
				battleUnit = unit;
				pushUseSkillButton();
			
			} else {
				isViewSkillWindow = !isViewSkillWindow;

				if (isViewSkillWindow) {
					skillWindow.Open();
					skillWindow.Initialize(unit);
					battleUnit = unit;
				}
			}
		}

	}

	public void closeSkillWindow() {
		isViewSkillWindow = false;
	}

	public void pushChipWindow( ChipObject chip) {
		if ( chipWindow != null ) {
			// The window toggles only during the player turn, with the board in STATE_USER and
			// both managers idle; a press at any other time closes it.
			if (	this.gamePhase == GAME_PHASE.PHASE_PLAYER_TURN && this.chipManager.CurrentState == ChipManager.State.STATE_USER
				&& playerManager.isReadyChangeNextPhase() && enemyManager.isReadyChangeNextPhase() )
			{
				isViewChipWindow = !isViewChipWindow;

				if (isViewChipWindow == true) {
					chipWindow.SetActive(isViewChipWindow);

					NormalChipWindow chipW = chipWindow.GetComponent<NormalChipWindow>() ;
					chipW.Initialize(chip,playerManager,enemyManager);
				} else {
					NormalChipWindow chipW = chipWindow.GetComponent<NormalChipWindow>() ;
					chipW.destroyItem();
					chipWindow.SetActive(isViewChipWindow);
				}

			} else {
				closeChipWindow();
			}
		}
	}
	
	public void closeChipWindow() {
		isViewChipWindow = false;
		// The chip window needs a NormalChipWindow component; its items are destroyed before the
		// window is hidden.
		NormalChipWindow chipW = chipWindow.GetComponent<NormalChipWindow>() ;
		chipW.destroyItem();
		this.chipWindow.SetActive(isViewChipWindow);
	}

	//----------------------------------------------------------------------------------------
	// Menu Event
	//----------------------------------------------------------------------------------------

	public void pushMenu() {

		if ( isTutorial ) {
			return;
		}

		// The menu opens only during the player turn, and not while the timer runs or has timed up
		// unless the debug menu flag allows it. isViewMenu blocks repeated presses until
		// MenuOpenAction resets it.
		if ( gamePhase != GAME_PHASE.PHASE_PLAYER_TURN ) {
			return;
		}

		if (SingletonMonoBehaviour<ControlTimeManager>.Instance.IsStart || SingletonMonoBehaviour<ControlTimeManager>.Instance.IsTimeUp) {
			if(!SingletonMonoBehaviour<ControlTimeManager>.Instance.IsDebugOpenMenu)
			{
				return ;
			}
		}

		if ( menuWindow != null && !isViewMenu ) {
			isViewMenu = true;
			SoundManager.Instance.PlaySE("SE_Common2", 0.5f, 0.0f, false);
			StartCoroutine( MenuOpenAction() );
		}
	}

	public void closeMenu() {
		isViewMenu = false;

		// isViewMenu is cleared and then set again, so it stays true while the close tween runs;
		// MenuCloseAction clears it when the tween is done.
		if ( menuWindow != null && !isViewMenu ) {
			isViewMenu = true;
			SoundManager.Instance.PlaySE("SE_Common1", 0.5f, 0.0f, false);
			StartCoroutine( MenuCloseAction() );
		}
	}

	// オプションメニュー切り替え
	public void pushOptionMenu()
	{
		// The sub-menus follow one pattern: fade the whole menu out with allTweener, set the title
		// and play titleTweener, then open the panel. Closing reverses this and sets the title
		// back to Menu.
		SoundManager.Instance.PlaySE("SE_Common2", 0.5f, 0.0f, false);
		StartCoroutine( OptionOpenAction() );
		return;
	}

	public void closeOptionMenu()
	{
		SoundManager.Instance.PlaySE("SE_Common1", 0.5f, 0.0f, false);
		StartCoroutine( OptionCloseAction() );
		return;
	}

	// 逃げるメニュー切り替え
	public void pushEscapeMenu()
	{
		if ( escapeWindow != null ) {
			SoundManager.Instance.PlaySE("SE_Common2", 0.5f, 0.0f, false);
			StartCoroutine( EscapeOpenAction() );
		}
		return;
	}

	// ■ガード表示メニュー開始
	public void pushStarMenu()
	{
			if ( starInfoWindow != null ) {
				SoundManager.Instance.PlaySE("SE_Common2", 0.5f, 0.0f, false);
				StartCoroutine( StarOpenAction() );
			}
			return;
	}

	// ■ガード表示メニュー終了
	public void closeStarMenu()
	{
		if ( starInfoWindow != null ) {
			SoundManager.Instance.PlaySE("SE_Common1", 0.5f, 0.0f, false);
			StartCoroutine( StarCloseAction() );
		}
		return;
	}

	// ドロップ入手メニュー切り替え
	public void pushAcquireInfoMenu()
	{
		if ( acquireInfoWindow != null ) {
			SoundManager.Instance.PlaySE("SE_Common2", 0.5f, 0.0f, false);
			StartCoroutine( AcquireOpenAction() );
		}
		return;
	}

	public void closeAcquireInfoMenu()
	{
		if ( acquireInfoWindow != null ) {
			SoundManager.Instance.PlaySE("SE_Common1", 0.5f, 0.0f, false);
			StartCoroutine( AcquireCloseAction() );
		}
		return;
	}

	IEnumerator MenuOpenAction() {
		// Waits for both tweeners to finish anything still playing before the menu is opened.
		yield return StartCoroutine(allTweener.WaitTween());
		yield return StartCoroutine(titleTweener.WaitTween());

		menuWindow.openMenu();
		menuWindow.SetWaveCountSprite(waveCount, waveCountMax);
		menuShadowBg.SetActive(true);
		allTweener.Play(true);
		isViewMenu = false;

		yield return null;
	}

	IEnumerator MenuCloseAction() {
		allTweener.Play(false);
		yield return StartCoroutine(allTweener.WaitTween());

		menuWindow.closeMenu();
		menuShadowBg.SetActive(false);

		isViewMenu = false;

		yield return null;
	}

	IEnumerator OptionOpenAction() {
		allTweener.Play(false);
		yield return StartCoroutine(allTweener.WaitTween());

		menuTitleWindow.SetTitle(BattleMenuTitle.eBattleMenu.Option);
		titleTweener.Play(true);

		OptionDialog.Instance.Open();
		yield return null;
	}

	IEnumerator OptionCloseAction() {
		OptionDialog.Instance.Close();

		titleTweener.Play(false);
		yield return StartCoroutine(titleTweener.WaitTween());
		menuTitleWindow.SetTitle(BattleMenuTitle.eBattleMenu.Menu);
		allTweener.Play(true);

		yield return null;
	}

	IEnumerator StarOpenAction() {
		allTweener.Play(false);
		yield return StartCoroutine(allTweener.WaitTween());

		menuTitleWindow.SetTitle(BattleMenuTitle.eBattleMenu.StarInfo);
		titleTweener.Play(true);

		starInfoWindow.gameObject.SetActive(true);
		starInfoWindow.Open();

		// Uses the quest stage parameters cached by the getQuestStageData request in
		// LoadStageData.
		starInfoWindow.setStarInfo(GameDataCache.getQuestStageParams(questId, stageId));
		yield return null;
	}

	IEnumerator StarCloseAction() {
		starInfoWindow.Close();

		titleTweener.Play(false);
		yield return StartCoroutine(titleTweener.WaitTween());
		menuTitleWindow.SetTitle(BattleMenuTitle.eBattleMenu.Menu);
		allTweener.Play(true);

		yield return null;
	}

	IEnumerator AcquireOpenAction() {
		allTweener.Play(false);
		yield return StartCoroutine(allTweener.WaitTween());

		menuTitleWindow.SetTitle(BattleMenuTitle.eBattleMenu.AcquireInfo);
		titleTweener.Play(true);

		acquireInfoWindow.SetWindowMode(false);
		acquireInfoWindow.Open();

		acquireInfoWindow.setDropInfo(acquiredMoney,acquiredRankExp,acquiredCardExp,acquiredDropCardList);
		yield return null;
	}

	IEnumerator AcquireCloseAction() {
		acquireInfoWindow.Close();

		titleTweener.Play(false);
		yield return StartCoroutine(titleTweener.WaitTween());
		menuTitleWindow.SetTitle(BattleMenuTitle.eBattleMenu.Menu);
		allTweener.Play(true);

		yield return null;
	}

	IEnumerator EscapeOpenAction() {
		allTweener.Play(false);
		yield return StartCoroutine(allTweener.WaitTween());

		menuTitleWindow.SetTitle(BattleMenuTitle.eBattleMenu.Escape);
		titleTweener.Play(true);

		// The escape popup reuses the acquire window in its other mode, to show what would be
		// kept.
		acquireInfoWindow.SetWindowMode(true);
		acquireInfoWindow.Open();

		acquireInfoWindow.setDropInfo(acquiredMoney,acquiredRankExp,acquiredCardExp,acquiredDropCardList);

		escapeWindow.gameObject.SetActive(true);
		PopupSimple pop = escapeWindow.GetComponent<PopupSimple>();
		if(pop != null){
			pop.Open();
		}
		yield return null;
	}

	IEnumerator EscapeCloseAction() {
		acquireInfoWindow.Close();

		PopupSimple pop = escapeWindow.GetComponent<PopupSimple>();
		if(pop != null){
			pop.Close();
		}

		titleTweener.Play(false);
		yield return StartCoroutine(titleTweener.WaitTween());
		menuTitleWindow.SetTitle(BattleMenuTitle.eBattleMenu.Menu);
		allTweener.Play(true);

		yield return null;
	}

	// 褒章メニュー切り替え
	public void pushRewardMenu()
	{
	}

	public void pushSpRecovery()
	{
		if ( playerManager == null ) {
			return;
		}
		playerManager.debugRecoverySkillPoint();
	}

	public void pushDebugWin()
	{
		if ( gamePhase != GAME_PHASE.PHASE_PLAYER_TURN ) {
			return;
		}

		closeMenu();
		GamePhase = GAME_PHASE.PHASE_WIN;
		isChangePhase = true;
	}
	
	public void pushDebugWaveWin()
	{
		if ( gamePhase != GAME_PHASE.PHASE_PLAYER_TURN ) {
			return;
		}

		closeMenu();

		// Deals 100000 damage to all enemies; the wave then ends through the normal wipe notices.
		enemyManager.DebugAllDamage(100000.0f, playerManager.DebugTargetBattleUnit);
	}

	public void pushDebugLose()
	{
		if ( gamePhase != GAME_PHASE.PHASE_PLAYER_TURN ) {
			return;
		}

		closeMenu();
		GamePhase = GAME_PHASE.PHASE_LOSE;
		isChangePhase = true;
	}

	public void pushDebugWaveLose()
	{
		if ( gamePhase != GAME_PHASE.PHASE_PLAYER_TURN ) {
			return;
		}

		closeMenu();
		// After the party is wiped, PLAYER_TURN_END is entered directly, and its endStep check can
		// then switch to LOSE.
		playerManager.DebugAllDamage(1000000.0f);
		GamePhase = GAME_PHASE.PHASE_PLAYER_TURN_END;
		isChangePhase = true;
	}

	public void pushEscapeConfirmButton()
	{
		acquireInfoWindow.Close();

		PopupSimple pop = escapeWindow.GetComponent<PopupSimple>();
		if(pop != null){
			pop.Close();
		}

		// Releases the wave resources before ESCAPE, since that phase starts no transition in this
		// class.
		charaWaveEffect.SkipUnloadList.Clear();
		charaWaveEffect.ResourceRemove();

		GamePhase = GAME_PHASE.PHASE_ESCAPE;


		isChangePhase = true;
		SoundManager.Instance.PlaySE("SE_Common2", 0.5f, 0.0f, false);
	}

	public void pushEscapeCancelButton()
	{
		if ( escapeWindow != null ) {
			SoundManager.Instance.PlaySE("SE_Common1", 0.5f, 0.0f, false);
			StartCoroutine( EscapeCloseAction() );
		}
	}

	public void pushUseSkillButton()
	{
		if ( battleUnit == null ) {
			return;
		}

		// The colliders are enabled while the skill plays. UseCharacterSkill later sends
		// OnCharacterSkillEnd to this object, which disables them again.
		if (gamePhase == GAME_PHASE.PHASE_PLAYER_TURN) {
			closeSkillWindow();
			battleUnit.UseCharacterSkill( this.gameObject, "OnCharacterSkillEnd", 0.0f, true);
			chipColliderPanel.SetColliderEnabled(true);
		}
	}


	public void pushRetryButton()
	{
		SoundManager.Instance.PlaySE("SE_Common2", 0.5f, 0.0f, false);
		acquireInfoWindow.Close();
		bool isOk = false;
		// Only the first sale item of the revival shop category is used. Without that shop or item
		// the button does nothing. A stone count below the price opens the shortage window instead
		// of buying.
		ShopInfo tmpInfo = GameDataCache.getShopByCategory((int)ItemManager.eShopCategory.eCategory_Revival);
		SaleItemInfo popIte = null;

		if(tmpInfo != null)
		{
			foreach(SaleItemInfo _item in tmpInfo.saleItemList)
			{
				popIte = _item;
				isOk = true;
				break;
			}
		}

		if(isOk == true)
		{
			if(GameDataCache.getStoneNum() < popIte.price)
			{
				//交換不能
				itemShortageWindow.SetActive(true);
				retryWindow.gameObject.SetActive(false);
			}
			else
			{
				StartCoroutine(sendRetry(tmpInfo,popIte));
			}
		}
	}

	public void closeItemShortageWindow()
	{
		itemShortageWindow.SetActive(false);
		return;
	}

	public void openRetryPopWindow()
	{
		menuShadowBg.SetActive(true);
		bool isOk = false;
		ShopInfo tmpInfo = GameDataCache.getShopByCategory((int)ItemManager.eShopCategory.eCategory_Revival);
		SaleItemInfo popIte = null;

		if(tmpInfo != null)
		{
			foreach(SaleItemInfo _item in tmpInfo.saleItemList)
			{
				popIte = _item;
				isOk = true;
				break;
			}
		}

		// 出口ステータスならリトライ不可
		if ( 0 < stageRes.ctnu ) {
			isOk = false;
		}

		if( isOk && retryWindow != null )
		{
			retryWindow.Show(popIte);
			acquireInfoWindow.SetWindowMode(true);
			acquireInfoWindow.Open();
			acquireInfoWindow.setDropInfo(acquiredMoney,acquiredRankExp,acquiredCardExp,acquiredDropCardList);
		}else
		{
			// With no retry offered, or no retry window, the battle goes straight to ESCAPE.
			GamePhase = GAME_PHASE.PHASE_ESCAPE;
			isChangePhase = true;
		}

	}

	public void pushGiveupButton()
	{
		SoundManager.Instance.PlaySE("SE_Common2", 0.5f, 0.0f, false);
		giveupWarning.SetActive(true);
		retryWindow.gameObject.SetActive(false);
		return;
	}

	public void pushGiveupButtonYes()
	{
		SoundManager.Instance.PlaySE("SE_Common2", 0.5f, 0.0f, false);
		GamePhase = GAME_PHASE.PHASE_ESCAPE;
		isChangePhase = true;
		return;
	}
	public void pushGiveupButtonNo()
	{
		SoundManager.Instance.PlaySE("SE_Common1", 0.5f, 0.0f, false);
		giveupWarning.SetActive(false);
		retryWindow.gameObject.SetActive(true);
		return;
	}

	public void OnRetryEnd()
	{
		// ChipManager calls this by message name once STATE_RETRY finishes (set in
		// RefleshOnRetry), and the player turn starts over.
		GamePhase = GAME_PHASE.PHASE_PLAYER_TURN_START;
		return;
	}

	public void OnCharacterSkillEnd() {
		chipColliderPanel.SetColliderEnabled(false);
	}

	//----------------------------------------------------------------------------------------
	// Function
	//----------------------------------------------------------------------------------------
	// バトルが継続可能か
	public bool checkBattleEnable() {
		// The party is checked first, so if both sides are wiped at once the result is a loss. An
		// enemy wipe goes to WIN only when waveCount equals waveCountMax, and to RELOAD otherwise.
		if ( playerManager != null ) {
			if ( playerManager.checkBattleEnable() == false ) {
				GamePhase = GAME_PHASE.PHASE_LOSE;
				isChangePhase = true;
				return false;
			}
		}
		if ( enemyManager != null ) {
			if ( enemyManager.checkBattleEnable() == false ) {
				chipColliderPanel.SetColliderEnabled( true );

				if ( waveCount == waveCountMax ) {
					GamePhase = GAME_PHASE.PHASE_WIN;
				} else {
					GamePhase = GAME_PHASE.PHASE_RELOAD;
				}
				isChangePhase = true;
				return false;
			}
		}
		return true;
	}

	// ステージデータの読み込み
	private IEnumerator LoadStageData() {

		//前の通信が終わっていない可能性があるため、待機してから開始
		yield return StartCoroutine( ConnectorManager.getInstance.waitDestroyByType(ConnectorManager.CONNECT_BUTTLE_GET_STAGE) );

		// Prefers the StageData cached on QuestManager. Otherwise VoltAPI.getBattleStage runs and
		// the cache is read again, so that request is expected to fill
		// QuestManager.Instance.stageRes.
		stageRes = QuestManager.Instance.stageRes;
		if(stageRes == null)
		{
			yield return StartCoroutine( VoltAPI.getInstance.getBattleStage() );

			stageRes = QuestManager.Instance.stageRes;
		}

		if(stageRes != null)
		{
			foreach(ChipManager.AppearChip chip in stageRes.chipList) {
				if ( chipManager != null ) {
					chipManager.AddAppearChip( chip );
				}
			}
			chipManager.SetChipDataList( stageRes.chipDataList );
			chipManager.SetAkillActionChipData(stageRes.chipDataList);

			waveCountMax = stageRes.enemyDeckList.Length;

			playerCardList = stageRes.playerDeck.slotList;

			saveKey		= stageRes.encky;
			keyCode		= stageRes.retky;

			questId = stageRes.questId;
			stageId = stageRes.stageId;

			ControlTimeManager.Instance.Initialize( stageRes.chipControlTime );
		}else
		{
			RENTEVANDebug.LogError("connect error ");
			yield break;
		}

		menuWindow.SetParameter( stageRes.questName , stageRes.stageName);

		// Fetches the quest stage data that StarOpenAction later reads from GameDataCache.
		yield return StartCoroutine( GameDataCache.getCacheConnector.getQuestStageData( stageRes.questId, false ) );

		yield return StartCoroutine(loadStageModel(stageRes.stageAssetBundle));
	}

	protected IEnumerator SetNextWaveEnemy() {
		// Enemy sprite names from the old wave are dropped from the skip list, and the new wave's
		// names are added as its units spawn.
		charaWaveEffect.SkipUnloadList.Clear();

		enemyManager.deleteBattleUnit();

		// During a wave waveCount is 1-based, so it already equals the zero-based index of the
		// next deck. For example, after wave 1, deck 1 is loaded.
		SetEnemyWaveDeck (waveCount);
		for (int i = 0; i < enemyCardList.Length; ++i) {
			int tmpValue = enemyCardList.Length-1;
			if(enemyAppearanceArray != null)
			{
				EnemyAppearanceInfo tmp = enemyAppearanceArray[tmpValue];
				yield return StartCoroutine(enemyManager.createBattleUnit(chipManager, enemyCardList[i], tmp.enemyPosition[i] ));
				yield return null;
				charaWaveEffect.SkipUnloadList.Add(enemyCardList[i].spriteName);
			}
		}

		this.isEnemyPreemitiveAction = false;

		yield return StartCoroutine(SetMarchPhase());
	}

	// ステージモデルの読み込み
	protected IEnumerator loadStageModel(string resource) {
		// The stage prefab is instantiated under the march effect and its bundle is unloaded.
		// Scene objects named Fog and Ambient hold colours in localPosition on a 0 to 255 scale.
		// For example, Fog at (128, 64, 0) gives a fog colour of about (0.50, 0.25, 0), with the
		// density taken from localScale.x.
		yield return StartCoroutine(AssetBundleManager.Instance.LoadSelect(STAGE_ASSET_PATH + resource + ".ast", resource, typeof(GameObject))); 
		var goCorridorAsset = AssetBundleManager.Instance.GetAsset(STAGE_ASSET_PATH + resource + ".ast", resource, typeof(GameObject)) as GameObject;
		if ( goCorridorAsset != null ) {
			GameObject goCorridor = Instantiate(goCorridorAsset) as GameObject;
			goCorridor.transform.parent = marchEffect.transform;
			goCorridor.transform.localPosition = Vector3.zero;
			AssetBundleManager.Instance.UnloadAssetBundle( STAGE_ASSET_PATH + resource , true  ) ;
		}

		GameObject fog = GameObject.Find("Fog");
		RenderSettings.fog =	fog != null;
		if (fog != null){
			RenderSettings.fogColor = new Color( 
				fog.transform.localPosition.x / 255.0f, 
				fog.transform.localPosition.y / 255.0f, 
				fog.transform.localPosition.z / 255.0f );
			RenderSettings.fogDensity = fog.transform.localScale.x;
			RenderSettings.fogMode = FogMode.ExponentialSquared;
		}

		marchEffect.SetCorridorEnd(GameObject.Find("CorridorEnd"));

		GameObject ambient = GameObject.Find("Ambient");
		Color ambientColor = Color.black;
		if ( ambient != null ) {
			ambientColor = new Color( 
				ambient.transform.localPosition.x / 255.0f,	//color R
				ambient.transform.localPosition.y / 255.0f,	//color G
				ambient.transform.localPosition.z / 255.0f  //color B
			);
		}
		RenderSettings.ambientLight = ambientColor;
		marchEffect.AddLight(GameObject.Find("CorridorLight"));
	}

	protected void SetEnemyWaveDeck(int _waveCount) {
		// The list is cleared first, so a wave index past the last deck leaves enemyCardList null.
		// Otherwise the deck's cards are copied into a new array.
		if ( enemyCardList != null ) {
			enemyCardList = null;
		}

		if ( stageRes != null && _waveCount < stageRes.enemyDeckList.Length ) {
			CardData[] tmpList = stageRes.enemyDeckList[_waveCount].slotList;

			enemyCardList = new CardData[tmpList.Length];

			int i = 0;
			foreach (CardData tmp in tmpList) {
				enemyCardList[i] = tmp;
				i++;
			}
		}
	}

		// 文字列同士の xor 演算
		private string xorShift(string _a, string _b) {
				// XORs the two strings character by character over _a's length into a 32-character
				// buffer. Any positions past _a's length stay '\0', so a non-null result is always
				// 32 characters long. If either input is empty, the result is null. For example,
				// 'A' (65) ^ 'B' (66) = 3.
				char[] result = new char[32];
				char[] a = _a.ToCharArray();
				char[] b = _b.ToCharArray();
				int c = 0;

				c = _a.Length;
				if ( _a.Length <= 0 || _b.Length <= 0 ) return null;

				// ループで xor演算してます。
				for ( int i = 0; i < c; i++ ) {
						result[i] =  (char)(a[i] ^ b[i]);
				}

				// 戻り値
				return new string ( result );
		}

	// リザルト情報をサーバへ送信
	public void sendQuestResult(int resultType) {
		// The XOR key is reqTime written twice in a row; for example, "abc" becomes "abcabc".
		// keyCode is Base64-decoded, read as UTF-8 and XORed with that key; if xorShift returns
		// null, the raw keyCode is sent instead.
		string metaStr = QuestManager.Instance.questData.reqTime + QuestManager.Instance.questData.reqTime;

		byte[] decbin = System.Convert.FromBase64String( keyCode );

		string tmpStr = System.Text.Encoding.UTF8.GetString(decbin);
		string result = xorShift ( tmpStr, metaStr );

		if ( result == null ) {
			result = keyCode;
		}

		// The reported combo is the larger of the resumed maximum and the current board maximum.
		int tmpCombo = isLoadComboCount;

		if(tmpCombo < chipManager.MaxComboCount)
		{
			tmpCombo = chipManager.MaxComboCount;
		}

		SceneManager.Instance.UpdateQuestResult( 
			/* request */ resultType.ToString(),
			/* encky */ result, 
			/* ctnu */ retryCount.ToString(), 
			/* trc */ turnCount.ToString(), 
			/* max */ tmpCombo.ToString(), 
			/* mvp index */ playerManager.getMvpCharacterIndex().ToString(),
			stageRes
				);

	}

	public IEnumerator sendRetry(ShopInfo shopInfo,SaleItemInfo saleItemInfo)
	{
		// Buys the revival item through connection type 11, sending the shop and sale item ids.
		ConnectorManager.getInstance.createConnectInstance<buyItemResult>(11,"shop/buy", 
		                                                                  new List<P_GET>(){new P_GET(0,"shop",shopInfo.shop_id.ToString()),new P_GET(0,"si",saleItemInfo.itemId.ToString())}, true, string.Empty, false, true);
		
		yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(11));
		
		List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(11);
		if(0<clist.Count)
		{
			foreach(CONNECTION_DATA cd in clist)
			{
				buyItemResult buyRes = cd.c.getResult<buyItemResult>();
				if(buyRes != null)
				{
					// Only a positive price counts as a purchase. Stones are then deducted
					// locally, the battle is revived, the lose flag is cleared and the game saved,
					// so reloading no longer returns to the lose screen.
					if(0 < buyRes.price)
					{
						GameDataCache.subStoneNum(buyRes.price);
						RefleshOnRetry();

						retryWindow.gameObject.SetActive(false);
						isLoseContinue = false;
						if(!isTutorial)
						{
							AutoSave();
						}
					}
				}
				ConnectorManager.getInstance.deleteConnection(cd);
			}
		}


	}

	private void RefleshOnRetry()
	{
		menuShadowBg.SetActive(false);
		// Revives the party, lets the skill AI re-check, updates enemy cooldowns, and puts the
		// board into STATE_RETRY, which ends in OnRetryEnd.
		playerManager.reviveAllUnit();
		skillAI.CheckUseSkill();
		enemyManager.notUseSkillUpdateCoolTime();
		enemyManager.endAction();

		chipManager.SetRetryMessageReceiver( this.gameObject, "OnRetryEnd" );
		chipManager.NextState = ChipManager.State.STATE_RETRY;

		// Unlike the other BGM checks, this one compares the 1-based live counter, so the boss
		// track plays when waveCount has reached waveCountMax.
		if (waveCountMax <= waveCount) {
			SoundManager.Instance.PlayBGM("BGM_Puzzle2", 0.25f, 0.0f, true);
		} else {
			SoundManager.Instance.PlayBGM("BGM_Puzzle1", 0.25f, 0.0f, true);
		}

		// Clearing this lets WIN or LOSE entry work run again, and retryCount feeds the ctnu sent
		// with the result.
		isWinLoseResults = false;
		retryCount++;
	}

	public void OnDebugRetry()
	{
		acquireInfoWindow.Close();

		RefleshOnRetry();

		retryWindow.gameObject.SetActive(false);
	}

	protected IEnumerator SetMarchPhase() {
		chipColliderPanel.SetColliderEnabled(true);

		// The boss march is used when the deck being marched to is the last one. For example, with
		// three decks, waveCount 2 loads deck 2 and becomes 3 on the march.
		if ( waveCount >= waveCountMax - 1 ) {
			yield return StartCoroutine( SetEnemyWaveWord() );
			GamePhase = GAME_PHASE.PHASE_MARCH_BOSS;
		} else {
			yield return StartCoroutine( SetLotteryWaveWord() );
			GamePhase = GAME_PHASE.PHASE_MARCH;
		}
		yield return null;
	}

	protected IEnumerator SetLotteryWaveWord() {
		// 抽選
		int target = -1;
		// Draws random party indices until playerManager reports a living unit at that index.
		while (true) {
			int tmp = UnityEngine.Random.Range (0, playerCardList.Length);

			if ( playerManager.isUnitAliveByIndex(tmp) == true ) {
				target = tmp;
				break;
			}
		}

		string CharaName = playerCardList[target].cardName;
		string SpriteName = playerCardList[target].spriteName;
		

		string WaveWord = null;
		if (playerCardList[target].waveWordData != null && playerCardList[target].waveWordData.Length > 0) {
			int idx = 0;

			// With one or two wave words, index 0 is always used. With n words, the int form of
			// Random.Range excludes its upper bound, so indices 0 to n-2 are possible; for
			// example, 4 words give 0 to 2.
			if ( playerCardList[target].waveWordData.Length > 2 ) {
				idx = UnityEngine.Random.Range (0, playerCardList[target].waveWordData.Length - 1);
			}
			WaveWord = playerCardList [target].waveWordData [idx].word;
		}
		yield return StartCoroutine(charaWaveEffect.SetWave(SpriteName, WaveWord, CharaName, playerCardList[target].resource_voice));
	}
	
	protected IEnumerator SetEnemyWaveWord() {
		string CharaName = null;
		string SpriteName = null;
		WordData WaveWord = null;
		string ResourceVoice = null;

		// Takes the first enemy in deck order that has any wave word, and always its first word.
		// If none has one, nulls are passed to SetBossWave.
		foreach (CardData data in enemyCardList) {
			if (data.waveWordData != null && data.waveWordData.Length > 0) {
				CharaName = data.cardName;
				SpriteName = data.spriteName;
				ResourceVoice = data.resource_voice;
				WaveWord = data.waveWordData[0];
				break;
			}
		}
		yield return StartCoroutine(charaWaveEffect.SetBossWave(SpriteName, WaveWord, CharaName, ResourceVoice ));

	}

	/* --------------------------------
	 * 演出周り
	 * ------------------------------*/
	public void moneyAddAnimation() {
		if ( playerManager != null ) {
			// The speed is set to the whole remaining difference per second, so each drop restarts
			// a catch-up of about one second. Only one MoneyAnim runs at a time; later calls just
			// change its speed.
			int	sa = acquiredMoney - currentAnimMoney;
			float f = sa * 1.0f;
			pulsAnimMoney = (int)f;

			if ( isMoneyAnim == false ) {
				isMoneyAnim = true;
				StartCoroutine( MoneyAnim() );
			}
		}
	}

	protected IEnumerator MoneyAnim() {
		while ( true ) {

			// Each frame adds the speed times the frame time, rounded up, and at least 1 when the
			// step is positive. For example, 300 money at 60 fps adds 5 per frame. The value is
			// clamped at acquiredMoney, which ends the loop.
			float	f = pulsAnimMoney * Time.deltaTime;
			if ( 0 < f && f < 1 ) {
				f = 1.0f;
			}
			currentAnimMoney += Mathf.CeilToInt(f);
			if ( currentAnimMoney >= acquiredMoney ) {
				currentAnimMoney = acquiredMoney;
				MoneyValue.text = currentAnimMoney.ToString();
				break;
			} else {
				MoneyValue.text = currentAnimMoney.ToString();
			}
			yield return null;
		}
		isMoneyAnim = false;

		yield return null;
	}

	protected void getMvpCharacter() {
		int index = 0;
		// The MVP index returned by playerManager selects the card whose name, sprite, first win
		// word and voice are written to the static WinScene data.
		index = playerManager.getMvpCharacterIndex();

		WinScene.s_WinSceneData.characterName = playerCardList[index].cardName;
		WinScene.s_WinSceneData.resource = playerCardList[index].spriteName;
		if ( playerCardList[index].winWordData != null ) {
			WinScene.s_WinSceneData.winWord = (playerCardList[index].winWordData != null) ? playerCardList[index].winWordData[0] : null;
			WinScene.s_WinSceneData.resource_voice = playerCardList[index].resource_voice;
		}
	}

	protected void AutoSave() {
		saveData.turnCount	= turnCount;
		// Saved one lower so that it is the current deck index; 0 stays 0.
		saveData.waveCount	= (0 < waveCount) ? waveCount - 1: 0;	
		saveData.playerHP	= playerManager.HitPoint;

		saveData.acquiredMoney		= acquiredMoney;
		saveData.acquiredRankExp	= acquiredRankExp;
		saveData.acquiredCardExp	= acquiredCardExp;
		saveData.eventPoint			= acquiredEventPoint;

		saveData.acquiredDropCardList = acquiredDropCardList.ToArray();

		saveData.isLoseContinue = isLoseContinue;
		saveData.isWin			= isWin;

		saveData.isEnemyPreemitiveAction = isEnemyPreemitiveAction;

		saveData.maxComboCount	= chipManager.MaxComboCount;

		ChipObject[,] tmpChip = chipManager.ChipMap;
		int saveIndex = 0;
		// Walks ChipMap in foreach order and writes to consecutive slots; each chip also stores
		// its FieldX and FieldY. A chip with no master parameter is saved with id 0, and one with
		// no user unit gets userIndex -1.
		foreach (ChipObject chip in tmpChip) {

			saveData.chipList[saveIndex].manageId	 = ( chip.MasterParameter ==null )? 0: chip.MasterParameter.id;
			saveData.chipList[saveIndex].x			 = chip.FieldX;
			saveData.chipList[saveIndex].y			 = chip.FieldY;
			saveData.chipList[saveIndex].enabled	 = chip.gameObject.activeSelf;
			saveData.chipList[saveIndex].debuffType	 = (int)chip.DebuffType;
			saveData.chipList[saveIndex].effectiveTurn = chip.EffectiveTurn;

			if ( chip.Parameter != null ) {
				saveData.chipList[saveIndex].turnCount		= chip.Parameter.TurnCount;
				saveData.chipList[saveIndex].side			= chip.Parameter.Side;
				saveData.chipList[saveIndex].targetSide		= chip.Parameter.TargetSide;
			} else {
				saveData.chipList[saveIndex].turnCount		= 0;
				saveData.chipList[saveIndex].side			= AppDefine.BATTLE_SIDE.BOTH;
				saveData.chipList[saveIndex].targetSide		= AppDefine.BATTLE_SIDE.BOTH;
			}
			if ( chip.UserUnit != null ) {
				saveData.chipList[saveIndex].userIndex			= chip.UserUnit.UnitIndex;
			} else {
				saveData.chipList[saveIndex].userIndex			= -1;
			}
			++saveIndex;
		}

		// Every one of the six slots is written. Empty slots are marked isExist false, so
		// LoadCoroutine skips them.
		for ( int i = 0; i < saveData.enemyList.Length; ++i ) {
			BattleUnit enemy = enemyManager.getUnitByIndex(i);
			if ( enemy == null ) {
				saveData.enemyList[i].hitPoint		= 0;
				saveData.enemyList[i].skillPoint	= 0;
				saveData.enemyList[i].isBind		= false;
				saveData.enemyList[i].isSkillBind	= false;
				saveData.enemyList[i].isTernCountBind	= false;
				saveData.enemyList[i].turnCount		= 0;
				saveData.enemyList[i].isExist		= false;
				saveData.enemyList[i].isRevival		= 0;		// スキル関係の復活
			} else {
				saveData.enemyList[i].hitPoint		= enemy.Hitpoint;
				saveData.enemyList[i].skillPoint	= enemy.SkillPoint;
				saveData.enemyList[i].isBind		= enemy.IsBind;
				saveData.enemyList[i].isSkillBind	= enemy.IsSkillBind;
				saveData.enemyList[i].isTernCountBind = enemy.IsTernCountBind;

				saveData.enemyList[i].turnCount		= enemy.TurnCount;
				saveData.enemyList[i].isExist		= true;
				saveData.enemyList[i].isPowerUped	= enemy.IsFinishPowerUp;
				saveData.enemyList[i].isRevival		= enemy.IsRevival;	// スキル関係の復活

				// バフ保存
				saveData.enemyList[i].buff	= new BattleAutoSaveData.BuffInfo[enemy.buffList.Count];
				saveData.enemyList[i].debuff = new BattleAutoSaveData.BuffInfo[enemy.debuffList.Count];
				for (int j = 0; j < enemy.buffList.Count; ++j) {
					saveData.enemyList[i].buff[j] = new BattleAutoSaveData.BuffInfo();
					// Buffs with period -1 are cleared, and debuffs with period -1 are skipped and
					// keep their constructor values. Both end up with the same neutral fields, and
					// both are still restored on load.
					if ( enemy.buffList[j].effectPeriod == -1 ) {
						saveData.enemyList[i].buff[j].clear();
					} else {
						saveData.enemyList[i].buff[j].save(enemy.buffList[j]);
					}
				}
				// デバフ保存
				for (int j = 0; j < enemy.debuffList.Count; ++j) {
					saveData.enemyList[i].debuff[j] = new BattleAutoSaveData.BuffInfo();
					if ( enemy.debuffList[j].effectPeriod == -1 ) {
						continue;
					}
					saveData.enemyList[i].debuff[j].save(enemy.debuffList[j]);
				}

				saveData.enemyList[i].limitationList	= new int[enemy.CharacterSkillList.Count];
				for (int j = 0; j < enemy.CharacterSkillList.Count; ++j) {
					saveData.enemyList[i].limitationList[j] = enemy.CharacterSkillList[j].LimitationCount;
				}
			}
		}

		// Player slots store binds, skill points and enchants only; party HP is saved separately
		// as playerHP.
		for ( int i = 0; i < saveData.playerList.Length; ++i ) {
			BattleUnit player = playerManager.getUnitByIndex(i);
			if ( player == null ) {
				saveData.playerList[i].skillPoint	= 0;
				saveData.playerList[i].isBind		= false;
				saveData.playerList[i].isSkillBind	= false;
				saveData.playerList[i].isTernCountBind	= false;
				saveData.playerList[i].isExist		= false;
			} else {
				saveData.playerList[i].skillPoint	= player.SkillPoint;
				saveData.playerList[i].isBind		= player.IsBind;
				saveData.playerList[i].isSkillBind	= player.IsSkillBind;
				saveData.playerList[i].isTernCountBind	= player.IsTernCountBind;

				saveData.playerList[i].isExist		= true;
				saveData.playerList[i].buff	= new BattleAutoSaveData.BuffInfo[player.buffList.Count];
				saveData.playerList[i].debuff = new BattleAutoSaveData.BuffInfo[player.debuffList.Count];

				// バフ保存
				for ( int j = 0; j < player.buffList.Count; ++j ) {
					saveData.playerList[i].buff[j] = new BattleAutoSaveData.BuffInfo();
					if ( player.buffList[j].effectPeriod == -1 ) {
						saveData.playerList[i].buff[j].clear();
					} else {
						saveData.playerList[i].buff[j].save(player.buffList[j]);
					}
				}
				// デバフ保存
				for ( int j = 0; j < player.debuffList.Count; ++j ) {
					saveData.playerList[i].debuff[j] = new BattleAutoSaveData.BuffInfo();
					if ( player.debuffList[j].effectPeriod == -1 ) {
						continue;
					}
					saveData.playerList[i].debuff[j].save(player.debuffList[j]);
				}
			}
		}

		SerializeSaveData.Save<BattleAutoSaveData>("bas", saveData, saveKey, Version.Instance.getVersion());		
	}

	protected void boxAddCount() {
		// Counts drop boxes for the label independently of acquiredDropCardList, which
		// dropAddCardEvent fills.
		++currentBoxCount;
		DropValue.text = currentBoxCount.ToString();
	}

	/* リーダースキルエフェクト */
	protected IEnumerator startLeaderSkillEffect( BattleUnit userLeader, BattleUnit friendLeader ) {
		// Shows the leader's leader-skill cut-in, then after one second the friend leader's. If
		// neither has a leader skill, the leader's own wave line is shown instead, chosen with the
		// same index rule as SetLotteryWaveWord.
		bool isFrist = true;

		charaWaveEffect.Reset();
		bool bLeader = false;
		bool bFriendLeader  = false;
		if ( userLeader != null && userLeader.LeaderSkill != null ) {
			yield return StartCoroutine(charaWaveEffect.SetLeaderSkill( userLeader.CardImgName, userLeader.LeaderSkillName, userLeader.ResourceVoice, isFrist ));
			bLeader = true;
		}

		if ( friendLeader != null && friendLeader.LeaderSkill != null ) {
			yield return new WaitForSeconds(1.0f);
			yield return StartCoroutine(charaWaveEffect.SetFriendLeaderSkill( friendLeader.CardImgName, friendLeader.LeaderSkillName, friendLeader.ResourceVoice, isFrist ));
			bFriendLeader = true;
		}
	
		if ( !bLeader && !bFriendLeader ) {
			// リーダースキル未使用だったら台詞を出す。
			int idx = userLeader.UnitIndex;
			string WaveWord = null;
			if ( playerCardList[userLeader.UnitIndex].waveWordData != null && playerCardList[userLeader.UnitIndex].waveWordData.Length > 0 ) {
				int i = 0;
				if ( playerCardList[idx].waveWordData.Length > 2 ) {
					i = UnityEngine.Random.Range(0, playerCardList[idx].waveWordData.Length - 1);
				}
				WaveWord = playerCardList[idx].waveWordData[i].word;
			}
			yield return StartCoroutine( charaWaveEffect.SetWave( userLeader.CardImgName, WaveWord, userLeader.CardName, userLeader.ResourceVoice ) );
		}
	}

	// リーダースキル用
	protected void leaderSkillSetUp(BattleUnit unit) {
		// START skills add their buffs once, right here. DAMAGE and WAVE skills are registered
		// with playerManager as active, to fire later. PRESTART needs nothing here.
		if ( unit == null || unit.LeaderSkill == null ) {
			return;
		}
		switch(unit.LeaderSkill.ConditionCategory)
		{

		case(AppDefine.LeaderSkillConditionCategory.PRESTART):	// LeaderSkill切り替わりの処理でやってので放置
			{
				break;
			}
		case(AppDefine.LeaderSkillConditionCategory.START ):	// 最初だけ
			{
				foreach ( LeaderBaseCalc param in unit.LeaderSkill.BaseCalcParam ) {
					playerManager.addEnchantBuff(unit, param.createCharacterBaseCalc(), false);
				}
				break;
			}
		case(AppDefine.LeaderSkillConditionCategory.DAMAGE):		// ダメージ
		case(AppDefine.LeaderSkillConditionCategory.WAVE):		// ウェーブ開始時
			{
				playerManager.setActiveLeaderSkill( unit.LeaderSkill );
				break;
			}
		default:
			break;
		}	
	}
	/*
	 * エネミーからのドロップ受け取り
	 */
	protected void dropCountEvent(int money, int rankExp, int cardExp, int eventPoint) {
		// Adds each enemy's drop rewards to the running totals. Any positive event point total
		// restarts the header loop, which also refreshes the event point label.
		this.acquiredMoney += money;
		this.acquiredRankExp += rankExp;
		this.acquiredCardExp += cardExp;
		this.acquiredEventPoint += eventPoint;

		if(0 < this.acquiredEventPoint)
		{
			runHeaderChange();
		}
	}

	protected void dropAddCardEvent(string _spriteName) {
		this.acquiredDropCardList.Add(_spriteName);
	}

	/*
	 * ユニットマネージャーからの通知を受け取り
	 */
	protected void unitManagerPhaseChangeNoticeEvent( AppDefine.BATTLE_PHASE phase , bool isPlayer) {
		// Both managers send their notices here, and isPlayer picks the handler for the side.
		battlePhaseChangeByBattleManager( phase , isPlayer );
	}

	// バトルマネジャー用初期化通知

	protected void battlePhaseChangeByBattleManager( AppDefine.BATTLE_PHASE phase , bool isPlayer)
	{
			if(isPlayer){
				// プレイヤーユニット
				battlePhaseChangeByPlayerManager(phase);
			}else
			{
				// 敵
				battlePhaseChangeByEnemyManager(phase);
			}
	}

	protected void battlePhaseChangeByPlayerManager( AppDefine.BATTLE_PHASE phase)
	{
		// A skill pauses the chip timer. When it ends, the timer stays paused if every enemy is
		// gone, and restarts otherwise. A failure pauses only a running timer. The end of a
		// fade-out runs the full win and loss check.
		switch ( phase ) {
		case AppDefine.BATTLE_PHASE.PHASE_SKILL:
			ControlTimeManager.Instance.Pause();
			break;

		case AppDefine.BATTLE_PHASE.PHASE_SKILL_END:
			if ( enemyManager.checkBattleEnable() == false ) {
				ControlTimeManager.Instance.Pause();
				isFailureStop = true;
			} else {
				ControlTimeManager.Instance.Start();
			}
			chipManager.SetSkillEffectEndFlag();
			break;

		case AppDefine.BATTLE_PHASE.PHASE_FAILURE:

			if ( ControlTimeManager.Instance.IsStart ) {
				ControlTimeManager.Instance.Pause();
				isFailureStop = true;
			}

			break;
		case AppDefine.BATTLE_PHASE.PHASE_FADEOUT_END:
			checkBattleEnable();
			break;
		}
	}

	protected void battlePhaseChangeByEnemyManager( AppDefine.BATTLE_PHASE phase)
	{
		RENTEVANDebug.Log("[^x^] phase:" + phase.ToString() );
		// Notices from the enemy side. A skill end lets the next enemy act after the animations.
		// Damage or failure that wipes the enemies pauses the timer. Power-up end and PHASE_END
		// move the turn phases along.
		switch ( phase ) {
		case AppDefine.BATTLE_PHASE.PHASE_SKILL_END:
			if ( playerManager.checkBattleEnable() == true ) {
				StartCoroutine( skillEndNextPhaseWait());
			}
			break;

		case AppDefine.BATTLE_PHASE.PHASE_DAMAGE:
		case AppDefine.BATTLE_PHASE.PHASE_DAMAGE_END:
			if ( enemyManager.checkBattleEnable() == false ) {
				ControlTimeManager.Instance.Pause();
				isFailureStop = true;
			}
			break;

		case AppDefine.BATTLE_PHASE.PHASE_FAILURE:
			if ( enemyManager.checkBattleEnable() == false ) {
				playerManager.hideAttackPointForAllUnit();
			}
			ControlTimeManager.Instance.Pause();
			isFailureStop = true;
			break;

		case AppDefine.BATTLE_PHASE.PHASE_POWERUP_END:
			if ( GamePhase == GAME_PHASE.PHASE_PLAYER_TURN_END ) {
				GamePhase = GAME_PHASE.PHASE_ENEMY_TURN_START;
				chipManager.MatchInfoDelete();
			}
			break;
		case AppDefine.BATTLE_PHASE.PHASE_END:
			if ( GamePhase == GAME_PHASE.PHASE_ENEMY_TURN_START ) {
				GamePhase = GAME_PHASE.PHASE_ENEMY_LEADER_SKILL;
			} else if ( GamePhase == GAME_PHASE.PHASE_PLAYER_TURN ) {
				// If the enemies are wiped during the player turn, the player's action and step
				// are ended, the timer is forced to time-up, and the turn moves to
				// PLAYER_TURN_END. Otherwise a timer paused by a failure is restarted.
				if ( enemyManager.checkBattleEnable() == false && enemyManager.isReadyChangeNextPhase()) {
	
					playerManager.endAction();
					playerManager.endStep();

					ControlTimeManager.Instance.TimeUp();
					GamePhase = GAME_PHASE.PHASE_PLAYER_TURN_END;
					isFailureStop = false;
				} else if ( isFailureStop ) {
					isFailureStop = false;
					ControlTimeManager.Instance.Start();
				}
			
			}
			break;
		}
	}

	public IEnumerator skillEndNextPhaseWait()
	{
		// Polls once per frame until the player side is idle and the chip animations are done.
		// checkBattleEnable may then switch to LOSE, WIN or RELOAD, and the next enemy acts only
		// if the battle continues.
		while(true)
		{
			if(playerManager.isReadyChangeNextPhase() && chipManager.IsEndAnimation())
			{
				break;
			}
			yield return null;
		}

		if(checkBattleEnable() == true)
		{
			enemyManager.nextAction();
		}

		yield break;
	}

	private void runHeaderChange()
	{

		// Stops the previous loop so that only one header alternation runs.
		if(runHCoroutine != null)
		{
			StopCoroutine(runHCoroutine);
		}
		runHCoroutine = StartCoroutine( headerChangeCoroutine() );

		return;
	}
	public IEnumerator headerChangeCoroutine()
	{
		EventPointValue.text = acquiredEventPoint.ToString();

		MultiTweenerController normalTweener	= MultiTweenerController.GetTweener(header, "Normal");
		MultiTweenerController eventTweener		= MultiTweenerController.GetTweener(header, "Event");

		if( normalTweener != null && eventTweener != null){
			normalTweener.Stop( true );
			normalTweener.ResetToBeginning();
			eventTweener.Stop( true );
			eventTweener.ResetToBeginning();

			headerNormalWidget.alpha	= 1.0f;
			headerEventWidget.alpha		= 0.0f;

			// Alternates the normal and event header tweens, holding each for three seconds, for
			// as long as acquiredEventPoint stays positive. If either tweener is missing, only the
			// label is updated.
			while(0 < acquiredEventPoint)
			{
				if( normalTweener != null){
					normalTweener.Play(true);
					yield return StartCoroutine(normalTweener.WaitTween());
					yield return new WaitForSeconds(3.0f);
					normalTweener.Play(false);
					yield return StartCoroutine(normalTweener.WaitTween());
				}
				if( eventTweener != null){
					eventTweener.Play(true);
					yield return StartCoroutine(eventTweener.WaitTween());
					yield return new WaitForSeconds(3.0f);
					eventTweener.Play(false);
					yield return StartCoroutine(eventTweener.WaitTween());
				}
			}
			
		}
	}

	public void pushDebugReserve1()
	{
		RENTEVANDebug.Log("pushDebugReserve1");

		if ( gamePhase != GAME_PHASE.PHASE_PLAYER_TURN ) {
			return;
		}

		closeMenu();
	}
	public void pushDebugReserve2()
	{
		RENTEVANDebug.Log("pushDebugReserve2 ");

		if ( gamePhase != GAME_PHASE.PHASE_PLAYER_TURN ) {
			return;
		}
		// Asks ChipManager to refresh the field with a loop argument of 3.
		chipManager.DebugRefreshFieldLoop(3);
		closeMenu();
	}
	// 無限PUZZLEモード切り替え
	public void pushDebugPuzzleInifinityModeSwitch()
	{
		if ( gamePhase != GAME_PHASE.PHASE_PLAYER_TURN ) {
			return;
		}

		closeMenu();

		// Toggles the debug infinity mode. Turning it on stops the timer and allows the menu
		// during timed play; turning it off restarts the timer and removes that allowance.
		if (SingletonMonoBehaviour<ControlTimeManager>.Instance.IsDebugInfinityPuzzleSwitch) {
			RENTEVANDebug.Log("pushDebugPuzzleInifinityModeSwitch  DPIMode OFF");
			SingletonMonoBehaviour<ControlTimeManager>.Instance.IsDebugInfinityPuzzleSwitch = false;
			SingletonMonoBehaviour<ControlTimeManager>.Instance.IsDebugOpenMenu = false;
			SingletonMonoBehaviour<ControlTimeManager>.Instance.TimerStart();
		} else {
			RENTEVANDebug.Log("pushDebugPuzzleInifinityModeSwitch  DPIMode ON");
			SingletonMonoBehaviour<ControlTimeManager>.Instance.IsDebugInfinityPuzzleSwitch = true;
			SingletonMonoBehaviour<ControlTimeManager>.Instance.IsDebugOpenMenu = true;
			SingletonMonoBehaviour<ControlTimeManager>.Instance.TimerStop();
		}
	}
	
	public void pushDebugChipAllReplace()
	{
		if ( gamePhase != GAME_PHASE.PHASE_PLAYER_TURN ) {
			return;
		}

		closeMenu();
		

		RENTEVANDebug.Log("pushDebugChipAllReplace ");
		chipManager.DebugRefreshField(true);
	}
	// シンプルオートモード切替
	public void pushDebugSimpleAutoMode()
	{
		if ( gamePhase != GAME_PHASE.PHASE_PLAYER_TURN ) {
			return;
		}

		// Fast auto mode also allows the menu while the timer runs, and stopping it removes that
		// allowance.
		if ( autoModeObj != null ) {
			if ( autoModeObj.IsAutoMode ) {
				RENTEVANDebug.Log("pushDebugSimpleAutoMode OFF ");
				SingletonMonoBehaviour<ControlTimeManager>.Instance.IsDebugOpenMenu = false;
				autoModeObj.StopAutoMode();
			} else {
				RENTEVANDebug.Log("pushDebugSimpleAutoMode ON ");
				SingletonMonoBehaviour<ControlTimeManager>.Instance.IsDebugOpenMenu = true;
				autoModeObj.StartAutoFastMode();
			}
		}
		closeMenu();
	}
	// 再生
	public void pushDebugPlay()
	{
		if ( gamePhase != GAME_PHASE.PHASE_PLAYER_TURN ) {
			return;
		}
		if ( ControlTimeManager.Instance.IsActive == false ) {
			ControlTimeManager.Instance.Start();
		}
	}

	// 停止
	public void pushDebugPause()
	{
		if ( gamePhase != GAME_PHASE.PHASE_PLAYER_TURN ) {
			return;
		}
		// Pausing is ignored while the infinity puzzle switch is on.
		if ( SingletonMonoBehaviour<ControlTimeManager>.Instance.IsDebugInfinityPuzzleSwitch == true ) {
			return;
		}
		ControlTimeManager.Instance.Pause();
	}

	public void pushDebugCall()
	{
		RENTEVANDebug.Log("pushDebugCall");
	}

	private void debugPhaseLog(GAME_PHASE targetPhase,GAME_PHASE valuePhase){
	}
}
