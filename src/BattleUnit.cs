/*
 * Holds one battle combatant, player or enemy, as a Unity component. It copies card data into a
 * CardParam, loads the card and skill-icon textures, and drives the HP bar, skill gauge,
 * turn-count sprites, damage and heal labels and buff or debuff icons. Damage and healing change
 * cardParam.Hitpoint at once, while a displayed value, memHitpoint, catches up frame by frame in
 * Update after a short wait; the end of that catch-up is reported to a receiver through
 * SendMessage. Buffs and debuffs live in two StatusEnchantInfo lists whose entries count down each
 * turn, change derived stats such as Attackpoint and HitpointMax, and may carry removal callbacks
 * that undo side effects. Initialize must finish as a coroutine, and SetBattleManager and
 * CreateLabelsObject must have run, before damage, healing, Attackpoint or defense calculations
 * are used.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Volt/Scene/BattleScene/BattleUnit")]
public class BattleUnit : MonoBehaviour {

	/// <summary>
	/// Number of skill-gauge sprite steps. It is also the base 10 for splitting turn counts into
	/// digits, and the number of enemy damage labels created in CreateLabelsObject.
	/// </summary>
	public const int SKILLGAUGE_PATTERN_LENGTH = 10;
    /// <summary>
    /// Seconds a damage or heal label stays active after a hit. The effect loops also subtract this
    /// value per second from the label alpha, so a label that starts at alpha 1 loses 0.85 over the
    /// full timeout.
    /// </summary>
    public const float DAMAGE_TIMEOUT = 0.85f;
	/// <summary>
	/// Delay in seconds after addDamage before Update starts animating the HP bar toward the new
	/// value.
	/// </summary>
	protected const float DAMAGE_WAIT_TIME = 1.0f;
	private const float SKILLMAXMOVE_LENGTH = 0.04f;
	private const float SKILLMAXMOVE_TIME = 0.19f;
	/// <summary>
	/// Divisor for the HP catch-up speed. The per-second rate is the HP gap divided by 0.14, so the
	/// bar closes a gap of any size in roughly 0.14 seconds.
	/// </summary>
	private const float HITPOINT_ANIMATION_TIME = 0.14f;
	/// <summary>
	/// Vertical offset subtracted from the chip panel height when updateStatusUIPosition places the
	/// status UI.
	/// </summary>
	private const float HITPOINT_OFFSET_POSITION = 65.0f;
	/// <summary>
	/// Prefix of the digit sprites; a single digit is appended, so a count of 3 uses skill_count3.
	/// </summary>
	private const string TURN_COUNT_SRITENAME   = "skill_count";

	/// <summary>
	/// Number of buff icon slots created in Initialize: 2 for players and 6 for enemies.
	/// UpdateIconDisp never fills more slots than these.
	/// </summary>
	private const int BUFF_ICON_PLAYER_MAX = 2;
	private const int BUFF_ICON_ENEMY_MAX = 6;

	/// <summary>
	/// Player icons are laid out horizontally at x = 0 and 50. Enemy icons are laid out vertically
	/// at y = 20, 50, 80 and so on up to 170, which is the base plus the step times the slot index.
	/// </summary>
	private const float BUFF_ICON_PLAYER_DISP_ADD = 50;
	private const float BUFF_ICON_ENEMY_DISP_BASE = 20;
	private const float BUFF_ICON_ENEMY_DISP_ADD = 30;


	[SerializeField]
	protected GameObject statusObject = null;
	protected GameObject chipPanelRoot = null;
	/// <summary>
	/// Last y written to statusObject. updateStatusUIPosition compares against it to skip transform
	/// writes that would change nothing.
	/// </summary>
	protected float localStatusUIPos = 0.0f;
	[SerializeField]
	protected bool isCreateSkillActionChip = false;
	[SerializeField]
	protected Transform hpAnchorTarget = null;
	[SerializeField]
	protected UnitMovementObject movementObject;

	/// <summary>
	/// Flat damage reduction rebuilt by updateBuffDefensePoint from type 4 buffs.
	/// calcDefenseEnchant subtracts it after the leader-skill cut.
	/// </summary>
	[SerializeField]
	protected int buffBarrierpoint;
	[SerializeField]
	protected CountAnimationLabel[] damageLabals = null;

	/// <summary>
	/// HP value currently shown on the bar and label. It trails cardParam.Hitpoint and is stepped
	/// toward it by the damage effect loops.
	/// </summary>
	[SerializeField]
	private int memHitpoint;
	[SerializeField]
	private int memSkillpoint;
	//戦闘開始時の体力 
	private int simulateHP;
	[SerializeField]
	private	int unitIndex;
	[SerializeField]
	private	int turnCount;
	
	[SerializeField]
	protected	CardParam cardParam;	//キャラの能力値関連
	[SerializeField]
	protected 	UISlider HitPointSlider;
	[SerializeField]
	protected 	UILabel HitPointLabel;
	[SerializeField]
	protected 	UISprite HitPointFg;
	[SerializeField]
	protected 	bool isPlayer;

	[SerializeField]
	protected 	bool isBind;
	[SerializeField]
	protected 	bool isSkillBind;
	[SerializeField]
	protected 	bool isTernCountBind;
	
	[SerializeField]
	protected	GameObject ActionTurn;  //行動までのターン表示オブジェクト
	[SerializeField]
	protected	TweenScale ActionTurnTwnScl;
	/******************** ターン表示 ********************/
	[SerializeField]
	protected	UISprite ActionTurnSprite_0;
	[SerializeField]
	protected	UISprite ActionTurnSprite_1;
	/*************************************************/

	[SerializeField]
	protected	CountAnimationLabel	RecoveryPointLabel = null;

	[SerializeField]
	protected 	UILabel		DamageLabel;
	[SerializeField]
	protected 	OverlayUILabelCreator dmgLabelCreator;
	[SerializeField]
	protected 	OverlayUILabelCreator dmgLabelsCreator;

	/// <summary>
	/// Remaining seconds of the current damage or heal label display. The effect loop finishes only
	/// after this reaches zero and the HP bar has caught up.
	/// </summary>
	protected	float damageTimeout;
	/// <summary>
	/// Set by addDamage and healEffect. While it is true and waitTime has passed, Update runs the
	/// per-frame HP animation.
	/// </summary>
	protected	bool isHitpointAnimation;

	//敵のスキルゲージ
	[SerializeField]
	protected  UISprite SkillGauge;
	[SerializeField]
	protected  UI2DSprite SkillGaugeAlpha = null;
	//ユニットのテクスチャ情報
	[SerializeField]
	protected 	CardTexture cardTexture;
	[SerializeField]
	protected 	CardTexture attackActionTexture;
	[SerializeField]
	protected 	CardTexture attackEndActionTexture;
	[SerializeField]
	protected GameObject GraySprite;
	[SerializeField]
	protected GameObject TargetIcon; //選択中のアイコンのテクスチャ
	[SerializeField]
	protected 	UITexture failureTexture;
	[SerializeField]
	protected 	UITexture skillIconTexture;

	protected bool isTargetIcon; //最初の時点ではアクティブにしない
	protected bool isCharaUp;
	protected bool isPress; //押し中の判定フラグ
	protected float pressTime;  //押した瞬間の時間
	/// <summary>
	/// Battle manager used for leader-skill and enchant math. It is set through SetBattleManager,
	/// which ignores null.
	/// </summary>
	protected IBattleUnitManager battleManager;

	protected TweenAlpha inTwnAlpha;
	[SerializeField]
	protected bool isFadeIn = false;
	protected TweenScale outTwnScale;
	[SerializeField]
	protected bool isFadeOut = false;
	public TweenColor outTwnColor;
	public TweenColor failureTwnColor;

	[SerializeField]
	protected bool isPowerUp = false;
	[SerializeField]
	protected bool isFinishPowerUp = false;
	[SerializeField]
	protected bool isPowerUpEffect = false;
	[SerializeField]
	protected bool isPowChangeSprite = false;
	[SerializeField]
	protected MultiTweenerController twnPowerup_1 = null;
	[SerializeField]
	protected MultiTweenerController twnPowerup_2 = null;
	[SerializeField]
	protected MultiTweenerController twnPowerup_3 = null;

	/// <summary>
	/// Skill point capacity currently in force. It starts at SkillpointMax and is raised by type 6
	/// buffs; addSkillPoint caps points at it and the gauge divides by it.
	/// </summary>
	private int currentSkillPointMax;

	public BuffIconObject buffIconPrefab = null;

	public GameObject IconSpace = null;

	public BuffIconObject SealIcon = null;

	private int buffIconCountMax;

	/// <summary>
	/// Running counter stamped into each new enemy enchant, so UpdateIconList can order icons by
	/// when they were applied.
	/// </summary>
	private int enchantCount;
	[SerializeField]
	public System.Collections.Generic.List<StatusEnchantInfo> buffList = new System.Collections.Generic.List<StatusEnchantInfo>();
	[SerializeField]
	public System.Collections.Generic.List<StatusEnchantInfo> debuffList = new System.Collections.Generic.List<StatusEnchantInfo>();
	/// <summary>
	/// Entries chosen by UpdateIconList for display; UpdateIconDisp copies them into the buff icon
	/// slots.
	/// </summary>
	[SerializeField]
	private System.Collections.Generic.List<StatusEnchantInfo> iconDispList = new System.Collections.Generic.List<StatusEnchantInfo>();

	[SerializeField]
	private string cardImgName = string.Empty;
	private int slotIndex;

	private EffectObject sealedDebuffEffect;

	int isRevival;

	//アイコンタッチのイベント関数
	IBattleUnitManager.UnitEvent characterIconTouchFunc;
	//アイコンプレス時に呼ばれている関数
	IBattleUnitManager.UnitEvent characterIconPressFunc;

	/// <summary>
	/// True while the unit shakes from a hit or plays the revival sequence. It is cleared when the
	/// damage loop finishes or when revival completes.
	/// </summary>
	protected bool isAnimation;
	/// <summary>
	/// Time.time before which Update holds off the HP animation. addDamage sets it to one second
	/// after each hit.
	/// </summary>
	protected float waitTime;
	public AnimatorController shakeAnim;
	public AttackPointLabel atkLabel;
	[SerializeField]
	protected OverlayUILabelCreator atkLabelCreator;
	/// <summary>
	/// HP points per second that the displayed value moves. It is recomputed as the HP gap divided
	/// by HITPOINT_ANIMATION_TIME whenever HP changes.
	/// </summary>
	protected float subHitpoint;
	public Animator breakAnim;
	/// <summary>
	/// Offset added to the DamageLabel position each frame while the label is visible. Its y is 0.5
	/// after enemy hits and 1 after heals.
	/// </summary>
	private Vector3 damageVec = new Vector3(0f, 0f, 0f);
	/// <summary>
	/// Damage amounts waiting to be shown. Enemies show each amount on its own count label; players
	/// show the sum on DamageLabel.
	/// </summary>
	private Queue<DamageLabelInfo> displayDamageQueue = new Queue<DamageLabelInfo>();
	public List<BuffIconObject> buffIconList = new List<BuffIconObject>();

	public int IsRevival 
	{
		get { return isRevival; }
		set { isRevival = value; }
	}

	/// <summary>
	/// Applies the same pixel size to the idle, attack and attack-end textures; x and y are
	/// truncated to integers.
	/// </summary>
	public Vector2 Dimensions {
		set {
			UITexture uTexture = cardTexture.gameObject.GetComponent<UITexture>();
			uTexture.SetDimensions((int)value.x, (int)value.y);
			uTexture = attackActionTexture.gameObject.GetComponent<UITexture>();
			uTexture.SetDimensions((int)value.x, (int)value.y);
			uTexture = attackEndActionTexture.gameObject.GetComponent<UITexture>();
			uTexture.SetDimensions((int)value.x, (int)value.y);
		}
	}

    public UITexture SkillIconTexture { get { return skillIconTexture; } }

	public GameObject ChipPanelRoot { set { chipPanelRoot = value; } }

	public bool IsCreateSkillActionChip { get { return isCreateSkillActionChip; } set { isCreateSkillActionChip = value; } }

	public int UnitIndex { get { return unitIndex; } set { unitIndex = value; } }
	public string CardImgName { get { return cardImgName; } }

	public bool IsPlayer { get { return isPlayer; } }

	public bool IsTargetIcon { get { return isTargetIcon; } }

	/// <summary>
	/// Maximum HP after type 2 buffs, as opposed to DefaultHitpointMax, which is the raw card
	/// value.
	/// </summary>
	public int HitpointMax {
		get { return calcHitpointEnchant( cardParam.HitpointMax); }
	}

	public int Hitpoint {
		get { return cardParam.Hitpoint; }
	}

	public int DefaultHitpointMax {
		get { return cardParam.HitpointMax; }
	}

	public string CardName {
		get { return cardParam.CardName; }
	}

	public CardParam.CARD_JOB CardJob {
		get { return cardParam.CardJob; }
	}

	/// <summary>
	/// Attack after buffs and the leader skill. calcAttackEnchant always calls battleManager, so
	/// SetBattleManager must have run first.
	/// </summary>
	public int Attackpoint {
		get { return (int)calcAttackEnchant( cardParam.Attackpoint ); }
	}

	public int DefaultAttack {
		get { return cardParam.Attackpoint; }
	}

	/// <summary>
	/// Recovery after type 3 buffs; no manager is involved.
	/// </summary>
	public int Recoverpoint {
		get { return calcRecoveryEnchant( cardParam.Recoverpoint ); }
	}

	public int DefaultRecoverpoint {
		get { return cardParam.Recoverpoint; }
	}

	public int BuffBarrierpoint {
		get { return buffBarrierpoint; }
		set { buffBarrierpoint = value; }
	}

	public AppDefine.ChipAttribute Attribute {
		get { return cardParam.Attribute; }
	}

	public int Level {
		get { return cardParam.Level; }
	}

	public float HitpointGauge {
		get{ return cardParam.getHitpointGaugeValue(); }
	}

	public float SkillpointGauge {
		get{ return cardParam.getSkillpointGaugeValue(); }
	}

	/// <summary>
	/// Points still needed to fill the gauge, never negative. With a current max of 10 and 7 points
	/// it returns 3; with 12 points, after the max has dropped, it returns 0.
	/// </summary>
	public int NeedSkillPoint {
		get {
			int needPoint = CurrentSkillPointMax - SkillPoint;
			if (needPoint < 0) {
				needPoint = 0;
			}
			return needPoint;
		}
	}

	public int SkillPoint {
		get{ return cardParam.Skillpoint; }
	}

	public int SkillpointMax {
		get{ return cardParam.SkillpointMax; }
	}

	public int CurrentSkillPointMax {
		get{ return currentSkillPointMax; }
	}

	public string AttributeString {
		get{ return cardParam.getAttributeString(); }
	}

	public AppDefine.CardCategory Category {
		get{ return cardParam.Category; }
	}

	public string CategoryString {
		get{ return cardParam.getCategoryString(); }
	}

	public string LeaderSkillName {
		get{ return cardParam.LeaderSkillName; }
	}

	public string LeaderSkillExplanation {
		get{ return cardParam.LeaderSkillExplanation; }
	}

	public string EquipSkillName {
		get{ return cardParam.EquipSkillName; }
	}

	public string EquipSkillExplanation {
		get{ return cardParam.EquipSkillExplanation; }
	}

	protected int totalAttack;
	public int TotalAttack {
		set{ totalAttack = value; }
		get{ return totalAttack; }
	}

	protected int mvpAttack;
	public int MvpAttack {
		set{ mvpAttack = value; }
		get{ return mvpAttack; }
	}

	public int DropMoney {
		get{ return cardParam.DropMoney; }
	}

	public int DropExp {
		get{ return cardParam.DropExp; }
	}

	public int DropCardExp {
		get{ return cardParam.DropCardExp; }
	}

	public int DropEventPoint {
		get{ return cardParam.DropEventPoint; }
	}

	public int DropRarity {
		get{ return cardParam.DropRarity; }
	}

	public string DropCategory {
		get{ return cardParam.DropCategory; }
	}

	public string DropSpriteName {
		get{ return cardParam.DropSpriteName; }
	}

	public bool IsFadeIn {
		get{ return isFadeIn; }
	}

	public bool IsFadeOut {
		get{ return isFadeOut; }
	}

	protected bool isSparked = false;
	public bool IsSparked {
		get{ return isSparked; }
	}

	public bool IsBind {
		get{ return isBind; }
		set{ isBind = value; }
	}

	public bool IsSkillBind {
		get { return isSkillBind;}
		set { isSkillBind = value;}
	}

	public bool IsTernCountBind {
		get { return isTernCountBind;}
		set { isTernCountBind = value;}
	}

	public int TurnCount {
		get { return turnCount;}
		set { turnCount = value; }
	}

	public bool IsPowerUp {
		get { return isPowerUp; }
		set { isPowerUp = value; }
	}

	public bool IsFinishPowerUp {
		get { return isFinishPowerUp; }
		set { isFinishPowerUp = value; }
	}

	public bool IsPowerUpEffect {
		get { return isPowerUpEffect; }
		set { isPowerUpEffect = value; }
	}

	public bool IsPowChangeSprite {
		get { return isPowChangeSprite; }
		set { isPowChangeSprite = value; }
	}

	/// <summary>
	/// First failure line, or an empty string when the card has no failure word data.
	/// </summary>
	public string FailureWord
	{
		get {
		    if (cardParam.FailureWordData != null && cardParam.FailureWordData.Length > 0)
		    {
                return cardParam.FailureWordData[0].word;
		    }

            return string.Empty;
		}
	}

	public WordData[] FailureWordData
	{
		get {return cardParam.FailureWordData;	}
	}

	public string ResourceVoice
	{
		get {return cardParam.ResourceVoice; }
	}

	public List<CharacterSkill> CharacterSkillList
	{
		get{ return cardParam.CharacterSkillList; }
	}

	public CharacterSkill PreemitiveSkill
	{
		get { return cardParam.PreemitiveSkill; }
	}

	public LeaderSkillParam LeaderSkill
	{
		get { return cardParam.LeaderSkill; }
	}

	public UITexture FailureTexture { get { return failureTexture; } }
	public GameObject CardTextureObject { get { return cardTexture.gameObject; } }
	public CardTexture MyCardTexture { get { return cardTexture; } }

	public int SimulateHP {get { return simulateHP; } }

	public int SlotIndex { get {return slotIndex;} set {slotIndex = value;} }

	public GameObject GrayOutSprite { get { return GraySprite; } }


	/// <summary>
	/// Keeps the status UI vertically aligned with the chip panel. The target y is the chip panel's
	/// local y minus 65, taken relative to the local y of this object's third ancestor.
	/// chipPanelRoot must be assigned through ChipPanelRoot whenever statusObject is set.
	/// </summary>
	protected void updateStatusUIPosition()
	{
		if (statusObject != null) {
			float newLocalY = (chipPanelRoot.transform.localPosition.y - HITPOINT_OFFSET_POSITION) - base.gameObject.transform.parent.transform.parent.transform.parent.transform.localPosition.y;
			if (newLocalY != localStatusUIPos) {
				localStatusUIPos = newLocalY;
				statusObject.transform.localPosition = new Vector3(statusObject.transform.localPosition.x, localStatusUIPos, statusObject.transform.localPosition.z);
			}
		}
	}

	/// <summary>
	/// ターン数表示
	/// </summary>
	/// <param name="_count">ターン数.</param>
	private void SetTurnCountLabel(int _count, bool sclAnim = false)
	{
		if (ActionTurnSprite_0 != null && ActionTurnSprite_1 != null) { // 10以上のターンがある場合は、ターンの右側に「10の位数」を表示
			// Counts 0 to 9 use sprite 0 alone. From 10 to 99, sprite 0 shows the tens and sprite
			// 1 the ones, so 12 becomes skill_count1 followed by skill_count2.
			if (_count <= 9) {
				ActionTurnSprite_1.enabled = false;
				ActionTurnSprite_0.spriteName = TURN_COUNT_SRITENAME + _count;
			} else {
				int num1 = (_count % SKILLGAUGE_PATTERN_LENGTH);
				int num_10 = (_count / SKILLGAUGE_PATTERN_LENGTH);
				ActionTurnSprite_1.enabled = true;
				ActionTurnSprite_0.spriteName = TURN_COUNT_SRITENAME + num_10;
				ActionTurnSprite_1.spriteName = TURN_COUNT_SRITENAME + num1;
			}

			// The scale pop plays only when the caller asks for it; every call inside this class
			// leaves sclAnim false.
			if (ActionTurnTwnScl != null && sclAnim) {
				ActionTurnTwnScl.ResetToBeginning();
				ActionTurnTwnScl.PlayForward();
			}
		}
	}

	/// <summary>
	/// Redraws the turn digits from turnCount without animation, for use after turnCount is set
	/// from outside.
	/// </summary>
	public void updateTurnCountLabel()
	{
		SetTurnCountLabel(turnCount);
	}

	public int EnchantCount { get { return enchantCount; } }

	public bool IsAnimation { get { return isAnimation; } }

	void Awake()
	{
		// 開始時にエラーが起きないようにあらかじめ停止させておく
		if (twnPowerup_1 != null) {
			twnPowerup_1.Stop(true);
		}
		if (twnPowerup_2 != null) {
			twnPowerup_2.Stop(true);
		}
		if (twnPowerup_3 != null) {
			twnPowerup_3.Stop(true);
		}
	}

	// 初期化
	public virtual IEnumerator Initialize(CardData cardData, bool isPlayer, int index)
	{
		// The caller must run this coroutine with StartCoroutine and wait for it, because the HP
		// bar, icon slots and anchors are set only after the voice and texture loads yield. All
		// card fields are copied before any load, so the power-up check below can read HP.
		int i = 0;
		// slot番号取得
		slotIndex = cardData.slotNo;
		// スプライトネーム取得
		cardImgName = cardData.spriteName;
		// playerか
		this.isPlayer = isPlayer;
		// キャラクター名
		cardParam.CardName = cardData.cardName;
		// レベル
		cardParam.Level = cardData.level;
		// HP
		cardParam.Hitpoint  = cardData.hitpoint;
		// 最大HP
		cardParam.HitpointMax  = cardData.hitpointMax;
		// シミュレータHP
		simulateHP = cardData.hitpointMax;
		// 攻撃力
		cardParam.Attackpoint = cardData.attackpoint;
		// 属性ID
		cardParam.Attribute = cardData.attributeId;
		// カテゴリー
		cardParam.Category = cardData.cardCategory;
		// キャラクター職種
		cardParam.CardJob = cardData.cardJob;
		// 回復力
		cardParam.Recoverpoint = cardData.recoverpoint;
		// お金
		cardParam.DropMoney = cardData.price;
		// 経験値
		cardParam.DropExp = cardData.exp;
		// ドロップキャラクター経験値
		cardParam.DropCardExp = cardData.drop_card_exp;
		//ドロップイベントpt
		cardParam.DropEventPoint = cardData.event_point;
		// ドロップレア度
		cardParam.DropRarity = cardData.dropRarity;
		// ドロップスプライトネーム
		cardParam.DropSpriteName = cardData.dropSpriteName;
		// ドロップカテゴリー
		cardParam.DropCategory = cardData.dropCategory;
		// ワードデータ
		cardParam.FailureWordData = cardData.failureWordData;
		// 声リソースファイル名
		cardParam.ResourceVoice = cardData.resource_voice;
		// 生存時スプライトネーム
		cardParam.PowerupSpriteName = cardData.powerupSpriteName;
		cardParam.PowerupTriggerValue = cardData.powerupTriggerValue;
		IsFinishPowerUp = cardData.isPowerUped;

		// Power-up is armed only when both a positive trigger percentage and a non-empty sprite
		// name are present. A unit marked as powered up in the card data, or already at or below
		// the trigger HP, starts with the power-up sprite.
		if(cardParam.PowerupTriggerValue > 0 && cardParam.PowerupSpriteName != string.Empty) {
			IsPowerUp = true;
		}
		// パワーアップしていたら、絵柄を変更
		if(IsFinishPowerUp || CheckPowerUp()) {
			cardImgName = cardParam.PowerupSpriteName;
			IsFinishPowerUp = true;
		}
		// チャージMAX
		cardParam.SkillpointMax = cardData.characterSkillData == null ? 0 : cardData.characterSkillData[0].skillPoint;
		currentSkillPointMax = cardParam.SkillpointMax;

		// テクスチャ情報
		cardTexture.cardName = cardImgName;

		// 敵の場合は後列になるほど描画順を後ろにする
		if (!isPlayer) {
			UITexture tmpTexture = cardTexture.gameObject.GetComponent<UITexture>();
			if (tmpTexture != null) {
				int tmpDepth = tmpTexture.depth;
				// Enemy draw order: slot index 0 gets depth +6 and index 5 gets +1, so earlier
				// slots draw over later ones.
				int offset = 6 - index;
				tmpTexture.depth = tmpDepth + offset;
			}
		}

		// Voices load only for players whose voice resource name is longer than one character. The
		// leader at index 0 also loads the leader-skill situation.
		if (cardParam.ResourceVoice.Length > 1 && IsPlayer) {
			if(index == 0) {
				yield return StartCoroutine(SoundManager.Instance.SoundLoad(ResourceVoice, new SoundManager.SituationType[] {
					SoundManager.SituationType.btattack,
					SoundManager.SituationType.btskill,
					SoundManager.SituationType.btldskill},
					!TutorialManager.IsTutorial)); // リーダースキルはチュートリアル時にサウンドをロードしない
			}
			else {
				yield return StartCoroutine(SoundManager.Instance.SoundLoad(ResourceVoice, new SoundManager.SituationType[] {
					SoundManager.SituationType.btattack,
					SoundManager.SituationType.btskill},
					!TutorialManager.IsTutorial)); //リーダースキルはチュートリアル時にサウンドをロードしない
			}
		}

		// Players use the full card art and enemies the enemy art; useDefault false is passed
		// through to CardTexture.Load.
		yield return StartCoroutine(LoadUnitResouce(cardImgName, (isPlayer) ? CardTexture.CardType.Full : CardTexture.CardType.Enemy, false));
		if(isPlayer) {
			yield return StartCoroutine(SkillIconReaderHeads());
        }

		// Applies the starting skill points through the normal path without sound. The attribute
		// always matches this unit, so only the cap and the dead-enemy check can reject them.
		addSkillPoint(cardData.attributeId, cardData.skillpoint, 0, 0.0f, false);
		if(SkillGaugeAlpha != null && Attribute == AppDefine.ChipAttribute.RED)
		{
			// For red units only, the gauge flash range is set to 0 to 0.2 alpha; other attributes
			// keep the tween's own range.
			TweenAlpha tw = SkillGaugeAlpha.gameObject.GetComponent<TweenAlpha>();
			tw.@from = 0.0f;
			tw.to = 0.2f;
			// ここではアニメーションさせません
		}
		// Draws the gauge silently; updateGauge returns at once for enemies.
		updateGauge(false);
		// memHitpoint starts equal to the real HP, so the first Update sees no gap and no drain
		// animation plays. memSkillpoint is reset to 0 until the next skill point change.
		memHitpoint = cardParam.Hitpoint;
		memSkillpoint = 0;

		if (HitPointSlider != null) {
			HitPointSlider.value = (float)cardParam.Hitpoint/(float)cardParam.HitpointMax;
		}
		if (HitPointLabel != null) {
			HitPointLabel.text = cardParam.Hitpoint.ToString();
		}

		// HPゲージの色の設定
		if(HitPointFg != null)
		{
			// Attributes other than the four listed, such as GREEN, keep whatever sprite the HP
			// foreground already had.
			switch(cardParam.Attribute) {
			case AppDefine.ChipAttribute.RED:    HitPointFg.spriteName = "HPGaugeRed"; break;
			case AppDefine.ChipAttribute.BLUE:   HitPointFg.spriteName = "HPGaugeBlue"; break;
			case AppDefine.ChipAttribute.YELLOW: HitPointFg.spriteName = "HPGaugeYellow"; break;
			case AppDefine.ChipAttribute.PURPLE: HitPointFg.spriteName = "HPGaugePurple"; break;
			}
		}

		// 死亡判定のマーク
		GraySprite.SetActive(false);

		// ユニット選択時の参照
		isTargetIcon = false;
		TargetIcon.SetActive(isTargetIcon);
		unitIndex = index; // 自分のにデータから落とし込む

		// A unit loaded with 0 HP counts as sparked from the start; otherwise
		// FinishedBreakAnimation sets the flag later.
		if (cardParam.Hitpoint <= 0) {
			isSparked = true;
		} else {
			isSparked = false;
		}

		// Enemies fade in with a TweenAlpha and fade out with a TweenScale on this object. Either
		// may be missing, in which case StartFadeIn or StartFadeOut sets its flag immediately.
		if(!isPlayer) {
			inTwnAlpha = transform.GetComponent(typeof(TweenAlpha)) as TweenAlpha;
			outTwnScale = transform.GetComponent(typeof(TweenScale)) as TweenScale;

			var tmpObj = cardTexture.gameObject.GetComponent<BattleUnitCardObject>();
			if(tmpObj != null) {
				if(tmpObj.failureColor != null) failureTwnColor = tmpObj.failureColor;
			}
		} else {
			// For players, the card object's failureColor drives StartFadeOut and its fadeOutColor
			// drives StartFailureColor.
			var tmpObj = cardTexture.gameObject.GetComponent<BattleUnitCardObject>();
			if(tmpObj != null) {
				if(tmpObj.failureColor != null) outTwnColor = tmpObj.failureColor;
				if(tmpObj.fadeOutColor != null) failureTwnColor = tmpObj.fadeOutColor;
			}
		}

		Vector3 tmp;
		if(IsPlayer) {
			SealIcon.transform.localPosition = Vector3.zero;
			SealIcon.Disable();
			// Icon slots are created once here with empty parameters. UpdateIconDisp later
			// rewrites what they show instead of creating new ones.
			buffIconCountMax = BUFF_ICON_PLAYER_MAX;
			for(int i2 = 0; i2 < buffIconCountMax; ++i2) {
				tmp = new Vector3 ();
				BuffIconObject obj = GameObject.Instantiate (buffIconPrefab, Vector3.zero, Quaternion.identity) as BuffIconObject;
				GameObject tmpObj = obj.gameObject;
				obj.SetParam (0,0,-1,true);
				if (tmpObj != null) {
					tmpObj.transform.parent = IconSpace.transform;
					tmp.x = BUFF_ICON_PLAYER_DISP_ADD * i2;

					tmpObj.transform.localPosition = tmp;
					tmpObj.transform.localScale = new Vector3 (1,1,1);

					buffIconList.Add (obj);
				}
			}
		}
		else
		{
			buffIconCountMax = BUFF_ICON_ENEMY_MAX;
			for(int i2 = 0; i2 < buffIconCountMax; ++i2) {
				tmp = new Vector3 ();
				BuffIconObject obj = GameObject.Instantiate (buffIconPrefab, Vector3.zero, Quaternion.identity) as BuffIconObject;
				obj.SetParam (0,0,-1,true);
				GameObject tmpObj = obj.gameObject;
				if (tmpObj != null) {
					tmpObj.transform.parent = IconSpace.transform;
					tmp.y = BUFF_ICON_ENEMY_DISP_BASE + (BUFF_ICON_ENEMY_DISP_ADD * i2);
					tmpObj.transform.localPosition = tmp;
					tmpObj.transform.localScale = new Vector3 (1,1,1);
					buffIconList.Add (obj);
				}
			}
		}

		// プレイヤーの場合にHPのアンカーを設定する
		if (hpAnchorTarget) {
			UIWidget widget = statusObject.transform.parent.gameObject.GetComponent<UIWidget>();
			widget.SetAnchor(hpAnchorTarget);
			// SetAnchor ties every side to the target. Clearing left and right and then resetting
			// leaves only the remaining anchors following hpAnchorTarget. statusObject must be set
			// whenever hpAnchorTarget is.
			widget.leftAnchor.target = null;
			widget.rightAnchor.target = null;
			widget.ResetAnchors();
			widget.UpdateAnchors();
		}

	}

	//ダメージや回復のラベルを初期化
	public void LabelInitialize(){
		// Must run before any damage or heal call, since addDamage and healEffect write to
		// DamageLabel without a null check.
		CreateLabelsObject();
	}

    // 復活時のUI調整
	public void Revive()
	{
		// Restores HP to the raw HitpointMax, not the buffed value, and syncs the displayed HP so
		// no catch-up animation plays.
		cardParam.Hitpoint = cardParam.HitpointMax;
		memHitpoint = cardParam.Hitpoint;
		HitPointSlider.value = (float)memHitpoint/(float)cardParam.HitpointMax;
		HitPointLabel.text = memHitpoint.ToString();
		GraySprite.SetActive(false);
		
		// Clears every enchant with a period of 0 or more and runs its removal callback; entries
		// with a negative period survive revival.
		RemoveEnchantStatus();

		if (IsPlayer == false)
		{
			// ポゼッションターンを設定し直す、スキルが付いていない場合0
			if (CharacterSkillList.Count > 0)
			{
				// Enemies restart their countdown at the first skill's cool time; enemies without
				// skills keep their count.
				turnCount = CharacterSkillList[0].CoolTime;
				updateTurnCountLabel();
			}
		}

		IsBind = false;
		IsSkillBind = false;
		
		// Drops pending damage numbers and stops the HP animation, so nothing queued before the
		// knockout plays on the revived unit.
		displayDamageQueue.Clear();
		DamageLabel.text = string.Empty;
		damageTimeout = 0;
		isAnimation = false;
		isHitpointAnimation = false;
		
		cardTexture.Texture.color = Color.white;
		gameObject.SetActive(true);

		isSparked = false;

		isBind = false;
		isSkillBind = false;
		isTernCountBind = false;

		TotalAttack = 0;
		MvpAttack = 0;

		// isFadeIn is true here. revivalEffectNotice later calls StartFadeIn, which sets it false
		// again while a fade tween runs.
		isFadeIn = true;
		isFadeOut = false;
	}

	/// <summary>
	/// Only players have a skill gauge. The sprite step is points over the current max, scaled to
	/// 10 steps and truncated: 3 of 8 gives 3.75, drawn as gauge_ plus the attribute string plus 3.
	/// </summary>
	public void updateGauge(bool isPlaySE = true)
	{

		if (isPlayer == false) {
			return;
		}

		if(cardParam.Skillpoint <= 0) {
			// ゲージなし状態
			SkillGauge.gameObject.SetActive(false);
			if(SkillGaugeAlpha != null) {
				SkillGaugeAlpha.enabled = false; // 0パターン時はアニメなし
			}
		} else {
			SkillGauge.gameObject.SetActive(true);
			float gaugeValue = ((float)cardParam.Skillpoint / (float)currentSkillPointMax);
			int gaugePatternNum = (int)(gaugeValue * SKILLGAUGE_PATTERN_LENGTH);

			// 表示バグ対応
			if(gaugePatternNum == 0) {
				// Any non-zero fill shows at least step 1, so 1 point of 20 (0.5 of a step) still
				// draws a sliver.
				gaugePatternNum = 1;
			}

			// Fills above the current max clamp to step 10, for example when a type 6 buff is
			// removed and the max drops back below the held points.
			if(gaugePatternNum > SKILLGAUGE_PATTERN_LENGTH) {
				gaugePatternNum = SKILLGAUGE_PATTERN_LENGTH;
			}

			if(SkillGaugeAlpha != null) {
				// Only a full gauge flashes and plays the ready sound; isPlaySE false lets setup
				// or batch updates stay silent.
				if(gaugePatternNum == SKILLGAUGE_PATTERN_LENGTH) {
					if(isPlaySE){
						SoundManager.Instance.PlaySE("SE_Puzzle4",0.5f,0,false);
					}
					SkillGaugeAlpha.enabled = true; // MAX時はアニメあり
				} else {
					SkillGaugeAlpha.enabled = false; // 0パターン時はアニメなし
				}
			}
			
			string gaugeTypeString = cardParam.getAttributeImgString();
			string gaugeSourceName = "gauge_" + gaugeTypeString + gaugePatternNum;

			SkillGauge.spriteName = gaugeSourceName;

		}

	}

	
	protected GameObject moneydropAnim;
	public GameObject prefabDropMoneyEffect = null;

	/// <summary>
	/// Spawns the drop effect as a sibling of this unit at the unit's local position.
	/// StartDropMoneyAnim activates it later and plays the sound; moneydropAnim keeps only the
	/// latest instance.
	/// </summary>
	public void CreateDropMoneyAnim ()
	{
		if (prefabDropMoneyEffect != null) {
			GameObject dropObj = (GameObject)GameObject.Instantiate (prefabDropMoneyEffect);
			if (dropObj != null) {
				moneydropAnim = dropObj;
				moneydropAnim.transform.parent = gameObject.transform.parent;
				Vector3 newVec = gameObject.transform.localPosition;
				moneydropAnim.transform.localPosition = newVec;
				moneydropAnim.transform.localScale = new Vector3 (1,1,1);
			}
		} 
	}

	public void CreateLabelsObject()
	{
		// Players get a single DamageLabel that shows summed damage. Enemies also get ten count
		// labels for individual hits and one recovery label, whose WidthRand and HeightRand are
		// set to 1.
		if(dmgLabelCreator != null)
		{
            if (isPlayer)
            {
                var obj = dmgLabelCreator.CreateUILabelObject(gameObject.transform.position);
                if (obj != null)
                {
                    DamageLabel = obj.GetComponent<UILabel>();
                }
            }
			else
			{
                var obj = dmgLabelCreator.CreateUILabelObject(gameObject.transform.position);
                if (obj != null)
                {
                    DamageLabel = obj.GetComponent<UILabel>();
                }

				damageLabals = dmgLabelsCreator.CreateUILabelObjects<CountAnimationLabel>(gameObject.transform.position, SKILLGAUGE_PATTERN_LENGTH);

				RecoveryPointLabel = dmgLabelsCreator.CreateUILabelObjects<CountAnimationLabel>(gameObject.transform.position, 1)[0];
				RecoveryPointLabel.WidthRand = 1;
				RecoveryPointLabel.HeightRand = 1;
			}
		}

		// The attack label starts hidden; a type 9 buff added through AddEnchantBuff animates it.
		if(atkLabelCreator != null) {
			var obj = atkLabelCreator.CreateUILabelObject(gameObject.transform.position);
			if (obj != null) {
				atkLabel = obj.GetComponent<AttackPointLabel> ();
				atkLabel.gameObject.SetActive (false);
			}
		}

		if (DamageLabel != null) {
			DamageLabel.text = "";
		}
	}

	/// <summary>
	/// Plays the spark state when a break animator exists, and always starts the failure color
	/// tween. isSparked is set separately by FinishedBreakAnimation.
	/// </summary>
	public void CreateBreakAnimation()
	{
		if (breakAnim != null)
		{
			breakAnim.enabled = true;
			breakAnim.Play("spark");
		}
		StartFailureColor();
	}

	public void FinishedBreakAnimation()
	{
		isSparked = true;
	}

	/// <summary>
	/// The tap and long-press handlers stored here are fired from OnClick and Update; either may be
	/// null.
	/// </summary>
	public void setOnPushCharacterIconTouchFunc( IBattleUnitManager.UnitEvent func )
	{
		characterIconTouchFunc = func;
	}

	public void setOnPushCharacterIconPressFunc( IBattleUnitManager.UnitEvent func )
	{
		characterIconPressFunc = func;
	}

	// char_skill
	protected GameObject receiver;
	protected string methodName = string.Empty;
	/// <summary>
	/// The receiver and method named here are messaged when the damage animation ends, and are also
	/// passed to the charge effect.
	/// </summary>
	public void SetReceiver(GameObject receiver, string methodName) {
		this.receiver = receiver;
		this.methodName = methodName;
	}

	/// <summary>
	/// リーダースキル生成
	/// </summary>
	/// <param name="skillData">Skill data.</param>
	public void createLeaderSkillObject(LeaderSkillData skillData) {
		// Null skill data is ignored; the leader skill object is built by CardParam with this unit
		// passed in.
		if(skillData != null) {
			cardParam.createLeaderSkillObject(skillData, this);
		}
	}

	/// <summary>
	/// プリエミティブスキル生成
	/// </summary>
	/// <param name="skillData">Skill data.</param>
	public void createPreemtiveSkillObject(CharacterSkillData skillData, IBattleUnitManager battleUnitManager, ChipManager chipManager) {
		if(skillData != null) {
			cardParam.CreatePreemtiveCharacterSkillObject(skillData, battleUnitManager, chipManager, this);
		}
	}

	/// <summary>
	/// スキル生成
	/// </summary>
	/// <param name="skillData">Skill data.</param>
	public void CreateCharacterSkillObject(CharacterSkillData skillData, IBattleUnitManager battleUnitManager, ChipManager chipManager)
	{
		// Only an idle countdown is reset. The first skill registered sets the countdown and shows
		// the turn indicator; later registrations leave a running count alone.
		if (turnCount <= 0) {
			turnCount = skillData.coolTime;
			if(ActionTurn != null) {
				ActionTurn.gameObject.SetActive(true);
			}
			SetTurnCountLabel(turnCount);
		}
		cardParam.CreateCharacterSkillObject(skillData, battleUnitManager, chipManager, this);
	}

	// Update is called once per frame
	void Update () {
		// The HP animation runs only after the post-hit wait. A press held for 0.5 seconds fires
		// the press handler once, because isPress is cleared before the call.
		if( waitTime <= Time.time && isHitpointAnimation ) {
				updateDamageEffect();
		}
		
		if(isPress && Time.time >= pressTime + 0.5f )
		{
			isPress = false;
			if( characterIconPressFunc != null )
				characterIconPressFunc( this );	// 押し中を確定
		}
	}

	protected void updateDamageEffect()
	{
		if(IsPlayer) {
			playerDamageEffect();
		} else {
			enemyDamageEffect();
		}
	}

	// ダメージ表示
	protected void enemyDamageEffect()
	{
		bool tailFlg = false;
		// Runs while the bar lags the real HP or numbers are queued. Each queued amount takes the
		// first idle count label, colored for the hit's attribute; if all ten are busy, an error
		// is logged and that number is dropped. Amounts of -1 or less are skipped.
		if( memHitpoint != cardParam.Hitpoint || displayDamageQueue.Count > 0)
		{
			int i = 0;
			while(displayDamageQueue.Count > 0) {
				var damageInfo = displayDamageQueue.Dequeue();
				if(damageInfo.damage <= -1) {
					continue;
				}

				bool isUsed = false;
				foreach(var countLabel in damageLabals) {
					if(countLabel.IsAnimation == false) {
						countLabel.start(0, damageInfo.damage, damageInfo.color);
						isUsed = true;
						break;
					}
				}
				if(!isUsed) {MBEDebug.LogError("ダメージラベルの数が足りません");}

			}

			if(HitPointSlider != null) {

				// The per-frame step is the per-second rate times the frame time, rounded up and
				// at least 1. A 70 HP gap gives 500 per second, about 9 HP per frame at 60 fps, so
				// the bar closes in about 8 frames; the step is clamped so it never overshoots.
				float tmpHitpoint = subHitpoint * Time.deltaTime;
				if(0 < tmpHitpoint && tmpHitpoint < 1) {
					tmpHitpoint = 1;
				}
				if (memHitpoint > cardParam.Hitpoint) {
					memHitpoint -= Mathf.CeilToInt(tmpHitpoint);
					if (memHitpoint < cardParam.Hitpoint) {
						memHitpoint = cardParam.Hitpoint;
					}
				}
				else {
					memHitpoint += Mathf.CeilToInt(tmpHitpoint);
					if (cardParam.Hitpoint < memHitpoint) {
						memHitpoint = cardParam.Hitpoint;
					}
				}
				HitPointSlider.value = (float)memHitpoint/(float)cardParam.HitpointMax;
			}
			// At 0 displayed HP, a player is greyed out with GraySprite and an enemy by tinting
			// its texture gray; any positive value hides GraySprite.
			if(memHitpoint <= 0) {
				if(isPlayer) {
					GraySprite.SetActive(true);
				}
				else {
					cardTexture.Texture.color = Color.gray;
				}
			}
			else {
				GraySprite.SetActive(false);
			}
			if(HitPointLabel != null) {
				HitPointLabel.text = memHitpoint.ToString();
			}
		}
		else if(displayDamageQueue.Count > 0) {
			displayDamageQueue.Clear();
		}

		// While time remains, the label fades by 0.85 alpha per second and drifts by damageVec
		// each frame.
		damageTimeout -= Time.deltaTime;
		
		if(damageTimeout > 0) {
			DamageLabel.alpha -= DAMAGE_TIMEOUT * Time.deltaTime;
			DamageLabel.gameObject.transform.localPosition = new Vector3(DamageLabel.gameObject.transform.localPosition.x + damageVec.x,
			                                                             DamageLabel.gameObject.transform.localPosition.y + damageVec.y,
			                                                             DamageLabel.gameObject.transform.localPosition.z);
		}

		// Completion needs both the timeout to have elapsed and the bar to have caught up. The
		// receiver is then messaged with methodName and Update stops calling this method.
		if(damageTimeout <= 0 && memHitpoint == cardParam.Hitpoint) {
			isAnimation = false;
			if( receiver != null )
				receiver.SendMessage( methodName );
			
			DamageLabel.text = string.Empty;
			damageTimeout = 0;
			isHitpointAnimation = false;
		}
	}
	protected void playerDamageEffect()
	{
		bool tailFlg = false;
		// Unlike the enemy version, this acts only while the bar lags, and it folds every queued
		// hit into one number: hits of 120 and 80 show as 200.
		if( memHitpoint != cardParam.Hitpoint)
		{
			if(displayDamageQueue.Count > 0) {
				int damageSum = 0;
				while(displayDamageQueue.Count > 0) {
					damageSum += displayDamageQueue.Dequeue().damage;
				}
				DamageLabel.text = string.Empty + damageSum;
			}
			
			if(HitPointSlider != null) {
				
				float tmpHitpoint = subHitpoint * Time.deltaTime;
				if(0 < tmpHitpoint && tmpHitpoint < 1) {
					tmpHitpoint = 1;
				}
				if (memHitpoint > cardParam.Hitpoint) {
					memHitpoint -= Mathf.CeilToInt(tmpHitpoint);
					if (memHitpoint < cardParam.Hitpoint) {
						memHitpoint = cardParam.Hitpoint;
					}
				}
				else {
					memHitpoint += Mathf.CeilToInt(tmpHitpoint);
					if (cardParam.Hitpoint < memHitpoint) {
						memHitpoint = cardParam.Hitpoint;
					}
				}
				HitPointSlider.value = (float)memHitpoint/(float)cardParam.HitpointMax;
			}
			if(memHitpoint <= 0) {
				if(isPlayer) {
					GraySprite.SetActive(true);
				}
				else {
					cardTexture.Texture.color = Color.gray;
				}
			}
			else {
				GraySprite.SetActive(false);
			}
			if(HitPointLabel != null) {
				HitPointLabel.text = memHitpoint.ToString();
			}
		}
		else if(displayDamageQueue.Count > 0) {
			displayDamageQueue.Clear();
		}
		
		// For players, damageTimeout is reset only by healEffect, so after a hit it is usually
		// already at or below zero and completion waits only on the bar.
		damageTimeout -= Time.deltaTime;
		
		if(damageTimeout > 0) {
			DamageLabel.alpha -= DAMAGE_TIMEOUT * Time.deltaTime;
			DamageLabel.gameObject.transform.localPosition = new Vector3(DamageLabel.gameObject.transform.localPosition.x + damageVec.x,
			                                                             DamageLabel.gameObject.transform.localPosition.y + damageVec.y,
			                                                             DamageLabel.gameObject.transform.localPosition.z);
		}
		
		if(damageTimeout <= 0 && memHitpoint == cardParam.Hitpoint) {
			isAnimation = false;
			if( receiver != null )
				receiver.SendMessage( methodName );
			
			DamageLabel.text = "";
			damageTimeout = 0;
			isHitpointAnimation = false;
		}
	}

	/// <summary>
	/// スキルポイントのアドオン
	/// </summary>
	/// <param name="attribute">属性.</param>
	/// <param name="num">加算量.</param>
	/// <param name="combination">コンボ.</param>
	public void addSkillPoint(AppDefine.ChipAttribute attribute, int num, int combination , float effect, bool isPlaySE = true)
	{
		// Dead enemies and chips of another attribute add nothing. A full gauge returns before
		// updateGauge, so the ready sound does not repeat. Overflow is capped: 8 points plus 5
		// with a max of 10 leaves 10.
		if(Hitpoint <= 0 && !IsPlayer) {
			return;
		}
		if(cardParam.Attribute != attribute) {
			return;
		}

		if(cardParam.Skillpoint >= currentSkillPointMax) {
			return;
		}

		cardParam.Skillpoint += num;

		if(cardParam.Skillpoint > currentSkillPointMax) {
			cardParam.Skillpoint = currentSkillPointMax;
		}
		memSkillpoint = cardParam.Skillpoint;
		updateGauge(isPlaySE);
	}

	public void decrementSkillPoint(int point, bool isUpdateGage, bool isPlaySE)
	{
		// Uses the same dead-enemy guard as addSkillPoint and floors the result at 0, so 3 points
		// minus 5 leaves 0. isUpdateGage false lets a caller skip the redraw.
		if (Hitpoint <= 0 && !IsPlayer) {
						return;
				}
		if (cardParam.Skillpoint <= 0) {
			return;
		}
		cardParam.Skillpoint -= point;
		cardParam.Skillpoint = Mathf.Max(cardParam.Skillpoint, 0);
		memSkillpoint = cardParam.Skillpoint;
		if( isUpdateGage ) {
			updateGauge( isPlaySE );
		}
	}

	/// <summary>
	/// ダメージを受ける
	/// </summary>
	/// <param name="damage">受けるダメージ.</param>
	public bool addDamage(float _attackValue, AppDefine.ChipAttribute attribute)
	{
		// Truncates the attack to an int and floors it at 0; the shake plays only when the unit
		// still had HP before this hit.
		int damage = (int)_attackValue;
		// ウェイトタイム
		this.waitTime = Time.time + DAMAGE_WAIT_TIME;
		bool isKnockOut = true;
		// HP判定
		damage = Mathf.Max(0, damage);

		if (damage > -1 && Hitpoint > 0)
		{
			isAnimation = true;
			shakeAnim.PlayOneShot(1f, OnFinishedShakeAnim);
		}

		isHitpointAnimation = true;
		// Every hit is queued, even zero damage, with the color for the hit's attribute. Only
		// enemies restart the floating label here, with an upward drift of 0.5 per frame.
		displayDamageQueue.Enqueue(new DamageLabelInfo(damage, AppDefine.ConvertAttributeColor(attribute)) );
		if (!IsPlayer)
		{
			damageTimeout = DAMAGE_TIMEOUT;
			DamageLabel.gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
			DamageLabel.alpha = 1f;
			damageVec.y = 0.5f;
		}


		// HP減らす
		cardParam.Hitpoint -= damage;

		// ダメージ食らったら寝てるのを取る
		removeSleepState();

		// The catch-up rate is the gap between the new HP and the displayed value, divided by 0.14
		// s. A second hit before the bar settles therefore speeds it up to cover both hits.
		float calcVal = 1; //分解数
		//めり込んだ値の正規化
		calcVal = HITPOINT_ANIMATION_TIME;
		if(cardParam.Hitpoint >= memHitpoint) {
			subHitpoint = (cardParam.Hitpoint-memHitpoint)*(1/calcVal);
		} else {
			subHitpoint = (memHitpoint-cardParam.Hitpoint)*(1/calcVal);
		}

		// HP判定
		if(cardParam.Hitpoint <= 0) {
			// 倒された！！
			cardParam.Hitpoint = 0;
			// A knocked-out unit is clamped to 0 HP and deselected. It is added to the manager's
			// failure list only when a manager is set and isAnimation is true. The method returns
			// true even if the unit was already at 0.
			if (battleManager != null && isAnimation)
			{
				battleManager.addFailureList(this);
			}
			removeTarget();
			return true;
		}

		return false;
	}

	/// <summary>
	/// simulateHP is a separate HP tally kept apart from real HP; resetting copies the current HP
	/// into it.
	/// </summary>
	public void simulateResetDamage(){
		simulateHP = cardParam.Hitpoint;
	}
	
	/// <summary>
	/// Each simulated hit is truncated, the tally is floored at 0, and the method reports true when
	/// it reaches 0.
	/// </summary>
	public bool simulateAddDamage(float _simulateValue){
		simulateHP -= (int)_simulateValue;
		if(simulateHP < 0)
			simulateHP = 0;
		return (simulateHP <= 0)?true:false;
	}

	public void OnFinishedShakeAnim () {
		//OnFinishedShakeAnimの名前は内容にあってないです
		base.gameObject.transform.GetChild(0).transform.localPosition = new Vector3 (0f,0f,0f);
	}
	
	/// <summary>
	/// ヒールマジック（HP回復）
	/// </summary>
	/// <param name="num">回復量.</param>
	public bool healEffect(int hitpoint, ChipObject chip = null ) {
		// Non-positive amounts only log a warning and return false. Otherwise HP rises and is
		// clamped between 1 and the raw HitpointMax: 950 plus 200 with a max of 1000 gives 1000.
		// The label and bar animation restart as for damage, drifting 1 per frame.
		bool isHealSucceeded = false;
		int healResult = hitpoint;
		// 回復
		if (hitpoint <= 0) {
			MBEDebug.LogWarning("heal result = 0");
		} else {
			
			cardParam.Hitpoint += hitpoint;
			if(cardParam.Hitpoint < 1) {
				cardParam.Hitpoint = 1; // 最低1引いて粘り強く表示する
			}
			if(cardParam.Hitpoint > cardParam.HitpointMax) {
				cardParam.Hitpoint = cardParam.HitpointMax;
			}

			if(memHitpoint == cardParam.Hitpoint) {
				healResult = 0;
			}

			damageTimeout = DAMAGE_TIMEOUT;
			DamageLabel.gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
			DamageLabel.alpha = 1f;
			damageVec.y = 1;


			isHitpointAnimation = true;


			float calcVal = 1; //分解数
			//めり込んだ値の正規化
			calcVal = HITPOINT_ANIMATION_TIME;
			if(cardParam.Hitpoint >= memHitpoint) {
				subHitpoint = (cardParam.Hitpoint-memHitpoint)*(1/calcVal);
			} else {
				subHitpoint = (memHitpoint-cardParam.Hitpoint)*(1/calcVal);
			}
			if(chip != null)
			{
				EffectUtility.CreateRecoveryChipEffect(chip.transform.localPosition);
			}
			// The recovery number shown is the requested amount, not the clamped gain.
			StartCoroutine(runHealLabelAnimation(hitpoint));
			isHealSucceeded = true;
		}

		return isHealSucceeded;
	}

	/// <summary>
	/// Shown only for enemies that have a recovery label. It waits 0.3 s, counts up to the amount
	/// in a fixed color, then yields until the label finishes.
	/// </summary>
	public IEnumerator runHealLabelAnimation(int hitpoint)
	{
		if(RecoveryPointLabel != null && !IsPlayer) {
			yield return new WaitForSeconds(0.3f);

			RecoveryPointLabel.start(0,hitpoint,new Color(1,0.4117647f,0.7058824f));
			
			while(RecoveryPointLabel.IsAnimation) {
				yield return null;
			}
		}
	}

	/// <summary>
	/// スキルを使えるか
	/// </summary>
	/// <returns><c>true</c>, if skill was enabled, <c>false</c> otherwise.</returns>
	public bool enableSkill(bool isBindEffect = true)
	{
		// Skill bind blocks use unless isBindEffect is false; otherwise CardParam decides, given
		// the total of the type 6 buff values.
		if(isSkillBind && isBindEffect) { return false; }
		return cardParam.enableCharacterSkill(getSkillPointBuffNum());
	}

	/// <summary>
	/// ユニットの選択状態をアクティブ状態にセット
	/// </summary>
	public void setTargetIconActive()
	{
		// Toggles selection, and the selection sound plays only when turning it on. removeTarget
		// forces it off without sound.
		isTargetIcon = !isTargetIcon;
		TargetIcon.SetActive(isTargetIcon);

		if(isTargetIcon)
		{
			SoundManager.Instance.PlaySE("SE_Puzzle5",1.0f,0,false); //ユニット選択時の音声を流す
		}
	}

	public void removeTarget() {
		isTargetIcon = false;
		TargetIcon.SetActive(isTargetIcon);
	}

	/// スキルブレイク
	/// <summary>
	/// タップされたら呼ばれるスキル使用メソッド
	/// </summary>
	/// <param name="receiver">Receiver.</param>
	public void UseCharacterSkill(GameObject receiver, string methodName, float waitTime = 0f, bool isSkillWait = true)
	{
		// Passes the type 6 buff total to CardParam, then redraws the gauge, which can play the
		// ready sound if the gauge is still full.
		cardParam.UseCharacterSkill(receiver, methodName, getSkillPointBuffNum(), waitTime, isSkillWait);
		updateGauge();
	}

	/// <summary>
	/// スキルidを指定してスキルを発動する
	/// </summary>
	/// <returns>成功でtrue</returns>
	public bool UseCharacterSkillBySkillId(int skillId, GameObject receiver, string methodName, float waitTime = 0.0f)
	{
		// Refused while the countdown is running. CardParam returns a cool time: a positive value
		// restarts the countdown and counts as success, while 0 counts as failure and leaves
		// turnCount untouched.
		int coolTime = 0;
		if(turnCount > 0) {
			return false;
		}
		coolTime = cardParam.UseCharacterSkillBySkillId(skillId, receiver, methodName, waitTime);
		if(coolTime > 0) {
			updateGauge();
			turnCount = coolTime;
			SetTurnCountLabel(turnCount);
		}
		return coolTime > 0;
	}

	/// <summary>
	/// スキルidを指定してスキルを発動する
	/// </summary>
	/// <returns>成功でtrue</returns>
	public bool UsePreemitiveSkillBySkillId(GameObject receiver, string methodName, float waitTime = 0.0f)
	{
		bool isEnableSkill = false;
		isEnableSkill = cardParam.UsePreemitiveSkillBySkillId(receiver, methodName, waitTime);

		return isEnableSkill;
	}

	/// <summary>
	/// Folds only buffs of the given type into defaultValue, then runs the result through the
	/// leader-skill step; with no buffs at all, defaultValue is returned without that step. An
	/// entry with a non-zero calc base is forced down the add path, where the manager computes the
	/// addition from the entry's own calc type and the unit's base stat. Multipliers compound, and
	/// a positive subtract value replaces the whole result: 100 with a 150 multiplier gives 150
	/// plus any added amount.
	/// </summary>
	public float skillEffectOnly(float defaultValue, AppDefine.ENCHANT_BUFF_TYPE buffType = AppDefine.ENCHANT_BUFF_TYPE.ATTACK_UP)
	{
		float ret = defaultValue;
		if(buffList.Count <= 0) { return ret;}
		
		float addValue = 0;
		float subValue = 0;
		float mulValue = 1.0f;
		
		foreach(StatusEnchantInfo info in buffList) {
			if(info.enchantType != (int)buffType) {
				continue;
			}
			AppDefine.ENCHANT_CALC_TYPE calcType = info.effectCalcType;
			if(info.effectCalcBase != 0 ) {
				calcType = AppDefine.ENCHANT_CALC_TYPE.ADD;
			}
			switch(calcType) {
			case AppDefine.ENCHANT_CALC_TYPE.ADD : addValue += battleManager.enchantCalculation(info.effectCalcType, info.effectValue, battleManager.getUnitSkillCalcBase((AppDefine.SkillCalcBase)info.effectCalcBase,this,0)); break;
			case AppDefine.ENCHANT_CALC_TYPE.MUL : mulValue *= info.effectValue / 100.0f; break;
			case AppDefine.ENCHANT_CALC_TYPE.SUB : subValue = info.effectValue; break;
			case AppDefine.ENCHANT_CALC_TYPE.DIA : mulValue *= info.effectValue / 100.0f; break;
			default : MBEDebug.LogWarning("BattleUnit calcAttackEnchantStatus EffectCalcType NOT Type");break;
			}
		}
		ret = (defaultValue * mulValue) + addValue;
		if(subValue > 0) { ret = subValue;}
		
		//ここでリーターンしています。終始リーダースキルを通してから返します。
		return battleManager.enchantByLeaderSkill(buffType, this, 0, 1, 0, ret);
		
	}

	/// <summary>
	/// Starts the countdown for the given skill without using it, but only when no countdown is
	/// running. A cool time of 0 becomes 1 turn, and an unknown id changes nothing.
	/// </summary>
	public void notUseSkillUpdateCoolTime(int skillId) {
		if(turnCount > 0) {
			return;
		}
		CharacterSkill useSkill = null;
		foreach(var skill in cardParam.CharacterSkillList) {
			if(skill.SkillId == skillId) {
				useSkill = skill;
				break;
			}
		}
		if(useSkill == null) { return;}
		turnCount = useSkill.CoolTime;
		if(turnCount == 0){turnCount = 1;}
		SetTurnCountLabel(turnCount);
	}

	public bool IsAlive()
	{
		bool isAlive = true;
		if(Hitpoint <= 0) {
			isAlive = false;
		}
		return isAlive;
	}

	/// <summary>
	/// A living unit can be attacked unless it is bound.
	/// </summary>
	public bool IsAttackEnable()
	{
		bool isEnable = true;
		// HP0は攻撃対象にできない
		if(!IsAlive()) {
			return false;
		}
		// バインドされてたら攻撃対象にならない
		if(isBind) {
			isEnable = false;
		}
		return isEnable;
	}

	/// <summary>
	/// Raises the press event.
	/// </summary>
	public void OnPress()
	{
		// Marks the start of a possible long press. Update fires the press handler after 0.5 s
		// unless OnRelease or OnDragOut clears the flag first.
		isPress = true;
		pressTime = Time.time;
	}

	/// <summary>
	/// Raises the release event.
	/// </summary>
	public void OnRelease()
	{
		isPress = false;
	}

	/// <summary>
	/// Raises the drag out event.
	/// </summary>
	public void OnDragOut()
	{
		isPress = false;
	}

	/// <summary>
	/// Raises the click event.
	/// </summary>
	public void OnClick()
	{
		// The tap handler fires only if the click lands within 0.5 s of the press, so a long press
		// is not also counted as a tap.
		if( Time.time < pressTime + 0.5f)		// 押した時間との差が一定以内ならば判定成功する
		{
			if(characterIconTouchFunc != null) characterIconTouchFunc( this );	// 範囲内ならばタッチイベントを呼び出す
		}
	}

	/// <summary>
	/// Null is ignored, so an existing manager is kept.
	/// </summary>
	public void SetBattleManager( IBattleUnitManager _manager )
	{
		if (_manager != null)
		{
			battleManager = _manager;
		}
	}

	/// <summary>
	/// Dead units and units without an alpha tween skip the fade and report it finished at once.
	/// Otherwise isFadeIn stays false until the tween's finish callback, which revivalAnimation
	/// waits on.
	/// </summary>
	public void StartFadeIn( bool isReset = false)
	{
		if (inTwnAlpha != null && IsAlive())
		{
			if(isReset) inTwnAlpha.ResetToBeginning();
			isFadeIn = false;
			inTwnAlpha.AddOnFinished(FinishedFadeIn);
			inTwnAlpha.enabled = true;
		}
		else
		{
			isFadeIn = true;
		}
	}
	
	protected void FinishedFadeIn()
	{
		isFadeIn = true;
	}

	public void StartFailureColor ()
	{
		if(failureTwnColor != null) {
			failureTwnColor.enabled = true;
		}
	}
	
	/// <summary>
	/// Enemies shrink with the scale tween and players use the color tween. Without the tween the
	/// finished flag is set at once, so callers polling IsFadeOut do not wait.
	/// </summary>
	public void StartFadeOut ( bool isReset)
	{
		if(!isPlayer) {
			if(outTwnScale != null)
			{
				if(isReset) outTwnScale.ResetToBeginning();
				isFadeOut = false;
				outTwnScale.AddOnFinished(FinishedFadeOut);
				outTwnScale.enabled = true;
			}
			else
			{
				isFadeOut = true;
			}
		} else {
			if(outTwnColor != null) {
				isFadeOut = false;
				outTwnColor.AddOnFinished(FinishedFadeOut);
				outTwnColor.enabled = true;
			} else {
				isFadeOut = true;
			}
		}
	}
	
	protected void FinishedFadeOut()
	{
		isFadeOut = true;
	}

	public void StartDropMoneyAnim ()
	{
		if (moneydropAnim != null) {
			moneydropAnim.gameObject.SetActive(true);
			SoundManager.Instance.PlaySE("SE_Puzzle14",0.5f,0,false);
		}
	}

	public void FinishedDropMoneyAnim () {
	}
	
	/// <summary>
	/// Releases what this unit created at run time: buff icons, the parent objects of the damage
	/// and attack labels, the drop effect, the count and recovery labels, and the loaded card and
	/// skill icon textures.
	/// </summary>
	public void PreDestroy()
	{
		if (buffIconList.Count > 0) {
			for(int i = 0; i < buffIconList.Count; ++i)
			{
				GameObject.Destroy(buffIconList[i].gameObject);
			}
			buffIconList.Clear();
		}
		if (buffIconPrefab != null) {
			buffIconPrefab = null;
		}
		if(skillIconTexture != null) {
			var tmp = skillIconTexture.gameObject.GetComponent<CardTexture>();
			tmp.UnLoadCardTexture(true);
			skillIconTexture = null;
		}
		if(moneydropAnim != null) {
			GameObject.Destroy(moneydropAnim);
		}
		if (DamageLabel != null) {
			GameObject.Destroy(((DamageLabel.transform).parent).gameObject);
		}
		if (atkLabel != null) {
			GameObject.Destroy(((atkLabel.transform).parent).gameObject);
		}
		if (damageLabals != null) {
			foreach (var label in damageLabals) {
				GameObject.Destroy(label);
			}
		}

		if(RecoveryPointLabel != null) {
			GameObject.Destroy(RecoveryPointLabel);
			RecoveryPointLabel = null;
		}
		cardTexture.UnLoadCardTexture(true);
	}

	void OnDestroy () {
	}

	/// <summary>
	/// Loads the failure art into failureTexture and leaves that object inactive.
	/// </summary>
	IEnumerator FailureReaderHeads() {
		CardTexture crdTexture = failureTexture.gameObject.GetComponent<CardTexture>();
		yield return StartCoroutine(crdTexture.Load(cardImgName, CardTexture.CardType.Failure, false));
		crdTexture.gameObject.SetActive(false);
	}

	/// <summary>
	/// Loads the skill icon art for players during Initialize and leaves that object inactive.
	/// </summary>
	IEnumerator SkillIconReaderHeads() {
		CardTexture crdTexture = skillIconTexture.gameObject.GetComponent<CardTexture>();
		yield return StartCoroutine(crdTexture.Load(cardImgName, CardTexture.CardType.Iconskill, false));
		crdTexture.gameObject.SetActive(false);
	}

	#region enchant
	public bool CheckBuffStatus() {
		bool result = false;
		if(buffList.Count > 0) {
			result = true;
		}
		return result;

	}
	public bool CheckDebuffStatus() {
		bool result = false;
		if(debuffList.Count > 0) {
			result = true;
		}
		return result;
	}

	private void AddEnchantCount() {
		enchantCount++;
	}

	/// <summary>
	/// Each slot is first cleared with the empty parameters, then looks only at the iconDispList
	/// entry at position ct. A normal entry fills the slot and advances ct; for a player, an entry
	/// of type 5 goes to SealIcon and ct stays where it is. Entries beyond the slot count are not
	/// shown.
	/// </summary>
	public void UpdateIconDisp() {
		int ct = 0;
		for(int i = 0; i < buffIconList.Count; ++i) {
			buffIconList[i].SetParam(0,0,-1,true);
			for(int i2 = ct; i2 < iconDispList.Count; ++i2) {
				if(iconDispList[i2].enchantType == 5 && IsPlayer) {
					SealIcon.SetParam(iconDispList[i2].enchantType,iconDispList[i2].effectPeriod,iconDispList[i2].effectAttribute,iconDispList[i2].isBuff);
					SealIcon.Enable ();
				} else {
					buffIconList[i].SetParam(iconDispList[i2].enchantType,iconDispList[i2].effectPeriod,iconDispList[i2].effectAttribute,iconDispList[i2].isBuff);
					++ct;
				}
				break;
			}
		}
	}

	/// <summary>
	/// バフデバフのアイコンを更新する
	/// </summary>
	private void UpdateIconList() {
		// Players list only active debuffs of types 2, 3 and 5. Enemies list every active buff and
		// debuff, sorted by enchantCount so older enchants come first. Entries with a period of 0
		// or less are never listed.
		if(CheckBuffStatus() || CheckDebuffStatus()) {
			if(isPlayer) {
				iconDispList.Clear();
				for(int i = 0; i < debuffList.Count; ++i) {
					if(debuffList[i].effectPeriod > 0) {
						if(debuffList[i].enchantType == 2 || debuffList[i].enchantType == 3 || debuffList[i].enchantType == 5) {
							iconDispList.Add(debuffList[i]);
						}
					}
				}
			} else {
				iconDispList.Clear();
				for(int i = 0; i < buffList.Count; ++i) {
					if(buffList[i].effectPeriod > 0) {
						iconDispList.Add(buffList[i]);
					}
				}
				for(int i = 0; i < debuffList.Count; ++i) {
					if(debuffList[i].effectPeriod > 0) {
						iconDispList.Add(debuffList[i]);
					}
				}

				iconDispList.Sort(delegate(StatusEnchantInfo a, StatusEnchantInfo b) {
					return (int)(a.enchantCount - b.enchantCount);
				});
			}
		} else {
			iconDispList.Clear();
		}
	}

	/// <summary>
	/// Removes the enchant status.
	/// </summary>
	public void RemoveEnchantStatus()
	{
		// Each removal runs the entry's callback first and steps the index back after Remove, so
		// the next entry, now at the same index, is not skipped.
		if(CheckBuffStatus()) {
			for(int i = 0; i < buffList.Count; ++i)
			{
				if(buffList[i].effectPeriod >= 0)
				{
					if(buffList[i].onRemoveCallBack != null)
					{
						buffList[i].onRemoveCallBack(buffList[i]);
					}
					this.buffList.Remove(buffList[i]);
					--i;
				}
			}
		}
		if(CheckDebuffStatus()) {
			for(int i = 0; i < debuffList.Count; ++i)
			{
				if(debuffList[i].effectPeriod >= 0)
				{
					// Debuffs also clear the flags set by EnchantImmdiateDebuff before their
					// callback runs.
					UnEnchantImmdiateDebuff(this, debuffList[i].enchantType);
					if(debuffList[i].onRemoveCallBack != null)
					{
						debuffList[i].onRemoveCallBack(debuffList[i]);
					}
					this.debuffList.Remove(debuffList[i]);
					--i;
				}
			}
		}

		UpdateIconList();
	}

	/// <summary>
	/// Updates the enchant status.
	/// </summary>
	public void UpdateEnchantStatus()
	{
		// Per-turn tick: positive periods drop by one, and an entry that reaches 0 is removed with
		// its callback. Negative periods never expire, and buffs of type 5 are skipped entirely. A
		// buff with period 2 survives one tick at 1 and is removed on the next.
		bool condition = false;
		if(CheckBuffStatus()) {
			for(int i = 0; i < buffList.Count; ++i)
			{
				if(buffList[i].effectPeriod >= 0)
				{
					if(buffList[i].enchantType == 5) {
						continue;
					}
					if(buffList[i].effectPeriod > 0) {
						buffList[i].effectPeriod --;
					}
					if(buffList[i].effectPeriod == 0)
					{
						if(buffList[i].onRemoveCallBack != null)
						{
							buffList[i].onRemoveCallBack(buffList[i]);
						}
						this.buffList.Remove(buffList[i]);
						--i;
						condition = true;
					}
				}
			}
		}
		if(CheckDebuffStatus()) {
			for(int i = 0; i < debuffList.Count; ++i)
			{
				if(debuffList[i].effectPeriod >= 0)
				{
					if(debuffList[i].effectPeriod > 0)
					{
						debuffList[i].effectPeriod --;
					}
					if(debuffList[i].effectPeriod == 0)
					{
						// Expiring debuffs clear their immediate flags, such as the bind flags,
						// before the callback runs.
						UnEnchantImmdiateDebuff(this, debuffList[i].enchantType);
						if(debuffList[i].onRemoveCallBack != null)
						{
							debuffList[i].onRemoveCallBack(debuffList[i]);
						}
						this.debuffList.Remove(debuffList[i]);
						--i;

						condition = true;
					}
				}
			}
		}
		// Rebuilds the display list after the removals above.
		UpdateIconList();

		// 自動で時間経過しやすい環境にするため、更新表示毎に動かす
		UpdateIconDisp();
	}

	/// <summary>
	/// ターンカウント更新
	/// </summary>
	public void updateTurnCount()
	{
		// Counts down one turn for living units unless the countdown is bound. A count already at
		// 0 is left alone and not redrawn.
		if(cardParam.Hitpoint > 0 && turnCount > 0 && !isTernCountBind) {
			turnCount--;
			if(turnCount <= 0) {
				turnCount = 0; 
			}
			SetTurnCountLabel(turnCount);
		}
	}

	/// <summary>
	/// Rebuilds the flat barrier from type 4 buffs. Add entries contribute their value directly;
	/// multiply entries with a calc base contribute that percentage of the source unit's stat,
	/// truncated. With calc base 1, a source attack of 300 and a value of 40, the entry adds 120.
	/// Multiply entries with base 0 are handled in calcDefenseEnchant.
	/// </summary>
	public void updateBuffDefensePoint()
	{
		int buffBarrierpointTmp = 0;
		if(buffList.Count > 0) {
			foreach(var info in buffList) {
				if(info.enchantType == 4) {
					if(info.effectCalcType == AppDefine.ENCHANT_CALC_TYPE.ADD ||
					   (info.effectCalcType == AppDefine.ENCHANT_CALC_TYPE.MUL && info.effectCalcBase != 0)) {

						float enchantValue = 0;
						switch(info.effectCalcBase) {
						case 1 : enchantValue = info.originUnit.Attackpoint; break;
						case 2 : enchantValue = info.originUnit.Hitpoint; break;
						case 3 : enchantValue = info.originUnit.Recoverpoint; break;
						case 4 : enchantValue = info.originUnit.HitpointMax; break;
						default :break;
						}
						switch(info.effectCalcType) {
						case AppDefine.ENCHANT_CALC_TYPE.ADD : enchantValue = info.effectValue; break;
						case AppDefine.ENCHANT_CALC_TYPE.SUB : enchantValue = info.effectValue; break;
						case AppDefine.ENCHANT_CALC_TYPE.MUL : enchantValue = (int)(enchantValue * (info.effectValue / 100.0f)); break;
						case AppDefine.ENCHANT_CALC_TYPE.DIA : enchantValue = (int)(enchantValue * (info.effectValue / 100.0f)); break;
						default : MBEDebug.LogWarning("BattleUnit calcAttackEnchantStatus EffectCalcType NOT Type");break;
						}
						buffBarrierpointTmp += (int)(enchantValue);
					}
				} 
			}
		}
		BuffBarrierpoint = buffBarrierpointTmp;
	}

	public bool AddEnchantBuff(BattleUnit _unit, CharacterBaseCalc _baseCalc, bool _effectPlay = true)
	{
		// Builds a buff from the skill's base-calc fields: OffsetType2 is the enchant type,
		// OffsetValue1 the value, baseCalcValue the calc base, OffsetType1 the calc type and
		// OffsetValue2 the period. A non-zero OffsetType3 makes OffsetValue3 the attribute filter.
		// The trigger check is bypassed for type 4; otherwise a failed check adds nothing and
		// returns false.
		if(!isTypeMatch(_baseCalc.baseCalcOffsetType3, _baseCalc.baseCalcOffsetValue3) && _baseCalc.baseCalcOffsetType2 != 4) {
			return false;
		}
		int tmpEnchantCount = 0;
		// Only enemies consume an enchant count; player buffs keep enchantCount 0, and their icons
		// are not sorted.
		if(IsPlayer) {
		} else {
			AddEnchantCount();
			tmpEnchantCount = EnchantCount;
		}
		StatusEnchantInfo _info = new StatusEnchantInfo();
		_info.enchantType = _baseCalc.baseCalcOffsetType2;
		_info.effectValue = _baseCalc.baseCalcOffsetValue1;
		_info.effectCalcBase = _baseCalc.baseCalcValue;
		_info.effectCalcType = (AppDefine.ENCHANT_CALC_TYPE)_baseCalc.baseCalcOffsetType1;
		_info.effectPeriod = _baseCalc.baseCalcOffsetValue2;
		_info.originUnit = _unit;
		_info.enchantCount = tmpEnchantCount;
		_info.isBuff = true;

		if(_baseCalc.baseCalcOffsetType3 != 0) {
			_info.effectAttribute = _baseCalc.baseCalcOffsetValue3;
		}

		// Type 6 raises the current skill max by the value, and its removal restores the card's
		// base max. Type 10 adds a tenth of the value to the skill time, so 20 adds 2.0: a running
		// timer is extended, an idle one is reset, and the callback subtracts the time again.
		if(_info.enchantType == 6) {
			currentSkillPointMax += (int)_info.effectValue;
			_info.onRemoveCallBack = onRemoveSkillPointBuffCallBack;
		} else if(_info.enchantType == 10){
			float tmpValue = _baseCalc.baseCalcOffsetValue1 * 0.1f;
			ControlTimeManager.Instance.SkillAdditiveTime += tmpValue;
			if(ControlTimeManager.Instance.IsStart) {
				ControlTimeManager.Instance.AddTime(tmpValue);
			} else {
				ControlTimeManager.Instance.Reset();
			}
			_info.onRemoveCallBack = onRemoveSkillAdditiveTime;
		}

		buffList.Add(_info);
		UpdateIconList();
		UpdateIconDisp();
		// Visual effects are optional. Type 9 also adds the computed power-up to TotalAttack and
		// animates the attack label after 0.25 s, so CreateLabelsObject must have created
		// atkLabel.
		if(_effectPlay) {
			switch(_info.enchantType) {
			case 4: EffectUtility.CreateDamageCutSkillEffect(gameObject.transform.position, isPlayer); break;
			case 1: EffectUtility.CreateAttackBuffSkillEffect(gameObject.transform.position, isPlayer); break;
			case 3: EffectUtility.CreateRecoveryBuffSkillEffect(gameObject.transform.position, isPlayer); break;
			case 9: 
				EffectUtility.CreateAttackBuffSkillEffect(gameObject.transform.position, isPlayer); 
				TotalAttack += powerUpCalculation(_info, _unit);
				StartCoroutine(atkLabel.AddPointAndBigAnim_Wait(TotalAttack, 0.25f));
				break;
			}
		}
		return true;
	}

	public void AddEnchantBuff( StatusEnchantInfo enchantInfo, bool _effectPlay = true )
	{
		// Copies a ready-made entry instead of reading skill fields. The attribute filter passes
		// when it matches this unit, is -1, or the type is 4. Type 10 gets no time handling here,
		// and type 5 has its own effect below.
		if(enchantInfo.effectAttribute != (int)Attribute && enchantInfo.effectAttribute != -1 && enchantInfo.enchantType != 4) {
			return;
		}
		int tmpEnchantCount = 0;
		if(IsPlayer) {
		} else {
			AddEnchantCount();
			tmpEnchantCount = EnchantCount;
		}
		StatusEnchantInfo _info = new StatusEnchantInfo();
		_info.enchantType = enchantInfo.enchantType;
		_info.effectValue = enchantInfo.effectValue;
		_info.effectCalcBase = enchantInfo.effectCalcBase;
		_info.effectCalcType = enchantInfo.effectCalcType;
		_info.effectPeriod = enchantInfo.effectPeriod;
		_info.originUnit = enchantInfo.originUnit;
		_info.enchantCount = tmpEnchantCount;
		_info.isBuff = true;
		_info.effectAttribute = enchantInfo.effectAttribute;
		
		if(_info.enchantType == 6) {
			currentSkillPointMax += (int)_info.effectValue;
			_info.onRemoveCallBack = onRemoveSkillPointBuffCallBack;
		}
		
		buffList.Add(_info);
		UpdateIconList();
		UpdateIconDisp();
		if(_effectPlay) {
			switch(_info.enchantType) {
			case 4: EffectUtility.CreateDamageCutSkillEffect(gameObject.transform.position, isPlayer); break;
			case 1: EffectUtility.CreateAttackBuffSkillEffect(gameObject.transform.position, isPlayer); break;
			case 3: EffectUtility.CreateRecoveryBuffSkillEffect(gameObject.transform.position, isPlayer); break;
			case 5: EffectUtility.CreateAutoRecoveryBuffSkillEffect(gameObject.transform.position); break;
			}
		}
	}

	/// <summary>
	/// NONE and unlisted categories always match; ATTRIBUTE and CATEGORY compare value with this
	/// unit's own. MULTIATTRIBUTE reads value as decimal flags: the ones digit is compared with
	/// attribute 5, the tens digit with 4, and so on up to the hundred-thousands digit with 0. Any
	/// digit equal to 1 whose attribute equals this unit's gives a match, so 100010 matches
	/// attributes 4 and 0.
	/// </summary>
	public bool isTypeMatch(int type, int value)
	{
		bool rtn = false;
		switch((AppDefine.TriggerTypeCategory)type) {
		case AppDefine.TriggerTypeCategory.NONE : return true;
		case AppDefine.TriggerTypeCategory.ATTRIBUTE : return value == (int)Attribute;
		case AppDefine.TriggerTypeCategory.CATEGORY : return value == (int)Category;
		case AppDefine.TriggerTypeCategory.MULTIATTRIBUTE : 
			rtn = false;
			int colorFlagComp = 5;
			int deg = 1;
			while(colorFlagComp >= 0) {
				int flgNum = value;
				flgNum = flgNum / deg;
				if(flgNum % 10 == 1) {
					rtn |= (int)Attribute == colorFlagComp;
				}
				colorFlagComp --;
				deg *= 10;
			}
			return rtn;
		}
		return true;
	}

	/// <summary>
	/// Delegates the amount to the manager, using the entry's calc type and value and the chosen
	/// base stat of the given unit.
	/// </summary>
	public int powerUpCalculation(StatusEnchantInfo info, BattleUnit unit)
	{
		return (int)battleManager.enchantCalculation(info.effectCalcType, info.effectValue, battleManager.getUnitSkillCalcBase((AppDefine.SkillCalcBase)info.effectCalcBase, unit, 0));
	}

	/// <summary>
	/// Removes every type 3 debuff and clears its immediate flags; addDamage calls this on each
	/// hit. No removal callback runs here.
	/// </summary>
	public void removeSleepState() {
		if(debuffList.Count > 0) {
			for(int i = 0; i < debuffList.Count; ++i) {
				if(debuffList[i].enchantType == 3) {
					UnEnchantImmdiateDebuff(this, debuffList[i].enchantType);
					debuffList.Remove(debuffList[i]);
					--i;
				}
			}
		}
	}

	public bool AddEnchantDebuff( BattleUnit _unit, CharacterBaseCalc _baseCalc, bool isEffect )
	{
		// Returns false only when the trigger check fails.
		if(!isTypeMatch(_baseCalc.baseCalcOffsetType3, _baseCalc.baseCalcOffsetValue3)) {
			return false;
		}
		// The counter is bumped here for every unit and again below for enemies, so enemy enchant
		// counts advance by two per debuff.
		AddEnchantCount();
		if(isEffect) {
			EffectUtility.CreateDebuffSkillEffect((AppDefine.ENCHANT_DEBUFF_TYPE)_baseCalc.baseCalcOffsetType2, gameObject.transform.position);
		}
		// OffsetValue2 serves both as the period and as the immediate amount: THREAT adds that
		// many turns and CHARGE_DOWN removes that many skill points.
		EnchantImmdiateDebuff(_unit, _baseCalc.baseCalcOffsetType2, _baseCalc.baseCalcOffsetValue2);
		if(_baseCalc.baseCalcOffsetValue2 == 0 || _baseCalc.baseCalcOffsetType2 == 4 || _baseCalc.baseCalcOffsetType2 == 7) { return true;} //0以下になることはないので終了
		
		int tmpEnchantCount = 0;
		if(IsPlayer) {
		} else {
			AddEnchantCount();
			tmpEnchantCount = EnchantCount;
		}
		StatusEnchantInfo _info = new StatusEnchantInfo();
		_info.enchantType = _baseCalc.baseCalcOffsetType2;
		_info.effectValue = _baseCalc.baseCalcOffsetValue1;
		_info.effectCalcBase = _baseCalc.baseCalcValue;
		_info.effectCalcType = (AppDefine.ENCHANT_CALC_TYPE)_baseCalc.baseCalcOffsetType1;
		_info.effectPeriod = _baseCalc.baseCalcOffsetValue2;
		_info.originUnit = _unit;
		_info.enchantCount = tmpEnchantCount;
		_info.isBuff = false;

		if(_baseCalc.baseCalcOffsetType3 != 0) {
			_info.effectAttribute = _baseCalc.baseCalcOffsetValue3;
		}


		// A debuff of the same type already present is refreshed instead of stacked, and the new
		// entry is discarded. For type 6 the time penalty is swapped: an old value of 30 and a new
		// one of 50 give +3.0 then -5.0, a net 2.0 less skill time. Other types only extend the
		// period if the new one is longer.
		foreach(var info in debuffList) 
		{
			if(info.enchantType != _baseCalc.baseCalcOffsetType2) {
				continue;
				}
			if(info.enchantType == 6) {
				info.effectPeriod = _baseCalc.baseCalcOffsetValue2;
				float tmpValue = info.effectValue * 0.1f;
				ControlTimeManager.Instance.SkillAdditiveTime += tmpValue;
				info.effectValue = _baseCalc.baseCalcOffsetValue1;
				tmpValue = info.effectValue * 0.1f;
				ControlTimeManager.Instance.SkillAdditiveTime -= tmpValue;
			} else if(info.effectPeriod < _baseCalc.baseCalcOffsetValue2) {
				info.effectPeriod = _baseCalc.baseCalcOffsetValue2;
			}
			UpdateIconList();
			UpdateIconDisp();
			return true;
		}

		// A new type 6 debuff cuts skill time by a tenth of its value and restores it on removal;
		// type 5 gets the seal removal callback.
		if(_info.enchantType == 6) {
			float tmpValue = _baseCalc.baseCalcOffsetValue1 * 0.1f;
			ControlTimeManager.Instance.SkillAdditiveTime -= tmpValue;
			_info.onRemoveCallBack = onRemoveTimeDelayDebuffCallBack;
		} else if(_info.enchantType == 5) {
			_info.onRemoveCallBack = onRemoveAttackSealDebuffCallBack;
		}
		debuffList.Add(_info);
		UpdateIconList();
		UpdateIconDisp();
		return true;
	}

	/// <summary>
	/// Copy variant: it applies the immediate part using the entry's period, stops if that period
	/// is 0, and otherwise adds a copy. Unlike the skill variant it does not merge with an existing
	/// entry of the same type; type 6 also resets the timer, and type 5 greys out a player and
	/// starts the seal effect.
	/// </summary>
	public void AddEnchantDebuff( StatusEnchantInfo enchantInfo, bool isEffect )
	{
		AddEnchantCount();
		EnchantImmdiateDebuff(enchantInfo.originUnit, enchantInfo.enchantType, enchantInfo.effectPeriod);
		if(enchantInfo.effectPeriod == 0) { return; }
		
		int tmpEnchantCount = 0;
		if(IsPlayer) {
		} else {
			AddEnchantCount();
			tmpEnchantCount = EnchantCount;
		}
		StatusEnchantInfo _info = new StatusEnchantInfo();
		_info.enchantType = enchantInfo.enchantType;
		_info.effectValue = enchantInfo.effectValue;
		_info.effectCalcBase = enchantInfo.effectCalcBase;
		_info.effectCalcType = enchantInfo.effectCalcType;
		_info.effectPeriod = enchantInfo.effectPeriod;
		_info.originUnit = enchantInfo.originUnit;
		_info.enchantCount = tmpEnchantCount;
		_info.isBuff = false;
		_info.effectAttribute = enchantInfo.effectAttribute;
		
		
		if(_info.enchantType == 6) {
			float tmpValue = _info.effectValue * 0.1f;
			ControlTimeManager.Instance.SkillAdditiveTime -= tmpValue;
			ControlTimeManager.Instance.Reset();
			
			_info.onRemoveCallBack = onRemoveTimeDelayDebuffCallBack;
		} else if(_info.enchantType == 5){
			if(IsPlayer) {
				GraySprite.SetActive(true);
				startSealedDebuffEffect();
			}
			_info.onRemoveCallBack = onRemoveAttackSealDebuffCallBack;
		}
		
		debuffList.Add(_info);
		UpdateIconList();
		UpdateIconDisp();
	}

	/// <summary>
	/// 即時発動デバフ
	/// </summary>
	/// <param name="_unit">Unit.</param>
	/// <param name="_type">Type.</param>
	public void EnchantImmdiateDebuff(BattleUnit _unit, int _type, float _value)
	{
		// Sets the flags each debuff type imposes. PARALYSIS blocks skills and the turn countdown;
		// SLEEP also blocks targeting and shows GraySprite; SEAL blocks targeting; THREAT adds
		// _value turns; CHARGE_DOWN removes _value skill points without redrawing the gauge.
		AppDefine.ENCHANT_DEBUFF_TYPE tmpType = (AppDefine.ENCHANT_DEBUFF_TYPE)_type;
		switch(tmpType) {
		case AppDefine.ENCHANT_DEBUFF_TYPE.POISON : break;
		case AppDefine.ENCHANT_DEBUFF_TYPE.PARALYSIS : 
			isSkillBind = true;
			isTernCountBind = true;
			break;
		case AppDefine.ENCHANT_DEBUFF_TYPE.SLEEP : 
			isBind = true;
			isSkillBind = true;
			isTernCountBind = true;
			GraySprite.SetActive(true);
			break;
		case AppDefine.ENCHANT_DEBUFF_TYPE.THREAT :
			turnCount += (int)_value;
			SetTurnCountLabel(turnCount);
			break;
		case AppDefine.ENCHANT_DEBUFF_TYPE.SEAL : 
			isBind = true;
			break;
		case AppDefine.ENCHANT_DEBUFF_TYPE.TIME_DELAY : break;
		case AppDefine.ENCHANT_DEBUFF_TYPE.CHARGE_DOWN : 

			decrementSkillPoint((int)_value, false, false);
			break;
		}
	}

	/// <summary>
	/// Uns the enchant immdiate debuff.
	/// 実行関数：RemoveEnchantStatus / UpdateEnchantStatus
	/// </summary>
	/// <param name="_unit">Unit.</param>
	/// <param name="_type">Type.</param>
	public void UnEnchantImmdiateDebuff(BattleUnit _unit, int _type)
	{
		// Clears the flags set by EnchantImmdiateDebuff; THREAT turns and lost skill points are
		// not given back. SLEEP and SEAL hide GraySprite only for players, and SEAL also disables
		// SealIcon for players and plays a refresh effect for every unit.
		AppDefine.ENCHANT_DEBUFF_TYPE tmpType = (AppDefine.ENCHANT_DEBUFF_TYPE)_type;
		switch(tmpType) {
		case AppDefine.ENCHANT_DEBUFF_TYPE.POISON : break;
		case AppDefine.ENCHANT_DEBUFF_TYPE.PARALYSIS : 
			isSkillBind = false;
			isTernCountBind = false;
			break;
		case AppDefine.ENCHANT_DEBUFF_TYPE.SLEEP : 
			isBind = false;
			isSkillBind = false;
			isTernCountBind = false;
			if(IsPlayer) {
				GraySprite.SetActive(false);
			}
			break;
		case AppDefine.ENCHANT_DEBUFF_TYPE.THREAT : break;
		case AppDefine.ENCHANT_DEBUFF_TYPE.SEAL : 
			isBind = false;
			if (IsPlayer) {
				GraySprite.SetActive(false);
				SealIcon.Disable ();
			}
			EffectUtility.CreateEffect("skill_reflesh", gameObject.transform.position, true);
			break;
		}
	}

	/// <summary>
	/// Collects add, multiply and subtract terms from type 1 buffs and hands them, with the raw
	/// attack and the combo, to the manager's leader-skill step, which produces the final value.
	/// With no buffs, the neutral terms 0, 1 and 0 are passed; two 150 multipliers compound to
	/// 2.25.
	/// </summary>
	public float calcAttackEnchant(float _attack, int combo = -1)
	{
		if(buffList.Count <= 0) { 
			return battleManager.enchantByLeaderSkill(AppDefine.ENCHANT_BUFF_TYPE.ATTACK_UP, this, 0, 1.0f, 0, _attack, combo);
		}
		
		float result = _attack;
		
		float addValue = 0;
		float subValue = 0;
		float mulValue = 1.0f;
		
		foreach(StatusEnchantInfo info in buffList) {
			if(info.enchantType == 1) {
				float tmpResult = result;
				switch(info.effectCalcType) {
				case AppDefine.ENCHANT_CALC_TYPE.ADD : addValue += info.effectValue; break;
				case AppDefine.ENCHANT_CALC_TYPE.MUL : mulValue *= info.effectValue / 100.0f; break;
				case AppDefine.ENCHANT_CALC_TYPE.SUB : subValue = info.effectValue; break;
				case AppDefine.ENCHANT_CALC_TYPE.DIA : mulValue *= info.effectValue / 100.0f; break;
				default : MBEDebug.LogWarning("BattleUnit calcAttackEnchantStatus EffectCalcType NOT Type");break;
				}
			}
		}
		
		result = battleManager.enchantByLeaderSkill(AppDefine.ENCHANT_BUFF_TYPE.ATTACK_UP, this, addValue, mulValue, subValue, _attack, combo);
		
		return result;
	}
	
	/// <summary>
	/// Calcs the defense enchant.
	/// </summary>
	/// <returns>The defense enchant.</returns>
	/// <param name="_damage">Damage.</param>
	public float calcDefenseEnchant(float _damage, AppDefine.ChipAttribute _attribute)
	{
		// Each type 4 buff whose attribute filter is unset or matches the hit subtracts an amount.
		// The calc base picks the source's stat (HP and HP max only for enemy sources), otherwise
		// the running damage is used; multiply takes that percentage, subtract uses its flat
		// value, and add subtracts nothing. So 500 damage with a 30 multiply on base 0 becomes
		// 350. The leader-skill cut follows, then the barrier, and the result is floored at 0.
		if(buffList.Count <= 0) {
			return battleManager.enchantDamageCutByLeaderSkill(_damage, _attribute);
		}
		
		float result = _damage;
		
		foreach(StatusEnchantInfo info in buffList) {
			if(info.enchantType == 4) {
				if(info.effectAttribute >= 0 && info.effectAttribute != (int)_attribute) {
					continue;
				}
				//レアリティ防衛力UP
				if(info.effectCalcType == AppDefine.ENCHANT_CALC_TYPE.ADD && info.effectCalcBase != 0) {
					continue;
				}
				float tmpInt = result;
				switch(info.effectCalcBase) {
				case 1 :
					tmpInt = info.originUnit.Attackpoint;
					break;
				case 2 :
					if(!info.originUnit.IsPlayer) {
						tmpInt = info.originUnit.Hitpoint;
					}
					break;
				case 3 :
					tmpInt = info.originUnit.Recoverpoint;
					break;
				case 4 :
					if(!info.originUnit.IsPlayer) {
						tmpInt = info.originUnit.HitpointMax;
					}
					break;
				default :break;
				}
				switch(info.effectCalcType) {
				case AppDefine.ENCHANT_CALC_TYPE.ADD : tmpInt = 0; break;
				case AppDefine.ENCHANT_CALC_TYPE.MUL : tmpInt *= info.effectValue / 100.0f; break;
				case AppDefine.ENCHANT_CALC_TYPE.SUB : tmpInt = info.effectValue; break;
				case AppDefine.ENCHANT_CALC_TYPE.DIA : tmpInt *= info.effectValue / 100.0f; break;
				default : MBEDebug.LogWarning("BattleUnit calcAttackEnchantStatus EffectCalcType NOT Type");break;
				}
				result -= tmpInt;
			}
		}
		
		result = battleManager.enchantDamageCutByLeaderSkill(result, _attribute);
		result -= buffBarrierpoint;
		if(buffBarrierpoint <= 0) {
			buffBarrierpoint = 0;
		}
		if(result < 0) {result = 0;}
		return result;
	}
	
	/// <summary>
	/// For type 2 buffs, multipliers compound, adds are summed, and a positive subtract value
	/// replaces the result. 1000 with a 120 multiply and a 50 add gives 1250; a subtract of 300
	/// would give 300.
	/// </summary>
	public int calcHitpointEnchant(int _hp)
	{
		if(buffList.Count <= 0) { return _hp; }
		
		float result = _hp;
		
		float addValue = 0;
		float subValue = 0;
		float mulValue = 1.0f;
		
		foreach(StatusEnchantInfo info in buffList) {
			if(info.enchantType == 2) {
				float tmpResult = result;
				switch(info.effectCalcType) {
				case AppDefine.ENCHANT_CALC_TYPE.ADD : addValue += info.effectValue; break;
				case AppDefine.ENCHANT_CALC_TYPE.MUL : mulValue *= info.effectValue / 100.0f; break;
				case AppDefine.ENCHANT_CALC_TYPE.SUB : subValue = info.effectValue; break;
				case AppDefine.ENCHANT_CALC_TYPE.DIA : mulValue *= info.effectValue / 100.0f; break;
				default : MBEDebug.LogWarning("BattleUnit calcAttackEnchantStatus EffectCalcType NOT Type");break;
				}
			}
		}
		
		result = (int)((_hp * mulValue) + addValue);
		if(subValue > 0) {
			result = subValue;
		}
		return (int)result;
	}
	
	/// <summary>
	/// Same rule for type 3 buffs on recovery: 200 with a 150 multiply gives 300.
	/// </summary>
	public int calcRecoveryEnchant(int _recovery)
	{
		if(buffList.Count <= 0) { return _recovery; }
		
		float result = _recovery;
		
		float addValue = 0;
		float subValue = 0;
		float mulValue = 1.0f;
		
		foreach(StatusEnchantInfo info in buffList) {
			if(info.enchantType == 3) {
				switch(info.effectCalcType) {
				case AppDefine.ENCHANT_CALC_TYPE.ADD : addValue += info.effectValue; break;
				case AppDefine.ENCHANT_CALC_TYPE.MUL : mulValue *= info.effectValue / 100.0f; break;
				case AppDefine.ENCHANT_CALC_TYPE.SUB : subValue = info.effectValue; break;
				case AppDefine.ENCHANT_CALC_TYPE.DIA : mulValue *= info.effectValue / 100.0f; break;
				default : MBEDebug.LogWarning("BattleUnit calcRecoveryEnchant EffectCalcType NOT Type");break;
				}
			}
		}
		
		result = (int)((_recovery * mulValue) + addValue);
		if(subValue > 0) {
			result = subValue;
		}
		return (int)result;
	}
	#endregion

	/// <summary>
	/// Plays a random attack voice only when a voice resource name longer than one character
	/// exists, and returns whether it tried.
	/// </summary>
	public bool PlayAttackVoice()
	{
		if(ResourceVoice.Length > 1) {
			SoundManager.Instance.PlayRandomVoice(ResourceVoice, SoundManager.SituationType.btattack, 0.5f, true, 0f);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Resets the current max to the card's base SkillpointMax when a type 6 buff is removed.
	/// </summary>
	public void onRemoveSkillPointBuffCallBack(StatusEnchantInfo info)
	{
		if(info == null) {
			return;
		}
		if(info.enchantType == 6) {
			currentSkillPointMax = SkillpointMax;
		}
	}

	/// <summary>
	/// Undoes the time bonus added by a type 10 buff in AddEnchantBuff and resets the timer.
	/// </summary>
	public void onRemoveSkillAdditiveTime(StatusEnchantInfo info)
	{
		if(info == null) {
			return;
		}
		if(info.enchantType == 10) {
			ControlTimeManager.Instance.SkillAdditiveTime -= info.effectValue * 0.1f;
			ControlTimeManager.Instance.Reset();
		}
	}

	/// <summary>
	/// Gives back the skill time taken by a type 6 debuff, resets the timer and plays a refresh
	/// effect at the timer object's position.
	/// </summary>
	public void onRemoveTimeDelayDebuffCallBack(StatusEnchantInfo info)
	{
		if(info == null) {
			return;
		}
		if(info.enchantType == 6) {
			ControlTimeManager.Instance.SkillAdditiveTime += info.effectValue * 0.1f;
			ControlTimeManager.Instance.Reset();
			EffectUtility.CreateEffect("skill_reflesh", (Vector2)ControlTimerObject.Instance.gameObject.transform.position, true);
		}
	}

	/// <summary>
	/// Clears GraySprite and the seal effect for players and enemies alike, and plays a refresh
	/// effect at the unit.
	/// </summary>
	public void onRemoveAttackSealDebuffCallBack(StatusEnchantInfo info)
	{
		EffectUtility.CreateEffect("skill_reflesh", (Vector2)transform.position, true);
		GraySprite.SetActive(false);
		endSealedDebuffEffect();
	}

	/// <summary>
	/// Sum of the type 6 buff values, passed to CardParam when checking or using a skill.
	/// </summary>
	public int getSkillPointBuffNum()
	{
		int buffNum = 0;
		foreach(StatusEnchantInfo info in buffList) {
			if(info.enchantType == 6) {
				buffNum += (int)info.effectValue;
			}
		}
		return buffNum;
	}

	/// <summary>
	/// Builds the effect name from the attribute, such as ChargeEffectBlue. The effect reports to
	/// the receiver set by SetReceiver.
	/// </summary>
	public void createPowerChargeEffect()
	{
		string effectName = "ChargeEffect";
		switch(Attribute) {
		case AppDefine.ChipAttribute.RED:    effectName += "Red"; break;
		case AppDefine.ChipAttribute.GREEN:  effectName += "Green"; break;
		case AppDefine.ChipAttribute.BLUE:   effectName += "Blue"; break;
		case AppDefine.ChipAttribute.YELLOW: effectName += "Yellow"; break;
		case AppDefine.ChipAttribute.PURPLE: effectName += "Purple"; break;
		}
		SoundManager.Instance.PlaySE("SE_Puzzle10",0.5f,0,false);
		EffectManager.Instance.CreateEffect(effectName, (Vector2)transform.position, receiver, methodName, true);
	}

	/// <summary>
	/// Runs only when a movement object exists; otherwise it ends at once and the callback is never
	/// invoked.
	/// </summary>
	public IEnumerator attackAction(System.Action callBack = null)
	{
		if(movementObject != null) {
			yield return StartCoroutine(movementObject.attackStart(callBack));
		}
	}

	public IEnumerator attackEndAction(System.Action callBack = null)
	{
		if(movementObject != null) {
			yield return StartCoroutine(movementObject.attackEndStart(callBack));
		}
	}

	/// <summary>
	/// Starting idle motion shows the card texture and stopping it hides the texture; both do
	/// nothing without a movement object.
	/// </summary>
	public void idolStart(float delay = 0f)
	{
		if(movementObject != null) {
			movementObject.idolPlay(delay);
			UITexture uTexture = cardTexture.GetComponent<UITexture>();
			uTexture.alpha = 1f;
		}
	}

	public void idolStop()
	{
		if(movementObject != null) {
			UITexture uTexture = cardTexture.GetComponent<UITexture>();
			uTexture.alpha = 0f;
			movementObject.idolStop();
		}
	}

	/// <summary>
	/// Tutorial variant: loads a supplied texture, then shares it with both attack textures.
	/// </summary>
	public IEnumerator LoadUnitResouceTutorial(Texture texture)
	{
		yield return StartCoroutine(cardTexture.Load(texture));
		UITexture crdTexture = cardTexture.gameObject.GetComponent<UITexture>();
		UITexture atkTexture = attackActionTexture.gameObject.GetComponent<UITexture>();
		UITexture atkEndTexture = attackEndActionTexture.gameObject.GetComponent<UITexture>();
		if(crdTexture != null && atkTexture != null) {
			atkTexture.mainTexture = crdTexture.mainTexture;
		}
		if(crdTexture != null && atkEndTexture != null) {
			atkEndTexture.mainTexture = crdTexture.mainTexture;
		}
	}

	/// <summary>
	/// Holds isAnimation for the whole revival. The reborn effect plays, its notice triggers the
	/// fade-in, and the coroutine returns only after the effect ends and isFadeIn is true.
	/// </summary>
	public IEnumerator revivalAnimation()
	{
		isAnimation = true;
		EffectObject effect = EffectUtility.CreateEffect("skill_en_reborn", (Vector2)gameObject.transform.position, true);
		effect.effectNoticeEvent = revivalEffectNotice;
		SoundManager.Instance.PlaySE("SE_Gacha5",0.5f,0,false);
		yield return StartCoroutine(EffectUtility.WaitEffectAnimationFinish(effect));
		while(!isFadeIn) {
			yield return null;
		}
		isAnimation = false;
	}

	public void revivalEffectNotice()
	{
		// Enemies are reset to full scale and made fully transparent before the alpha fade; their
		// fade-out shrinks them with a scale tween.
		if(!IsPlayer) {
			gameObject.transform.localScale = Vector3.one;
			gameObject.GetComponent<UIWidget>().color = Color.clear;
		}
		StartFadeIn(true);
	}

	/// <summary>
	/// After loading, the attack and attack-end textures reuse the loaded image, so all three poses
	/// show the same art.
	/// </summary>
	public IEnumerator LoadUnitResouce(string name, CardTexture.CardType type, bool useDefault = true)
	{
		yield return StartCoroutine(cardTexture.Load(name, type, useDefault));
		UITexture crdTexture = cardTexture.gameObject.GetComponent<UITexture>();
		UITexture atkTexture = null;
		UITexture atkEndTexture = null;
		if(attackActionTexture != null) {
			atkTexture = attackActionTexture.gameObject.GetComponent<UITexture>();
		}
		if(attackEndActionTexture != null) {
			atkEndTexture = attackEndActionTexture.gameObject.GetComponent<UITexture>();
		}
		if(crdTexture != null && atkTexture != null) {
			atkTexture.mainTexture = crdTexture.mainTexture;
		}
		if(crdTexture != null && atkEndTexture != null) {
			atkEndTexture.mainTexture = crdTexture.mainTexture;
		}
	}

	[System.Serializable]
	public class DamageLabelInfo
	{
		/// <summary>
		/// Damage amount and display color for one queued hit.
		/// </summary>
		public int damage;
		public Color color;

		public DamageLabelInfo() {
			damage = 0;
			color = Color.white;
		}
		public DamageLabelInfo(int damage, Color color) {
			this.damage = damage;
			this.color = color;
		}
	}

	[System.Serializable]
	public class StatusEnchantInfo
	{
		/// <summary>
		/// One buff or debuff entry. The defaults give a permanent entry (period -1) with no
		/// attribute filter (-1). The save-data constructor leaves originUnit null and enchantCount
		/// at 0.
		/// </summary>
		public int enchantType;
		public int effectCalcBase;
		public AppDefine.ENCHANT_CALC_TYPE effectCalcType;
		public float effectValue;
		public int effectPeriod;
		public BattleUnit originUnit;
		public OnRemoveCallBack onRemoveCallBack;
		public int effectAttribute;
		public int enchantCount;
		public bool isBuff;

		public delegate void OnRemoveCallBack(StatusEnchantInfo info);

		public StatusEnchantInfo() {
			this.enchantType = 0;
			this.effectCalcBase = 0;
			this.effectCalcType = AppDefine.ENCHANT_CALC_TYPE.ADD;
			this.effectValue = 0;
			this.effectPeriod = -1;
			this.effectAttribute = -1;
			this.onRemoveCallBack = null;
			this.isBuff = true;
		}
		public StatusEnchantInfo(global::BattleManager.BattleAutoSaveData.BuffInfo info) {
			this.enchantType = info.enchantType;
			this.effectCalcBase = info.effectCalcBase;
			this.effectCalcType = (AppDefine.ENCHANT_CALC_TYPE)info.effectCalcType;
			this.effectValue = info.effectValue;
			this.effectPeriod = info.effectPeriod;
			this.effectAttribute = info.effectAttribute;
			this.originUnit = null;
			this.onRemoveCallBack = null;
			this.isBuff = info.isBuff;
		}
	}

#region powerupUnit
	/// <summary>
	/// True only when the power-up is armed, not yet done, and HP is at or below the trigger
	/// percentage of the buffed max. A trigger of 30 with a max of 1000 fires at 300 HP or less.
	/// </summary>
	public bool CheckPowerUp()
	{
		bool isPowUp = false;
		if(!IsPowerUp || isFinishPowerUp) {
			return isPowUp;
		}
		float triggerPer = cardParam.PowerupTriggerValue / 100.0f;
		int triggerHp = (int)(HitpointMax * triggerPer);
		if(Hitpoint <= triggerHp) {
			isPowUp = true;
		}
		return isPowUp;
	}

    public IEnumerator PlayPowerUpEffect()
    {
        // プレイヤーの場合は行わない
        if (isPlayer) {
            yield break;
        }
        // IsPowerUpEffect stays false for the whole sequence and turns true only after the blink
        // tween ends. The order is: first effect and body tween, sprite swap once the body tween
        // ends, then the second effect with the scale and blink tweens.
        IsPowerUpEffect = false;
        IsPowChangeSprite = true;

        EffectUtility.CreateUnitPowerUpEffect(transform.position); //エフェクト1
        twnPowerup_1.Play(true); // 敵ユニット自体の動き
        yield return StartCoroutine(twnPowerup_1.WaitTween()); //ユニットの動きが終わるまで待つ

        // スプライトを入れ替え
        yield return StartCoroutine(ChangePowerUpSprite()); // カードステータス変更、絵柄の入れ替え

        EffectUtility.CreateUnitPowerUpEffect2(transform.position); //エフェクト2
        twnPowerup_2.Play(true); // 絵柄の拡大縮小
        twnPowerup_3.Play(true); // 絵柄の点滅
        yield return StartCoroutine(twnPowerup_3.WaitTween());
        
        IsPowerUpEffect = true;
    }

    public IEnumerator ChangePowerUpSprite()
	{
        // プレイヤーの場合は行わない
		if(isPlayer) {
			yield break;
		}
		// Switches to the power-up art and marks the power-up finished before loading, so
		// CheckPowerUp stops firing while the load runs.
		cardImgName = cardParam.PowerupSpriteName;
		IsFinishPowerUp = true;
		yield return StartCoroutine(LoadUnitResouce(cardImgName, CardTexture.CardType.Full, false));
	}

    public IEnumerator LoadPowerUpSprite()
	{
        // プレイヤーの場合は行わない
        if (isPlayer) {
			yield break;
		}
		// Preloads the asset bundle that ChangePowerUpSprite later loads the power-up art from.
		string resourcePath = CardTexture.getAssetBundlePath(cardParam.PowerupSpriteName, CardTexture.CardType.Full);
		yield return StartCoroutine(AssetBundleManager.Instance.LoadSingle(resourcePath, typeof(Texture2D), true));
	}
#endregion powerupUnit

	#region characterEnchantEffect
	/// <summary>
	/// Starts the sealed debuff effect.
	/// </summary>
	public void startSealedDebuffEffect()
	{
		// Only one seal effect exists at a time; any existing one is destroyed first.
		if(sealedDebuffEffect != null) {
			endSealedDebuffEffect();
		}
		sealedDebuffEffect = EffectUtility.CreateEffect("skill_en_Sealed2",transform.position,true);
	}
	
	/// <summary>
	/// Ends the sealed debuff effect.
	/// </summary>
	public void endSealedDebuffEffect()
	{
		if(sealedDebuffEffect == null) {
			return;
		}
		sealedDebuffEffect.DestroyEffect();
		sealedDebuffEffect = null;
	}
	#endregion
	#region debugCharacterEnchant
	/// <summary>
	/// Returns an empty string, as does clearDrawStatus.
	/// </summary>
	public string debugDrawStatus()
	{
		string result = string.Empty;
		return result;
	}
	
	public string clearDrawStatus()
	{
		string result = string.Empty;
		return result;
	}
	#endregion
}
