/*
 * Manages one side's battle units; the shared code uses IsPlayer to tell the player side from the
 * enemy side. It keeps the unit list and a PhaseManager whose NextPhase and ReservePhase are set
 * by the phaseUpdate and phaseOnChange handlers, each naming its successor, so the side moves
 * through attack, damage, spark, failure cut-in, fade-out and end. Callbacks assigned through the
 * setter properties carry phase changes, taps, attacks and debuffs out of the class, and
 * onChangePhaseEvent must be set before any handler that invokes it runs. Animation waits share
 * animatinoCount: addUnitAnimation counts animating units and parks the follow-up phase in
 * ReservePhase, and onAnimationEnd applies it once the count reaches zero. Target picking draws a
 * weighted lot over target types, attack points scale with chain length and combination, and the
 * skill coroutines play enemy animations, apply damage, heals, buffs, debuffs or revivals, then
 * fire their end callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class IBattleUnitManager : MonoBehaviour
{

	/// <summary>
	/// Receives the attackers, the attacking side's target lot table and a preselected target, and
	/// returns values keyed by unit index; invokeDamageSkill reads the entry for the attacker's own
	/// index as the base for its drain heal.
	/// </summary>
	public delegate Dictionary<int,float> AttackEvent(List<AppDefine.AttackerInfo> attackerList,Dictionary<AppDefine.TARGET_LOT_TYPE,int> targetLotTable, BattleUnit targetUnit);
	public delegate List<AppDefine.DamageInfo> AttackProcess(AppDefine.ChipAttribute attribute, int num, int combination);
	public delegate void UnitEvent(BattleUnit unit);
	public delegate void ChipEvent(ChipObject chip);
	public delegate void NoticeEvent();
	public delegate void PhaseEvent(AppDefine.BATTLE_PHASE phase,bool isPlayer);
	/// <summary>
	/// Returns the units that a debuff actually landed on; invokeEnchantSkill uses an empty result
	/// to skip the debuff animation.
	/// </summary>
	public delegate List<BattleUnit> DebuffInvocationEvent(BattleUnit unit,CharacterBaseCalc baseCalc,BattleUnit target,bool isEffect = true);

	private const float ENEMY_UNIT_SCALE = 1.0f;
	/// <summary>
	/// Longest time, in seconds, that failureCutInUpdate waits for the cut-in callback before
	/// moving on to fade-out anyway.
	/// </summary>
	private const float FAILURE_EFFECT_MAX_TIME = 20.0f;

	[SerializeField]
	protected Transform				unitObjectParent;
	[SerializeField]
	protected GameObject			prefabBattleUnit;
	[SerializeField]
	protected PhaseManager			phaseManager = new PhaseManager();
	[SerializeField]
	protected List<BattleUnit>		battleUnitList = new List<BattleUnit>();
	[SerializeField]
	protected List<BattleUnit>		resetChipUnitList = new List<BattleUnit>();
	[SerializeField]
	private Animator sparkBg;
	[SerializeField]
	protected GameObject            chipPanelRoot;
	[SerializeField]
	protected BattleUnit            targetUnit;                     // for debug

	public	float	ALL_ATTACK_ADJUST_VALUE = 0.5f;                 // 全体攻撃の影響が思っているより強いため軽減する係数

	protected ChipManager           chipManager;
	protected AttackProcess         attackProcess;                  // attackメソッド参照用デリゲート
	protected UnitEvent             onPushUnitTouchEvent;           // BattleUnit制御コールバック
	protected UnitEvent             onPushUnitPressEvent;           // BattleUnit制御コールバック
	protected NoticeEvent           skillEndEvent;                  // BattleUnit制御コールバック
	protected ChipEvent             onPushChipEvent;                // 入力チップ制御コールバック
	protected PhaseEvent            onChangePhaseEvent;             // フェーズ変更制御コールバック
	protected NoticeEvent           runActionNoticeEvent;           // アクションを呼ぶときのコールバック関数
	protected AttackEvent           attackEvent;                    // BattleManager::attackメソッドの呼び出し
	protected DebuffInvocationEvent debuffEvent;					// BattleManager::addEnchantDebuffメソッドの呼び出し

	protected Dictionary<AppDefine.ChipAttribute , AppDefine.ChipAttribute>     attributeStrongList = new Dictionary<AppDefine.ChipAttribute, AppDefine.ChipAttribute>();
	// 属性相関表に合わせて、弱点属性も入れる

	protected Dictionary<AppDefine.ChipAttribute , AppDefine.ChipAttribute>     attributeWeakList = new Dictionary<AppDefine.ChipAttribute, AppDefine.ChipAttribute>();

	/// <summary>
	/// Weight per target-selection type, read by getAttackTarget and passed to attackEvent as this
	/// side's lot table; createTargetLotTable fills it.
	/// </summary>
	protected Dictionary<AppDefine.TARGET_LOT_TYPE, int> targetLotTable = new Dictionary<AppDefine.TARGET_LOT_TYPE, int>();
	protected bool                  isDie			= false;						// 壊滅フラグ               


	/// <summary>
	/// Number of units still playing the current animation; addUnitAnimation sets it and
	/// removeAnimation counts it down, and the reserved phase is applied when it reaches zero.
	/// </summary>
	protected int                   animatinoCount;                 // 演出が完了するまで待つカウント
	protected int                   enchantCount;                   // エンチャントエフェクト制御のアニメーションカウント

	/// <summary>
	/// Seconds left before the failure cut-in is treated as finished; createFailureCutIn resets it
	/// and failureCutInUpdate counts it down.
	/// </summary>
	private float                   failureCutinTimer;              // 壊滅演出フェーズ用タイマー
	protected bool                  isFailueCutInEnd = false;       // 壊滅演出終了フラグ
	protected bool                  isLastWave = false;				// 最後のウェーブフラグ

	[SerializeField]
	protected bool                  isEndAction = true;             // アクション完了フラグ

	/// <summary>
	/// Defeated units keyed by UnitIndex with their card image name; a non-empty list routes
	/// damage-end into the spark phase and decides which units spark and which one the failure
	/// cut-in shows.
	/// </summary>
	protected Dictionary<int , string> failureNameList = new Dictionary<int, string>(); // 壊滅リスト
	// 関数ポインタのコールバックを入れてもらう
	public UnitEvent OnPushUnitTouchEvent {
		set{
			onPushUnitTouchEvent = value;
		}
	}

	// 関数ポインタのコールバックを入れてもらう
	public UnitEvent OnPushUnitPressEvent {
		set {
			onPushUnitPressEvent = value;
		}
	}

	// 関数ポインタのコールバックを入れてもらう
	public NoticeEvent SkillEndEvent {
		set {
			skillEndEvent = value;
		}
	}

	// 関数ポインタのコールバックを入れてもらう
	public ChipEvent OnPushChipEvent {
		set {
			onPushChipEvent = value;
		}
	}

	//	開始演出、終了演出用フェーズ変更をすなる場合
	public PhaseEvent PhaseOnChangeEvent {
		set {
			onChangePhaseEvent = value;
		}
	}

	// 関数ポインタのコールバックを入れてもらう
	public NoticeEvent RunActionNoticeEvent {
		set {
			runActionNoticeEvent = value;
		}
	}

	// 関数ポインタのコールバックを入れてもらう
	public AttackEvent RunAttackEvent {
		set {
			attackEvent = value;
		}
	}
	// 関数ポインタのコールバックを入れてもらう
	public DebuffInvocationEvent DebuffEvent {
		set {
			debuffEvent = value;
		}
	}

	/// <summary>
	/// True while no action is in progress; isReadyChangeNextPhase requires it before it reports
	/// that the side can advance.
	/// </summary>
	public bool IsEndAction {
		get {
			return isEndAction;
		}
	}

	public int UnitCount {
		get {
			return battleUnitList.Count;
		}
	}

	public bool IsLastWave {
		set {
			isLastWave = value;
		}
	}

	//	イベント制御で外部から登録する時用
	public int EnchantCount {
		get {
			return enchantCount;
		}
	}

	/// <summary>
	/// The base class reports 0 for both hit point values; subclasses that track a side total
	/// override them.
	/// </summary>
	public virtual int HitPoint
	{
		get
		{
			return 0;
		}
	}

	public virtual int HitPointMax
	{
		get
		{
			return 0;
		}
	}

	protected virtual bool IsPlayer
	{
		get
		{
			return false;
		}
	}

	// フィールドの入力インスタンスをセットする
	public ChipManager SetChipManager
	{
		set{
			chipManager = value;
		}
	}

	// デバック取得用
	public BattleUnit DebugTargetBattleUnit
	{
		get {
			return targetUnit;
		}
	}
	// 共通制御メソッド
	//	バトルマネージャーのHPの制御が終わったあとに、ユニットの情報を破棄する
	public virtual void preFinalize() {

	}
	
	// バトル開始処理
	public virtual bool startStep() {
		return false;
	}

	// 戦闘可能状態を調べる 調べた後に、戦闘不能なら負けシーンに飛ぶ
	public virtual bool checkBattleEnable() {
		return false;
	}

	//    実行アクション
	//    フィールドから有効なチップ情報を受け取ったときの行動
	protected virtual void runAction() {
	}

	
	// 攻撃を受ける処理
	public virtual Dictionary<int,float> beAttacked( List<AppDefine.AttackerInfo> attackerList, Dictionary<AppDefine.TARGET_LOT_TYPE, int> opponentTargetLotTable, BattleUnit targetUnit) {
		return null;
	}


	//	演出制御フェーズ
	protected virtual void phaseUpdateSpark() {
		sparkUpdate();
	}

	//	終了演出制御フェーズ
	protected virtual void phaseUpdateFailure() {
		failureCutInUpdate();
	}

	//	消滅の制御フェーズ
	protected virtual void phaseUpdateFadeOut() {
		failureUnitUpdate();
	}

	//	演出制御フェーズ
	protected virtual void phaseUpdateChipReset() {

		// Once phaseOnChangeChipReset has cleared the list, the next update sees it empty and
		// moves on to chip-reset end.
		if( resetChipUnitList.Count <= 0 ) {
			phaseManager.NextPhase = AppDefine.BATTLE_PHASE.PHASE_CHIP_RESET_END;
		}
	}

	//	スキル演出制御フェーズ
	protected virtual void phaseUpdateSkill() {
	}

	// ポインタに登録する
	protected virtual void phaseOnChangeWaitAttack() {

		// If units are still animating, ATTACK is only reserved and is entered when onAnimationEnd
		// brings the count to zero; otherwise it starts on the next phase change.
		if( animatinoCount > 0 ) {
			//	攻撃アニメーションが再生中なら、攻撃アニメーションが終わるまで待つ
			phaseManager.ReservePhase = AppDefine.BATTLE_PHASE.PHASE_ATTACK;
		}else {
			phaseManager.NextPhase = AppDefine.BATTLE_PHASE.PHASE_ATTACK;
		}
	}

	// 攻撃実行フェーズ
	protected virtual void phaseOnChangeAttack() {
		// 攻撃してHPを減らす
		runAction();
	}

	// ダメージ演出フェーズ
	protected virtual void phaseOnChangeDamage() {

		// Invoke on an unassigned delegate throws NullReferenceException, so PhaseOnChangeEvent
		// has to be set before damage phases run.
		onChangePhaseEvent.Invoke(AppDefine.BATTLE_PHASE.PHASE_DAMAGE, IsPlayer);
	}

	// ダメージ演出終了フェーズ
	protected virtual void phaseOnChangeDamageEnd() {

		onChangePhaseEvent.Invoke(AppDefine.BATTLE_PHASE.PHASE_DAMAGE_END, IsPlayer);

		//  スパーク用チェック
		if( failureNameList.Count > 0 ) {
			// Any unit recorded by addFailureList sends the side into the spark phase, and
			// listeners hear about it at once; with none the damage sequence ends directly.
			phaseManager.NextPhase = AppDefine.BATTLE_PHASE.PHASE_SPARK;

			onChangePhaseEvent.Invoke(AppDefine.BATTLE_PHASE.PHASE_SPARK, IsPlayer);

		} else {
			phaseManager.NextPhase = AppDefine.BATTLE_PHASE.PHASE_END;
		}
	}

	// スキル演出実行フェーズ
	protected virtual void phaseOnChangeSkill() {
	}

	// スキル演出終了フェーズ
	protected virtual void phaseOnChangeSkillEnd() {
		// The skill-end listener is told before the side returns to WAIT, so it sees the finished
		// state of the skill.
		notifySkillEnd();
		phaseManager.NextPhase = AppDefine.BATTLE_PHASE.PHASE_WAIT;
	}

	// 壊滅演出実行フェーズ
	protected virtual void phaseOnChangeFailure() {

		onChangePhaseEvent.Invoke(AppDefine.BATTLE_PHASE.PHASE_FAILURE, IsPlayer);

		//  壊滅演出
		createFailureCutIn();
	}

	// 壊滅演出終了フェーズ
	protected virtual void phaseOnChangeFailureEnd() {
		endAction();
	}

	// スパーク演出実行フェーズ
	protected virtual void phaseOnChangeSpark() {
		//  敵スパーク演出
		startSparkUnit();
	}

	// スパーク演出終了フェーズ
	protected virtual void phaseOnChangeSparkEnd() {
	}

	// 壊滅演出実行フェーズ
	protected virtual void phaseOnChangeFadeOut() {
	}

	// 壊滅演出終了フェーズ
	protected virtual void phaseOnChangeFadeOutEnd() {
		//  戦闘終了
		onChangePhaseEvent.Invoke(AppDefine.BATTLE_PHASE.PHASE_FADEOUT_END, IsPlayer);

		// Both phases are set to WAIT and the reserve is applied right away, which leaves nothing
		// queued once the fade-out completes.
		phaseManager.NextPhase 		= AppDefine.BATTLE_PHASE.PHASE_WAIT;
		phaseManager.ReservePhase 	= AppDefine.BATTLE_PHASE.PHASE_WAIT;
		phaseManager.changeReservePhase();
	}

	// リセット演出実行フェーズ
	protected virtual void phaseOnChangeChipReset() {
		if( resetChipUnitList.Count > 0 ) {
			//  入力リセット演出
			resetChipUnitList.Clear();
		} 
	}
	
	// リセット演出終了フェーズ
	protected virtual void phaseOnChangeChipResetEnd() {

		onChangePhaseEvent.Invoke(AppDefine.BATTLE_PHASE.PHASE_CHIP_RESET_END, IsPlayer);
		phaseManager.NextPhase = AppDefine.BATTLE_PHASE.PHASE_END;
	}

	// 終了演出実行フェーズ
	protected virtual void phaseOnChangePhaseEnd() {
		//  演出終了
		endAction();
		// endAction has already queued WAIT; this update then settles the manager into WAIT with
		// no next phase before listeners are told the sequence ended.
		phaseManager.update( AppDefine.BATTLE_PHASE.PHASE_WAIT, AppDefine.BATTLE_PHASE.PHASE_NONE);

		onChangePhaseEvent.Invoke(AppDefine.BATTLE_PHASE.PHASE_END, IsPlayer);
	}

	//  ダメージ演出処理
	protected void changePhaseDamage() {

		//  アニメーション開始
		addUnitAnimation(AppDefine.BATTLE_PHASE.PHASE_DAMAGE, AppDefine.BATTLE_PHASE.PHASE_DAMAGE_END);
	}

	//  受け取り終了 次のフェーズに移る
	public void changePhaseReceive() {
		// Applies whatever phase was reserved; callers use it when an external step they waited on
		// has finished.
		phaseManager.changeReservePhase();
	}

	// エンチャントエフェクトの制御用
	public void addEnchantCount() {
		enchantCount++;
	}

	// 応援キャラの返すポインタを返す
	public BattleUnit getFriendUnit() {
		// Returns the first unit with the HELPER job, or null when the list has none.
		foreach(BattleUnit unit in battleUnitList) {
			if(unit.CardJob == CardParam.CARD_JOB.HELPER) {
				return unit;
			}
		}
		return null;
	}

	// リーダーキャラのユニットを返すポインタを返す
	public BattleUnit getLeaderUnit() {
		// The leader is kept at position 0 of the unit list, so this returns null only for an
		// empty list.
		return getUnitByIndex(0);
	}

	//  failureNameListの要素を追加する
	public void addFailureList( BattleUnit unit ) {
        // Keyed by UnitIndex, so a unit reported twice keeps its first entry and the second call
        // does nothing.
        if( failureNameList.ContainsKey( unit.UnitIndex ) == false ) {
            failureNameList.Add( unit.UnitIndex , unit.CardImgName );
        }
	}

	// 生きていて、スキルが使用可能なユニットのリストを取得する
    public List<BattleUnit> getEnableSkillUnitList() {

        List<BattleUnit> unitList = new List<BattleUnit>();

        foreach( BattleUnit unit in battleUnitList ) {

			// A unit qualifies when its turn counter has run down to 0 or below, it is not
			// skill-bound and it still has hit points.
			if (unit.TurnCount <= 0 && !unit.IsSkillBind && unit.Hitpoint > 0)
			{
                unitList.Add(unit);
            }
        }

		return unitList;
	}

	// 次のフェーズに遷移したいか
	public bool isReadyChangeNextPhase()
	{    
		// True only when the current phase is WAIT, next and reserve are each WAIT or NONE, and
		// isEndAction is set; any queued phase or running action keeps it false.
		bool flag = false;      // フラグ
		// 現在のフェイズが終了状態
		if (phaseManager.CurrentPhase == AppDefine.BATTLE_PHASE.PHASE_WAIT) {
			if (phaseManager.NextPhase == AppDefine.BATTLE_PHASE.PHASE_WAIT || phaseManager.NextPhase == AppDefine.BATTLE_PHASE.PHASE_NONE) {
				if (phaseManager.ReservePhase == AppDefine.BATTLE_PHASE.PHASE_WAIT || phaseManager.ReservePhase == AppDefine.BATTLE_PHASE.PHASE_NONE) {
					if (isEndAction == true) {
						//  何も動いていないので次のフェーズに移行できる
						flag = true;
					}
				}
			}
		}

        return flag;
	}

	// ユニットの出現用シーンを再生する
	public void startFadeInOfUnit()
	{
		foreach (BattleUnit unit in battleUnitList)
		{
			// Null slots are skipped, so a partly filled list can still fade in.
			if(unit != null) { 
				unit.StartFadeIn(false);
			}
		}
	}

	// ユニットが登場終了したか
	public bool isFinishFadeInOfUnit()
	{
		// Null slots count as finished, and an empty list reports true right away.
		bool ret = true;
        foreach (BattleUnit unit in battleUnitList)
        {
            if (unit != null && unit.IsFadeIn == false)
            {
                ret = false;
            }
        }

		return ret;
	}

	// 攻撃してくる敵をランダムで返す
	protected BattleUnit getRandomAttackTarget()
	{
		// Makes up to ten random draws for a unit with SimulateHP above 0, then falls back to the
		// first such unit in list order, and returns null when none exist. The list must hold at
		// least one entry, because Random.Range(0, 0) returns 0 and indexing an empty list throws.
		int pos = 0;
		int maxCount = battleUnitList.Count;
		int chokeCount = 0;
		int chokeMaxCount = 10;

		BattleUnit attackUnit = null;

		// 無限ループ防止
		chokeCount = 0;
		while(chokeCount < chokeMaxCount) {

			pos = UnityEngine.Random.Range(0 , maxCount);

			// pos位置にいるのがenemyならそのユニットを返す
			BattleUnit unitDate = battleUnitList[pos];
			if (unitDate != null && unitDate.SimulateHP > 0) {
				attackUnit = unitDate;
				break;
			}
			chokeCount++;
		}

		// 攻撃ターゲットが見つからなかったときは、普通にループして探す
		if (attackUnit == null) {
			// The linear scan guarantees a hit whenever a live unit exists, even if all ten random
			// draws landed on dead or null slots.
			foreach (BattleUnit unitDate in battleUnitList) {
				if (unitDate != null && unitDate.SimulateHP > 0) {
					attackUnit = unitDate;
					break;
				}
			}
		}
		return attackUnit;
	}

	// 引数で指定したポジション番号のUnitを返す
	public BattleUnit getUnitByIndex( int index )
	{
		// Out-of-range indexes, including any index on an empty list, return null instead of
		// throwing.
		if( index < 0 || battleUnitList.Count <= index ) {
			return null;
		}

		return battleUnitList[ index ];
	}

	// 引数で指定したポジションのブキが生きているか
	public bool isUnitAliveByIndex( int index )
    {
		if( index < 0 || battleUnitList.Count <= index ) {
			return false;
		}

		return battleUnitList[ index ].IsAlive();
    }

	// 味方ユニットのバフ状態を解除
	public virtual void buffEndAction()
	{

	}

	// 攻撃力デバッグ用
	protected virtual List<AppDefine.AttackerInfo> getAttackerList( AppDefine.PuzzleAction action )
	{

		// Only units whose attribute matches the chain's attribute and that can attack contribute;
		// each gets its enchanted default attack scaled by chain length and combination.
		List<AppDefine.AttackerInfo> attackInfo = new List<AppDefine.AttackerInfo>();

		foreach( BattleUnit unit in battleUnitList ) {

			if( unit.Attribute != action.attribute ) {
				continue;
			}

			if( false == unit.IsAttackEnable() ) {
				continue;
			}
            AppDefine.AttackerInfo info = new AppDefine.AttackerInfo( unit );
			// calcAttackEnchant applies the unit's enchantments to its default attack for this
			// combination before the chain and combo multipliers.
			info.point = calcAttackPoint( unit.calcAttackEnchant(unit.DefaultAttack,action.combination), action );
            attackInfo.Add( info );
		}

		return attackInfo;
	}

	//	攻撃力計算
	protected virtual float calcAttackPoint( float attackPoint, AppDefine.PuzzleAction action )
	{

		//	４つ以上つなげたら、25%ずつボーナス
		int adjust_n = action.num - 3;
		if( 0 > adjust_n ) {
			adjust_n = 0;
		}
		// Chain multiplier: 3 gives 1.0, 4 gives 1.25 and 5 gives 1.5, while the branch below
		// overrides short chains at 0.25 per chip, so 2 gives 0.5 and 0 gives 0. With a 1000 base,
		// num 5 and combination 1 (no combo bonus) the result is 1500.
		float adjust = 1f + ( 0.25f * adjust_n );

		// つなげる数がデフォルトの数字未満だったら計算
		if( action.num <= 2 ) {
			// 25%ずつ
			adjust = 0.25f * action.num;
		}

        // The combo bonus multiplies on top of the chain multiplier, so both bonuses compound.
        float adjust_combi = calcCombinationBonus( action.combination );

        return attackPoint * adjust * adjust_combi;
	}

	/// <summary>
	/// Same scaling as the PuzzleAction overload, except chains of 2 or fewer stay at 1.0 because
	/// there is no short-chain branch here.
	/// </summary>
	protected virtual float calcAttackPoint(float attackPoint, int num, int combination) {

		//	４つ以上つなげたら、25%ずつボーナス
		int adjust_n = num - 3;
		if (0 > adjust_n) {
			adjust_n = 0;
		}
		float adjust = 1f + 0.25f * adjust_n;

		float adjust_combi = calcCombinationBonus(combination);

		return attackPoint * adjust * adjust_combi;
	}

	// 攻撃ターゲットを返す
	// ターゲット選択は、輪抽選で決める
	protected BattleUnit getAttackTarget( AppDefine.AttackerInfo attackerInfoList ,Dictionary<AppDefine.TARGET_LOT_TYPE,int> lotTable, bool isUseWeekDamageChoice = true)
	{
		// Picks a selection type by weighted lot, runs the matching picker, and falls back to a
		// random live unit when the picker returns nothing usable.
		BattleUnit attackUnit = null;

		// The weights are summed and one value is drawn from 0 to total minus 1; with all weights
		// 0 the draw is 0 and the type stays RANDOM.
		int lotTotal = 0;
		AppDefine.TARGET_LOT_TYPE targetChoiceType = AppDefine.TARGET_LOT_TYPE.RANDOM;
		foreach( KeyValuePair<AppDefine.TARGET_LOT_TYPE,int> tmpList in lotTable ) {
			lotTotal += tmpList.Value;
		}

		// ランダムで値を決める
		int lotRandom = UnityEngine.Random.Range(0, lotTotal);

		// 抽選位置
		int lotTarget = 0;

		// Entries are walked in dictionary enumeration order, and an entry wins when its weight
		// plus the weights before it reach the draw. With weights A=30 then B=70: a draw of 30
		// picks A, since 30+0 ≥ 30, and 31 picks B, since 70+30 ≥ 31.
		foreach( KeyValuePair<AppDefine.TARGET_LOT_TYPE,int> tmpList in lotTable ) {

			// Zero-weight entries are never chosen, but their 0 still passes through the running
			// offset.
			if (tmpList.Value > 0) {
				targetChoiceType = tmpList.Key;

				// 抽選に当たれば、脱ループする
				if (tmpList.Value + lotTarget >= lotRandom) {
					break;
				}
			}

			lotTarget += tmpList.Value;
		}

		// Each type maps to one picker; an unknown type behaves as RANDOM.
		switch (targetChoiceType) {
			case AppDefine.TARGET_LOT_TYPE.RANDOM:
				attackUnit = getRandomAttackTarget();
				break;

			case AppDefine.TARGET_LOT_TYPE.HITPOINT_LOW:
				attackUnit = getLowHitpointTarget();
				break;

			case AppDefine.TARGET_LOT_TYPE.HITPOINT_HIGH:
				attackUnit = getHighHitpointTarget();
				break;
			
			case AppDefine.TARGET_LOT_TYPE.DAMAGE:
				// With isUseWeekDamageChoice false, the DAMAGE branch leaves the target null, so
				// the fallback below chooses at random.
				if(isUseWeekDamageChoice) {
					attackUnit = getWeakTarget(attackerInfoList,0,0);
				}
				break;

			case AppDefine.TARGET_LOT_TYPE.ATTRIBUTE_LOW:
				attackUnit = getLowAttributeTarget();
				break;

			case AppDefine.TARGET_LOT_TYPE.ATTRIBUTE_HIGH:
				attackUnit = getHighAttributeTarget();
				break;

			default:
				attackUnit = getRandomAttackTarget();
				break;
		}

		// 通らない処理
		if (attackUnit == null || attackUnit.IsAlive() == false) {
			// Covers pickers that return null or a dead unit, for example the attribute pickers,
			// which can return a unit that is already down.
			attackUnit = getRandomAttackTarget();
		}

		return attackUnit;
	}

    //  属性数の少ない属性のキャラを返す
    protected BattleUnit getLowAttributeTarget() {

        // Counts live units per attribute, takes the attribute with the fewest, and returns a
        // random unit of that attribute.
        Dictionary<AppDefine.ChipAttribute, int> attributeList = new Dictionary<AppDefine.ChipAttribute, int>();
        BattleUnit attackUnit = null;
        AppDefine.ChipAttribute attribute = AppDefine.ChipAttribute.NONE;

        //  属性毎の人数を列挙する
        foreach( BattleUnit unit in battleUnitList ) {

            // Only units with SimulateHP above 0 are counted, so simulated deaths already lower
            // the tallies.
            if( unit != null && unit.SimulateHP > 0 ) {

                if( attributeList.ContainsKey( unit.Attribute ) ) {
                    attributeList[ unit.Attribute ]++;
                } else {
                    attributeList.Add( unit.Attribute , 1 );
                }
            }
        }

        //  対象属性の抽出
        int tmpBense = 0;   // 値が同じ場合はFORしてきたほうが優先
        foreach( KeyValuePair<AppDefine.ChipAttribute, int> tmp in attributeList ) {

            // A strict comparison keeps the first attribute enumerated on a tie; with RED 2 and
            // BLUE 1, BLUE wins. With no live units the attribute stays NONE.
            if(  tmpBense == 0 || tmp.Value < tmpBense ) {

                attribute = tmp.Key;
                tmpBense = tmp.Value;
            }
        }

        //  選択属性と合致したユニットを抽出
        List<BattleUnit> targetList = new List<BattleUnit>();

        // This pass does not check hit points, so a dead unit of the chosen attribute can be
        // returned; getAttackTarget catches that with its IsAlive fallback.
        foreach( BattleUnit tmp in battleUnitList ) {

            if( tmp != null && tmp.Attribute == attribute ) {

                targetList.Add( tmp );
            }
        }

        //  選択属性のキャラからランダムにターゲットを選ぶ
        if( targetList.Count > 0 ) {
            // Random.Range with an int upper bound excludes that bound, so every entry in the list
            // can be drawn.
            attackUnit = targetList[ UnityEngine.Random.Range( 0 , targetList.Count ) ];
        }

        return attackUnit;
    }

    //  属性数の多い属性のキャラを返す
    protected BattleUnit getHighAttributeTarget() {

        // Mirrors getLowAttributeTarget but takes the attribute with the most live units.
        Dictionary<AppDefine.ChipAttribute, int> attributeList = new Dictionary<AppDefine.ChipAttribute, int>();
        BattleUnit attackUnit = null;
        AppDefine.ChipAttribute attribute = AppDefine.ChipAttribute.NONE;

        //  属性毎の人数を列挙する
        foreach( BattleUnit unit in battleUnitList ) {

            if( unit != null && unit.SimulateHP > 0 ) {

                if( attributeList.ContainsKey( unit.Attribute ) ) {
                    attributeList[ unit.Attribute ]++;
                } else {
                    attributeList.Add( unit.Attribute , 1 );
                }
            }
        }

        //  対象属性の抽出
        int tmpBense = 0;   // 値が同じ場合はFORしてきたほうが優先
        foreach( KeyValuePair<AppDefine.ChipAttribute, int> tmp in attributeList ) {

            // A tie keeps the attribute enumerated first; with RED 2 and BLUE 2, RED wins.
            if( tmpBense == 0 || tmp.Value > tmpBense ) {

                attribute = tmp.Key;
                tmpBense = tmp.Value;
            }
        }

        //  選択属性と合致したユニットを抽出
        List<BattleUnit> targetList = new List<BattleUnit>();

        foreach( BattleUnit tmp in battleUnitList ) {

            if( tmp != null && tmp.Attribute == attribute ) {

                targetList.Add( tmp );
            }
        }

        //  選択属性のキャラからランダムにターゲットを選ぶ
        if( targetList.Count > 0 ) {
            attackUnit = targetList[ UnityEngine.Random.Range( 0 , targetList.Count ) ];
        }

        return attackUnit;
    }

	// 最大HPのキャラを返す
	protected BattleUnit getHighHitpointTarget()
	{
		// Returns the living unit with the highest Hitpoint, or null when all are dead.
		BattleUnit attackUnit = null;
		foreach( BattleUnit unit in battleUnitList ) {

			if( unit.IsAlive() == false ) {
				continue;
			}

			// The strict greater-than keeps the earlier unit on equal hit points.
			if( attackUnit == null || unit.Hitpoint > attackUnit.Hitpoint ) {
				attackUnit = unit;
			}
		}

		return attackUnit;
	}

	// 最小HPのキャラを返す
	protected BattleUnit getLowHitpointTarget()
	{
		// Returns the living unit with the lowest Hitpoint, or null when all are dead.
		BattleUnit attackUnit = null;
		foreach( BattleUnit unit in battleUnitList ) {

			if( unit.IsAlive() == false ) {
				continue;
			}

			// The strict less-than keeps the earlier unit on equal hit points.
			if( attackUnit == null || unit.Hitpoint < attackUnit.Hitpoint ) {
				attackUnit = unit;
			}
		}

		return attackUnit;
	}
	protected BattleUnit getWeakTarget(AppDefine.AttackerInfo attackerInfo,int num,int combination) {
		BattleUnit attackUnit = null;
		return attackUnit;
	}

	//	AttackとカウンターのAppDefine.DamageInfoが厳密には合わないのでここで分けておく
	protected AppDefine.AttackerInfo createAttackerInfoByCalcSkillDamage( CharacterBaseCalc baseCalc ,BattleUnit unit ){

		// Builds the attacker entry for a skill: the stat chosen by baseCalcValue (0 when
		// unrecognised) goes through enchantCalculation with the first offset pair. For example
		// ATTACK 1200 with MUL 150 gives 1800.
		AppDefine.AttackerInfo info = new AppDefine.AttackerInfo( unit );
		info.point = getUnitSkillCalcBase((AppDefine.SkillCalcBase)baseCalc.baseCalcValue,unit,0);
		info.point = enchantCalculation( (AppDefine.ENCHANT_CALC_TYPE)baseCalc.baseCalcOffsetType1, baseCalc.baseCalcOffsetValue1, (int)info.point );
		// The all-target flag comes straight from the skill's range type.
		info.isAttackAll = baseCalc.rangeType == (int)AppDefine.SkillRangeType.ALL;
		//	カウンターだけ攻撃倍率の計算が違うので、baseCalcを保持しておく
		if( baseCalc.baseCalcValue == (int)AppDefine.SkillCalcBase.COUNTER_ATTACK || baseCalc.baseCalcValue == (int)AppDefine.SkillCalcBase.TEN_TIMES_RECOVERY ) {
			// baseCalc is attached only for the two calc bases that need it later; other skills
			// leave the field unset.
			info.baseCalc = baseCalc;
		}

		return info;
	}

	public virtual float enchantByLeaderSkill(AppDefine.ENCHANT_BUFF_TYPE buffType,BattleUnit unit, float add, float mul, float sub, float baseValue, int combo = -1)
	{
		// Scales, then adds: base 100, mul 1.5, add 20 gives 170. A positive sub then replaces the
		// whole result, so sub 50 returns 50.
		baseValue = baseValue * mul + add;

		//	マイナスじゃなかったら強制設定
		if( sub > 0f ) {
			baseValue = sub;
		}
		
		return baseValue;
    }
	
	/// <summary>
	/// Returns the damage unchanged; subclasses override it to apply leader-skill damage cuts.
	/// </summary>
	public virtual float enchantDamageCutByLeaderSkill(float damage, AppDefine.ChipAttribute attribute)
    {
        return damage;
    }

	public virtual void addEnchantBuff(BattleUnit user, CharacterBaseCalc baseCalc, bool isEffect = true)
    {
        // Anything other than UNIT_BUFF is ignored here; debuffs go through addEnchantDebuff.
        if (baseCalc.baseCalcType != AppDefine.SkillBaseCalcType.UNIT_BUFF)
        {
            return;
        }

		bool bEffect = false;
		// Buffs that isSimpleBuff recognises skip the per-unit routing below and take the special
		// handler.
		if(isSimpleBuff(baseCalc))
        {
			bEffect |= simpleEnchantBuff(user, baseCalc, isEffect);
		}
		else if( IsPlayer == false && baseCalc.rangeType == (int)AppDefine.SkillRangeType.ONE) {
			//	敵→敵以外にやったらそいつ自身に
			if( user != null && user.IsAlive() ) {
				// An enemy's single-target buff lands on the user itself, and only while the user
				// is alive.
				bEffect |= user.AddEnchantBuff(user, baseCalc, isEffect );
			}
		}
        else {

            // Any other buff goes to every living unit on this side, with the user passed as its
            // source.
            foreach (BattleUnit unit in battleUnitList)
            {
                if (unit.IsAlive())
                {
                    bEffect |= unit.AddEnchantBuff(user, baseCalc, isEffect);
                }
            }
        }

		// The sound plays once for the whole application, and only when at least one unit accepted
		// the buff and effects are requested.
		if (bEffect && isEffect == true)
        {

            //  SE再生
            playBuffSE((AppDefine.ENCHANT_BUFF_TYPE)baseCalc.baseCalcOffsetType2);
        }
    }

	public virtual bool isSimpleBuff(CharacterBaseCalc baseCalc)
	{
		// Returns true only for TIME_EXTENSION buffs, on either side.
		bool ret = false;
		switch ((AppDefine.ENCHANT_BUFF_TYPE)baseCalc.baseCalcOffsetType2)
		{
			case AppDefine.ENCHANT_BUFF_TYPE.TIME_EXTENSION:
				ret =
				(IsPlayer)
				? true
				: true;
				break;
		}
		return ret;
	}

	public virtual bool simpleEnchantBuff(BattleUnit user, CharacterBaseCalc baseCalc, bool isEffect)
	{
		bool ret = false;
		// TIME_EXTENSION is the only type handled; any other type reports false.
		switch ((AppDefine.ENCHANT_BUFF_TYPE)baseCalc.baseCalcOffsetType2)
		{
			case AppDefine.ENCHANT_BUFF_TYPE.TIME_EXTENSION:
				ret |= timeExtensionBuff(user, baseCalc, isEffect);
                break;
		}
		return ret;
	}

	public virtual bool timeExtensionBuff(BattleUnit user, CharacterBaseCalc baseCalc, bool isEffect)
	{
		// The configured value is in tenths of a second, so 25 extends time by 2.5 seconds.
		float extensionSecond = baseCalc.baseCalcOffsetValue1 * 0.1f;
		  
			// A second value of -1 adds to the skill's extra time and refreshes the timer label,
			// values up to 1 add game time directly, and larger values become a buff, on the
			// leader for the player or on the first living unit for an enemy.
			if (baseCalc.baseCalcOffsetValue2 == -1)
			{
				//制限時間を増やす
				ControlTimeManager.Instance.SkillAdditiveTime += extensionSecond;
				ControlTimerObject.Instance.SetLabel(ControlTimeManager.Instance.GameTime);
			}
			else if (baseCalc.baseCalcOffsetValue2 <= 1)
			{
				//制限時間を増加
				ControlTimeManager.Instance.AddTime(extensionSecond);
			}
			else if (IsPlayer)
			{
				//リーダーに付与
				getLeaderUnit().AddEnchantBuff(user, baseCalc, isEffect);
			}
			else
			{
				//生きている先頭のユニットに付与
				foreach (BattleUnit unit in battleUnitList)
				{
					if (unit.IsAlive())
					{
						unit.AddEnchantBuff(user, baseCalc, isEffect);
						break;
					}
				}
			}

		// The sandglass effect is created at the origin whenever effects are requested, whichever
		// branch ran.
		if (isEffect)
		{ 
			  EffectManager.Instance.CreateEffect("Sandglass", Vector2.zero);
		}
		return IsPlayer ? true : true;
	}

	public virtual List<BattleUnit> addEnchantDebuff(BattleUnit user, CharacterBaseCalc baseCalc, BattleUnit target, bool isEffect = true)
    {
		// Returns the units the debuff actually landed on, empty when none or when the skill is
		// not a UNIT_DEBUFF.
		List<BattleUnit> debuffUnitList = new List<BattleUnit>();

        if (baseCalc.baseCalcType != AppDefine.SkillBaseCalcType.UNIT_DEBUFF)
        {
           	return debuffUnitList;
		}

        bool bEffect = false;
		bool flag = false;

		//リーダーに直接デバフ
		if (isTargetLeaderDebuff(baseCalc) && IsPlayer)
		{
			// Leader-targeted debuffs on the player side go to the leader alone, whatever their
			// range type; a missing leader leaves the list empty.
			BattleUnit addTarget = getLeaderUnit();

			if(null != addTarget)
			{
				flag  = addTarget.AddEnchantDebuff(user, baseCalc, isEffect);
			}

			if(flag ) {
				debuffUnitList.Add(addTarget);
			}

			bEffect |= flag;
		}
		else {
			switch ((AppDefine.SkillRangeType)baseCalc.rangeType) {
				case AppDefine.SkillRangeType.ONE:
					// A live chosen target takes the debuff; when it is absent or dead, targets
					// are redrawn at random below.
					if (target != null && target.IsAlive ()) {
						flag = target.AddEnchantDebuff (user, baseCalc, isEffect);

						if(flag ) {
							debuffUnitList.Add(target);
						}

						bEffect |= flag;
					} else {        // ターゲットキャラが居ない場合はターゲット再決定
						// 指定したキャラが存在しないので、生きているキャラをランダムで人数分選択して代入
						List<BattleUnit> unitCopyList = new List<BattleUnit> (battleUnitList.OrderBy (_ => UnityEngine.Random.Range (0, battleUnitList.Count)));

						// 生存対象数
						int aliveCount = baseCalc.targetLotCount;
						// The list is shuffled by random sort keys, and the debuff is tried on
						// live units until targetLotCount have accepted it; refusals do not use up
						// a slot.
						foreach (BattleUnit unit in unitCopyList) {
							if (unit.IsAlive () && aliveCount > 0) {
								flag = unit.AddEnchantDebuff (user, baseCalc, isEffect);

								bEffect |= flag;

                                if(flag) {
                                    debuffUnitList.Add(unit);
                                    aliveCount--;
                                }
							}
						}
					}
					break;
				case AppDefine.SkillRangeType.ALL:
					// Every living unit is tried, and only those that accept the debuff are
					// returned.
					foreach (BattleUnit unit in battleUnitList) {
						if (unit.IsAlive ()) {
							flag = unit.AddEnchantDebuff (user, baseCalc, isEffect);
							bEffect |= flag;
							if (flag) {debuffUnitList.Add (unit);}
						}
					}
					break;
			}
		}

		// SE再生
		if (bEffect && isEffect == true) {

			// One sound per application, played only if some unit accepted the debuff and effects
			// are requested.
			playDebuffSE ((AppDefine.ENCHANT_DEBUFF_TYPE)baseCalc.baseCalcOffsetType2);
		}

		return debuffUnitList;
	}

	//	リーダーとバフは処理が別なのでフラグで分けられるように受けメソッド
	public virtual bool isTargetLeaderDebuff(CharacterBaseCalc baseCalc) {

        // True only for a UNIT_DEBUFF whose debuff type is TIME_DELAY; addEnchantDebuff then sends
        // it to the leader on the player side.
        if (baseCalc.baseCalcType != AppDefine.SkillBaseCalcType.UNIT_DEBUFF)
        {
            return false;
        }
		switch ((AppDefine.ENCHANT_DEBUFF_TYPE)baseCalc.baseCalcOffsetType2)
		{
			case AppDefine.ENCHANT_DEBUFF_TYPE.TIME_DELAY:
				return true;
		}
		return false;

	}

    // バフエフェクトで使用するSEを再生する
    public void playBuffSE (AppDefine.ENCHANT_BUFF_TYPE buffType)
    {
        // Plays the sound for a buff type at half volume; MP_CONSUMPTION, ADD_ATTACK, COUNTER and
        // unlisted types stay silent.
        switch (buffType)
        {
            // 防御力アップ
            case AppDefine.ENCHANT_BUFF_TYPE.DAMAGE_CUT:
                SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("SE_Skill7", 0.5f);
                break;
            // 攻撃力アップ
            case AppDefine.ENCHANT_BUFF_TYPE.ATTACK_UP:
                SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("SE_Skill5", 0.5f);
                break;
            // 回復力アップ
            case AppDefine.ENCHANT_BUFF_TYPE.RECOVERY_UP:
                SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("SE_Puzzle3-2", 0.5f);
                break;
            //  パワーアップ
            case AppDefine.ENCHANT_BUFF_TYPE.POWER_UP:
                SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("SE_Skill5", 0.5f);
                break;
            //  自動回復
            case AppDefine.ENCHANT_BUFF_TYPE.AUTO_RECOVERY:
                SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("SE_Puzzle3", 0.5f);
                break;
            //  スキル消費MP削減
            case AppDefine.ENCHANT_BUFF_TYPE.MP_CONSUMPTION:
                break;
            //  追加攻撃
            case AppDefine.ENCHANT_BUFF_TYPE.ADD_ATTACK:
                break;
            //  カウンター
            case AppDefine.ENCHANT_BUFF_TYPE.COUNTER:
                break;
            case AppDefine.ENCHANT_BUFF_TYPE.TIME_EXTENSION:
                SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("SE_Skill8", 0.5f);
                break;
            default:
                break;
        }
    }

    // デバフエフェクトで使用するSEを再生する
    public void playDebuffSE (AppDefine.ENCHANT_DEBUFF_TYPE buffType)
    {
        // Plays the sound for a debuff type at half volume; SLEEP and SEAL share a clip, and
        // unlisted types stay silent.
        switch (buffType)
        {
            // 毒
            case AppDefine.ENCHANT_DEBUFF_TYPE.POISON:
                SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("SE_Skill11", 0.5f);
                break;
            // 麻痺
            case AppDefine.ENCHANT_DEBUFF_TYPE.PARALYSIS:
                SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("SE_Skill10", 0.5f);
                break;
            // 睡眠
            case AppDefine.ENCHANT_DEBUFF_TYPE.SLEEP:
                SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("SE_Skill4", 0.5f);
                break;
            // 挑発
            case AppDefine.ENCHANT_DEBUFF_TYPE.THREAT:
                SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("SE_Story11", 0.5f);
                break;
            // 封印
            case AppDefine.ENCHANT_DEBUFF_TYPE.SEAL:
                SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("SE_Skill4", 0.5f);
                break;
            default:
                break;
        }
    }

    // unitManagerで扱うアニメーションの数を増やし、animatnionをスタートさせる
    public virtual void addUnitAnimation(AppDefine.BATTLE_PHASE next , AppDefine.BATTLE_PHASE reserve)
	{
		// The count is rebuilt from scratch, so units that stopped animating before this call are
		// not waited for.
		animatinoCount = 0;
		foreach (BattleUnit unit in battleUnitList)
		{
			if (unit.IsAnimation)
			{
				animatinoCount++;
			}
		}

		// With nothing animating and the side not already in next, the wait is skipped and reserve
		// becomes the next phase. Otherwise next runs and reserve follows once onAnimationEnd has
		// been called for each of the counted animations: 3 animating units need 3 calls.
		if( animatinoCount <= 0  && phaseManager.CurrentPhase != next) {
			phaseManager.NextPhase = reserve;
		} else {
			phaseManager.NextPhase      = next;
			phaseManager.ReservePhase   = reserve;
		}
	}

	// バトル終了判定
	public virtual bool endStep() {

		// Labels are hidden and TotalAttack is zeroed before the survival check, so a new turn
		// starts accumulating from 0.
		hideAttackPointForAllUnit();

		return checkBattleEnable();
	}

	// 取り込みを終了として、制御から切り離す
	public virtual void endAction() {

        // Marks the action finished and forces both phases to WAIT, applying the reserve at once
        // so that isReadyChangeNextPhase can report true.
        isEndAction = true;
        phaseManager.NextPhase = AppDefine.BATTLE_PHASE.PHASE_WAIT;
        phaseManager.ReservePhase = AppDefine.BATTLE_PHASE.PHASE_WAIT;
        phaseManager.changeReservePhase();
	}

	// 戦闘不能のキャラのリストを取得
	public List<BattleUnit> getDeadUnitList()
	{
		// Returns every unit whose IsAlive is false, in list order.
		List<BattleUnit> unitList = new List<BattleUnit>();
		foreach( BattleUnit unit in battleUnitList ) {

			if( unit.IsAlive() ) {
				continue;
			}
			unitList.Add( unit );
		}
		return unitList;
	}


	// 攻撃力デバッグ用
	protected List<AppDefine.AttackerInfo> getAttackerList( BattleUnit _unit )
	{
		// Produces at most one entry: the unit's raw Attackpoint and attribute under index 0, or
		// an empty list when the unit is null or cannot attack.
		float attackPoint = 0f;
		List<AppDefine.AttackerInfo> attackInfo = new List<AppDefine.AttackerInfo>();

		if( _unit != null ) {
			attackPoint = _unit.Attackpoint;

			if( _unit.IsAttackEnable() ) {
                AppDefine.AttackerInfo info = new AppDefine.AttackerInfo(0,attackPoint,_unit.Attribute);//0 番がleaderです
				attackInfo.Add( info );
			}
		}

		return attackInfo;
	}

	// 予想ダメージ計算
	protected AppDefine.DamageInfo createDamageInfoByTarget(AppDefine.AttackerInfo attackerInfo, BattleUnit targetUnit, int num, int combination)
    {
		// Damage comes from the overridable calcDamage, which returns 0 in this base class.
		float damage = calcDamage(attackerInfo,targetUnit);
        foreach(BattleUnit unit in battleUnitList)
        {
            // The damage is credited to the attacker's MvpAttack tally, truncated to int; helpers
            // are left out.
            if(unit.UnitIndex == attackerInfo.unitIndex && unit.CardJob != CardParam.CARD_JOB.HELPER) {
                unit.MvpAttack += (int)damage;
            }
        }
        //  ダメージで倒せたらKOフラグを立てる
        bool isKO = targetUnit.Hitpoint <= damage ? true : false;

        // The entry counts as a KO when the damage is at least the target's current Hitpoint, so
        // 500 damage against 500 HP is a KO.
        AppDefine.DamageInfo info = new AppDefine.DamageInfo(attackerInfo.unitIndex,targetUnit.UnitIndex, attackerInfo.point,damage,0,isKO,false,attackerInfo.attribute,targetUnit.Attribute);

        return info;
	}

    //num数に応じて加算される
    protected float calcCombinationBonus(int combination)
    {
        // Subtracts 2 from the combination and clamps the result at 19 to index the bonus table,
        // which must hold at least 20 entries; combinations below 2 get no bonus and return 1.0.
        // Combination 2 reads slot 0, and 30 reads slot 19.
        float retAdjust = 1f;
        int adjust_combi = combination - 2;
        if (19 < adjust_combi)
        {
            adjust_combi = 19;
        }
        //  nume 3 から+10%づつ 20% 増加が最大
        if (0 <= adjust_combi)
        {
            retAdjust += AppDefine.COMBINATION_BONUS_VALUE_ARRAY[adjust_combi];
        }

        return retAdjust;
    }

	// ユニットの防御力の適応値を更新
	public void updateUnitDefensePoint(){
		foreach(BattleUnit unit in battleUnitList){
			// Each unit recomputes its defense from its current buffs; invokeEnchantSkill calls
			// this after applying an enchantment.
			unit.updateBuffDefensePoint();
		}
	}

	// ユニットの状態異常の更新値を更新
	public void updateUnitEnchant(){
		foreach(BattleUnit unit in battleUnitList){
			// Lets each unit advance its buff and debuff state.
			unit.UpdateEnchantStatus();
		}
	}

	// ユニットのクールタイムを更新
	protected void updateUnitCoolTime()
	{    
		foreach( BattleUnit unit in battleUnitList) {
			// Advances each unit's skill turn counter, which getEnableSkillUnitList reads as ready
			// once it is at 0 or below.
			unit.updateTurnCount();
		}
	}

	// ユニットのリミットバインドを更新
	protected void updateLimitationCount()
    {
        foreach (BattleUnit unit in battleUnitList)
        {
            foreach (CharacterSkill skill in unit.CharacterSkillList)
            {
                // Every skill of every unit advances its limitation counter, whether the unit is
                // alive or not.
                skill.updateLimitationCount();
            }
        }
    }

	// 全キャラの攻撃予想力を表示する
	protected void setStandardAtkPointForAllUnit()
	{

		foreach( BattleUnit unit in battleUnitList ) {
			float atk = unit.Attackpoint;
			// Only recolours each label to its unit's attribute color.
			unit.atkLabel.SetLabelColor( AppDefine.ConvertAttributeColor( unit.Attribute ) );
		}
	}

	// 全キャラの攻撃予想力を非表示
	public virtual void hideAttackPointForAllUnit()
	{

		foreach( BattleUnit unit in battleUnitList ) {
			unit.atkLabel.Hide();
			// Zeroing TotalAttack here lets calcAttackInfoAll's running totals start fresh next
			// turn.
			unit.TotalAttack = 0;
		}
	}

	protected void setActiveAttackPointForAllUnit( bool isActive ){

		foreach( BattleUnit unit in battleUnitList ) {
			// Toggles only the label text, leaving the label's other state as it is.
			unit.atkLabel.setTextActive( isActive );
		}
	}

	// キャラのタッチにデリゲートとして渡すメソッド
	protected void callOnPushUnitTouchEvent( BattleUnit unit )
	{
		// Taps are ignored while any phase other than WAIT is running, and nothing happens when no
		// listener is set.
		if( phaseManager.CurrentPhase != AppDefine.BATTLE_PHASE.PHASE_WAIT) {
			return;
		}

		if( onPushUnitTouchEvent != null ) {
			onPushUnitTouchEvent( unit );
		}
	}

	// キャラのタッチにデリゲートとして渡すメソッド
	protected void callOnPushUnitPressEvent( BattleUnit unit )
	{
		// Presses follow the same WAIT-only rule as taps.
		if( phaseManager.CurrentPhase != AppDefine.BATTLE_PHASE.PHASE_WAIT) {
			return;
		}

		if( onPushUnitPressEvent != null ) {
			onPushUnitPressEvent( unit );
		}
	}

	// BattleManagerCompsToprのチップのタッチにデリゲートとして渡すメソッド
	protected void callOnPushChipTouchEvent( ChipObject chip )
	{
		// Chip taps are forwarded in any phase, unlike unit taps.
		if( onPushChipEvent != null ) {
			onPushChipEvent( chip );
		}
	}

	// 属性相性表の作成
	protected void createAttributeList()
	{
		// Each of RED, GREEN and BLUE maps to the next one in a three-way cycle. Dictionary.Add
		// throws on a repeated key, so this must run only once per instance.
		attributeStrongList.Add( AppDefine.ChipAttribute.RED , AppDefine.ChipAttribute.GREEN );
		attributeStrongList.Add( AppDefine.ChipAttribute.GREEN , AppDefine.ChipAttribute.BLUE );
		attributeStrongList.Add( AppDefine.ChipAttribute.BLUE , AppDefine.ChipAttribute.RED );

		// Holds the same three-way cycle plus a YELLOW and PURPLE pair that point at each other.
		attributeWeakList.Add( AppDefine.ChipAttribute.RED , AppDefine.ChipAttribute.GREEN );
		attributeWeakList.Add( AppDefine.ChipAttribute.GREEN , AppDefine.ChipAttribute.BLUE );
		attributeWeakList.Add( AppDefine.ChipAttribute.BLUE , AppDefine.ChipAttribute.RED );
		attributeWeakList.Add( AppDefine.ChipAttribute.YELLOW , AppDefine.ChipAttribute.PURPLE );
		attributeWeakList.Add( AppDefine.ChipAttribute.PURPLE , AppDefine.ChipAttribute.YELLOW );

	}

	protected void createTargetLotTable() {
		// Only HITPOINT_LOW is given weight, so getAttackTarget with this table always tries the
		// lowest-HP unit first; a second call would throw on the repeated key.
		targetLotTable.Add(AppDefine.TARGET_LOT_TYPE.HITPOINT_LOW,10);
	}

	public virtual int getUnitSkillCalcBase(AppDefine.SkillCalcBase type,BattleUnit unit,int defaultValue) {
		// Returns the unit's stat for the four known bases; any other base gives defaultValue,
		// such as 0 from createAttackerInfoByCalcSkillDamage.
		switch (type) {
		case AppDefine.SkillCalcBase.ATTACK:			return unit.Attackpoint;
		case AppDefine.SkillCalcBase.HP:				return unit.Hitpoint;
		case AppDefine.SkillCalcBase.RECOVERY:			return unit.Recoverpoint;
		case AppDefine.SkillCalcBase.HPMAX:				return unit.HitpointMax;
		default:
			break;
		}
		return defaultValue;

	}

	// 属性を指定して→属性に一致するキャラのメーターゲージを加算する
	protected void addSkillpointByAttribute(AppDefine.ChipAttribute attribute,int num, int combination)
	{
        // Every unit receives the call, and addSkillPoint gets the attribute to decide whether it
        // gains anything.
        float adjust = 1f;
		foreach( BattleUnit unit in battleUnitList ) {
			unit.addSkillPoint (attribute, num, combination, adjust, true);
		}
	}

	public int enchantCalculation(AppDefine.ENCHANT_CALC_TYPE type,float effectValue , int baseValue) {
		switch (type) {
		// ADD truncates effectValue and adds it, so 30 on 100 gives 130; SUB returns the truncated
		// effectValue alone, replacing the base.
		case AppDefine.ENCHANT_CALC_TYPE.ADD:
			return (int)effectValue + baseValue;
		case AppDefine.ENCHANT_CALC_TYPE.SUB:
			return (int)(effectValue);
		case AppDefine.ENCHANT_CALC_TYPE.MUL:			// 指定値 B 指定 * ( どんな値をかけるか / 100 )
			// MUL and DIA both treat effectValue as a percentage of baseValue: 1200 at 150 gives
			// 1800. Unknown types return baseValue unchanged.
			return (int)(baseValue * (effectValue/100f));
		case AppDefine.ENCHANT_CALC_TYPE.DIA:			// 指定値 B 指定 * ( どんな値をかけるか / 100 )
			return (int)(baseValue * (effectValue/100f));
		default:
			break;
		}
		return baseValue;
	}

	// エフェクトの実行フラグを調べる
	protected bool checkEffectEnable() {

		// Effects stay on unless the options instance exists and disables attack effects.
		bool ret = true;
		OptionSettings optionsApp = OptionSettings.Instance;
		if( optionsApp != null && optionsApp.DisableAttackEffect == true ) {
			ret = false;
		}
		return ret;
	}

	// ダメージアニメーションが数を減らす
	// ダメージアニメーションがすべて終わったらtrueを返す
	protected bool removeAnimation()
	{
		bool endFlag = false;
		// Returns true only on the call that brings the count to zero; at zero it stays at zero
		// and returns false.
		if( animatinoCount > 0 ) {
			animatinoCount--;
			if( animatinoCount == 0 ) {
				endFlag = true;
			}
		}
		return endFlag;
	}

	protected void onAnimationEnd() {

		// Only the final animation end applies the reserved phase, so the earlier ones just count
		// down.
		if (removeAnimation())
        {
            phaseManager.changeReservePhase();
        }
	}

	// スキル演出終了通知を投げる
	protected void notifySkillEnd()
	{    
		// skillEndEventデリゲートに登録されている関数が呼ばれる
		if( skillEndEvent != null ) {
			skillEndEvent();
		}
	}

	// スパーク演出をキック入れる
	protected void startSparkUnit() {

		// Each recorded failure is matched to its unit by UnitIndex, not by list position.
		foreach (KeyValuePair<int , string> unitList in failureNameList) {
			foreach (BattleUnit unit in battleUnitList) {
				if (unit != null && unit.UnitIndex == unitList.Key) {

					// The seal effect is ended before the break animation starts.
					unit.endSealedDebuffEffect(); // スパーク演出前に封印デバフのエフェクトを終了させる
					unit.CreateBreakAnimation();
				}
			}
		}
	}

	// スパークが終わってるか調べる
	protected bool checkSparkedUnit() {

		// True once every dead unit has finished sparking; every unit is checked, and an empty
		// list reports true.
		bool ret = true;
		foreach( BattleUnit tmpUnit in battleUnitList ) {

			if( tmpUnit.IsAlive() == false && tmpUnit.IsSparked == false ) {
				ret = false;
			}
		}
		return ret;
	}

	//  演出の終わりを監視する
	protected void sparkUpdate() {

		// 演出が終わっていたら終了させる
		if( checkSparkedUnit() ) {
			// Re-checked each update, so spark end is queued on the first frame all dead units are
			// done.
			phaseManager.NextPhase = AppDefine.BATTLE_PHASE.PHASE_SPARK_END;
		}
	}

    // リカバリーエフェクト
    protected void createRecoveryEffect(BattleUnit unit)
    {
		// エフェクト無効
		if (unit == null) {
			return;
		}

		// エフェクト設定が有効のとき
		if(checkEffectEnable()) {
		// Only enemy units play the sound, but every unit gets the visual effect.
		if(!unit.IsPlayer) {
			SingletonMonoBehaviour<SoundManager>.Instance.PlaySE ("SE_Puzzle3", 0.5f);
		}

		// The animation countdown runs only when effects are enabled, so with effects off a
		// recovery does not count toward animatinoCount.
		EffectUtility.CreateRecoveryEffect((Vector2)unit.transform.position, unit.IsPlayer);
		
			// 終了したカウント
			onAnimationEnd();
		}
	}

	// 撤退演出する
	protected void startFailreUnit() {

		foreach (BattleUnit unit in battleUnitList)
		{
			if(!unit.IsAlive() && !unit.IsFadeOut)
			{
				// Units already fading are skipped, so repeated calls do not restart their fade.
				unit.StartFadeOut (!IsPlayer);
			}
		}
	}
    //  唱え終了待ち終了 ->   撤退演出 
    //  撤退演出終了待ち ->   次へ  

	protected bool checkFailreUnit() {
		// True once every dead unit has started its fade-out; living units are ignored.
		bool ret = true;
		foreach (BattleUnit tmpUnit in battleUnitList) {
			if (tmpUnit.IsAlive () == false && tmpUnit.IsFadeOut == false) {
				ret = false;
			}
		}
		return ret;
	}
	// 壊滅演出を作る
	protected void createFailureCutIn()
    {
        // The timer and end flag are reset before the cut-in starts, so a leftover true flag from
        // an earlier cut-in cannot end this one at once.
        failureCutinTimer = FAILURE_EFFECT_MAX_TIME;    // 壊滅演出のタイマー
        isFailueCutInEnd = false;       // 壊滅演出の終了フラグをOFF
		// First throws on an empty sequence, so failureNameList needs at least one entry;
		// phaseOnChangeDamageEnd enters spark only when it has one.
		KeyValuePair<int , string> tmpList = failureNameList.First();

		int unitIndex = tmpList.Key;      // 抜いてくる
		BattleUnit unit = getUnitByIndex(unitIndex);

		List<BattleUnit> aliveList = new List<BattleUnit>();

        // The player side and the last wave show the leader; other enemy waves show the recorded
        // failure with the smallest UnitIndex.
        if (IsPlayer || isLastWave) {
            aliveList.Add(getLeaderUnit());
        }
        else
        {
            BattleUnit tmpWaveWin = null;
            foreach(KeyValuePair<int , string> failureCharacter in failureNameList) {

                BattleUnit tmpUnit = getUnitByIndex( failureCharacter.Key );
                if( tmpUnit != null ) {

                    if( tmpWaveWin != null ) {
                        // Keeps the lower UnitIndex, so failures at indexes 2 and 0 choose index
                        // 0.
                        if( tmpWaveWin.UnitIndex > tmpUnit.UnitIndex ) {
                            tmpWaveWin = tmpUnit;
                        }
                    } else {
                        tmpWaveWin = tmpUnit;
                    }

                }
            }
                
            if( null != tmpWaveWin ) {
                aliveList.Add(tmpWaveWin);
            }
        }

        if (unit != null) {
            // The cut-in starts only when the first recorded index still resolves to a unit, and
            // it calls onFailureCutInEnd when its trigger fires.
            StartCoroutine( SingletonMonoBehaviour<CutInManager>.Instance.StartFailureCutIn( aliveList, onFailureCutInEnd, unit));
        }

	}

	// 壊滅演出を監視する
	protected void failureCutInUpdate(){
		// 相手チーム全滅演出

		// 壊滅トリガーまでタイマー実行
		if (failureCutinTimer > 0) {
			// Fade-out is queued on whichever comes first: the cut-in's callback or the timer
			// falling below zero after about 20 seconds.
			failureCutinTimer -= Time.deltaTime;
		}
		// 壊滅演出終了 タイマー終了
		if(isFailueCutInEnd || failureCutinTimer < 0f) {
			phaseManager.NextPhase = AppDefine.BATTLE_PHASE.PHASE_FADEOUT;
		}
	}

	// 壊滅演出トリガー時呼ばれる
	protected void onFailureCutInEnd()
    {
        // Set by the cut-in coroutine; failureCutInUpdate reads it on its next update.
        isFailueCutInEnd = true;
    }

	// 属性に会ったエフェクトを作成
	protected void createAttackEffect(AppDefine.ChipAttribute attribute,EffectUtility.Type type,Vector3 from) {
		// Skipped entirely when attack effects are disabled in the options.
		if( checkEffectEnable() ) {
			EffectUtility.CreateAttackEffect((int)attribute,type,from);
		}
	}

	protected void calcAttackInfoAll(AppDefine.ChipAttribute attribute , int num , int combination){

		foreach( BattleUnit unit in battleUnitList ) {

			// Only units that match the attribute and have hit points add to TotalAttack, using
			// the same scaling as calcAttackPoint for PuzzleAction. If calcAttackEnchant returns
			// 1000, then num 4 and combination 1 give 1000 × 1.25 × 1.0 = 1250.
			if( unit.Hitpoint > 0 && unit.Attribute == attribute) {

				int point = 0;

				//	４つ以上つなげたら、25%ずつボーナス
				int adjust_n = num - 3;
				if( 0 > adjust_n ) {
					adjust_n = 0;
				}
				float adjust = 1f + 0.25f * adjust_n;

				// つなげる数がデフォルトの数字未満だったら計算
				if( num <= 2) {
					adjust = 0.25f * num;
				}

				float adjust_combi = calcCombinationBonus(combination);

				// The product is truncated to int before it is added, so fractions are lost per
				// unit and per call.
				point = (int)(unit.calcAttackEnchant(unit.DefaultAttack,combination) * adjust * adjust_combi);
				unit.TotalAttack += point;
			}
		// Sits outside the attribute check, so every unit, dead or of another attribute, receives
		// the skill-point call with adjust 1.
		unit.addSkillPoint (attribute, num, combination, 1f, true);

		}
	}

	//	回復量計算 たまに使う
	protected int calcHealHitpoint(AppDefine.CalcParameterInfo baseCalc,int hitpoint,int hitpointMax,BattleUnit unit = null) {

		int retHitpoint = 0;
		// Units at 0 HP or below get 0, so heals never touch the dead.
		if( hitpoint <= 0 ) {
			return retHitpoint;
		}

		int baseValue = 0;
		// Picks the base stat; ATTACK and RECOVERY need a unit and give 0 without one, and NONE
		// keeps 0.
		switch( baseCalc.calcBase ) {

		// 0%回復
		case AppDefine.SkillCalcBase.NONE:	
			break;

		// 攻撃力の16%分回復;
		case AppDefine.SkillCalcBase.ATTACK:	
			if( unit != null ) {
				baseValue = unit.Attackpoint;
			}
			break;

		// 現在HPの16%分回復
		case AppDefine.SkillCalcBase.HP:	
			baseValue = hitpoint;
			break;

		// 最大HPの16%分回復
		case AppDefine.SkillCalcBase.HPMAX:	
			baseValue = hitpointMax;
			break;

		// 回復力の16%分回復
		case AppDefine.SkillCalcBase.RECOVERY:	
			if( unit != null ) {
				baseValue = unit.Recoverpoint;
			}
			break;
		}

		// ADD adds calcValue, MUL takes calcValue as a percentage and EQU uses calcValue alone.
		// HPMAX 2000 with MUL 16 heals 320; an unlisted type returns 0.
		switch( baseCalc.calcType ) {
		// 足し算」で計算はbaseValueをDBで指定した値で足し合わせる
		case AppDefine.SkillCorrectionCalcType.ADD:
			retHitpoint = baseValue + baseCalc.calcValue;
			break;

		// 掛け算」で計算はbaseValueをDBで指定した値で掛け合わせる(baseValue * 指定の数)
		case AppDefine.SkillCorrectionCalcType.MUL:
			retHitpoint = (int)(baseValue * (baseCalc.calcValue/100f));
			break;

		// 数値指定」で計算は指定した数に設定する  
		case AppDefine.SkillCorrectionCalcType.EQU:
			retHitpoint = baseCalc.calcValue;
			break;
		}
		return retHitpoint;
	}

	// 制御フェーズに合わせて、コールバックを登録する
	protected virtual void createTablePhaseUpdateEvent(){
    }

    //	受け取り側の処理を登録する
    protected virtual void createTableOnChangePhaseEvent(){
    }
    
    //  ダメージ予想計算；派生クラスで実装する
    protected virtual float calcDamage( AppDefine.AttackerInfo attackerInfo, BattleUnit targetUnit, bool isDefenseIgnored = false ) {
        // The base class predicts no damage; subclasses supply the formula that
        // createDamageInfoByTarget relies on.
        return 0.0f;
    }
    

	//	通常Attackで同じ処理をしているので共通化
	protected virtual bool normalAttack( List<AppDefine.DamageInfo> damageInfoList ) {
		return false;
	}

	protected virtual void buffBeginAction()
    {
        foreach (BattleUnit unit in battleUnitList)
        {
            // Only units whose buff check passes have their buff lists walked.
            if (unit.CheckBuffStatus() == true)
            {
                foreach (BattleUnit.StatusEnchantInfo buff in unit.buffList)
                {
                    switch (buff.enchantType)
                    {
                        // ゆっくりHP回復
						case 5:
							// The case 5 heal takes its base from the stat chosen by the buff's
							// calc base on the unit that cast it, defaulting to that unit's
							// Recoverpoint, then applies the buff's calc type. With a caster
							// Recoverpoint of 400 and MUL 50, the unit heals 200.
							int normalRecPoint = buff.originUnit.Recoverpoint;
							int baseRecnormalRecPoint = getUnitSkillCalcBase((AppDefine.SkillCalcBase)buff.effectCalcBase,buff.originUnit,buff.originUnit.Recoverpoint);
							// The recovery effect appears only when healEffect reports that the
							// heal took place.
							if(unit.healEffect(enchantCalculation(buff.effectCalcType, buff.effectValue, baseRecnormalRecPoint),null))
                            {
                                createRecoveryEffect(unit);
                            }
                            break;
                    }
                }
            }
        }
    }

	// プレイヤーキャラが生きているキャラの人数を返す
	protected virtual int getUnitAliveCount()
	{
		return 0;
	}

	protected virtual bool updateRecoveryAction(List<AppDefine.ChipRecoverInfo> infoList) {
        return false;
    }

	// 壊滅キャラのアニメーションの等の制御
	protected virtual void failureUnitUpdate() {
	}

	protected virtual bool updateRecoveryAction(float recoverPoint) {
		return false;
	}


	// command処理集
	#region CHIP_SYSTEM_COMMAND.
	//	攻撃スキル
	public virtual IEnumerator invokeDamageSkill(CharacterBaseCalc baseCalc, int unitIndex, NoticeEvent endEvent) {
		// Wraps a single attacker entry in a list, so the attack goes through the same attackEvent
		// path as chain attacks.
		BattleUnit unit = getUnitByIndex(unitIndex);
		AppDefine.AttackerInfo info = createAttackerInfoByCalcSkillDamage(baseCalc,unit);
		List<AppDefine.AttackerInfo> tmpAttackerList = new List<AppDefine.AttackerInfo>();
		tmpAttackerList.Add(info);

		// Enemy units stop idling and finish their attack animation before damage is applied; the
		// player side applies it at once.
		if(!IsPlayer) {
			unit.idolStop(); // 攻撃開始する前にアイドルをストップ
			yield return StartCoroutine(unit.attackAction()); // よわ攻撃が終了したら
		}

		// 攻撃
		Dictionary<int,float> damageInfo = attackEvent( tmpAttackerList, targetLotTable, targetUnit);

		// Heal計算
		if(baseCalc.baseCalcOffsetType2 != 0 )
		{
			// The heal is a percentage of the value attackEvent returned for this unit's index:
			// 800 with value 25 heals 200. The indexer throws if that index is missing.
			invokeHealing(AppDefine.SkillCorrectionCalcType.MUL, baseCalc.baseCalcOffsetValue2, damageInfo[unitIndex], unit);
		}

		// The enemy returns to idle only after its attack-end animation completes.
		if(!IsPlayer) {
			yield return(StartCoroutine(unit.attackEndAction(()=>{unit.idolStart(0); } ))); // 攻撃終了、	今アイドル
		}

		// The end callback fires last, after all animation waits.
		if(endEvent != null)
		{
			endEvent();
		}
	}

	public virtual void invokeHealing(AppDefine.SkillCorrectionCalcType type, int value, float baseValue, BattleUnit unit)
	{
		// Unlisted types heal by baseValue unchanged; the result is truncated to int when applied.
		float healValue = baseValue;
		switch(type)
		{
			//	足し算」で計算はHPをDBで指定した値で足し合わせる
			case AppDefine.SkillCorrectionCalcType.ADD:
				healValue = baseValue + value;
				break;
			//	掛け算」で計算はHPをDBで指定した値で掛け合わせる(baseValue * 指定の数)
			case AppDefine.SkillCorrectionCalcType.MUL:
			       // value is a percentage: a base of 300 at 50 gives 150.
			       healValue = baseValue * (value/100f);
				break;

			//	数値指定」で計算はHPを指定した数に設定する 
			case AppDefine.SkillCorrectionCalcType.EQU:	
				healValue = value;
				break;
		}

		//	回復処理
		if (unit.healEffect((int)healValue, null)) {
			createRecoveryEffect(unit);
		}

	}

	public virtual void invokeChipHealEffect(ChipObject chip, NoticeEvent endEvent)
	{

		// The base class only fires the callback; subclasses add the chip heal effect.
		endEvent();
	}
	
	// 回復スキル
	public virtual IEnumerator invokeHealSkill(CharacterBaseCalc baseCalc, int unitIndex, NoticeEvent endEvent) {
		int tmpResultHitpoint = 1;
		// Indexes the list directly, so an out-of-range unitIndex throws here instead of returning
		// null.
		BattleUnit attackUnit = battleUnitList[unitIndex];
		// The first offset pair gives the calc type and amount, baseCalcValue gives the stat base,
		// and rangeType is kept for the switch below.
		AppDefine.CalcParameterInfo calcInfo = new AppDefine.CalcParameterInfo((AppDefine.SkillCorrectionCalcType)baseCalc.baseCalcOffsetType1,(AppDefine.SkillCalcBase)baseCalc.baseCalcValue,baseCalc.baseCalcOffsetValue1,baseCalc.rangeType);

		if(!IsPlayer) {
			attackUnit.idolStop(); // 攻撃開始する前にアイドルをストップ
			yield return StartCoroutine(attackUnit.attackAction()); // よわ攻撃が終了したら
		}

		switch( calcInfo.rangeType ) {
			case (int)AppDefine.SkillRangeType.ONE:
				// A single-range heal targets the casting unit itself.
				tmpResultHitpoint = calcHealHitpoint(calcInfo,attackUnit.Hitpoint,attackUnit.HitpointMax,attackUnit);
				if( attackUnit.healEffect(tmpResultHitpoint,null) ) {
					createRecoveryEffect(attackUnit);
				}
				break;
			case (int)AppDefine.SkillRangeType.ALL:
				// Each unit's heal uses its own HP values but the caster's attack or recovery
				// stat, so dead units receive 0.
				foreach( BattleUnit tUnit in battleUnitList ) {
					tmpResultHitpoint = calcHealHitpoint(calcInfo,tUnit.Hitpoint,tUnit.HitpointMax,attackUnit);
					if( tUnit.healEffect(tmpResultHitpoint,null) ) {
						createRecoveryEffect(tUnit);
					}
				}
				break;
            case (int)AppDefine.SkillRangeType.USER:
                    // USER range is computed the same way as ALL, healing every unit on this side.
                    foreach( BattleUnit tUnit in battleUnitList ) {
					    tmpResultHitpoint = calcHealHitpoint(calcInfo,tUnit.Hitpoint,tUnit.HitpointMax,attackUnit);
					    if( tUnit.healEffect(tmpResultHitpoint,null) ) {
						    createRecoveryEffect(tUnit);
					    }
				    }
				break;
		}

		if(!IsPlayer) {
			yield return(StartCoroutine(attackUnit.attackEndAction(()=>{attackUnit.idolStart( 0 ); } )));
		}

		if(endEvent != null) {
			endEvent();
		}
	}
	// 強化スキルの発動
	public IEnumerator invokeEnchantSkill(CharacterBaseCalc baseCalc, int unitIndex, NoticeEvent endEvent, bool isEffect = true) {
		// Enemy units play the whole attack and return-to-idle sequence before the enchantment
		// applies; the player side applies it at once.
		BattleUnit unit = getUnitByIndex(unitIndex);
		if(!IsPlayer) {
			unit.idolStop();
			yield return(StartCoroutine(unit.attackAction()));
			yield return(StartCoroutine(unit.attackEndAction(()=>{unit.idolStart(0f); } ))); // 攻撃終了、	今アイドル
		}
		if(baseCalc.baseCalcType == AppDefine.SkillBaseCalcType.UNIT_BUFF)
		{
			addEnchantBuff(unit, baseCalc, isEffect);
		}
		else
		{
			// Debuffs are sent through the external delegate, which the field comment says reaches
			// BattleManager::addEnchantDebuff, together with the debug target unit; debuffEvent
			// must be set.
			List<BattleUnit> debuffList = debuffEvent.Invoke(unit, baseCalc ,targetUnit, isEffect);
			if(debuffList.Count > 0) {

				yield return StartCoroutine(debuffAnimation(unit, baseCalc, debuffList));
			}
		}
		// Defense is recomputed after any buff or debuff, so DAMAGE_CUT-style changes take effect
		// before the skill phase.
		updateUnitDefensePoint();
		// SKILL_END follows once every unit's skill animation has ended, or at once when none are
		// animating.
		addUnitAnimation(AppDefine.BATTLE_PHASE.PHASE_SKILL , AppDefine.BATTLE_PHASE.PHASE_SKILL_END);

		if(endEvent != null)
		{
			endEvent();
		}
	}

	public virtual IEnumerator debuffAnimation(BattleUnit unit, CharacterBaseCalc baseCalc, List<BattleUnit> debuffList)
	{
		// Finishes at once in this base class; invokeEnchantSkill waits on it only when some unit
		// was debuffed.
		yield break;
	}

	// チップデバフ系スキルの処理
	public virtual IEnumerator invokeChipDebuff(CharacterBaseCalc baseCalc, NoticeEvent endEvent, bool isEffect = true) {

		// DONT_SKILL_USE is the only chip debuff type handled; other types go straight to the end
		// callback.
		switch( (AppDefine.ChipDebuffType)baseCalc.baseCalcOffsetType1 ){
			case AppDefine.ChipDebuffType.DONT_SKILL_USE:
				// The attribute is RANDOM when the third offset type is 0 and the third offset
				// value otherwise; single range debuffs targetLotCount chips, and other ranges
				// pass 999.
				yield return StartCoroutine(chipManager.debuffDontUseSkillChip(baseCalc.baseCalcOffsetValue2,(AppDefine.ChipAttribute)((baseCalc.baseCalcOffsetType3 == 0) ? (int)AppDefine.ChipAttribute.RANDOM : baseCalc.baseCalcOffsetValue3),(baseCalc.rangeType == (int)AppDefine.SkillRangeType.ONE) ? baseCalc.targetLotCount : 999 ));
				break;
		}

		if(endEvent != null)
		{
			endEvent();
		}
	}

	// 蘇生スキルのスキル効果
	public virtual IEnumerator invokeRevival(CharacterBaseCalc baseCalc, NoticeEvent endEvent, bool isEffect = true) {


		//	死んでるキャラをリスト化
		List<BattleUnit> deadList = getDeadUnitList();


		// With no dead units nothing is revived and the wait loop below ends on its first pass.
		if(deadList.Count > 0)
		{
			//	ランダムに並び替え
			deadList = new List<BattleUnit> (deadList.OrderBy (_ => UnityEngine.Random.Range (0, deadList.Count)));

			//	指定した人数分、スキルを使っていく
			int aliveCounter = baseCalc.targetLotCount;
			// Only single-range skills are capped at targetLotCount; any other range revives every
			// dead unit.
			bool isAll = (baseCalc.rangeType != (int)AppDefine.SkillRangeType.ONE);
            
			foreach( BattleUnit unit in deadList ) {

				// Reaching the cap ends the loop, so a shuffled order decides who comes back: with
				// 3 dead and a cap of 1, one random unit revives.
				if(isAll || aliveCounter > 0)
                {
						// 蘇生処理
						unit.IsRevival = 1;
						unit.Revive ();
				        // Revival animations run as separate coroutines, so they play in parallel
				        // rather than one after another.
				        StartCoroutine (unit.revivalAnimation ());
						aliveCounter--;
					}
                else { break; }
                }
        }

		// Yields one frame at a time while any unit in deadList is still animating, unrevived ones
		// included, and fires endEvent only after all have stopped.
		bool isWait = false;
		do
		{
			//  蘇生演出終了待機
			isWait = false;
			foreach (BattleUnit unit in deadList)
			{
				if (unit.IsAnimation)
				{
					isWait = true;
					yield return null;
					break;
				}
			}
		} while (isWait);

		if (endEvent != null) {
			endEvent();
		}
	}

	#endregion

	public void debugRecoverySkillPoint(){
		foreach( BattleUnit unit in battleUnitList ) {
			// Adds a large chain of each unit's own attribute to fill skill gauges, with
			// combination 0 and adjust 0.
			unit.addSkillPoint (unit.Attribute, 10000, 0 , 0 ,true);
		}
	}
}
