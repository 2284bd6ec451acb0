/*
 * Runs the battle puzzle board as a grid of ChipObject instances, with visible rows plus hidden
 * rows above them that feed falling chips. It swaps chips on drag, finds lines through
 * LinkChipAlgorithm, removes and refills chips, and reports each removal as a PuzzleAction
 * callback with a combo number. Update drives a state machine in which OnChangeState does the
 * entry work of each new state, and some states pick their follow-up state at once. Chip
 * animations and effects report back through OnAnimationEnd, OnFallAnimationEnd, OnDestroyChip and
 * SendMessage method names. Shared flags and work lists link those callbacks to the next step.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Setup order matters. Awake must run first because it creates changeChipList and loads the
/// prefab. SetChipDataList and AddAppearChip must then fill chipDataList and appearChipList before
/// Initialize, because Initialize draws random manage ids from appearChipList and resolves them in
/// chipDataList.
/// </summary>
public class ChipManager : MonoBehaviour
{
	public struct ChipPosition
	{
		public int x;
		public int y;

		public ChipPosition(int x, int y)
		{
			this.x = x;
			this.y = y;
		}
	}

	/// <summary>
	/// RefreshExchangeableList always stores chipFrom as the left or lower chip of an adjacent
	/// pair, and chipTo as its right or upper neighbour.
	/// </summary>
	public struct ExchangeableData
	{
		public ChipPosition chipFrom;
		public ChipPosition chipTo;

		public ExchangeableData(int fromX, int fromY, int toX, int toY)
		{
			this.chipFrom = new ChipPosition(fromX, fromY);
			this.chipTo = new ChipPosition(toX, toY);
		}
	}

	[Serializable]
	public class AppearChip
	{
		public int manageId;
		public int weight;
	}

	[Serializable]
	public class ChipSaveData
	{
		public int manageId;
		public int x;
		public int y;
		public int turnCount;
		public bool enabled;
		public AppDefine.BATTLE_SIDE side;
		public AppDefine.BATTLE_SIDE targetSide;
		/// <summary>
		/// A negative userIndex means the chip has no owning unit; Initialize only looks up a unit
		/// when this is zero or more.
		/// </summary>
		public int userIndex;
		/// <summary>
		/// Stored as an int; Initialize casts it back to AppDefine.ChipDebuffType and passes it,
		/// with effectiveTurn, to both setDebuff and drowDebuffIcon.
		/// </summary>
		public int debuffType;
		public int effectiveTurn;
	}

	/// <summary>
	/// Reserved refill entry used while isTutorial is set. reservationReloadChip resolves index
	/// through getChipManageIdByIndex, so the value is a position in appearChipList rather than a
	/// manage id. The chip is placed active at x, y.
	/// </summary>
	[Serializable]
	public class NextChipData
	{
		/// <summary>チップ管理番号</summary>
		public int index;
		/// <summary>チップ座標x</summary>
		public int x;
		/// <summary>チップ座標y</summary>
		public int y;
		/// <summary>コンストラクタ</summary>
		public NextChipData()
		{
			index = 0;
			x = 0;
			y = 0;
		}
		/// <summary>コンストラクタ</summary>
		/// <param name="index">チップ管理番号</param>
		/// <param name="x">チップ座標x</param>
		/// <param name="y">チップ座標y</param>
		public NextChipData(int index, int x, int y)
		{
			this.index = index;
			this.x = x;
			this.y = y;
		}
	}

	/// <summary>
	/// Typical flow: BeginTurn leads to PRE_USER, which moves to USER, or to REFRESH when no swap
	/// exists. A successful swap goes to EXCHANGE and returns to USER through reserveState. REFRESH
	/// goes to REFRESH_END and then USER. SKILL_END goes back to USER, and RETRY goes to RETRY_END
	/// and then WAIT.
	/// </summary>
	public enum State
	{
		STATE_NONE,
		STATE_WAIT,
		STATE_BEGIN,
		STATE_PRE_USER,
		STATE_REFRESH,
		STATE_REFRESH_END,
		STATE_USER,
		STATE_EXCHANGE,
		STATE_SKILL,			// ターン消費のないスキル発動
		STATE_SKILL_END,
		STATE_RETRY,
		STATE_RETRY_END,
	};

	/// <summary>
	/// Each delegate field holds one handler, and a later setOn... call replaces the earlier one.
	/// onAddAction gets every PuzzleAction produced by a removal, together with the world positions
	/// of the chips removed for it.
	/// </summary>
	public delegate void onRunActionReady();
	public delegate void onAddAction( AppDefine.PuzzleAction action, List<Vector3> positions );
	public delegate void onChipDeleteVoicePlay(List<int> attrList);
	public delegate void onSkillTrigger( BattleUnit unit );

	private onRunActionReady onRunActionFunc;
	private onAddAction onAddActionFunc;
	private onSkillTrigger onSkillTriggerFunc;
	private onChipDeleteVoicePlay onChipDeleteVoicePlayFunc;

	/// <summary>
	/// Minimum drag length, in the board's local units, before CheckMoveChip treats input as a
	/// swap. It is compared squared, so 30 becomes a threshold of 900.
	/// </summary>
	public const float EXCHANGE_MARGIN = 30.0f;
	/// <summary>
	/// Run length that counts as a line. GetWidthLink and GetHeightLink stop counting once a run
	/// reaches this value, so they never report more than it.
	/// </summary>
	public const int LINK_NUM = 3;
	public const int LINK_LINE_NUM = 4;
	public const int LINK_DOUBLE_LINE_NUM = 5;
	/// <summary>
	/// Upper size of chipPool. Chips released once the pool holds this many are destroyed instead
	/// of kept.
	/// </summary>
	protected const int POOL_MAX = 21;
	protected const float EXCHANGE_GUIDE_TIME = 0.15f;
	/// <summary>
	/// Used by ExchangeGuideTime while isTutorial is set, which pushes the automatic hint far
	/// beyond any normal wait.
	/// </summary>
	protected const float EXCHANGE_GUIDE_TIME_BY_TUTORIAL = 9999.0f;
	/// <summary>
	/// Total rows in chipMap. Rows from Define.CHIP_FIELD_HEIGHT up to this count are hidden:
	/// ReloadChip fills them with inactive chips, and FallChip pulls those chips down into gaps.
	/// </summary>
	public const int FIELD_CHIP_OUTRANGE_HEIGHT = 12;


	/// <summary>
	/// State to apply once the effect wait list empties. ChangeReserveState copies it into
	/// nextState and resets it to STATE_NONE. ExchangeChip sets it to STATE_USER on a successful
	/// swap.
	/// </summary>
	[SerializeField]
	protected ChipManager.State reserveState;

	[SerializeField]
	protected ChipManager.State currentState = State.STATE_WAIT;
	[SerializeField]
	protected ChipManager.State nextState = State.STATE_WAIT;

	protected ChipObject currentChip;

	/// <summary>
	/// Incremented by each CreateChip and handed to the new chip, so every created or reused chip
	/// gets a fresh id starting from 1.
	/// </summary>
	protected UInt32 chipId = 1;

	/// <summary>
	/// Indexed [x, y], where y counts upward. GetChip returns null outside the visible rows unless
	/// outRange is passed, in which case the hidden rows are included.
	/// </summary>
	protected ChipObject[,] chipMap = new ChipObject[Define.CHIP_FIELD_WIDTH, FIELD_CHIP_OUTRANGE_HEIGHT];

	[SerializeField]
	public DebugDispChip[] tmpMap = new DebugDispChip[FIELD_CHIP_OUTRANGE_HEIGHT];
	[Serializable]
	public class DebugDispChip
	{
		[SerializeField]
		public ChipObject[] tmpMap = new ChipObject[Define.CHIP_FIELD_WIDTH];
	}

	/// <summary>
	/// Inactive chips kept for reuse. GetPoolChip takes from the front, while DestroyChip and
	/// OnFinishedChange add to the back up to POOL_MAX.
	/// </summary>
	[SerializeField]
	protected List<ChipObject> chipPool = new List<ChipObject>();
	/// <summary>
	/// CreateChip adds every chip whose category is not NORMAL. DestroyChip and OnFinishedChange
	/// take chips off again.
	/// </summary>
	protected List<ChipObject> countList = new List<ChipObject>();

	/// <summary>
	/// Weighted list used by RandomChipData. Its order also defines the indices used by
	/// createChipMap, getChipManageIdByIndex and NextChipData.
	/// </summary>
	protected List<AppearChip> appearChipList = new List<AppearChip>();

	[SerializeField]
	private List<ExchangeableData> exchangeableList = new List<ExchangeableData>();

	[SerializeField]
	private List<ChipObject> exchangeableChipList = new List<ChipObject>();

	protected GameObject chipPrefab;

	protected AutoModeObject autoModeObj = null;	//AutoMode用OBJECT

	/// <summary>
	/// Number the next combo will get. It is reset to 1 on PRE_USER and incremented for each line
	/// or removal batch, so combos made so far equal comboNum minus 1.
	/// </summary>
	[SerializeField]
	protected int comboNum = 1;

	/// <summary>
	/// Time of the last settle or turn start. Update shows a hint once Time.time passes this plus
	/// ExchangeGuideTime.
	/// </summary>
	protected float guideTime;

	/// <summary>
	/// Cells of the pending swap, read by LinkChip. ReloadChip and reservationReloadChip set them
	/// back to -1, so GetChip returns null for both cells until the next swap.
	/// </summary>
	protected int m_fromX = -1;
	protected int m_fromY = -1;
	protected int m_toX = -1;
	protected int m_toY = -1;

	[SerializeField]
	protected List<ChipObject> guideChipList = new List<ChipObject>();

	[SerializeField]
	protected List<ChipObject> skillChipList     = new List<ChipObject>();

	/// <summary>
	/// Scratch list filled by GetWidthLink and GetHeightLink during RefreshExchangeableList. It is
	/// cleared before each probe.
	/// </summary>
	protected List<ChipObject> workLinkList = new List<ChipObject>();

	/// <summary>
	/// Chips marked for removal and still waiting for OnDestroyChip. Removal code skips chips
	/// already listed here, and when the list empties CheckDeleteChipList drops and refills chips.
	/// </summary>
	[SerializeField]
	protected List<ChipObject> workDeleteChipList = new List<ChipObject>();

	/// <summary>
	/// Output of linkChipAlgorithm.LinkChip, replaced on every LinkChip call and read by
	/// ExchangeChip and RemoveLinkChip.
	/// </summary>
	protected List<OneLink> workRowLinkList = new List<OneLink>();
	protected List<OneLink> workColumnLinkList = new List<OneLink>();

	[SerializeField]
	protected Dictionary<UInt32, ChipObject> workRemoveMap = new Dictionary<UInt32, ChipObject>();

	[SerializeField]
	protected Dictionary<AppDefine.ChipAttribute, AppDefine.PuzzleAction> workActionMap = new Dictionary<AppDefine.ChipAttribute, AppDefine.PuzzleAction>();

	protected Dictionary<int, ChipData> chipDataList = new Dictionary<int, ChipData>();

	protected System.Collections.Generic.Dictionary<AppDefine.ChipAttribute, int> chipAttributeCountList = new System.Collections.Generic.Dictionary<AppDefine.ChipAttribute, int>();

	protected System.Collections.Generic.Dictionary<int, int> effectChipCountList = new System.Collections.Generic.Dictionary<int, int>();

	[SerializeField]
	protected AppDefine.SendMsg callbackMsg;

	protected AppDefine.SendMsg retryCallback;

	/// <summary>
	/// Chips being replaced by a change animation. OnFinishedChange pools or destroys them and then
	/// clears the list.
	/// </summary>
	protected List<ChipObject> changeChipList;

	protected bool isChange;

	private LinkChipAlgorithm linkChipAlgorithm;

	[SerializeField]
	private bool isAttackReady = false;

	/// <summary>
	/// Chips whose change animation is still running. When CheckEffectWaitList empties it,
	/// ChangeReserveState runs.
	/// </summary>
	[SerializeField]
	private List<ChipObject> effectWaitChipList = new List<ChipObject>();

	[SerializeField]
	private ColliderPanelController chipColliderPanel;

	[SerializeField]
	private Animator animator;

	/// <summary>
	/// Set when RefreshField starts and cleared once RefreshFieldRecursive accepts a board. While
	/// it is set, RefreshEffectStundby does not play the end animation.
	/// </summary>
	[SerializeField]
	private bool isChipRefresh = false;

	[SerializeField]
	private ComboLabel comboLabel = null;

	[SerializeField]
	private GameObject feelGuide;

	/// <summary>
	/// Tracks whether the time-up cover tween has played forward, so CloseChipBoard and
	/// OpenChipBoard only act on a real change.
	/// </summary>
	[SerializeField]
	private bool isCloseChipBoard = false;

	[SerializeField]
	private TweenAlpha timeUpBoardTween;

	[SerializeField]
	private int maxComboCount;

	/// <summary>
	/// Chain flags. isLinked marks a swap that made a line, consumed on entering USER.
	/// isRemoveLinked marks chips just removed. isFall is set by FallChip until the board settles.
	/// isFallLink and isFallLinkRemove mark lines formed by falling chips. In USER, CheckSubState
	/// treats the board as idle only when these flags and isSkillEffectWait are all false.
	/// </summary>
	[SerializeField]
	private bool isLinked;

	[SerializeField]
	private bool isRemoveLinked;

	[SerializeField]
	private bool isFall;

	[SerializeField]
	private bool isFallLink;

	[SerializeField]
	private bool isFallLinkRemove;

	/// <summary>
	/// Id of the ACTION_SKILL entry chosen by SetAkillActionChipData. If several entries qualify,
	/// the last one wins.
	/// </summary>
	[SerializeField]
	private int skillActionChipId;

	[SerializeField]
	private bool isSkillEffectWait;

	[SerializeField]
	private bool isChipMoved;

	[SerializeField]
	private bool isChipChange;

	[SerializeField]
	private bool isTutorial;

	/// <summary>
	/// Set by the first ChangeSkillActionChip call in a tutorial, so only that first skill chip
	/// goes to TutorialDefine.SkillChipPoint.
	/// </summary>
	[SerializeField]
	private bool isTutorialCreateSA;

	/// <summary>
	/// Tutorial input limits checked by CheckMoveChip. isDontMovementChip blocks every drag and
	/// tap. With isMovementRestriction, only the chip at targetPosition may move.
	/// directionRestriction's sign on each axis permits only those swap directions.
	/// </summary>
	[SerializeField]
	private bool isMovementRestriction;

	/// <summary>
	/// Units waiting for a skill chip. Update retries them in USER while no link or removal is
	/// pending, and re-enqueues a unit when placement fails.
	/// </summary>
	[SerializeField]
	private Queue<BattleUnit> WaitChangeSkillActionChip = new Queue<BattleUnit>();

	[SerializeField]
	private Vector2 targetPosition = Vector2.zero;

	[SerializeField]
	private Vector2 directionRestriction = Vector2.zero;

	[SerializeField]
	private bool isDontMovementChip = true;

	private List<NextChipData> nextChipList = new List<NextChipData>();

	public ChipManager.State CurrentState
	{
		get
		{
			return this.currentState;
		}
	}

	public ChipManager.State NextState
	{
		get
		{
			return this.nextState;
		}
		set
		{
			this.nextState = value;
		}
	}

	public List<ExchangeableData> ExchangeableList
	{
		get
		{
			return this.exchangeableList;
		}
	}


	public List<ChipObject> ExChangeableChipList
	{
		get {
			return exchangeableChipList;
		}
	}


	public int ComboCount
	{
		get
		{
			return this.comboNum;
		}
	}

	public int SkillChipCount
	{
		get {
			return this.skillChipList.Count;
		}
	}

	public List<ChipObject> SkillChipList {
		get {
			return this.skillChipList;
		}
	}

	/// <summary>
	/// True while any chip shows a hint, whether from CreateExchangeGuide or CreateSimpleGuide.
	/// </summary>
	public bool IsGuide()
	{
		return (this.guideChipList.Count > 0) ? true : false;
	}

	public List<ChipObject> GuideChipList
	{
		get
		{
			return this.guideChipList;
		}
	}

	public bool IsAttackReady
	{
		get
		{
			return this.isAttackReady;
		}
	}

	public ChipObject[,] ChipMap
	{
		get
		{
			return this.chipMap;
		}
	}

	public bool IsCloseChipBoard
	{
		get
		{
			return isCloseChipBoard;
		}
	}

	public int MaxComboCount
	{
		get
		{
			return this.maxComboCount;
		}
		set
		{
			this.maxComboCount = value;
		}
	}

	public float ExchangeGuideTime
	{
		get
		{
			return this.IsTutorial ? EXCHANGE_GUIDE_TIME_BY_TUTORIAL : EXCHANGE_GUIDE_TIME;
		}
	}

	public bool IsMovementRestriction
	{
		get
		{
			return this.isMovementRestriction;
		}
		set
		{
			this.isMovementRestriction = value;
		}
	}

	public bool IsDontMovementChip
	{
		get
		{
			return this.isDontMovementChip;
		}
		set
		{
			this.isDontMovementChip = value;
		}
	}

	public Vector2 TargetPosition
	{
		get
		{
			return this.targetPosition;
		}
		set
		{
			this.targetPosition = value;
		}
	}

	public Vector2 DirectionRestriction
	{
		get
		{
			return this.directionRestriction;
		}
		set
		{
			this.directionRestriction = value;
		}
	}

	public bool IsTutorial
	{
		get
		{
			return this.isTutorial;
		}
		set
		{
			this.isTutorial = value;
		}
	}

	/// <summary>
	/// Without save data it fills every column up to the hidden height with random chips. Visible
	/// rows get active chips and hidden rows get inactive ones, and CheckLinkChip then recolours
	/// chips so no line exists at the start. With save data, each entry is recreated with its unit,
	/// turn count and debuff, and a unit found by userIndex is flagged as owning a skill chip.
	/// </summary>
	public void Initialize ( ChipSaveData[] create = null, PlayerUnitManager _puManager = null, AutoModeObject _amObject = null )
	{
		if ( create == null ) {
			for ( int x = 0; x < Define.CHIP_FIELD_WIDTH; ++x )
			{
				for ( int y = 0; y < FIELD_CHIP_OUTRANGE_HEIGHT; ++y )
				{
					bool enabled = (y < Define.CHIP_FIELD_HEIGHT ) ? true : false;
					this.CreateChip( RandomChipData(appearChipList), x, y, enabled );
				}
			}

			this.CheckLinkChip();
		}
		else
		{
			foreach (ChipSaveData data in create) {
				BattleUnit unit = null;

				if (_puManager != null && data.userIndex >= 0) {
					unit = _puManager.getUnitByIndex(data.userIndex);
					// getUnitByIndex's result is dereferenced directly, so a saved userIndex must
					// match a unit known to the player unit manager.
					unit.IsCreateSkillActionChip = true;
				}

				ChipObject chip = this.CreateChip(data.manageId, data.x, data.y, data.side, data.targetSide, data.enabled, unit, data.turnCount);
				chip.setDebuff( (AppDefine.ChipDebuffType)data.debuffType, data.effectiveTurn);
				chip.drowDebuffIcon ( (AppDefine.ChipDebuffType)data.debuffType, data.effectiveTurn);
			}
		}

		// skill駒を収集
		foreach ( ChipObject chip in this.chipMap )
		{
			if ( chip != null ) {
				// Centres the board on its parent by offsetting half the visible width and height
				// in chip sizes. It is recomputed for each chip, so the last non-null chip's size
				// decides.
				this.transform.localPosition = new Vector3(-(chip.ChipSize*Define.CHIP_FIELD_WIDTH*0.5f), -(chip.ChipSize*Define.CHIP_FIELD_HEIGHT*0.5f)); 
				if ( chip.Category == AppDefine.ChipCategory.ACTION_SKILL ) {
					this.skillChipList.Add( chip );
				}
			}
		}	

		if ( this.feelGuide != null ) {
			this.feelGuide.SetActive (false);
		}

		if (_amObject != null) {
			autoModeObj = _amObject;		//AutoModeManagerのオブジェクト格納
		}

		// Built after the map is filled. LinkChip, GetMatchInfo and the removal code all
		// dereference linkChipAlgorithm, so none of them can run before Initialize.
		this.linkChipAlgorithm = new LinkChipAlgorithm( this.chipMap );
	}

	/// <summary>
	/// CountTurn in the shown code always returns false after rebuilding the chip counts. The
	/// nextState set to BEGIN is therefore overwritten with PRE_USER in the same call, and Update
	/// sees PRE_USER directly.
	/// </summary>
	public void BeginTurn()
	{
		this.nextState = ChipManager.State.STATE_BEGIN;
		this.AttackReady();
		if ( !this.CountTurn() ) // Skillの発動が必要であれば発動
		{
			this.nextState = ChipManager.State.STATE_PRE_USER;
		}
	}

	public bool IsEndAnimation()
	{
		return ( this.effectWaitChipList.Count <= 0 )? true : false;
	}

	/// <summary>
	/// Skips an entry already in the list by reference, so adding the same AppearChip object twice
	/// does not double its weight.
	/// </summary>
	public void AddAppearChip( AppearChip data )
	{
		if ( !this.appearChipList.Contains( data ) ) {
			this.appearChipList.Add ( data );
		}
	}

	public void SetChipDataList ( ChipData[] list )
	{
		// Keyed by id, so a later entry with the same id replaces the earlier one.
		foreach (ChipData data in list) {
			this.chipDataList[ data.id ] = data; 
		}
	}

	public void SetAkillActionChipData ( ChipData[] list )
	{
		foreach (ChipData data in list) {
			if ( data.category == AppDefine.ChipCategory.ACTION_SKILL ) {
				this.skillActionChipId = data.id;
			}
		}
	}

	public void SetMessageReceiver(GameObject receiver, string methodName)
	{
		this.callbackMsg = new AppDefine.SendMsg(receiver, methodName);
	}

	public void SetRetryMessageReceiver(GameObject receiver, string methodName)
	{
		this.retryCallback = new AppDefine.SendMsg(receiver, methodName);
	}

	/// <summary>
	/// Skill effect that turns visible NORMAL chips into the chip type chipManageId. Only chips of
	/// targetAttribute are chosen, or any NORMAL chip when it is WILD, and chips that are falling,
	/// destroyed, deactive or awaiting deletion are skipped. num 0 means every candidate, and a
	/// larger num is clamped; with 5 candidates and num 8, five chips change. With no candidates,
	/// OnFinishedChange runs at once, so the skill still reaches SKILL_END.
	/// </summary>
	public void ChangeChip( BattleUnit userUnit, int chipManageId, AppDefine.ChipAttribute targetAttribute, int num = 0 )
	{
		if ( !this.chipDataList.ContainsKey( chipManageId ) ) {
			MBEDebug.LogError("ChipData is not found! id:"+chipManageId);
			return;
		}

		ChipData data = this.chipDataList[chipManageId];

		AppDefine.BATTLE_SIDE side = AppDefine.BATTLE_SIDE.BOTH;
		AppDefine.BATTLE_SIDE targetSide = AppDefine.BATTLE_SIDE.BOTH;

		// The BOTH defaults are overwritten, so chips made here always get PLAYER as side and
		// ENEMY as target side.
		side = AppDefine.BATTLE_SIDE.PLAYER;
		targetSide = AppDefine.BATTLE_SIDE.ENEMY;

		bool isWild = false;
		if ( targetAttribute == AppDefine.ChipAttribute.WILD ) {
			isWild = true;
		}

		List<ChipObject> list = new List< ChipObject >();

		for ( int x = 0; x < Define.CHIP_FIELD_WIDTH; ++x )
		{
			for ( int y = 0; y < Define.CHIP_FIELD_HEIGHT; ++y )
			{
				ChipObject chip = this.GetChip( x, y );
				if (chip == null){ 
					continue;
				}else if(chip.IsDestroy || chip.IsDeactive || chip.IsFall) {
					continue;
				}

				if (workDeleteChipList.Contains(chip)) {
					continue;
				}

				if ( isWild ) {
					if ( chip.Category == AppDefine.ChipCategory.NORMAL ) {
						list.Add ( chip );
					}
				}
				else if ( chip.Attribute == targetAttribute && chip.Category == AppDefine.ChipCategory.NORMAL ) {
					list.Add ( chip );
				}
			}
		}

		if ( num == 0 )
		{
			num = list.Count;
		}

		if ( num > list.Count ) {
			num = list.Count;
		}

		if ( num == 0 ) {
			this.isChange = true;
			this.OnFinishedChange();
		}
		else
		{
			for ( int i = 0; i < num; ++i )
			{
				// Picks without repeats because each chosen chip is removed from list. CreateChip
				// overwrites the map cell, and only change still holds the old chip until
				// OnFinishedChangeSkill pools it.
				ChipObject change = list[ UnityEngine.Random.Range(0, list.Count) ];
				change.Reset();
				ChipObject chip = this.CreateChip( data, change.FieldX, change.FieldY, side, targetSide, true, userUnit);
				this.isChange = true;
				this.changeChipList.Add ( change );
				change.StartChangeOutAnimation();
				chip.StartChangeInAnimation();
				EffectUtility.CreateChangeEffect ( change.Attribute, chip.Attribute, change.transform.position, change.gameObject, chip.gameObject, this.gameObject, "OnFinishedChangeSkill" );
				list.Remove ( change );
			}
		}
	}

	public void ChangeChip( ChipObject chip, ChipObject newChip = null )
	{
		AppDefine.BATTLE_SIDE side = AppDefine.BATTLE_SIDE.BOTH;
		AppDefine.BATTLE_SIDE targetSide = AppDefine.BATTLE_SIDE.BOTH;

		side = AppDefine.BATTLE_SIDE.PLAYER;
		targetSide = AppDefine.BATTLE_SIDE.ENEMY;

		chip.Reset();
		if ( newChip == null ) {
			newChip = this.CreateChip( RandomChipData( this.appearChipList ), chip.FieldX, chip.FieldY, side, targetSide, true );
		}

		this.isChange = true;
		this.changeChipList.Add ( chip );
		chip.StartChangeOutAnimation();
		newChip.StartChangeInAnimation();
		EffectUtility.CreateChangeEffect ( chip.Attribute, newChip.Attribute, chip.transform.position, chip.gameObject, newChip.gameObject, this.gameObject, "OnFinishedChangeSkill" );
	}

	/// <summary>
	/// Coroutine that turns the given skill chips back into normal chips. It opens the board and,
	/// if asked, plays and waits for each chip's failure animation. Each chip is then dropped from
	/// SkillChipList, with its unit's skill-chip flag cleared, and replaced by ChangeSingleColor
	/// with animation, so the new colour differs from all four neighbours. The board closes again
	/// after one second.
	/// </summary>
	public IEnumerator ChangeSkillChipToNormalChip( List<ChipObject> changeList, bool isFailureEffect = false )
	{
		OpenChipBoard ();

		if ( isFailureEffect ) {
			foreach ( ChipObject chip in changeList ) {
				StartCoroutine( chip.playFailureAnimation() );
			}

			yield return StartCoroutine( waitChipObjectAnimation( changeList ) );
		}

		foreach ( ChipObject chip in changeList ) {
			if ( this.SkillChipList.Contains( chip ) ) {
				chip.UserUnit.IsCreateSkillActionChip = false;
				this.SkillChipList.Remove( chip );
			}

			this.ChangeSingleColor( chip.FieldX, chip.FieldY, true, true );
		}

		yield return new WaitForSeconds( 1.0f );

		CloseChipBoard ();
	}

	public void AddChangeSkillActionChip( BattleUnit _unit )
	{
		this.WaitChangeSkillActionChip.Enqueue( _unit );
	}

	/// <summary>
	/// Places a skill chip for userUnit and returns whether one was placed. Without skill chip data
	/// it returns false. Explicit _x, _y pick the cell directly; otherwise random cells are tried,
	/// then a fixed scan. On success the old chip joins changeChipList and the effect wait list,
	/// and the effect's OnFinishedChangeSA callback finishes the change without moving to
	/// SKILL_END.
	/// </summary>
	public virtual bool ChangeSkillActionChip( BattleUnit userUnit, AppDefine.ChipAttribute targetAttribute = AppDefine.ChipAttribute.WILD, int _x = -1, int _y = -1 )
	{
		if ( !this.chipDataList.ContainsKey( this.skillActionChipId ) ) {
			return false;
		}

		// チュートリアル中は決まった位置に配置
		if ( this.isTutorial && !this.isTutorialCreateSA ) {
			// Set before the inner call, so the recursive call skips this branch and uses the
			// fixed tutorial cell.
			this.isTutorialCreateSA = true;
			this.ChangeSkillActionChip( userUnit, targetAttribute, (int)TutorialDefine.SkillChipPoint.x, (int)TutorialDefine.SkillChipPoint.y );
			return true;
		}

		ChipData data = this.chipDataList[this.skillActionChipId];

		AppDefine.BATTLE_SIDE side = AppDefine.BATTLE_SIDE.BOTH;
		AppDefine.BATTLE_SIDE targetSide = AppDefine.BATTLE_SIDE.BOTH;

		side = AppDefine.BATTLE_SIDE.PLAYER;
		targetSide = AppDefine.BATTLE_SIDE.ENEMY;

		bool isWild = false;
		if ( targetAttribute == AppDefine.ChipAttribute.WILD || targetAttribute == AppDefine.ChipAttribute.NONE ) {
			isWild = true;
		}

		ChipObject targetChip = null;
		List<ChipObject> excludeList = new List<ChipObject>();
		// This reference is the live exchangeableChipList, not a copy. Chips that take part in a
		// currently possible swap are skipped by the search below.
		if(exchangeableChipList.Count > 0) {
			excludeList = exchangeableChipList;
		}

		if(_x >= 0 && _y >= 0) {
			targetChip = this.GetChip( _x, _y );
		} else {
			// n runs from 0 to 20, giving up to 21 random tries. The first 10 use the inner
			// columns 1 to 4 and rows starting at 2, because integer Random.Range excludes its
			// maximum. Later tries use columns 0 to WIDTH-2 and rows 0 to HEIGHT-2.
			int maxTry = 20;
			int centerTry = 10;
			int n = 0;
			while ( true ) {
				targetChip = null;
				int i = 0;
				int j = 0;
				if(maxTry < n) {
					break;
				}

				if ( n < centerTry ) {
					// 最初は盤面の中央寄りから選ぶ
					int margin = UnityEngine.Random.Range(1, 2);
					i = UnityEngine.Random.Range(1, 5);
					j = UnityEngine.Random.Range(2, Define.CHIP_FIELD_HEIGHT - margin - 1);
				} else {
					i = UnityEngine.Random.Range(0, Define.CHIP_FIELD_WIDTH - 1);
					j = UnityEngine.Random.Range(0, Define.CHIP_FIELD_HEIGHT - 1);
				}

				ChipObject chip = this.GetChip( i, j );

				if(excludeList.Count > 0 && excludeList.Contains(chip)) {
					chip = null;
				}

				if(chip != null && effectWaitChipList.Contains(chip)) {
					chip = null;
				}

				// A candidate must be NORMAL and not falling, moving, destroyed or deactive.
				// Unless the target is WILD or NONE, it must also have targetAttribute.
				if ( chip != null ) {
					if ( isWild ) {
						if ( (chip.Category == AppDefine.ChipCategory.NORMAL) && chip.IsFall != true && 
						     chip.IsMove != true && chip.IsDestroy != true && chip.IsDeactive != true ) {
							targetChip = chip;
							break;
						}
					}
					else if ( chip.Attribute == targetAttribute && chip.Category == AppDefine.ChipCategory.NORMAL &&
					          chip.IsFall != true && chip.IsMove != true && 
					          chip.IsDestroy != true && chip.IsDeactive != true ) {
						targetChip = chip;
						break;
					}
				}

				n++;
			}

			// 見つからなければ交換可能チップ以外から探す
			if ( targetChip == null && excludeList.Count > 0 ) {
				for ( int x = Define.CHIP_FIELD_WIDTH; x > 0; --x ) {
					for ( int y = Define.CHIP_FIELD_HEIGHT; y > 0; --y ) {
						ChipObject chip = this.chipMap[ x - 1, y - 1 ];
						if ( chip != null && chip.Category == AppDefine.ChipCategory.NORMAL &&
						     chip.IsFall != true && chip.IsMove != true &&
						     chip.IsDestroy != true && chip.IsDeactive != true && !excludeList.Contains( chip ) ) {
							targetChip = chip;
							break;
						}
					}
				}
			}

		}

		if ( targetChip != null ) {
			// CreateChip overwrites the map cell. Registering the old chip in changeChipList and
			// effectWaitChipList keeps it tracked until its change-out animation and the
			// OnFinishedChangeSA callback release it.
			ChipObject chip = this.CreateChip( data, targetChip.FieldX, targetChip.FieldY, side, targetSide, true, userUnit);
			this.isChange = true;
			this.changeChipList.Add ( targetChip );
			targetChip.SetChipChangeingStatus();
			this.AddEffectWaitList ( targetChip );
			targetChip.StartChangeOutAnimation();
			chip.StartChangeInAnimation();
			EffectUtility.CreateSAChipChangeEffect ( targetChip.transform.position, targetChip.gameObject, chip.gameObject, this.gameObject, "OnFinishedChangeSA" );
			this.skillChipList.Add ( chip );
		} else {
			return false;
		}

		return true;
	}


	/// <summary>
	/// Skill that removes chips chosen by destoryTypeId, always together with userUnit's own skill
	/// chip. Type 1 takes num random NORMAL chips of targetAttribute, or all of them when num is 0.
	/// Types 2 to 11 use shapes around the skill chip or fixed board diagonals. Everything goes
	/// through RemoveChip with destroy effects, and those effects end in OnFinishedDestory and
	/// SKILL_END.
	/// </summary>
	public void DestoryChip( BattleUnit userUnit, int destoryTypeId, AppDefine.ChipAttribute targetAttribute = AppDefine.ChipAttribute.WILD, int num = 0 )
	{
		AppDefine.BATTLE_SIDE side = AppDefine.BATTLE_SIDE.BOTH;
		AppDefine.BATTLE_SIDE targetSide = AppDefine.BATTLE_SIDE.BOTH;

		side = AppDefine.BATTLE_SIDE.PLAYER;
		targetSide = AppDefine.BATTLE_SIDE.ENEMY;

		bool isWild = false;
		if ( targetAttribute == AppDefine.ChipAttribute.WILD || targetAttribute == AppDefine.ChipAttribute.NONE ) {
			isWild = true;
		}

		List<ChipObject> list = new List< ChipObject >();

		ChipObject skillChip = null;
		// If the unit has more than one skill chip, the last one in x-then-y order is kept. Every
		// type except 1 dereferences skillChip, so that unit must own a skill chip on the board.
		for ( int x = 0; x < Define.CHIP_FIELD_WIDTH; ++x )
		{
			for ( int y = 0; y < Define.CHIP_FIELD_HEIGHT; ++y )
			{
				ChipObject chip = this.GetChip( x, y );

				if (chip != null && chip.Category == AppDefine.ChipCategory.ACTION_SKILL && chip.UserUnit == userUnit) {
					skillChip = chip;
				}
			}
		}

		ChipObject targetChip = null;

		switch ( destoryTypeId ) {
			case 1:
			{
				for ( int x = 0; x < Define.CHIP_FIELD_WIDTH; ++x )
				{
					for ( int y = 0; y < Define.CHIP_FIELD_HEIGHT; ++y )
					{
						ChipObject chip = this.GetChip( x, y );
						if (chip == null){ 
							continue;
						}

						if(chip.IsFall) {
							continue;
						}

						if ( isWild ) {
							if ( chip.Category == AppDefine.ChipCategory.NORMAL ) {
								list.Add ( chip );
							}
						}
						else if ( chip.Attribute == targetAttribute && chip.Category == AppDefine.ChipCategory.NORMAL ) {
							list.Add ( chip );
						}
					}
				}

				if ( num > 0 && list.Count > 0) {
					List< ChipObject > selectedList = new List< ChipObject >();

					// Draws without repeats by removing each pick from list, and stops early once
					// list is empty.
					for( int i = 0;i<num;i++){
						int randomPos = UnityEngine.Random.Range(0, list.Count-1);
						selectedList.Add(list[randomPos]);
						list.RemoveAt(randomPos);

						if(list.Count<1){
							break;
						}
					}
					list = selectedList;

				}
				else if ( num == 0 && list.Count > 0 )
				{
					// 対象リストをそのまま使用
				}
				else
				{
					list = new List< ChipObject >();
				}
			}
			break;

			// Whole row of the skill chip across columns 0 to 6. The skill chip itself is not
			// NORMAL, so CheckDestoryChip leaves it for the final Add below.
			case 2:
			{

				for ( int x = 0; x < 7; ++x )
				{
					CheckDestoryChip ( x, skillChip.FieldY, ref list );
				}
			}
			break;

			case 3:
			{
				for ( int y = 0; y < 6; ++y )
				{
					CheckDestoryChip ( skillChip.FieldX, y, ref list );
				}
			}
			break;

			// Row plus column of the skill chip. They cross only at the skill chip, which is not
			// collected, so no chip is listed twice.
			case 4:
			{
				for ( int x = 0; x < 7; ++x )
				{
					CheckDestoryChip ( x, skillChip.FieldY, ref list );
				}

				for ( int y = 0; y < 6; ++y )
				{
					CheckDestoryChip ( skillChip.FieldX, y, ref list );
				}
			}
			break;

			case 5:
			{
				CheckDestoryChip ( skillChip.FieldX+1, skillChip.FieldY, ref list );
				CheckDestoryChip ( skillChip.FieldX-1, skillChip.FieldY, ref list );
				CheckDestoryChip ( skillChip.FieldX, skillChip.FieldY+1, ref list );
				CheckDestoryChip ( skillChip.FieldX, skillChip.FieldY-1, ref list );
			}
			break;

			case 8:
			{
				CheckDestoryChip ( skillChip.FieldX-1, skillChip.FieldY-1, ref list );
				CheckDestoryChip ( skillChip.FieldX-1, skillChip.FieldY+1, ref list );
				CheckDestoryChip ( skillChip.FieldX+1, skillChip.FieldY-1, ref list );
				CheckDestoryChip ( skillChip.FieldX+1, skillChip.FieldY+1, ref list );
			}
			break;

			case 6:
			{
				CheckDestoryChip ( skillChip.FieldX-1, skillChip.FieldY-1, ref list );
				CheckDestoryChip ( skillChip.FieldX, skillChip.FieldY-1, ref list );
				CheckDestoryChip ( skillChip.FieldX+1, skillChip.FieldY-1, ref list );
				CheckDestoryChip ( skillChip.FieldX-1, skillChip.FieldY, ref list );
				CheckDestoryChip ( skillChip.FieldX+1, skillChip.FieldY, ref list );
				CheckDestoryChip ( skillChip.FieldX-1, skillChip.FieldY+1, ref list );
				CheckDestoryChip ( skillChip.FieldX, skillChip.FieldY+1, ref list );
				CheckDestoryChip ( skillChip.FieldX+1, skillChip.FieldY+1, ref list );
			}
			break;

			// Eight surrounding cells plus the four cells two steps away in each straight
			// direction. Cells off the board give null from GetChip and are skipped.
			case 7:
			{
				CheckDestoryChip ( skillChip.FieldX-1, skillChip.FieldY-1, ref list );
				CheckDestoryChip ( skillChip.FieldX, skillChip.FieldY-1, ref list );
				CheckDestoryChip ( skillChip.FieldX+1, skillChip.FieldY-1, ref list );
				CheckDestoryChip ( skillChip.FieldX-1, skillChip.FieldY, ref list );
				CheckDestoryChip ( skillChip.FieldX+1, skillChip.FieldY, ref list );
				CheckDestoryChip ( skillChip.FieldX-1, skillChip.FieldY+1, ref list );
				CheckDestoryChip ( skillChip.FieldX, skillChip.FieldY+1, ref list );
				CheckDestoryChip ( skillChip.FieldX+1, skillChip.FieldY+1, ref list );
				CheckDestoryChip ( skillChip.FieldX, skillChip.FieldY+2, ref list );
				CheckDestoryChip ( skillChip.FieldX+2, skillChip.FieldY, ref list );
				CheckDestoryChip ( skillChip.FieldX, skillChip.FieldY-2, ref list );
				CheckDestoryChip ( skillChip.FieldX-2, skillChip.FieldY, ref list );
			}
			break;

			// Both board diagonals, (yy, yy) and (yy, 6-yy), limited to rows below 6. At yy 3 both
			// formulas give cell (3, 3), and RemoveChip skips the second copy because the chip is
			// already in workDeleteChipList.
			case 9://右斜め下
			{
				for(int yy = 0; yy < 7; ++yy){
					int tmp = yy;
					if(tmp < 6){
						CheckDestoryChip ( yy, tmp , ref list );
					}
					
					tmp = (6-yy);
					if(tmp < 6){
						CheckDestoryChip ( yy, tmp , ref list );
					}
				}
			}
			break;

			case 10://右斜め上
			{
				for(int yy = 0; yy < 7; ++yy){
					int tmp = yy;
					if(tmp < 6){
						CheckDestoryChip ( yy, tmp, ref list );
					}
				}
			}
			break;

			// Cells (yy, 6-yy); the tmp < 6 test drops yy 0, so this covers (1, 5) down to (6, 0).
			case 11://左斜め上
			{
				for(int yy = 0; yy < 7; ++yy){
					int tmp = (6-yy);
					if(tmp < 6){
						CheckDestoryChip ( yy, tmp, ref list );
					}
				}
			}
			break;

		}

		// The skill chip is consumed with the chosen chips. If it is already destroyed or null,
		// RemoveChip skips it.
		list.Add ( skillChip );

		RemoveChip ( list, true );
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE ("SE_Skill7", 0.5f, 0.0f, false);
	}

	/// <summary>
	/// Adds the chip at _x, _y only if it is NORMAL and neither destroyed nor falling. GetChip
	/// returns null for negative or out-of-field coordinates, so neighbour offsets at the edges are
	/// safe.
	/// </summary>
	public void CheckDestoryChip( int _x, int _y, ref List<ChipObject> _list )
	{
		if ( _x > 7 ) {
			return;
		}

		if ( _y > 6 ) {
			return;
		}

		ChipObject targetChip = null;
		targetChip = this.GetChip( _x, _y );

		if (targetChip != null && targetChip.IsDestroy != true && targetChip.IsFall != true && targetChip.Category == AppDefine.ChipCategory.NORMAL) {
			_list.Add(targetChip); 
		} 
	}

	/// <summary>
	/// Returns a new 7 by 6 array holding the same chip references for the visible cells. Callers
	/// can rearrange it without touching chipMap.
	/// </summary>
	public ChipObject[,] getVisibleChipObjects () {
		ChipObject[ , ] chipMap = new ChipObject[ 7, 6 ]; 

		for ( int i = 0; i < Define.CHIP_FIELD_WIDTH; ++i ) {
			for ( int j = 0; j < Define.CHIP_FIELD_HEIGHT; ++j ) {
				chipMap[ i , j] = this.chipMap[ i , j ];
			}
		}

		return chipMap;
	}


	/// <summary>
	/// Swaps two chips in chipMap and on screen, then asks LinkChip whether a line now includes
	/// either moved chip. If so, it enters EXCHANGE with USER reserved and isLinked set. Otherwise
	/// it swaps back, shows the miss effect and stays in USER. A second swap is ignored while one
	/// is current or pending.
	/// </summary>
	public void ExchangeChip( int fromX, int fromY, int toX, int toY )
	{
		if ( this.CurrentState == ChipManager.State.STATE_EXCHANGE || this.NextState == ChipManager.State.STATE_EXCHANGE ) {
			return;
		}

		ChipObject fromChip = this.GetChip( fromX, fromY );
		ChipObject toChip = this.GetChip( toX, toY );

		if ( ( fromChip != null && fromChip.IsFall == false ) && ( toChip != null && toChip.IsFall == false ) )
		{
			// Stored before LinkChip because LinkChip reads the swapped cells from these fields.
			this.m_fromX = fromX;
			this.m_fromY = fromY;
			this.m_toX = toX;
			this.m_toY = toY;

			this.chipMap[ toX, toY ] = fromChip;
			fromChip.Move( toX, toY );
			this.chipMap[ fromX, fromY ] = toChip;
			toChip.Move( fromX, fromY );

			bool isLink = this.LinkChip();
			bool isExist = false;
			// A line elsewhere on the board does not count: at least one chip of a found link must
			// be fromChip or toChip for the swap to stand.
			if ( isLink ) {
				foreach ( OneLink line in this.workColumnLinkList ) {
					int count = line.Count;

					for ( int i = 0; i < count; ++i ) {
						if ( line[i] == fromChip ) {
							isExist = true;
							break;
						}
						else if ( line[i] == toChip ) {
							isExist = true;
							break;
						}
					}
				}

				foreach ( OneLink line in this.workRowLinkList ) {
					int count = line.Count;

					for ( int i = 0; i < count; ++i ) {
						if ( line[i] == fromChip ) {
							isExist = true;
							break;
						}
						else if ( line[i] == toChip ) {
							isExist = true;
							break;
						}
					}
				}
			}

			if ( isLink && isExist ) {
				this.NextState = ChipManager.State.STATE_EXCHANGE;
				this.reserveState = State.STATE_USER;
				this.isLinked = true;
				this.isChipMoved = true;
				SingletonMonoBehaviour<SoundManager>.Instance.PlaySE ("SE_Puzzle6", 0.5f, 0.0f, false);
			}
			else {
				this.chipMap[ fromX, fromY ] = fromChip;
				this.chipMap[ toX, toY ] = toChip;
				fromChip.Move( fromX, fromY );
				toChip.Move( toX, toY );
				this.NextState = ChipManager.State.STATE_USER;

				this.isChipMoved = false;

				// Midpoint between the two chips, where the miss effect is shown.
				Vector3 pos = toChip.transform.position + (fromChip.transform.position - toChip.transform.position)/2;
				EffectUtility.CreateMoveMissEffect ( pos );

				SingletonMonoBehaviour<SoundManager>.Instance.PlaySE ("SE_Puzzle7", 0.5f, 0.0f, false);
			}

		}
	}

	public void DebugRefreshField( bool isEffect = false )
	{
		if ( isEffect == true ) {
			this.nextState = ChipManager.State.STATE_REFRESH;
			this.RefreshEffectStart();
		}else{
			this.ResetChip(false,false);
		}
	}
	
	public void DebugRefreshFieldLoop(int waitTime = 0){
		StartCoroutine (RefreshFieldLoop (waitTime));
	}

	/// <summary>
	/// Coroutine that restarts itself after each wait, either waitTime seconds or one frame. It
	/// starts a new refresh animation only when no refresh is current or pending, so it keeps
	/// refreshing until the component's coroutines are stopped.
	/// </summary>
	IEnumerator RefreshFieldLoop(int waitTime = 0){
		if (this.currentState != ChipManager.State.STATE_REFRESH	&&
		    this.currentState != ChipManager.State.STATE_REFRESH_END 	&&
		    this.nextState != ChipManager.State.STATE_REFRESH		&&
		    this.nextState != ChipManager.State.STATE_REFRESH_END	){
			this.RefreshEffectStart();
		}

		if(waitTime > 0) {
			yield return new WaitForSeconds( waitTime );
		} else {
			yield return null;
		}


		StartCoroutine (RefreshFieldLoop(waitTime));
	}

	public MatchInformation GetMatchInfo()
	{
		return this.linkChipAlgorithm.MatchInfo;
	}

	public void MatchInfoDelete()
	{
		this.linkChipAlgorithm.MatchInfoDelete();
	}
	
	// チップがなければnullを返します
	protected ChipObject GetChip( int x, int y, bool outRange = false )
	{
		int w = Define.CHIP_FIELD_WIDTH;
		int h = outRange ? FIELD_CHIP_OUTRANGE_HEIGHT : Define.CHIP_FIELD_HEIGHT;

		if ( x < 0 || w <= x || y < 0 || h <= y )
			return null;

		return this.chipMap[x, y];
	}

	/// <summary>
	/// Turns a drag on targetChip into a swap with one neighbour. Drags are refused while a refresh
	/// is running, when either chip is busy, or when tutorial limits forbid them. Both points are
	/// taken into board-local space, and a drag shorter than EXCHANGE_MARGIN only starts the
	/// control timer. For example, a drag of (20, 20) gives 800, which is below 900, so no swap
	/// happens. A longer drag is sorted into four sectors by its Atan2 angle, bounded at 45, -45,
	/// -135 and 135 times Define.toRad.
	/// </summary>
	public virtual bool CheckMoveChip( ChipObject targetChip, Vector2 oldInput, bool _autoInput = false )
	{
		if ( this.currentState == ChipManager.State.STATE_REFRESH ||
		     this.currentState == ChipManager.State.STATE_REFRESH_END ||
		     this.nextState == ChipManager.State.STATE_REFRESH ||
		     this.nextState == ChipManager.State.STATE_REFRESH_END ) {
			return false;
		}

		if ( targetChip == null ) {
			return false;
		}

		if ( targetChip.IsMove || targetChip.IsFall || targetChip.IsDeactive || targetChip.IsDestroy ) {
			return false;
		}
		if (this.IsTutorial && IsDontMovementChip) {
			return false;
		}

		if (this.IsTutorial && IsMovementRestriction) {
			if (targetChip.FieldX != (int)this.targetPosition.x ||
			    targetChip.FieldY != (int)this.targetPosition.y) {
				return false;
			}
		}

		int x = targetChip.FieldX;
		int y = targetChip.FieldY;

		Vector2 input = new Vector2 ();

		// The current pointer comes from Input.mousePosition through the main camera. oldInput is
		// expected in the same world space, since both points go through InverseTransformPoint.
		input = UnityEngine.Camera.main.ScreenToWorldPoint( UnityEngine.Input.mousePosition );
		ChipObject chip = this.GetChip( x, y );

		if ( chip == null ) {
			return false;
		}
	
		input = this.transform.InverseTransformPoint (new Vector3 (input.x, input.y));
		oldInput = this.transform.InverseTransformPoint (new Vector3 (oldInput.x, oldInput.y));

		float difx = input.x - oldInput.x;
		float dify = input.y - oldInput.y;

		float len = difx*difx+dify*dify;

		if ( len >= EXCHANGE_MARGIN*EXCHANGE_MARGIN ) {
			float atan2 = UnityEngine.Mathf.Atan2( dify, difx );
			 
			if ( atan2 < Define.toRad * 135 && Define.toRad * 45 <= atan2 ) {
				// 上との入れ替え

				if ( this.IsTutorial && !(this.directionRestriction.y > 0)) {
					return false;
				}

				ChipObject chip2 = this.GetChip( x, y + 1 );

				if ( chip2 == null ) {
					return false;
				}
				else if ( chip2.IsMove || chip2.IsFall || chip2.IsDeactive || chip2.IsDestroy ) {
					return false;
				}

				this.ControlTimerStart();

				this.ExchangeChip( x, y, x, y + 1 );
				return true;
			}
			else if ( atan2 < Define.toRad * 45 && Define.toRad * -45 <= atan2 ) {
				// 右との入れ替え

				if (this.IsTutorial && !(this.directionRestriction.x > 0)) {
					return false;
				}

				ChipObject chip2 = this.GetChip( x + 1, y );

				if ( chip2 == null ) {
					return false;
				}
				else if ( chip2.IsMove || chip2.IsFall || chip2.IsDeactive || chip2.IsDestroy ) {
					return false;
				}
				
				
				this.ExchangeChip( x, y, x + 1, y );
				this.ControlTimerStart();
				return true;
			}
			else if ( atan2 < Define.toRad * -45 && Define.toRad * -135 <= atan2 ) {
				// 下との入れ替え

				if (this.IsTutorial && !(this.directionRestriction.y < 0)) {
					return false;
				}

				ChipObject chip2 = this.GetChip( x, y - 1 );

				if ( chip2 == null ) {
					return false;
				}
				else if ( chip2.IsMove || chip2.IsFall || chip2.IsDeactive || chip2.IsDestroy ) {
					return false;
				}

				
				this.ExchangeChip( x, y, x, y - 1 );
				this.ControlTimerStart();
				return true;
			}
			else {
				// 左との入れ替え

				if (this.IsTutorial && !(this.directionRestriction.x < 0)) {
					return false;
				}

				ChipObject chip2 = this.GetChip( x - 1, y );

				if ( chip2 == null ) {
					return false;
				}
				else if ( chip2.IsMove || chip2.IsFall || chip2.IsDeactive || chip2.IsDestroy ) {
					return false;
				}
				
				this.ExchangeChip( x, y, x - 1, y );
				this.ControlTimerStart();
				return true;
			}
		}

		// In tutorials a short drag does not start the timer.
		if (!this.IsTutorial) {
			this.ControlTimerStart();
		}

		return false;
	}

	/// <summary>
	/// Rebuilds exchangeableList with every adjacent pair whose swap would make a line, and
	/// exchangeableChipList with the chips of those lines. It returns false if any visible cell is
	/// empty, and that result gates automatic refreshes. Each chip is tested at its partner's cell,
	/// with the moved chip counted as 1. After the swap the partner sits on one side and differs in
	/// attribute, so only the far side and the crossing axis are scanned. Example, row A B A A: A
	/// moving to x 1 counts itself, then A at 2 and 3, reaching 3, so pair (0,1) is listed.
	/// </summary>
	private bool RefreshExchangeableList()
	{
		bool isComplete = true;

		this.exchangeableList.Clear();
		this.exchangeableChipList.Clear();

		// 横
		for ( int y = 0; y < Define.CHIP_FIELD_HEIGHT; ++y )
		{
			for ( int x = 0; x < Define.CHIP_FIELD_WIDTH - 1; ++x )
			{
				ChipObject chip = this.GetChip( x, y );
				ChipObject chip2 = this.GetChip( x + 1, y );

				if ( chip == null || chip2 == null ) {
					isComplete = false;
				}
				else if ( chip.Attribute == chip2.Attribute ) {
					continue;
				}
				else if ( chip.IsFall || chip.IsDestroy || chip2.IsFall || chip2.IsDestroy ){
					continue;
				}
				else {

					// 交換後の仮データ
					// chip > chip2の順番で交換
					int oldX = x;
					int oldY = y;
					int x2 = x + 1;
					int y2 = y;

					workLinkList.Clear();

					// chip moves right to x2, where chip2 would sit at its old left cell. The run
					// is therefore counted only from x2+1 rightward.
					int width = this.GetWidthLink( chip.Attribute, x2 + 1, y2, 1, true, workLinkList );
					
					if ( width >= ChipManager.LINK_NUM ) {
						this.exchangeableList.Add ( new ExchangeableData(oldX, oldY, x2, y2) );
						this.exchangeableChipList.Add (chip);

						foreach ( ChipObject _chip in workLinkList ) {
							if ( !this.exchangeableChipList.Contains( _chip ) ) {
								this.exchangeableChipList.Add (_chip);
							}
						}
					}
					else
					{
						workLinkList.Clear();
						// Vertical run through x2: upward from y2+1 starting at 1, then downward
						// from y2-1 continuing from that count.
						width = this.GetHeightLink( chip.Attribute, x2, y2 + 1, 1, true, workLinkList );
						width = this.GetHeightLink( chip.Attribute, x2, y2 - 1, width, false, workLinkList );

						if ( width >= ChipManager.LINK_NUM ) {
							this.exchangeableList.Add ( new ExchangeableData(oldX, oldY, x2, y2) );
							this.exchangeableChipList.Add (chip);
							
							foreach ( ChipObject _chip in workLinkList ) {
								if ( !this.exchangeableChipList.Contains( _chip ) ) {
									this.exchangeableChipList.Add (_chip);
								}
							}
						}
						else
						{
							workLinkList.Clear();
							// chip2 moves left to oldX, so its horizontal run can only extend
							// further left.
							width = this.GetWidthLink( chip2.Attribute, oldX - 1, oldY, 1, false, workLinkList );

							if ( width >= ChipManager.LINK_NUM ) {
								this.exchangeableList.Add ( new ExchangeableData(oldX, oldY, x2, y2) );
								this.exchangeableChipList.Add (chip2);
								
								foreach ( ChipObject _chip in workLinkList ) {
									if ( !this.exchangeableChipList.Contains( _chip ) ) {
										this.exchangeableChipList.Add (_chip);
									}
								}
							}
							else
							{
								workLinkList.Clear();
								width = this.GetHeightLink( chip2.Attribute, oldX, oldY + 1, 1, true, workLinkList );
								width = this.GetHeightLink( chip2.Attribute, oldX, oldY - 1, width, false, workLinkList );

								if ( width >= ChipManager.LINK_NUM ) {
									this.exchangeableList.Add ( new ExchangeableData(oldX, oldY, x2, y2) );
									this.exchangeableChipList.Add (chip2);
									
									foreach ( ChipObject _chip in workLinkList ) {
										if ( !this.exchangeableChipList.Contains( _chip ) ) {
											this.exchangeableChipList.Add (_chip);
										}
									}
								}
							}
						}
					}
				}
			}
		}

		// 縦
		for ( int x = 0; x < Define.CHIP_FIELD_WIDTH; ++x )
		{
			for ( int y = 0; y < Define.CHIP_FIELD_HEIGHT - 1; ++y )
			{
				ChipObject chip = this.GetChip( x, y );
				ChipObject chip2 = this.GetChip( x, y + 1 );

				if ( chip == null || chip2 == null ) {
					isComplete = false;
				}
				else if ( chip.Attribute == chip2.Attribute ) {
					continue;
				}
				else if ( chip.IsFall || chip.IsDestroy || chip2.IsFall || chip2.IsDestroy ) {
					continue;
				}
				else {

					// 交換後の仮データ
					// chip > chip2の順番で交換
					int oldX = x;
					int oldY = y;
					int x2 = x;
					int y2 = y + 1;

					workLinkList.Clear();

					// chip moves up to y2, so its row at y2 is scanned both ways, with the left
					// scan continuing the right scan's count.
					int width = this.GetWidthLink( chip.Attribute, x2 + 1, y2, 1, true, workLinkList );
					width = this.GetWidthLink( chip.Attribute, x2 - 1, y2, width, false, workLinkList );
					
					if ( width >= ChipManager.LINK_NUM ) {
						this.exchangeableList.Add ( new ExchangeableData(oldX, oldY, x2, y2) );
						this.exchangeableChipList.Add (chip);
						
						foreach ( ChipObject _chip in workLinkList ) {
							if ( !this.exchangeableChipList.Contains( _chip ) ) {
								this.exchangeableChipList.Add (_chip);
							}
						}
					}
					else
					{
						workLinkList.Clear();
						// Only upward from y2+1, because the cell below y2 would hold chip2 after
						// the swap.
						width = this.GetHeightLink( chip.Attribute, x2, y2 + 1, 1, true, workLinkList );
						
						if ( width >= ChipManager.LINK_NUM ) {
							this.exchangeableList.Add ( new ExchangeableData(oldX, oldY, x2, y2) );
							this.exchangeableChipList.Add (chip);
							
							foreach ( ChipObject _chip in workLinkList ) {
								if ( !this.exchangeableChipList.Contains( _chip ) ) {
									this.exchangeableChipList.Add (_chip);
								}
							}
						}
						else
						{
							workLinkList.Clear();
							width = this.GetWidthLink( chip2.Attribute, oldX + 1, oldY, 1, true, workLinkList );
							width = this.GetWidthLink( chip2.Attribute, oldX - 1, oldY, width, false, workLinkList );
							
							if ( width >= ChipManager.LINK_NUM ) {
								this.exchangeableList.Add ( new ExchangeableData(oldX, oldY, x2, y2) );
								this.exchangeableChipList.Add (chip2);
								
								foreach ( ChipObject _chip in workLinkList ) {
									if ( !this.exchangeableChipList.Contains( _chip ) ) {
										this.exchangeableChipList.Add (_chip);
									}
								}
							}
							else
							{
								workLinkList.Clear();
								// chip2 moves down to oldY, so only the cells below it can extend
								// its column.
								width = this.GetHeightLink( chip2.Attribute, oldX, oldY - 1, 1, false, workLinkList );
								
								if ( width >= ChipManager.LINK_NUM ) {
									this.exchangeableList.Add ( new ExchangeableData(oldX, oldY, x2, y2) );
									this.exchangeableChipList.Add (chip2);
									
									foreach ( ChipObject _chip in workLinkList ) {
										if ( !this.exchangeableChipList.Contains( _chip ) ) {
											this.exchangeableChipList.Add (_chip);
										}
									}
								}
							}
						}
					}
				}
			}
		}

		return isComplete;
	}

	private void NotifyChangeState()
	{
		// Uses Unity SendMessage with the method name stored by SetMessageReceiver. Nothing is
		// sent until a receiver is set.
		if ( this.callbackMsg.obj != null ) {
			this.callbackMsg.obj.SendMessage ( this.callbackMsg.methodName );
		}
	}

	private void NotifyRetryState()
	{
		if ( this.retryCallback.obj != null ) {
			this.retryCallback.obj.SendMessage ( this.retryCallback.methodName );
		}
	}

	/// <summary>
	/// Finishes a change animation. Replaced chips leave countList and the effect wait list, which
	/// may run ChangeReserveState when the list empties. They are then pooled up to POOL_MAX and
	/// the rest destroyed: with 20 pooled and 3 changed, one is pooled and two are destroyed. The
	/// swap list is rebuilt because colours changed. With isSkill it also moves to SKILL_END;
	/// skill-chip placement passes false to avoid that.
	/// </summary>
	private void OnFinishedChange( bool isSkill = true )
	{
		if ( isSkill ) {
			this.nextState = ChipManager.State.STATE_SKILL_END;
		}

		List<ChipObject> list = new List<ChipObject>();
		foreach ( ChipObject chip in this.changeChipList ) {
			this.countList.Remove ( chip );
			this.CheckEffectWaitList( chip );

			if ( chip == null ) {
				continue;
			}

			if ( this.chipPool.Count >= POOL_MAX ) {
				list.Add (chip);
				continue;
			}

			chip.gameObject.SetActive( false );
			this.chipPool.Add ( chip );
		}

		if ( list.Count > 0 ) {
			for ( int i = 0; i < list.Count; ++i ) {
				UnityEngine.Object.Destroy ( list[i].gameObject );
			}
		}

		list.Clear();

		this.changeChipList.Clear();

		this.RefreshExchangeableList();
	}

	private void OnFinishedChangeSkill()
	{
		this.OnFinishedChange( true );
	}


	private void OnFinishedChangeSA()
	{
		this.OnFinishedChange( false );
	}

	/// <summary>
	/// Called by every destroy effect of a DestoryChip batch. It requests SKILL_END as long as
	/// Update has not yet entered that state; once it has, later calls are ignored.
	/// </summary>
	private void OnFinishedDestory()
	{
		if ( this.currentState != State.STATE_SKILL_END ) {
			this.nextState = ChipManager.State.STATE_SKILL_END;
			this.RefreshExchangeableList();
		}
	}

	private void Awake()
	{
		this.chipPrefab = Resources.Load( "Stage/Prefabs/Chip/ChipObject" ) as GameObject;

		this.changeChipList = new List< ChipObject >();
	}

	/// <summary>
	/// A change in nextState is applied before the per-state work. OnChangeState may set nextState
	/// again; currentState still takes the value seen before the call, so that further change is
	/// applied on the next frame. Example: entering PRE_USER sets USER, so one frame runs PRE_USER
	/// and the next enters USER.
	/// </summary>
	private void Update()
	{
		if ( this.currentState != this.nextState ) {
			ChipManager.State oldState = this.nextState;
			this.OnChangeState();
			this.currentState = oldState;
		}


		switch ( this.currentState ) {
			case State.STATE_WAIT:
				break;

			case State.STATE_BEGIN:
				break;

			case State.STATE_PRE_USER:
				break;

			case State.STATE_REFRESH:
				break;

			case State.STATE_REFRESH_END:
				break;

			case State.STATE_USER:
				{
					// 標準ガイドの生成
					if ( !this.IsGuide() && this.CheckSubState() && Time.time >= this.guideTime + this.ExchangeGuideTime ) {
						this.CreateExchangeGuide();
					}

					bool isNormalState = false;
					// When idle, RunActionCheck either starts the attack at time-up or keeps
					// removing links. Otherwise a line formed by falling chips is removed here,
					// and the board counts as settled only when nothing is left to remove.
					if ( this.CheckSubState() ) {
						this.RunActionCheck();
					}
					else
					{
						if ( this.isFallLink ) {
							this.isFallLink = false;
							LinkChip();
							if ( RemoveLinkChip() ) {
								this.isRemoveLinked = false;
								this.isFallLinkRemove = true;
							}
							else
							{
								isNormalState = true;
							}
						}
						else {
							isNormalState = true;
						}
					}

					// 発生予約しているSA駒を配置 (通常駒のみに発生,数十回発生トライ出来なかったら持ち越し
					if ( this.WaitChangeSkillActionChip.Count > 0 && ! isLinked && ! isRemoveLinked ) {
						bool isCreateSA = false;
						for ( int i = 0; i < this.WaitChangeSkillActionChip.Count; ++i ) {
							BattleUnit unit = this.WaitChangeSkillActionChip.Dequeue ();
							if ( ! this.ChangeSkillActionChip ( unit, AppDefine.ChipAttribute.WILD, -1, -1 ) ) {
								this.AddChangeSkillActionChip ( unit );
							} else {
								isCreateSA = true;
							}
						}

						// A new skill chip changes the board, so the swap list is rebuilt and any
						// hint, which may point at the replaced chip, is cleared.
						if( isCreateSA ) {
							this.RefreshExchangeableList ();

							if (this.IsGuide ()) {
								this.RemoveExchangeGuide ();
							}
						}
					}

					// Only a settled board is checked for gaps, because CheckFallingChip can
					// trigger a refresh when no swap remains.
					if ( isNormalState ) {
						this.CheckFallingChip();
					}

					this.CheckCloseChipBoard();
				}
				break;

			case State.STATE_EXCHANGE:
				{
					this.CheckCloseChipBoard();
				}
				break;

			case State.STATE_SKILL:
				break;

			case State.STATE_SKILL_END:
				break;

			case State.STATE_RETRY:
				break;

			case State.STATE_RETRY_END:
				break;

			default:
				break;
		}
	}

	/// <summary>
	/// Entry work for nextState. The collider panel is enabled first on every transition, and
	/// entering USER disables it again unless time is up.
	/// </summary>
	private void OnChangeState()
	{
		this.chipColliderPanel.SetColliderEnabled(true);

		switch ( this.nextState ) {
			case State.STATE_WAIT:
				break;

			case State.STATE_BEGIN:
				break;

			case State.STATE_PRE_USER:
				{
					SingletonMonoBehaviour<ControlTimeManager>.Instance.Reset ();

					this.isLinked = false;
					this.isRemoveLinked = false;
					this.isFall = false;
					this.isFallLink = false;
					this.isFallLinkRemove = false;
					this.isChipMoved = false;
					this.comboNum = 1;

					// 盤面を再度開放
					this.OpenChipBoard();

					this.effectWaitChipList.Clear();
					
					this.RemoveExchangeGuide();

					this.guideTime = Time.time;
					
					// 交換リストの生成
					this.RefreshExchangeableList();

					// CheckFallingChip also relinks and may itself request REFRESH. A tutorial
					// board with no swap stays in PRE_USER instead of refreshing.
					if ( exchangeableList.Count > 0 && !this.CheckFallingChip() ) {
						this.NextState = ChipManager.State.STATE_USER;
					}
					else if (!this.isTutorial) {
						this.NextState = ChipManager.State.STATE_REFRESH;
					}

					// AutoMode用 ターン開始トリガー
					if (autoModeObj != null) {
						autoModeObj.SetFristTriggerState ();
					}
				}
				break;

			case State.STATE_REFRESH:
				if ( SingletonMonoBehaviour<ControlTimeManager>.Instance.IsStart ) {
					SingletonMonoBehaviour<ControlTimeManager>.Instance.Pause();
				}

				// 盤面のリフレッシュ
				this.RefreshEffectStart();
				break;

			case State.STATE_REFRESH_END:
				// The timer is started again only if it had been started before the refresh paused
				// it.
				if ( SingletonMonoBehaviour<ControlTimeManager>.Instance.IsStart ) {
					SingletonMonoBehaviour<ControlTimeManager>.Instance.Start();
				}
				this.nextState = ChipManager.State.STATE_USER;
				break;

			case State.STATE_USER:
				{
					if (!SingletonMonoBehaviour<ControlTimeManager>.Instance.IsTimeUp) {
						this.chipColliderPanel.SetColliderEnabled(false);
					}

					// Order matters: chips removed earlier are dropped and refilled first, and
					// then the lines of the swap that led here are removed.
					if ( this.isRemoveLinked ) {
						this.isRemoveLinked = false;
						this.FallChip();
						this.ReloadChip();
					}
					
					if ( this.isLinked ) {
						this.isLinked = false;
						this.RemoveLinkChip();
					}
				}
				break;

			case State.STATE_EXCHANGE:
				if (isTutorial && IsMovementRestriction) {
					IsMovementRestriction = false;
				}

				if ( this.IsGuide() ) {
					this.RemoveExchangeGuide();
				}
				break;
				
			case State.STATE_SKILL:
				// スキルによる交換、一致チップの除去
				if ( this.IsGuide() ) {
					this.RemoveExchangeGuide();
				}
				break;
				
			case State.STATE_SKILL_END:
				// チップを一旦収める
				if ( this.IsGuide() ) {
					this.RemoveExchangeGuide();
				}

				// The receiver is notified before the remaining lines are removed and the board
				// falls and refills, and the state returns to USER.
				this.NotifyChangeState();
				this.nextState = ChipManager.State.STATE_USER;

				this.RemoveLinkChip();
				this.FallChip();
				this.ReloadChip();
				break;

			case State.STATE_RETRY:
				// 盤面のリフレッシュ
				this.RefreshEffectStart();
				break;

			case State.STATE_RETRY_END:
				{
					this.NotifyRetryState();
					this.nextState = ChipManager.State.STATE_WAIT;
				}
				break;

			default:
				break;
		}
	}

	/// <summary>
	/// Id-based overloads log and return null for an unknown manage id. The short overloads use
	/// BOTH for side and target side.
	/// </summary>
	protected ChipObject CreateChip( int manageId, int x, int y, bool enabled = true )
	{
		if ( !this.chipDataList.ContainsKey( manageId ) ) {
			MBEDebug.LogError("ChipData is not found! id:"+manageId);
			return null;
		}
		return this.CreateChip( this.chipDataList[manageId], x, y, AppDefine.BATTLE_SIDE.BOTH, AppDefine.BATTLE_SIDE.BOTH, enabled );
	}
	
	protected ChipObject CreateChip( ChipData data, int x, int y, bool enabled = true )
	{
		return this.CreateChip( data, x, y, AppDefine.BATTLE_SIDE.BOTH, AppDefine.BATTLE_SIDE.BOTH, enabled );
	}

	private ChipObject CreateChip( int manageId, int x, int y, AppDefine.BATTLE_SIDE side, AppDefine.BATTLE_SIDE targetSide, bool enabled = true, BattleUnit userUnit = null, int turnCount = -1 )
	{
		if ( !this.chipDataList.ContainsKey( manageId ) ) {
			MBEDebug.LogError("ChipData is not found! id:"+manageId);
			return null;
		}

		return this.CreateChip( this.chipDataList[manageId], x, y, side, targetSide, enabled, userUnit, turnCount );
	}
	
	/// <summary>
	/// Reuses a pooled chip or instantiates the prefab under this transform. For a new chip the
	/// world scale is kept by copying lossyScale into localScale after parenting. The chip is
	/// reset, given the next chipId, activated or hidden, configured and written into chipMap. Any
	/// chip already in that cell is overwritten, so callers must still hold it.
	/// </summary>
	protected ChipObject CreateChip( ChipData data, int x, int y, AppDefine.BATTLE_SIDE side, AppDefine.BATTLE_SIDE targetSide, bool enabled = true, BattleUnit userUnit = null, int turnCount = -1 )
	{
		if ( data == null ) {
			return null;
		}

		ChipObject chip = this.GetPoolChip();
		
		if ( chip ) {
			chip.SetIndexPosition( x, y );
		}
		else
		{
			GameObject obj = (GameObject)GameObject.Instantiate( this.chipPrefab, Vector3.zero, Quaternion.identity );
			chip = obj.GetComponent< ChipObject >();
			chip.Initialize(this);

			Vector3 scale = chip.transform.lossyScale;
			chip.transform.parent = this.transform;
			chip.transform.localScale = scale;

			chip.SetIndexPosition( x, y );
		}
		chip.Reset();
		chip.UserUnit = userUnit;
		chip.SetChipId( this.chipId );
		chip.gameObject.SetActive(enabled);
		chip.SetParameter ( data, side, targetSide, turnCount, userUnit );
		this.chipMap[ x, y ] = chip;

		// Special chips are tracked in countList so DestroyChip and OnFinishedChange can drop them
		// again.
		if ( data.category != AppDefine.ChipCategory.NORMAL ) {
			this.countList.Add ( chip );
		}

		this.chipId++;

		return chip;
	}

	/// <summary>
	/// Runs the link search for the current map and the stored swap cells, and replaces
	/// workRowLinkList and workColumnLinkList with its output. Outside a swap both cells are null.
	/// </summary>
	private bool LinkChip()
	{
		bool isLink = false;

		ChipObject fromChip = this.GetChip( m_fromX, m_fromY );
		ChipObject toChip = this.GetChip( m_toX, m_toY );

		isLink = linkChipAlgorithm.LinkChip(this.currentState, fromChip, toChip, out workRowLinkList, out workColumnLinkList);

		return isLink;
	}

	/// <summary>
	/// Turns the last link lists into removals, column links first, then row links. LinkLevel 1
	/// lines yield one action per line from the first eligible chip's attribute. LinkLevel 10 lines
	/// group chips by attribute and add one combo per line. Chips already awaiting deletion are
	/// skipped, so a red column of 3 and a red row of 3 sharing a chip give actions of 3 and 2, and
	/// comboNum goes 1, 2, 3. Nothing happens while a refresh is current or pending.
	/// </summary>
	private bool RemoveLinkChip()
	{
		bool isLink = false;

		if ( this.currentState == ChipManager.State.STATE_REFRESH ||
		     this.currentState == ChipManager.State.STATE_REFRESH_END ||
		     this.nextState == ChipManager.State.STATE_REFRESH ||
		     this.nextState == ChipManager.State.STATE_REFRESH_END ) {
			return false;
		}

		this.workRemoveMap.Clear();
		this.workActionMap.Clear();

		Dictionary< AppDefine.ChipAttribute, List< Vector3> > positionList = new Dictionary<AppDefine.ChipAttribute, List<Vector3>>();

		List< int > link10List = new List< int >();

		CountInformation information = new CountInformation();

		// Link情報からRemoveList作成
		List<OneLink> tmpWorkLinkList = new List<OneLink>();
		tmpWorkLinkList.AddRange(this.workColumnLinkList);
		tmpWorkLinkList.AddRange(this.workRowLinkList);

		AppDefine.PuzzleAction action;
		int index = 0;
		foreach ( OneLink line in tmpWorkLinkList ){

			action = null;

			if ( line.LinkLevel == 1 ) {
				foreach ( ChipObject chip in line.chips ) {
					// The map cell is checked before the chip itself, so a chip whose cell was
					// already emptied is skipped.
					if(this.chipMap [chip.FieldX, chip.FieldY] == null){
						continue;
					}else if ( chip == null || chip.IsDestroy || chip.IsDeactive ) {
						continue;
					}

					if (workDeleteChipList.Contains(chip)) {
						continue;
					}

					workDeleteChipList.Add(chip);

					if ( action == null ) {
						action = new AppDefine.PuzzleAction ( AppDefine.PUZZLE_ACTION.MOVE_CHIP, chip.Attribute, chip.Category, 1, this.comboNum, chip.UserUnit );
						link10List.Add ( (int)chip.Attribute );
					}
					else {
						action.num++;
					}


					if ( !positionList.ContainsKey ( chip.Attribute ) ) {
						positionList.Add( chip.Attribute, new List< Vector3 >() );
					}

					positionList[chip.Attribute].Add ( chip.transform.position );

					chip.SetChipChangeingStatus();
					chip.DestroyWithWait();
					isLink = true;
				}

				if( line.IsLineEffectRow ){
					EffectUtility.CreateLineDeleteEffect_Row (line.EffectPos.x);
				}
				if(line.IsLineEffectColumn) {
					EffectUtility.CreateLineDeleteEffect_Column (line.EffectPos.y);
				}
			}
			else if ( line.LinkLevel == 10 ) {
				foreach ( ChipObject chip in line.chips ) {
					if(this.chipMap [chip.FieldX, chip.FieldY] == null){
						continue;
					}else if ( chip == null || chip.IsDestroy || chip.IsDeactive ) {
						continue;
					}

					if (workDeleteChipList.Contains(chip)) {
						continue;
					}

					workDeleteChipList.Add(chip);

					if ( this.workActionMap.ContainsKey( chip.Attribute ) ) {
						action = this.workActionMap[chip.Attribute];
						action.num++;
						workActionMap[chip.Attribute] = action;
						positionList[chip.Attribute].Add ( chip.transform.position );
					}
					else {
						action = new AppDefine.PuzzleAction ( AppDefine.PUZZLE_ACTION.MOVE_CHIP, chip.Attribute, chip.Category, 1, this.comboNum, chip.UserUnit );
						this.workActionMap.Add ( chip.Attribute, action );

						positionList.Add( chip.Attribute, new List< Vector3 >() );
						positionList[chip.Attribute].Add ( chip.transform.position );

						link10List.Add ( (int)chip.Attribute );
					}

					chip.SetChipChangeingStatus();
					chip.DestroyWithWait( false );
					isLink = true;
				}

				if( line.IsLineEffectRow ){
					EffectUtility.CreateLineDeleteEffect_Row (line.EffectPos.x);
				}
				if(line.IsLineEffectColumn) {
					EffectUtility.CreateLineDeleteEffect_Column (line.EffectPos.y);
				}


				action = null;
			}

			// 1Link毎にアクションを追加
			if ( action != null ) {
				// 削除チップカウントリストを更新
				information.set( (int)action.attribute, action.num, true );

				// Match counts go to linkChipAlgorithm.MatchInfo so GetMatchInfo can report what
				// was removed.
				if ( !information.empty() ) {
					this.linkChipAlgorithm.MatchInfo.add( information );
				}

				this.AddAction( action, positionList[action.attribute] );
				
				Vector3 _position = Vector3.zero;

				List<Vector3> positions = positionList[action.attribute];

				for(int i=0;i<positions.Count;i++){
					_position += positions[i];
				}

				// The combo label appears at the mean x and y of the removed chips' positions.
				_position.x = _position.x / positions.Count;
				_position.y = _position.y / positions.Count;

				if(comboLabel!=null){
					comboLabel.AddLabel(comboNum,_position);
				}

				this.comboNum++;
			}

			//1Line毎にComboLabelを表示
			if ( this.workActionMap.Count > 0 ) {
				foreach( AppDefine.PuzzleAction _action in this.workActionMap.Values )  {
					information.set( (int)_action.attribute, _action.num, true );
				}

				if ( !information.empty() ) {
					this.linkChipAlgorithm.MatchInfo.add( information );
				}

				List<Vector3> allPosition = new List<Vector3>();

				foreach( AppDefine.PuzzleAction _action in this.workActionMap.Values )  {
					this.AddAction( _action, positionList[_action.attribute] );
					allPosition.AddRange(positionList[_action.attribute]);
				}
				this.workActionMap.Clear();

				Vector3 _position = Vector3.zero;

				
				for(int i=0;i<allPosition.Count;i++){
					_position += allPosition[i];
				}
				
				_position.x = _position.x / allPosition.Count;
				_position.y = _position.y / allPosition.Count;

				if(comboLabel!=null){
					comboLabel.AddLabel(comboNum,_position);
				}

				this.comboNum++;
			}

			positionList.Clear();
		
			index++;
		}
		
		// The voice callback gets the attribute of each action started during this pass, in order,
		// after all lines are processed.
		if( link10List.Count>0 ){
			if(onChipDeleteVoicePlayFunc != null){
				onChipDeleteVoicePlayFunc(link10List);
			}
		}


		// isRemoveLinked tells the USER entry and ChangeSubState that chips are gone and the board
		// must fall and refill.
		if ( isLink ) {
			this.isRemoveLinked = true;
		}

		this.checkMaxComboCount();

		return isLink;
	}

	/// <summary>
	/// Removes an arbitrary list of chips as one batch, grouped by attribute with one action each
	/// and one combo label. Chips that are null, destroyed, deactive, off the map or already
	/// pending are skipped. With _chipDestory, each removed chip plays a destroy effect that calls
	/// OnFinishedDestory. If nothing could be removed, OnFinishedDestory is called directly, so the
	/// skill still ends.
	/// </summary>
	private void RemoveChip( List< ChipObject > _chipList, bool _chipDestory = false )
	{
		bool isLink = false;
		this.workRemoveMap.Clear();
		this.workActionMap.Clear();
		
		if ( _chipList.Count <= 0 ) {
			if ( _chipDestory ) {
				this.OnFinishedDestory();
			}
			return;
		}

		Dictionary< AppDefine.ChipAttribute, List< Vector3> > positionList = new Dictionary<AppDefine.ChipAttribute, List<Vector3>>();

		List< int > link10List = new List< int >();

		foreach ( ChipObject chip in _chipList ) {
			AppDefine.PuzzleAction action = null;

			if (chip == null || chip.IsDestroy || chip.IsDeactive) {
				continue;
			}
			else if( this.chipMap [chip.FieldX, chip.FieldY] == null) {
				continue;
			}
			else if( this.workDeleteChipList.Contains(chip)) {
				continue;
			}

			if ( this.workActionMap.ContainsKey( chip.Attribute ) ) {
				action = this.workActionMap[chip.Attribute];
				action.num++;
				workActionMap[chip.Attribute] = action;
				positionList[chip.Attribute].Add ( chip.transform.position );
			}
			else {
				action = new AppDefine.PuzzleAction ( AppDefine.PUZZLE_ACTION.MOVE_CHIP, chip.Attribute, chip.Category, 1, this.comboNum, chip.UserUnit );
				this.workActionMap.Add ( chip.Attribute, action );

				positionList.Add( chip.Attribute, new List< Vector3 >() );
				positionList[chip.Attribute].Add ( chip.transform.position );

				link10List.Add ( (int)chip.Attribute );
			}

			if ( _chipDestory ) {
				EffectUtility.CreateDestoryEffect ( chip.transform.position, chip.gameObject, chip.gameObject, this.gameObject, "OnFinishedDestory" );
			}

			this.workDeleteChipList.Add( chip );
			chip.SetChipChangeingStatus();
			chip.DestroyWithWait();
			isLink = true;
		}

		CountInformation information = new CountInformation();
		foreach( AppDefine.PuzzleAction action in this.workActionMap.Values )  {
			information.set( (int)action.attribute, action.num, true );
		}
		if ( !information.empty() ) {
			this.linkChipAlgorithm.MatchInfo.add( information );
		}

		//1Line毎にComboLabelを表示
		if ( this.workActionMap.Count > 0 ) {

			List<Vector3> allPosition = new List<Vector3>();
				
			foreach( AppDefine.PuzzleAction action in this.workActionMap.Values )  {
				this.AddAction( action, positionList[action.attribute] );
				allPosition.AddRange(positionList[action.attribute]);
			}
			this.workActionMap.Clear();
				
			Vector3 _position = Vector3.zero;
				
			for(int i=0;i<allPosition.Count;i++){
				_position += allPosition[i];
			}
				
			_position.x = _position.x / allPosition.Count;
			_position.y = _position.y / allPosition.Count;
				
			if(comboLabel!=null){
				comboLabel.AddLabel(comboNum, _position);
			}

			this.comboNum++;
		}

		positionList.Clear();

		if ( isLink ) {
			this.isRemoveLinked = true; 
		}
		else if ( _chipDestory ) {
			this.OnFinishedDestory();
		}

		this.checkMaxComboCount();
	}

	/// <summary>
	/// Closes gaps column by column from the bottom, across visible and hidden rows. An empty cell
	/// takes the nearest chip above it, which is made active and falls with a delay. The delay
	/// grows by each standing chip's fall wait time and by 0.025 per moved chip, so higher chips
	/// start later. A column stops at the first gap with nothing above it.
	/// </summary>
	private void FallChip()
	{
		for ( int x = 0; x < Define.CHIP_FIELD_WIDTH; ++x )
		{
			float fallWait = 0.0f;
			
			for ( int y = 0; y < FIELD_CHIP_OUTRANGE_HEIGHT; ++y )
			{
				ChipObject chip = this.GetChip( x, y, true );

				if ( chip != null ) {
					fallWait += chip.GetFallWaitTime();
				}
				else {
					ChipObject chip2 = null;
					
					// 不足していたら、上から落下させる
					for ( int i = y + 1; i < FIELD_CHIP_OUTRANGE_HEIGHT; ++i )  {
						chip2 = this.GetChip( x, i, true );
						if ( chip2 != null ) {
							this.chipMap[x,i] = null;
							break;
						}
					}

					if ( chip2 == null ) {
						break;
					}

					this.chipMap[x,y] = chip2;
					chip2.gameObject.SetActive(true);
					chip2.Fall( x, y, fallWait );
					this.isFall = true;
					fallWait += 0.025f;
				}
			}
		}
	}
	
	// 盤面にスペースがあったらランダムでチップをおく
	public bool ReloadChip()
	{
		if (isTutorial) {
			//チュートリアル中
			return reservationReloadChip();
		}

		m_fromX = -1;
		m_fromY = -1;
		m_toX = -1;
		m_toY = -1;
		bool isDrop = false;

		for( int x = 0; x < Define.CHIP_FIELD_WIDTH; ++x )
		{
			int no = 0;
			for( int y = Define.CHIP_FIELD_HEIGHT; y < FIELD_CHIP_OUTRANGE_HEIGHT; ++y )
			{
				if ( this.chipMap[x, y] != null ) {
					continue;
				}

				this.CreateChip( RandomChipData( this.appearChipList ), x, y, false ); // 盤面外高さは表示させないため、must enabled to false

				isDrop = true;
				no++;
			}
		}

		return isDrop;
	}

	/// <summary>
	/// Scans visible chips in x-then-y order. A chip that starts a run of LINK_NUM to its right or
	/// upward is recoloured, which breaks that run. Only rightward and upward runs are examined
	/// from each chip.
	/// </summary>
	private void CheckLinkChip()
	{
		for ( int x = 0; x < Define.CHIP_FIELD_WIDTH; ++x )
		{
			for ( int y = 0; y < Define.CHIP_FIELD_HEIGHT; ++y )
			{
				ChipObject chip = this.GetChip( x, y, true );

				if ( chip == null ) {
					continue;
				}

				int width = this.GetWidthLink ( chip.Attribute, chip.FieldX + 1, chip.FieldY, 1, true );
				
				if ( width >= ChipManager.LINK_NUM ) {
					this.ChangeSingleColor ( x, y, chip.gameObject.activeInHierarchy );
				}
				else {
					width = this.GetHeightLink ( chip.Attribute, chip.FieldX, chip.FieldY + 1, 1, true );

					if ( width >= ChipManager.LINK_NUM ) {
					this.ChangeSingleColor ( x, y, chip.gameObject.activeInHierarchy );
					}
				}
			}
		}
	}

	/// <summary>
	/// Replaces the chip at x, y with a NORMAL type whose attribute differs from all four
	/// neighbours. Candidates are the first appear entry per NORMAL attribute, picked by weight.
	/// With isAnimation the old chip plays a change animation through ChangeChip; otherwise it is
	/// released to the pool at once. The old chip is read before CreateChip overwrites its cell.
	/// </summary>
	private void ChangeSingleColor( int x, int y, bool enabled, bool isAnimation = false )
	{
		Dictionary< AppDefine.ChipAttribute, AppearChip > table = new Dictionary<AppDefine.ChipAttribute, AppearChip>();

		foreach ( AppearChip appear in this.appearChipList ) {
			ChipData chip = this.chipDataList[appear.manageId];
			if ( !table.ContainsKey( chip.attribute ) && chip.category == AppDefine.ChipCategory.NORMAL ) {
				table.Add ( chip.attribute, appear );
			}
		}

		ChipObject target = null;
		target = this.GetChip ( x, y + 1 );
		if ( target != null ) {
			table.Remove ( target.Attribute );
		}

		target = this.GetChip ( x + 1, y );
		if ( target != null ) {
			table.Remove ( target.Attribute );
		}

		target = this.GetChip ( x, y - 1 );
		if ( target != null ) {
			table.Remove ( target.Attribute );
		}

		target = this.GetChip ( x - 1, y );
		if ( target != null ) {
			table.Remove ( target.Attribute );
		}

		List<AppearChip> list = new List<AppearChip>();
		foreach ( AppearChip one in table.Values ) {
			list.Add ( one );
		}

		int manageId = RandomChipData( list );

		target = this.GetChip( x, y );
		if ( isAnimation ) {
			this.ChangeChip( target, this.CreateChip( manageId, x, y, enabled ) );
		}else{
			if ( target != null ) {
				this.DestroyChip( target );
			}
			this.CreateChip( manageId, x, y, enabled );
		}
	}

	/// <summary>
	/// Clears hints, plays the reset sound and rebuilds the board. isResetAll also replaces special
	/// chips; isEffectiveClear clears debuffs on the listed skill chips.
	/// </summary>
	public void ResetChip( bool isResetAll = false, bool isEffectiveClear = false )
	{
		this.RemoveExchangeGuide();
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE ("SE_Puzzle22_out", 0.5f, 0.0f, false);
		this.RefreshField(isResetAll);

		if (isEffectiveClear) {
			foreach (ChipObject chip in this.skillChipList) {
				chip.debuffClear();
			}
		}
	}

	private void RefreshField( bool isResetAll = false )
	{
		this.isChipRefresh = true;
		
		StartCoroutine(RefreshFieldRecursive(isResetAll));
	}

	/// <summary>
	/// Has no yield inside the loop, so the whole loop runs within the StartCoroutine call. Each
	/// pass redraws visible chips (all of them with isResetAll, otherwise only NORMAL ones) and
	/// removes starting lines. A complete board is accepted with more than 9 swaps during the first
	/// 30 passes, or more than 3 after that. For example, 10 swaps at pass 5 pass, 8 do not, and 4
	/// at pass 31 pass. The cut-off at 100 passes applies only while the board reports an empty
	/// cell.
	/// </summary>
	public IEnumerator RefreshFieldRecursive( bool isResetAll ) {
		int cnt = 0;
		int trialCount = 30;
		int errorCount = 100;
		int borderCount_1st = 9;
		int borderCount_2nd = 3;
		while ( true ) {
			for ( int x = 0; x < Define.CHIP_FIELD_WIDTH; ++x )
			{
				for ( int y = 0; y < Define.CHIP_FIELD_HEIGHT; ++y )
				{
					ChipObject chip = this.GetChip( x, y, true );

					if ( chip == null ) {
						continue;
					}
					else if ( !isResetAll && chip.Category != AppDefine.ChipCategory.NORMAL ) {
						continue;
					}

					this.DestroyChip( chip );

					this.CreateChip( RandomChipData( this.appearChipList ), x, y, true );
				}
			}
			this.CheckLinkChip();
			bool bRet = this.RefreshExchangeableList();
			if ( bRet )
			{
				if ( cnt < trialCount ){
					if ( this.exchangeableList.Count > borderCount_1st ){
						this.isChipRefresh = false;
						break;
					}
				} else {
					if ( this.exchangeableList.Count > borderCount_2nd ){
						this.isChipRefresh = false;
						break;
					}
				}
			} else if ( cnt > errorCount ) {
				// error
				break;
			}
			++cnt;
		}

		this.RemoveExchangeGuide();

		yield break;
	}

	/// <summary>
	/// Without an animator the refresh ends at once; with one, RefreshEffectEnd is left for the
	/// caller of that method.
	/// </summary>
	public void RefreshEffectStart()
	{
		if ( this.animator != null ) {
		this.animator.Play( "chipAllchangeAnimation");
		}
		else
		{
			this.RefreshEffectEnd();
		}
	}

	public void RefreshEffectStundby()
	{
		if(this.animator != null && this.isChipRefresh == false) {
			this.animator.Play ("changeEnd");
		}
	}

	/// <summary>
	/// Only a pending RETRY or REFRESH advances to its END state; in any other state the call does
	/// nothing.
	/// </summary>
	public void RefreshEffectEnd()
	{
		if ( this.nextState == ChipManager.State.STATE_RETRY ) {
			this.nextState = ChipManager.State.STATE_RETRY_END;
			
		}else if(this.nextState == ChipManager.State.STATE_REFRESH ){
			this.nextState = ChipManager.State.STATE_REFRESH_END;
		}
	}

	/// <summary>
	/// Recounts visible chips per attribute. Special chips that have a unit are also counted under
	/// key 1 for player units and 0 for others; getChipCountByAttribute and getEffectChipCount read
	/// these counts.
	/// </summary>
	public void createChipCountList(){
		this.chipAttributeCountList.Clear();
		this.effectChipCountList.Clear();

		for ( int x = 0; x < Define.CHIP_FIELD_WIDTH; ++x ) {
			for ( int y = 0; y < Define.CHIP_FIELD_HEIGHT; ++y ) {
				ChipObject chip = this.GetChip( x, y );
				if(chip == null) {
					continue;
				}

				if ( this.chipAttributeCountList.ContainsKey( chip.Attribute ) ) {
					this.chipAttributeCountList[chip.Attribute]++;
				}else{
					this.chipAttributeCountList.Add( chip.Attribute, 1 ); 
				}

				if(chip.Category != AppDefine.ChipCategory.NORMAL && chip.UserUnit != null) {
					bool isPlayer = chip.UserUnit.IsPlayer ? true : false;
					if(this.effectChipCountList.ContainsKey(isPlayer ? 1 : 0)) {
						this.effectChipCountList[isPlayer ? 1 : 0]++;
					}else{
						this.effectChipCountList.Add( isPlayer ? 1 : 0, 1 ); 
					}
				}
			}
		}
	}

	public int getChipCountByAttribute( AppDefine.ChipAttribute attribute ){
		if (this.chipAttributeCountList.ContainsKey (attribute)) {
			return this.chipAttributeCountList[attribute];
		} else {
			return 0;
		}
	}

	public int getEffectChipCount(bool isPlayer){
		if (this.effectChipCountList.ContainsKey (isPlayer ? 1 : 0)) {
			return this.effectChipCountList[isPlayer ? 1 : 0];
		} else {
			return 0;
		}
	}

	private bool CountTurn()
	{
		bool isReture = false;

		// ターン経過
		this.createChipCountList();

		return isReture;
	}

	/// <summary>
	/// Empties the chip's own map cell, so FieldX and FieldY must still match where it sits. The
	/// chip is then pooled or, once the pool holds POOL_MAX, destroyed.
	/// </summary>
	private void DestroyChip( ChipObject chip )
	{
		this.countList.Remove ( chip );
		this.chipMap[ chip.FieldX, chip.FieldY ] = null;

		if ( this.chipPool.Count >= POOL_MAX ) {
			UnityEngine.Object.Destroy ( chip.gameObject );
		}
		else {
			chip.gameObject.SetActive( false );
			this.chipPool.Add ( chip );
		}
	}

	private ChipObject GetPoolChip()
	{
		ChipObject chip = null;
		if ( this.chipPool.Count > 0 ) {
			chip = this.chipPool[0];
			this.chipPool.RemoveAt( 0 );
		}

		return chip;
	}

	private void ClearChipPool()
	{
		foreach ( ChipObject chip in chipPool ) {
			UnityEngine.Object.Destroy ( chip.gameObject );
		}
		this.chipPool.Clear();
	}

	/// <summary>
	/// Runs when the effect wait list empties. If the board is still busy in USER, the chain is
	/// moved on; otherwise a reserved state, such as USER after a swap, becomes nextState.
	/// </summary>
	private void ChangeReserveState()
	{
		if ( !this.CheckSubState() ) {
			this.ChangeSubState();
		}
		else if ( this.reserveState != State.STATE_NONE ) {
			this.nextState = reserveState;
			this.reserveState = State.STATE_NONE;
		}
	}

	private void beginTernSkillEnd()
	{
		this.ChangeReserveState();
	}

	/// <summary>
	/// True only when every visible cell holds an active chip that is not in STATE_DESTROY.
	/// </summary>
	public bool CheckChipMap()
	{
		bool isEnd = true;

		for ( int x = 0 ; x < Define.CHIP_FIELD_WIDTH; ++x ) {
			for ( int y = 0 ; y < Define.CHIP_FIELD_HEIGHT; ++y ) {
				if ( this.chipMap[x, y] == null ) {
					isEnd = false;
				}
				else if ( this.chipMap[x, y].gameObject.activeSelf == false || this.chipMap[x, y].CurrentState == ChipObject.State.STATE_DESTROY ) {
					isEnd = false;
				}
			}
		}

		return isEnd;
	}

	/// <summary>
	/// Outside USER it always returns true. In USER it is true only when no chain flag and no skill
	/// wait is set.
	/// </summary>
	public bool CheckSubState()
	{
		if(CurrentState != State.STATE_USER){
			return true;
		}

		if(this.isLinked == false && this.isRemoveLinked == false && this.isFall == false && this.isFallLink == false &&
		     this.isFallLinkRemove == false && this.isSkillEffectWait == false) {
			return true;
		}

		return false;
	}

	
	/// <summary>
	/// Clears removal and move flags and, when nothing is falling, relinks so lines left by the
	/// finished animation are removed. Returns true only in USER.
	/// </summary>
	private bool ChangeSubState()
	{
		bool isComplete = false;

		if ( this.currentState == ChipManager.State.STATE_USER ) {
			if ( this.isRemoveLinked ) {
				this.isRemoveLinked = false;
			}

			this.isChipMoved = false;

			if ( !this.CheckFallingChip() ) {
				this.LinkChip();
				this.RemoveLinkChip();
			}

			isComplete = true;
		}

		return isComplete;
	}

	/// <summary>
	/// A board counts as falling while any visible cell is empty or any chip is still falling. Once
	/// settled it clears isFall, relinks, rebuilds the swap list and restarts the hint timer. It
	/// requests REFRESH only when no swap exists, the board is complete, nothing links, the board
	/// is idle and no tutorial runs.
	/// </summary>
	private bool CheckFallingChip()
	{
		bool isFalling = false;

		for ( int x = 0; x < Define.CHIP_FIELD_WIDTH; ++x )
		{
			for ( int y = 0; y < Define.CHIP_FIELD_HEIGHT; ++y )
			{
				if ( this.chipMap[x, y] == null ) {
					isFalling = true;
				}
				else if ( this.chipMap[x, y].IsFall ) {
					isFalling = true;
				}
			}
		}

		if ( !isFalling ) {
			this.isFall = false;

			bool isLink = this.LinkChip();
			bool isExchange = this.RefreshExchangeableList();
			bool isSub = this.CheckSubState();
			bool isMap = this.CheckChipMap();

			this.guideTime = Time.time;
			this.RemoveExchangeGuide();

			if ( exchangeableList.Count <= 0 && isExchange && !isLink && isSub && isMap && !isTutorial ) {
				this.NextState = ChipManager.State.STATE_REFRESH;
			}
		}

		return isFalling;
	}
	
	/// <summary>
	/// At time-up, the settle check and LinkChip are evaluated only after both timer checks pass,
	/// and the attack starts only on a settled board with no pending line. Otherwise removal of the
	/// current links continues.
	/// </summary>
	private bool RunActionCheck()
	{
		if( SingletonMonoBehaviour<ControlTimeManager>.Instance.IsStart && SingletonMonoBehaviour<ControlTimeManager>.Instance.IsTimeUp && 
		    !this.CheckFallingChip() && !this.LinkChip() ) {
			
			if ( this.IsGuide() ) {
				this.RemoveExchangeGuide();
			}

			this.AttackStart();
			this.nextState = ChipManager.State.STATE_WAIT;

			return true;
		}
		
		this.RemoveLinkChip();

		return false;
	}
	
	/// <summary>
	/// Weighted pick returning a manage id. The roll is compared against running weight totals.
	/// Weights 5, 3, 2 sum to 10; a roll of 6 is not below 5 but is below 8, so the second entry
	/// wins. Zero-weight entries can never be returned.
	/// </summary>
	private int RandomChipData( List<AppearChip> list )
	{
		AppearChip chip = null;

		int weightSum = 0;

		foreach ( AppearChip one in list ) {
			weightSum += one.weight;
		}

		int sum = 0;
		int rand = UnityEngine.Random.Range(0, weightSum);
		foreach ( AppearChip one in list ) {

			if ( rand < sum + one.weight ) {
				if( one.weight != 0 ){
					chip = one;
				}

				break;
			}

			sum += one.weight;
		}

		return chip.manageId;
	}

	// アクション追加
	private void AddAction( AppDefine.PuzzleAction action, List<Vector3> positions )
	{
		if ( this.onAddActionFunc != null ) {
			this.onAddActionFunc( action, positions );
		}
	}

	/// <summary>
	/// Counts equal-attribute chips from x, y in one direction, adding to width and collecting them
	/// into _list. It stops at the board edge, at an empty, falling or destroyed cell, for a WILD
	/// attribute, or once LINK_NUM is reached. Only x is bounds-checked, so y must be a valid row.
	/// </summary>
	private int GetWidthLink( AppDefine.ChipAttribute attribute, int x, int y, int width, bool isRight, List< ChipObject > _list = null )
	{
		if ( x < 0 || Define.CHIP_FIELD_WIDTH <= x ) {
			return width;
		}
		else if ( this.chipMap[x, y] == null ) {
			return width;
		}
		else if ( this.chipMap[x, y].IsFall || this.chipMap[x, y].IsDestroy ) {
			return width;
		}
		else if ( attribute == AppDefine.ChipAttribute.WILD ) {
			return width;
		}
		else if ( width >= ChipManager.LINK_NUM ) {
			return width;
		}

		if ( this.chipMap[x, y].Attribute == attribute ) {
			width++;

			if ( _list != null ) {
				_list.Add ( this.chipMap[x, y] );
			}

			if ( isRight ) {
				width = this.GetWidthLink( attribute, x + 1, y, width, isRight, _list );
			}
			else {
				width = this.GetWidthLink( attribute, x - 1, y, width, isRight, _list );
			}
		}

		return width;
	}
	
	/// <summary>
	/// Vertical counterpart of GetWidthLink. Only y is bounds-checked, so x must be a valid column.
	/// </summary>
	private int GetHeightLink( AppDefine.ChipAttribute attribute, int x, int y, int height, bool isUp, List< ChipObject > _list = null )
	{
		if ( y < 0 || Define.CHIP_FIELD_HEIGHT <= y ) {
			return height;
		}
		else if ( this.chipMap[x, y] == null ) {
			return height;
		}
		else if ( this.chipMap[x, y].IsFall || this.chipMap[x, y].IsDestroy ) {
			return height;
		}
		else if ( attribute == AppDefine.ChipAttribute.WILD ) {
			return height;
		}
		else if ( height >= ChipManager.LINK_NUM ) {
			return height;
		}
		
		if ( this.chipMap[x, y].Attribute == attribute ) {
			height++;

			if ( _list != null ) {
				_list.Add ( this.chipMap[x, y] );
			}

			if ( isUp ) {
				height = this.GetHeightLink( attribute, x, y + 1, height, isUp, _list );
			}
			else {
				height = this.GetHeightLink( attribute, x, y - 1, height, isUp, _list );
			}
		}
		
		return height;
	}

	/// <summary>
	/// Highlights both chips of one random exchangeable pair and records them in guideChipList so
	/// RemoveExchangeGuide can stop them.
	/// </summary>
	private void CreateExchangeGuide()
	{
		if ( this.exchangeableList.Count > 0 ) {
			ExchangeableData data = this.exchangeableList[ UnityEngine.Random.Range(0, exchangeableList.Count) ];
			ChipObject from = this.GetChip( data.chipFrom.x, data.chipFrom.y );
			ChipObject to   = this.GetChip( data.chipTo.x, data.chipTo.y );

			if ( from != null && to != null ) {
				from.GuideStart();
				this.guideChipList.Add ( from );
				to.GuideStart();
				this.guideChipList.Add ( to );
			}
		}
	}

	/// <summary>
	/// Highlights the given cells; cells without a chip are skipped.
	/// </summary>
	public void CreateSimpleGuide( List<Vector2> chipPos ){
		if ( chipPos.Count > 0 ) {

			foreach( Vector2 vector in chipPos )
			{
				ChipObject target = this.GetChip( (int)vector.x, (int)vector.y );
				if(target == null) {
					continue;
				}

				target.GuideStart();
				this.guideChipList.Add ( target );
			}
		}
	}

	public void RemoveSimpleGuide() {
		this.RemoveExchangeGuide();
	}


	/// <summary>
	/// Returns an empty string for attributes without a guide effect.
	/// </summary>
	private string GetGuideEffectName( AppDefine.ChipAttribute attribute )
	{
		switch ( attribute )
		{
			case AppDefine.ChipAttribute.RED:
				return "GuideChipRed";
			case AppDefine.ChipAttribute.GREEN:
				return "GuideChipGreen";
			case AppDefine.ChipAttribute.BLUE:
				return "GuideChipBlue";
			case AppDefine.ChipAttribute.YELLOW:
				return "GuideChipYellow";
			case AppDefine.ChipAttribute.BLACK:
				return "GuideChipBlack";
			case AppDefine.ChipAttribute.PURPLE:
				return "GuideChipPurple";
			case AppDefine.ChipAttribute.WILD:
				return "GuideChipSkill";
			default:
				return string.Empty;
		}
	}
	
	public void RemoveExchangeGuide()
	{
		// 消すだけでよし
		foreach ( ChipObject chip in this.guideChipList ){
			chip.GuideStop();
		}
		this.guideChipList.Clear();
	}

	/// <summary>
	/// Destroyed or deactive chips are taken off the list instead of added, so they cannot hold up
	/// ChangeReserveState.
	/// </summary>
	private void AddEffectWaitList( ChipObject _chip )
	{
		if ( _chip.IsDestroy || _chip.IsDeactive ) {
			if ( this.effectWaitChipList.Contains( _chip ) ) {
				this.effectWaitChipList.Remove( _chip );
			}
			return;
		}

		if ( !this.effectWaitChipList.Contains(_chip) ) {
			this.effectWaitChipList.Add( _chip );
		}
	}

	/// <summary>
	/// ChangeReserveState runs on every call that leaves the list empty, including calls for chips
	/// that were never on it.
	/// </summary>
	private void CheckEffectWaitList( ChipObject _chip )
	{
		if ( this.effectWaitChipList.Count < 0 ) {
			MBEDebug.LogWarning( "ChipManager CheckEffectWaitList Param Not Found but this Function Calling..." );
		}

		if ( this.effectWaitChipList.Contains( _chip ) ) {
			this.effectWaitChipList.Remove( _chip );
		}

		if ( this.effectWaitChipList.Count <= 0 ) {
			this.ChangeReserveState();
		}
	}

	private void EndAnimationWithRechangeChip( ChipObject chip )
	{

	}

	public void OnAnimationEnd( ChipObject _chip )
	{
		this.CheckEffectWaitList( _chip );
	}

	/// <summary>
	/// After a fall in USER, a new line is removed at once and isFallLink lets Update chain further
	/// removals. Without a line, the board is checked for settling.
	/// </summary>
	public void OnFallAnimationEnd( ChipObject _chip )
	{
		if( this.CurrentState == State.STATE_USER ) {
			if ( this.LinkChip() ) {
				this.RemoveLinkChip();
				this.isFallLink = true;
			} else {			
				this.CheckFallingChip();
			}
		}
	}

	public void OnChipTouched( ChipObject _chip)
	{

	}

	/// <summary>
	/// Fires a skill when a live skill chip is tapped in USER. The timer must not be up and,
	/// outside tutorials, must be active. No other skill may be pending, the unit must not be
	/// skill-bound, and the chip must not be sealed by an active DONT_SKILL_USE debuff. The tap
	/// reports a PuzzleAction with combo 0 and drops the chip from skillChipList, and
	/// OnWaitSkillEffect removes it later.
	/// </summary>
	public void OnChipTap( ChipObject _chip )
	{
		bool isControlTimerNotActive = false;

		if (IsTutorial && IsDontMovementChip) {
			return;
		}

		if (!IsTutorial && !SingletonMonoBehaviour<ControlTimeManager>.Instance.IsActive) {
			isControlTimerNotActive = true;
		}
		if ( _chip != null && _chip.IsDestroy != true && 
		     _chip.Category == AppDefine.ChipCategory.ACTION_SKILL && this.CurrentState == State.STATE_USER 
		     && !SingletonMonoBehaviour<ControlTimeManager>.Instance.IsTimeUp && isControlTimerNotActive == false
		     && this.isSkillEffectWait == false && _chip.UserUnit.IsSkillBind == false) {
			if ( _chip.IsEffective == false || _chip.DebuffType != AppDefine.ChipDebuffType.DONT_SKILL_USE ) {
				// 可能
				if ( IsGuide() ) {
					RemoveExchangeGuide();
				}
				
				// While this is set, CheckSubState reports the board busy in USER, so no attack or
				// refresh starts until SetSkillEffectEndFlag clears it.
				this.isSkillEffectWait = true;
				
				if ( this.onSkillTriggerFunc != null ) {
					this.ControlTimerStart();
					EffectUtility.CreateSAChipEffect( _chip.transform.position );
					this.onSkillTriggerFunc( _chip.UserUnit );
					
					AppDefine.PuzzleAction action = new AppDefine.PuzzleAction ( AppDefine.PUZZLE_ACTION.MOVE_CHIP, _chip.Attribute, _chip.Category, 1, 0, _chip.UserUnit );
					
					List<Vector3> positions = new List<Vector3>();
					positions.Add ( _chip.transform.position );
					
					// BEGINでupdateがないので直接、処理を呼び出す
					this.AddAction ( action, positions );
					
					this.skillChipList.Remove ( _chip );
					
					StartCoroutine( OnWaitSkillEffect( _chip ) );
				}
			}
		}
	}

	/// <summary>
	/// Waits frame by frame until SetSkillEffectEndFlag clears the wait flag or the chip is
	/// destroyed. A chip still present is then removed as a one-chip batch.
	/// </summary>
	IEnumerator OnWaitSkillEffect( ChipObject _chip )
	{
		while ( this.isSkillEffectWait ) {
			if ( _chip.IsDestroy ) {
				break;
			}
			yield return null;
		}

		if ( !_chip.IsDestroy ) {
			List<ChipObject> list = new List<ChipObject>();
			list.Add ( _chip );
			this.RemoveChip ( list );
		}

		this.isSkillEffectWait = false;
	}

	public void SetSkillEffectEndFlag()
	{
		this.isSkillEffectWait = false;
	}

	/// <summary>
	/// Order matters: the cell is emptied before the delete list check, because emptying that list
	/// runs FallChip and ReloadChip.
	/// </summary>
	public void OnDestroyChip( ChipObject chip )
	{
		DestroyChip( chip );
		CheckEffectWaitList( chip );
		CheckDeleteChipList( chip );
	}

	///Debug確認用機能
	public void DebugChipDestory( BattleUnit _unit, int _no = 4 )
	{
		DestoryChip ( _unit, _no );
	}

	/// <summary>
	/// When the last pending chip reports in, the board falls and refills, which continues the
	/// chain through OnFallAnimationEnd.
	/// </summary>
	private void CheckDeleteChipList( ChipObject chip )
	{
		if ( !workDeleteChipList.Contains ( chip ) ) {
			MBEDebug.LogWarning ( "ChipManager 3063 CheckDeleteChipList Param Not Found Name=" + chip.gameObject.name );
		}else{
			workDeleteChipList.Remove( chip );
		}

		if ( workDeleteChipList.Count <= 0 ) {
			this.isFallLinkRemove = false;
			FallChip();
			ReloadChip();
		}
	}

	private void AttackStart()
	{
		this.isAttackReady = true;
		
		if ( this.onRunActionFunc != null ) {
			this.onRunActionFunc();
		}
	}
	
	private void AttackReady()
	{
		this.isAttackReady = false;
	}

	/// <summary>
	/// Starts the control timer only once, on the first move, and only while the timer is active.
	/// </summary>
	protected void ControlTimerStart()
	{
		if(!SingletonMonoBehaviour<ControlTimeManager>.Instance.IsStart && SingletonMonoBehaviour<ControlTimeManager>.Instance.IsActive){
			SingletonMonoBehaviour<ControlTimeManager>.Instance.Start();
		}
	}

	//int指定でのmapデータ
	public ChipSaveData[] createChipMap(int[] chipDataList)
	{
		if(chipDataList == null) {
			return null;
		}

		List< ChipSaveData > list = new List< ChipSaveData >();

		int index = 0;
		for(int y=5;y>=0;y--){
			for(int x=0;x<7;x++){

				ChipSaveData data = new ChipSaveData();
				
				if( chipDataList.Length <= index ){ 
					return null;
				}

				data.x = x;
				data.y = y;
				data.userIndex = -1 ;
				data.turnCount = 0;
				data.enabled = true;
				data.manageId = this.appearChipList[chipDataList[index]].manageId;
				data.side = AppDefine.BATTLE_SIDE.BOTH;
				data.targetSide = AppDefine.BATTLE_SIDE.BOTH;

				list.Add(data);
				index++;
			}
		}

		return list.ToArray();
	}

	//番号から駒のマネージャーIDを取得する
	public int getChipManageIdByIndex(int index){
		if (appearChipList.Count <= index || index < 0) {
			return -1;
		}
		return this.appearChipList[index].manageId;
	}

	//要求された場所の位置を返す。
	public Transform getChipPoisition(int x, int y){
		return this.GetChip (x, y).transform;
	}

	/// <summary>
	/// The entries are only placed while isTutorial is set; otherwise ReloadChip refills randomly
	/// and they stay queued.
	/// </summary>
	public void createReloadChip( NextChipData[] dataList )
	{
		foreach (NextChipData data in dataList) {
			this.nextChipList.Add ( data );
		}
		this.ReloadChip ();
	}

	/// <summary>
	/// Places every reserved chip active at its cell, overwriting any chip there, and clears the
	/// reservation. It always returns true.
	/// </summary>
	protected bool reservationReloadChip()
	{
		m_fromX = -1;
		m_fromY = -1;
		m_toX = -1;
		m_toY = -1;

		foreach (NextChipData data in this.nextChipList) {
			this.CreateChip( this.getChipManageIdByIndex(data.index), data.x, data.y, true );
		}

		this.nextChipList.Clear ();

		return true;
	}

	public void enableFeelGuide(ChipObject _chip){
		if(this.feelGuide != null) {
			this.feelGuide.transform.position = _chip.transform.position;
			this.feelGuide.SetActive (true);
		}
	}

	public void disableFeelGuide(ChipObject _chip){
		if(this.feelGuide != null) {
			this.feelGuide.SetActive (false);
		}
	}

	/// <summary>
	/// comboNum is the next combo's number, so combos made are one less; after three lines comboNum
	/// is 4 and the maximum becomes at least 3.
	/// </summary>
	private void checkMaxComboCount()
	{
		if ( this.ComboCount - 1 > this.MaxComboCount ) {
			this.MaxComboCount = this.ComboCount - 1;
		}
	}

	private void CheckCloseChipBoard()
	{
		if ( SingletonMonoBehaviour<ControlTimeManager>.Instance.IsTimeUp ) {
			this.CloseChipBoard();
			return;
		}
	}

	/// <summary>
	/// Plays the time-up cover forward once. It does nothing without a tween or if the cover is
	/// already closed.
	/// </summary>
	void CloseChipBoard()
	{
		if( !isCloseChipBoard && this.timeUpBoardTween != null) {
			isCloseChipBoard = true;
			this.timeUpBoardTween.gameObject.SetActive (true);
			this.timeUpBoardTween.PlayForward ();
		}
	}

	void OpenChipBoard()
	{
		if( isCloseChipBoard && this.timeUpBoardTween != null) {
			isCloseChipBoard = false;
			this.timeUpBoardTween.gameObject.SetActive (true);
			this.timeUpBoardTween.PlayReverse();
		}
	}

	//特定のスキルをスキル待機中にデバフで使えなくしていた場合、鳴かしてからCDも回復させた状態でデバフが適用されているように今CDを計算させる
	public void refreshAbnormalState()
	{
		foreach (ChipObject skillChip in this.skillChipList) {
			StartCoroutine(skillChip.stateRecoveryAnimation());
		}
	}

	//引数指定の属性のプレイヤーがいるかチェック
	public bool findSkillChip( AppDefine.ChipAttribute attribute )
	{
		foreach ( ChipObject skillChip in this.skillChipList ) {
			if ( skillChip.UserUnit != null ) {
				if ( skillChip.UserUnit.Attribute == attribute || attribute == AppDefine.ChipAttribute.WILD ) {
					return true;
				}
			}
		}

		return false;
	}

	//デバフ残りカウントを減少し、0になったらデバフを削除するように処理
	public IEnumerator updateChipDebuffCount()
	{
		//途中で削除するとEmuratorしているプロパティが増減するのでエラーになるので対応
		List<ChipObject> uplist = new List<ChipObject>();

		for(int x=0;x<Define.CHIP_FIELD_WIDTH;x++) {
			for(int y=0;y<Define.CHIP_FIELD_HEIGHT;y++) {
				if(this.chipMap[x,y].IsEffective) {
					this.chipMap[x,y].updateEffectiveTurn(true);
					uplist.Add(this.chipMap[x,y]);
				}
			}
		}
	
		bool isWait = false;
		do {
			isWait = false;
			foreach(ChipObject chip in uplist) {
				if(false == chip.IsDuringAnimation) {continue;}
				
				isWait = true;
				yield return null;
				break;
			}
		}while(isWait);
	}

		
	/// <summary>
	/// 引数で指定したattributeを持つスキル駒をcount数ランダムで封印する
	/// </summary>
	public IEnumerator debuffDontUseSkillChip( int turn, AppDefine.ChipAttribute attribute, int count )
	{
		//デバフエフェクト制作までの間盤面がロックするので、しない方向に
		OpenChipBoard ();


		//デバフ予定リスト
		List<ChipObject> list = new List<ChipObject>();

		Dictionary<int,ChipObject> table = new Dictionary<int,ChipObject>();

		//属性を絞る
		foreach (ChipObject chip in this.skillChipList) {
			if(chip.UserUnit == null){continue;}

			if (chip.UserUnit.Attribute == attribute || attribute == AppDefine.ChipAttribute.WILD) {
				list.Add(chip);
			}
		}

		//ランダム化して有効表示チップから指定数だけ選択
		List<ChipObject> slist = new List<ChipObject>( list.OrderBy (_ => UnityEngine.Random.Range(0, list.Count)));
		list.Clear();
		foreach(ChipObject chip in slist) {
			if(list.Count < count) {
				chip.setDebuff(AppDefine.ChipDebuffType.DONT_SKILL_USE, turn);

				StartCoroutine( chip.debuffAnimation());
				list.Add(chip);
			}
		}

		//chip表示が終わるまで終了待ち
		yield return StartCoroutine(waitChipObjectAnimation(list));

		//処理が終わったらロック解除
		CloseChipBoard ();
	}
	
	/// <summary>
	/// Polls once per frame and finishes only after a full pass finds no chip in the list still
	/// animating.
	/// </summary>
	public IEnumerator waitChipObjectAnimation(List<ChipObject> list)
	{
		bool isWait = false;
		do {
			isWait = false;
			foreach(ChipObject chip in list) {
				if(false == chip.IsDuringAnimation) {continue;}

				yield return null;
				isWait = true;
				break;
			}
		}while(isWait);
	}

	/// <summary>
	/// Each setter replaces the single stored handler; passing null turns the callback off, since
	/// every call site checks for null.
	/// </summary>
	public void setOnRunActionReadyFunc( onRunActionReady func )
	{
		this.onRunActionFunc = func;
	}

	public void setOnAddAction( onAddAction func )
	{
		this.onAddActionFunc = func;
	}

	public void setOnSkillTrigger( onSkillTrigger func )
	{
		this.onSkillTriggerFunc = func;
	}
	
	public void setOnChipDeleteVoicePlay( onChipDeleteVoicePlay func )
	{
		this.onChipDeleteVoicePlayFunc = func;
	}
}
