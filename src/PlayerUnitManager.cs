/*
 * Runs the player's side of a battle. Up to six party units share one hit point gauge (playerHP),
 * and their turn is driven by phase handlers registered in Awake and advanced every frame in
 * Update. Matched puzzle chips enter through addAction, which queues the action, builds attack and
 * recovery previews and spawns charge effects. runAction later drains that queue, totals attack
 * per unit, applies recovery and plays a cut-in whose callback performs the attack. Incoming hits
 * go through beAttacked, which damages the shared gauge and queues leader-skill counters that
 * runActionByLeaderSkill fires. Leader skills are read only from the DAMAGE category and are gated
 * by isTriggerByLeaderSkill, which uses chip match statistics, combo count and the HP ratio.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// PlayerUnitの管理クラス
/// </summary>
public class PlayerUnitManager : IBattleUnitManager
{
	/// <summary>
	/// Local Y that setButtleUnitPosition gives every unit; only X varies with the slot.
	/// </summary>
	private	const float	PLAYER_UNIT_POSITION_Y		= -389.0f;		//プレイヤー側のキャラクターのY座標
	/// <summary>
	/// Delay handed to UseCharacterSkill in skillTrigger; after it the unit calls skillActionFinish
	/// by name on this GameObject.
	/// </summary>
	private const float ACTION_SKILL_WAIT_TIME		= 0.4f;			//スキル発目まで待つ時間
    
    [SerializeField]
    private HitPointAggregateObject				playerHP			= null;		// キャラクター全体のHPを管理する
	[SerializeField]
	private GameObject							buffIconSpace		= null;		// Playerのバフデバフ表示スペース
	[SerializeField]
	private BuffIconObject						buffIconPrefab		= null;		// Playerのバフデバフ表示アイコンオブジェクト
	[SerializeField]
	private Transform							attackEffectTarget	= null;		// Playerに対する攻撃エフェクト時のターゲット座標
	/// <summary>
	/// Six pooled icon objects, created once in createBuffIcon, rewritten in place by
	/// updateBuffIconSpace and destroyed in preFinalize.
	/// </summary>
	private List<BuffIconObject>				buffIconList		= new List<BuffIconObject>();	// バフアイコンのリスト
	/// <summary>
	/// Rebuilt from scratch on each updateBuffIconSpace call; buffListCompare also reads it to
	/// reject duplicate entries.
	/// </summary>
	private List<BattleUnit.StatusEnchantInfo>	iconDispList		= new List<BattleUnit.StatusEnchantInfo>();	// バフアイコンの表示リスト
	private List<BattleUnit.StatusEnchantInfo>	debuffList			= new List<BattleUnit.StatusEnchantInfo>();	// デバフアイコンの表示リスト
    /// <summary>
    /// Leader skills grouped by condition category. Every lookup in this class reads only the
    /// DAMAGE key, so skills stored under other categories have no effect through these methods.
    /// </summary>
    private Dictionary<AppDefine.LeaderSkillConditionCategory, List<LeaderSkillParam>>	activeLeaderSkillList	= new Dictionary<AppDefine.LeaderSkillConditionCategory, List<LeaderSkillParam>>();
	/// <summary>
	/// Pending leader-skill actions. counterByLeaderSkill appends to it; runActionByLeaderSkill
	/// processes it and then clears it.
	/// </summary>
	private List<LeaderSkillAction>				leaderSkillActionList	= new List<LeaderSkillAction>();
	private Dictionary<int, List<LeaderSkillAction>> counterLeaderSkillAttackList = new Dictionary<int, List<LeaderSkillAction>>();

	/// <summary>
	/// Recovery preview summed by garbageRecoveryAction over all queued BLACK actions. runAction
	/// applies it, and hideAttackPointForAllUnit resets it to zero.
	/// </summary>
	private float			totalRecoveryValue	= 0.0f;		//オール回復値
    [SerializeField]
    private bool            isSkillAction       = false;    // スキル発動中か
    [SerializeField]
    private bool            isSpCharge          = false;    // 属性チャージアクションをしたか

    public UILabel debugLable;

	[SerializeField]
	private Queue<AppDefine.PuzzleAction> actionQueue = new Queue<AppDefine.PuzzleAction>();

	/// <summary>
	/// Party HP is the aggregate gauge, not the hit points of any single unit.
	/// </summary>
	public override int HitPoint
	{
		get { return playerHP.HitPoint; }
	}

	public override int HitPointMax
	{
		get { return playerHP.HitPointMax; }
	}

	protected override bool IsPlayer
	{
		get { return true; }
	}

	/// <summary>
	/// Drops the prefab reference and destroys every pooled icon GameObject, so none of them
	/// outlive the manager; the list is emptied afterwards.
	/// </summary>
	public override void preFinalize()
	{
		buffIconPrefab = null;
		if(buffIconList.Count > 0)
		{
			for(int i = 0; i < buffIconList.Count; ++i)
			{
				GameObject.Destroy(buffIconList[i].gameObject);
			}
			buffIconList.Clear();
		}
	}

    //更新
    void Update()
    {        
		phaseManager.update(AppDefine.BATTLE_PHASE.PHASE_WAIT, AppDefine.BATTLE_PHASE.PHASE_NONE);

		playerHP.UpdateDamageAnimation();
        phaseManager.updatePhase();
    }

    void Awake()
    {
		// Clears the death flag and builds the lookup tables and the buff icons first. The phase
		// manager is then initialized to PHASE_WAIT before its update and change handler tables
		// are filled in.
		isDie	= false;

		createAttributeList();
        createTargetLotTable();
        createBuffIcon();
        phaseManager.initialize(AppDefine.BATTLE_PHASE.PHASE_WAIT, AppDefine.BATTLE_PHASE.PHASE_WAIT, AppDefine.BATTLE_PHASE.PHASE_NONE);
        createTablePhaseUpdateEvent();
        createTableOnChangePhaseEvent();
    }

    //アップデートイベントテーブルの作成
    protected override void createTablePhaseUpdateEvent()
    {
        // Handlers polled every frame while the given phase is current; the phase only moves on
        // when one of them sets NextPhase.
        phaseManager.setPhaseUpdateEvent(AppDefine.BATTLE_PHASE.PHASE_FAILURE,      new PhaseManager.PhaseEvent(phaseUpdateFailure));
        phaseManager.setPhaseUpdateEvent(AppDefine.BATTLE_PHASE.PHASE_SPARK,        new PhaseManager.PhaseEvent(phaseUpdateSpark));
        phaseManager.setPhaseUpdateEvent(AppDefine.BATTLE_PHASE.PHASE_FADEOUT,      new PhaseManager.PhaseEvent(phaseUpdateFadeOut));
        phaseManager.setPhaseUpdateEvent(AppDefine.BATTLE_PHASE.PHASE_CHIP_RESET,   new PhaseManager.PhaseEvent(phaseUpdateChipReset));
		phaseManager.setPhaseUpdateEvent(AppDefine.BATTLE_PHASE.PHASE_SKILL,		new PhaseManager.PhaseEvent(phaseUpdateSkill));
    }

    //フェーズ変更時のイベントテーブル生成
    protected override void createTableOnChangePhaseEvent()
    {        
        // Handlers run once on entry to each phase. Several of them set NextPhase or ReservePhase
        // straight away to chain into the following step.
        phaseManager.setPhaseChangeEvent(AppDefine.BATTLE_PHASE.PHASE_WAIT_ATTACK,  new PhaseManager.PhaseEvent(phaseOnChangeWaitAttack));
        phaseManager.setPhaseChangeEvent(AppDefine.BATTLE_PHASE.PHASE_ATTACK,       new PhaseManager.PhaseEvent(phaseOnChangeAttack));
        phaseManager.setPhaseChangeEvent(AppDefine.BATTLE_PHASE.PHASE_DAMAGE_END,   new PhaseManager.PhaseEvent(phaseOnChangeDamageEnd));
        phaseManager.setPhaseChangeEvent(AppDefine.BATTLE_PHASE.PHASE_SKILL,        new PhaseManager.PhaseEvent(phaseOnChangeSkill));
        phaseManager.setPhaseChangeEvent(AppDefine.BATTLE_PHASE.PHASE_SKILL_END,    new PhaseManager.PhaseEvent(phaseOnChangeSkillEnd));
        phaseManager.setPhaseChangeEvent(AppDefine.BATTLE_PHASE.PHASE_FAILURE,      new PhaseManager.PhaseEvent(phaseOnChangeFailure));
        phaseManager.setPhaseChangeEvent(AppDefine.BATTLE_PHASE.PHASE_FAILURE_END,  new PhaseManager.PhaseEvent(phaseOnChangeFailureEnd));
        phaseManager.setPhaseChangeEvent(AppDefine.BATTLE_PHASE.PHASE_SPARK,        new PhaseManager.PhaseEvent(phaseOnChangeSpark));
        phaseManager.setPhaseChangeEvent(AppDefine.BATTLE_PHASE.PHASE_SPARK_END,    new PhaseManager.PhaseEvent(phaseOnChangeSparkEnd));
        phaseManager.setPhaseChangeEvent(AppDefine.BATTLE_PHASE.PHASE_FADEOUT,      new PhaseManager.PhaseEvent(phaseOnChangeFadeOut));
        phaseManager.setPhaseChangeEvent(AppDefine.BATTLE_PHASE.PHASE_FADEOUT_END,  new PhaseManager.PhaseEvent(phaseOnChangeFadeOutEnd));
        phaseManager.setPhaseChangeEvent(AppDefine.BATTLE_PHASE.PHASE_CHIP_RESET,   new PhaseManager.PhaseEvent(phaseOnChangeChipReset));
        phaseManager.setPhaseChangeEvent(AppDefine.BATTLE_PHASE.PHASE_CHIP_RESET_END, new PhaseManager.PhaseEvent(phaseOnChangeChipResetEnd));
        phaseManager.setPhaseChangeEvent(AppDefine.BATTLE_PHASE.PHASE_END,          new PhaseManager.PhaseEvent(phaseOnChangePhaseEnd));
    }

    //フェーズ更新:スキル発動中
    protected override void phaseUpdateSkill()
    {
        // The skill phase ends only after skillActionFinish clears isSkillAction. The unit
        // triggers that callback once the wait time given in skillTrigger has passed.
        if (isSkillAction == false)
        {
            phaseManager.NextPhase = AppDefine.BATTLE_PHASE.PHASE_SKILL_END;
        }
    }

    //フェーズ開始時：スキル発動
    protected override void phaseOnChangeSkill()
    {
        // Raised before the event is sent, so phaseUpdateSkill cannot end the phase before the
        // skill has run.
        isSkillAction = true;
        onChangePhaseEvent(AppDefine.BATTLE_PHASE.PHASE_SKILL, this.IsPlayer);
    }

    //フェーズ開始時：スキル発動終了
	protected override void phaseOnChangeSkillEnd()
    {
        onChangePhaseEvent(AppDefine.BATTLE_PHASE.PHASE_SKILL_END, this.IsPlayer);
        // After a skill the manager goes back to waiting for puzzle input.
        phaseManager.NextPhase = AppDefine.BATTLE_PHASE.PHASE_WAIT;
    }

    //フェーズ開始時：スパーク終了
	protected override void phaseOnChangeSparkEnd()
	{
		// With no failing units, the spark end moves straight to the reserved phase. Otherwise the
		// failure sequence runs first, with damage end reserved to follow it.
		if (failureNameList.Count <= 0)
		{
			phaseManager.changeReservePhase();
			return;
		}

		phaseManager.ReservePhase	= AppDefine.BATTLE_PHASE.PHASE_DAMAGE_END;
		phaseManager.NextPhase		= AppDefine.BATTLE_PHASE.PHASE_FAILURE;
        onChangePhaseEvent(AppDefine.BATTLE_PHASE.PHASE_SPARK_END, this.IsPlayer);
    }

    //フェーズ開始時：チップリセット
    protected override void phaseOnChangeChipReset()
    {}

    //フェーズ開始時：フェードアウト
    protected override void phaseOnChangeFadeOut()
    {    
        // Starts the exit of the units in failureNameList; failureUnitUpdate moves to
        // PHASE_FADEOUT_END once checkFailreUnit reports completion.
        startFailreUnit();
    }

    //スキル発動
    public void skillTrigger(BattleUnit unit)
    {
        // A null unit is ignored: the phase does not change and labels stay visible.
        if(unit == null) return;

        // Attack labels stay hidden while the skill plays; skillActionFinish shows them again.
        setActiveAttackPointForAllUnit(false);		//攻撃力の表示を一端消す
        // The unit calls skillActionFinish on this GameObject after ACTION_SKILL_WAIT_TIME; the
        // final argument is passed through unchanged.
        unit.UseCharacterSkill(this.gameObject, "skillActionFinish", ACTION_SKILL_WAIT_TIME, false);
        phaseManager.NextPhase = AppDefine.BATTLE_PHASE.PHASE_SKILL;

        // Clears the flag so that addAction can queue a new change-skill chip for this unit later.
        unit.IsCreateSkillActionChip = false;
    }

	//フェイズ開始変更、WAIT_ATTACK
    public void changePhaseWaitAttack()
    {
        phaseManager.NextPhase = AppDefine.BATTLE_PHASE.PHASE_WAIT_ATTACK;
    }

    //ステップ開始
    public override bool startStep()
    {
        //戦闘可能ならば処理
		if (checkBattleEnable() == false)
		{
			// A dead party ends the step before any state is touched; checkBattleEnable also
			// latches isDie.
			MBEDebug.Log("CheckBattleEnable : false");
			return false;
		}

		// A new step discards the previous queue, so only chips matched in this step feed
		// runAction. Enchant, cool time and defense are refreshed and the icons redrawn before
		// buffs tick in buffBeginAction.
		isEndAction = false;
		actionQueue.Clear();

        //各種更新
        updateUnitEnchant();
        updateUnitCoolTime();
        updateUnitDefensePoint();
        updateBuffIconSpace();

        //攻撃ポイント表示
        setStandardAtkPointForAllUnit();

        //バフ開始時処理
        buffBeginAction();

		return true;
    }

    //ステップ終了
    public override bool endStep()
    {
        //攻撃ポイント非表示
        hideAttackPointForAllUnit();

        //戦闘可能チェック
        return checkBattleEnable();
    }

    //戦闘可能な状態かチェック
    public override bool checkBattleEnable()
    {
		// Once set, isDie stays true even if HP rises again, until initializeForHitPointAggregate,
		// reviveAllUnit or createBattleUnit resets it.
		if (playerHP.HitPoint <= 0 || isDie == true)
		{
			isDie = true;
			return false;
		}

        return true;
    }

    //キャラクター情報から、キャラクターコントローラーを作成
    public IEnumerator createBattleUnit(CardData cardData)
    {
		//INFO:　Max個数で警告を出して、処理を抜ける
		if (battleUnitList.Count >= 6)
		{
			// The party holds at most six units; a seventh request logs a warning and the
			// coroutine ends without creating anything.
			MBEDebug.LogWarning("[function:createBattleUnit] warning maxmenger = " + 6);
			yield break;
		}

        //プレイヤーのユニットの生成
        GameObject obj = null;
        if (prefabBattleUnit != null)
        {
            obj = Instantiate(prefabBattleUnit) as GameObject;
            obj.transform.parent = unitObjectParent;
            obj.layer = unitObjectParent.gameObject.layer;
			obj.SetActive(true);
        }

        //BattleUnitのセットアップ
        BattleUnit bunit = obj.GetComponent<BattleUnit>();

        // Initialization is awaited, so skill and leader objects are created on a fully set-up
        // unit. The current list count is passed in, which is the position the unit will take in
        // battleUnitList.
        yield return StartCoroutine(bunit.Initialize(cardData, true, battleUnitList.Count));
        // Animation-end notifications from the unit go to onAnimationEnd on this manager.
        bunit.SetReceiver(this.gameObject, "onAnimationEnd");

        //キャラクタースキルオブジェクトの生成
        if (cardData.characterSkillData != null)
        {
            foreach (CharacterSkillData skill in cardData.characterSkillData)
            {
                bunit.CreateCharacterSkillObject(skill, this, chipManager);
            }
        }

        //リーダースキルオブジェクトの生成
        bunit.createLeaderSkillObject(cardData.leaderSkillData);

        //イベントの設定
        bunit.setOnPushCharacterIconTouchFunc(onPushUnitTouchEvent);
        bunit.setOnPushCharacterIconPressFunc(onPushUnitPressEvent);

        //battleUnitListに追加
        bunit.SetBattleManager(this);
        
        // Positioning happens before Add because setButtleUnitPosition uses battleUnitList.Count
        // as the slot when slotNo is 0.
        setButtleUnitPosition(obj, cardData);
        bunit.LabelInitialize();
        battleUnitList.Add(bunit);

		// Adding a unit puts the party back into a living state.
		isDie	= false;
    }

	/// <summary>
	/// Toggles the selection. The old target's marker is always removed; choosing the current
	/// target again clears the selection, and any other unit becomes the target and, if isDrawIcon
	/// is set, shows its icon.
	/// </summary>
	public void setTargetCharacter( BattleUnit target ,bool isDrawIcon = true )
	{
		// 古いアイコンをオフにする
		if (this.targetUnit != null)
			this.targetUnit.removeTarget();

		// 同じターゲットなら解除する
		if (target == this.targetUnit)
		{
			this.targetUnit = null;
		}
		else
		{
			this.targetUnit = target;

			// アイコンを出す
			if (isDrawIcon)
				target.setTargetIconActive();
		}
	}

    //攻撃力MVPのキャラクター取得
	public int getMvpCharacterIndex()
	{
		// The comparison is strict, so on a tie the earlier unit keeps the title. If no unit has
		// MvpAttack above zero, index 0 is returned.
		float	mvpAttackPoint	= 0.0f;
		int		mvpUnitIndex	= 0;

		//MVPチェック
		foreach (BattleUnit battleUnit in battleUnitList)
		{
			if (battleUnit.MvpAttack > mvpAttackPoint)
			{
				mvpAttackPoint	= battleUnit.MvpAttack;
				mvpUnitIndex	= battleUnit.UnitIndex;
			}
		}

		return mvpUnitIndex;
	}

    //[攻撃予告]攻撃するユニットの声を再生
    public void removeChipVoicePlay(List<int> _attributeList)
    {
        // Picks a random attribute from the list and gathers units of that attribute that can
        // attack. Attributes with no such unit are removed from the caller's list, which is
        // modified in place, and the search repeats; once candidates exist, one of them plays its
        // attack voice.
        int index = 0;
        List<BattleUnit> serchList = new List<BattleUnit>();
        // 属性はランダムで選択する
        for (int i = 0; i < _attributeList.Count; i++)
        {
            index = Random.Range(0, (_attributeList.Count - 1));
            for (int j = 0; j < battleUnitList.Count; j++)
            {
				BattleUnit unit = battleUnitList[j];
				if (unit != null)
				{
					if (unit.IsAttackEnable() == true)
					{
						if ((int)unit.Attribute == _attributeList[index])
						{
							serchList.Add(unit);
						}
					}
				}
            }
            if (serchList.Count <= 0)
            {
                _attributeList.RemoveAt(index);
            }
            else
            {
                break;
            }
        }
        // When no attribute produced an attacker, only the chip removal sound plays.
        if (serchList.Count <= 0)
        {       // 全てのキャラクターが攻撃不可能の場合。（例：幻惑、石化等。）
            SoundManager.Instance.PlaySE( "SE_Puzzle8", 0.5f );        // チップリムーブの音
            return;
        }
        index = Random.Range(0, (serchList.Count - 1));
        serchList[index].PlayAttackVoice();
    }

    //バフ追加
	public override void addEnchantBuff(BattleUnit user, CharacterBaseCalc baseCalc, bool isEffect = true)
    {
        // Icons are refreshed right after the base adds the buff, so the new effect shows at once;
        // addEnchantDebuff below does the same.
        base.addEnchantBuff(user, baseCalc, isEffect);
        updateBuffIconSpace();
    }

    //デバフ追加
	public override List<BattleUnit> addEnchantDebuff(BattleUnit user, CharacterBaseCalc baseCalc, BattleUnit unit, bool isEffect = true)
	{
		List<BattleUnit> returnList = base.addEnchantDebuff(user, baseCalc, unit, isEffect);
		updateBuffIconSpace();
		return returnList;
	}

    //攻撃予告キューに追加
    public void addAction(AppDefine.PuzzleAction action, List<Vector3> positions)
    {
		// Order matters here. The action is queued for runAction, then the attack and recovery
		// previews are computed. The charge effect comes last, so the recovery label can read the
		// totalRecoveryValue that garbageRecoveryAction has just updated; passing true there
		// counts every unit's recovery, fainted or not.
		actionQueue.Enqueue(action);

        //ステータス上昇の攻撃予告数を計算
        calcAttackInfoAll(action.attribute, action.num, action.combination);

        //回復予告数を計算
		garbageRecoveryAction(action.attribute, action.num, action.combination, true);

		// 攻撃動作のみでのスキルチャージ
		if (!isSpCharge)
		{
			// Runs only until some leader skill has charged skill points this turn; the action's
			// combination is used as the combo for trigger checks.
			spByLeaderSkill(AppDefine.SkillCalcTarget.PLAYER, action.combination);
		}

		// チェンジ関連
        foreach (BattleUnit unit in battleUnitList)
        {
            // Each unit whose skill is ready gets at most one change-skill chip; skillTrigger
            // clears the flag again.
            if (unit.enableSkill(true) == true && unit.IsCreateSkillActionChip == false)
            {
                chipManager.AddChangeSkillActionChip(unit);
                unit.IsCreateSkillActionChip = true;
            }
        }

		//チャージエフェクトの生成
		createChargeEffect(action, positions);
    }

	// HPの合計値を算出して変数に格納する
	public void initializeForHitPointAggregate(int hp_set = 0)
	{
		// Without a gauge nothing is set, and isDie keeps its previous value.
		if(playerHP == null)
		{
			return;
		}

		// Example: units with max HP 1000, 800 and 1200 give a gauge max of 3000. hp_set 2500 sets
		// HP to 2500, hp_set 5000 is clipped to 3000, and 0 or a negative value fills the gauge to
		// 3000.
		int hpMax = 0;

		// バトルユニットのHPの合計値を求める
		foreach(BattleUnit battleUnit in battleUnitList)
		{
			hpMax += battleUnit.HitpointMax;
		}

		playerHP.HitPointMax	= hpMax;

		// hp_setに値が設定されていればその値をHPにする
		if(hp_set > 0)
		{
			playerHP.HitPoint = (hp_set < hpMax) ? hp_set : hpMax;
		}
		else
		{
			playerHP.HitPoint = hpMax;
		}

        // The gauge is initialized only after its values are set, with onAnimationEnd on this
        // manager as its callback.
        playerHP.Initialize(this.gameObject, "onAnimationEnd");
       
		isDie	= false;
	}

	// バトルで使用した分のポイントを回復する(MP回復処理を追加していたら合わせて変更すること)
	// 生存状態ではないユニットの蘇生処理も行う
	public void reviveAllUnit()
	{
		// Revives every unit, refills the gauge and clears failures, queued actions and the
		// animation counter before endAction closes the current action.
		foreach(BattleUnit battleUnit in battleUnitList)
		{
			battleUnit.Revive();
		}

		// 使用分の回復処理
        playerHP.HitPoint = playerHP.HitPointMax;
        playerHP.Initialize(this.gameObject, "onAnimationEnd");
        failureNameList.Clear();

		actionQueue.Clear();

		animatinoCount = 0;
		isDie	= false;

        endAction();
    }

	//ユニットのアニメーション追加
    public override void addUnitAnimation(AppDefine.BATTLE_PHASE next, AppDefine.BATTLE_PHASE reserve)
    {
        // Counts the running unit animations plus the HP gauge animation. With nothing animating,
        // and the current phase not already next, it jumps straight to reserve; otherwise it
        // enters next with reserve stored for later. Example: no animations, current phase WAIT,
        // next DAMAGE, reserve END gives END at once.
        animatinoCount = 0;

        //バトルユニットのアニメーション確認
        foreach (BattleUnit unit in battleUnitList)
        {
            //アニメーション確認
            if (unit.IsAnimation == true)
                animatinoCount++;
        }

		//HPゲージアニメーション確認
		if (playerHP.IsHPGaugeAnim == true)
			animatinoCount++;

        if (animatinoCount <= 0 && phaseManager.CurrentPhase != next)
        {
            phaseManager.NextPhase = reserve;
        }
        else
        {
            phaseManager.NextPhase      = next;
            phaseManager.ReservePhase   = reserve;
        }
    }

	//回復系スキル
    public override System.Collections.IEnumerator invokeHealSkill(CharacterBaseCalc baseCalc, int unitIndex, IBattleUnitManager.NoticeEvent endEvent)
	{
		int tmpResultHitpoint = 1;
		// unitIndex indexes battleUnitList directly; the healer's stats feed calcHealHitpoint.
		BattleUnit attackUnit = battleUnitList[unitIndex];				//回復スキル持ちユニット

        //リターンオブジェクトにHPを格納
        AppDefine.CalcParameterInfo calcInfo = new AppDefine.CalcParameterInfo((AppDefine.SkillCorrectionCalcType)baseCalc.baseCalcOffsetType1, (AppDefine.SkillCalcBase)baseCalc.baseCalcValue, baseCalc.baseCalcOffsetValue1, 0);
        // The heal is built from baseCalc's first offset type, its calc base and its first offset
        // value, plus the gauge's current and max HP.
        tmpResultHitpoint = calcHealHitpoint(calcInfo, playerHP.HitPoint, playerHP.HitPointMax, attackUnit);

        //回復
        playerHP.AddRecovery(tmpResultHitpoint);
		createRecoveryEffect();

		if (endEvent != null)
		{
            // endEvent runs synchronously before the coroutine finishes, so callers see completion
            // on its first step.
            endEvent();
        }

		yield break;
	}

    //バトルユニットのポジション修正
    private void setButtleUnitPosition(GameObject obj, CardData cardData)
    {
        obj.transform.parent = unitObjectParent;
        obj.transform.localScale = Vector3.one;

        float x = 0.0f;
        float y = 0.0f;

        // Helpers sit at a fixed X of 265. Other units are spaced 106 apart by slot number, or by
        // creation order when slotNo is 0. Example: slotNo 2 gives 2*106+55-320 = -53; slotNo 0
        // with an empty list gives -265.
        switch (cardData.cardJob)
        {
            case CardParam.CARD_JOB.HELPER:
                x = 265.0f;
                break;
            default:
                if (cardData.slotNo > 0)
                {
					x = cardData.slotNo * 106.0f + 55.0f - 320.0f;
				}
				else
				{
					x = battleUnitList.Count * 106.0f + 55.0f - 320.0f;
				}
                break;
        }

        y = PLAYER_UNIT_POSITION_Y;
        Vector3 pos = new Vector3(x, y, 0.0f);
        obj.transform.localPosition = pos;
    }

	//攻撃予告表示
	protected override void runAction()
	{
		// Drains the queue, summing attack per unit from chip-move attack actions only; every
		// other action is dequeued and dropped. POWER_UP skill effects are folded in, the recovery
		// preview is applied, and then either the step ends or a cut-in starts whose callback
		// performs the attack.
		List<AppDefine.AttackerInfo> attackerList = new List<AppDefine.AttackerInfo>();
		List<BattleUnit> cutInList = new List<BattleUnit>();

		//各キャラクターの攻撃合計の計算
		{
			while(actionQueue.Count > 0)
			{
				AppDefine.PuzzleAction nextAction = actionQueue.Dequeue();
				if (nextAction.actionId == AppDefine.PUZZLE_ACTION.MOVE_CHIP)
				{
					if (nextAction.category == AppDefine.ActionCategory.ATTACK)
					{
						totalingAttackerInfo(attackerList, getAttackerList(nextAction));
					}
				}
			}

			// Also adds units that had no chip attack but get a positive value from POWER_UP skill
			// effects alone.
			totalingAttackInfoBySA(attackerList);
			// The return value is ignored; recovery goes to the gauge and plays its effect.
			updateRecoveryAction(totalRecoveryValue);
		}

		{
			List<BattleUnit> attackUnit = new List<BattleUnit>();
			foreach(AppDefine.AttackerInfo info in attackerList)
			{
				attackUnit.Add(getUnitByIndex(info.unitIndex));
			}
			// An empty attacker list ends the phase without a cut-in; the recovery above has
			// already been applied by then.
			if(attackerList.Count <= 0)
			{
				phaseManager.NextPhase = AppDefine.BATTLE_PHASE.PHASE_END;
				return;
			}

			// The combo count minus one is handed to the cut-in.
			StartCoroutine(SingletonMonoBehaviour<CutInManager>.Instance.StartEyelineCutIn(attackUnit, chipManager.ComboCount - 1, false,
				() =>
				{
					// The attack runs only when the cut-in calls back. NextPhase is set at the end
					// of this callback, so the phase does not advance while the cut-in plays.
					Dictionary<int, float>	pointSumDictionary	= attackEvent(attackerList, targetLotTable, targetUnit);

					// Labels hide half a second after the attack; delayLabelHide also resets the
					// recovery preview.
					StartCoroutine( delayLabelHide( 0.5f ) );

					foreach(KeyValuePair<int, float> pair in pointSumDictionary)
					{
						BattleUnit	tmpUnit = getUnitByIndex(pair.Key);

						// Helper units deal damage, but their totals are not added to MvpAttack.
						if (tmpUnit.CardJob != CardParam.CARD_JOB.HELPER)
						{
							tmpUnit.MvpAttack += (int)pair.Value;
						}
					}
					phaseManager.NextPhase = AppDefine.BATTLE_PHASE.PHASE_END;
					isSpCharge = false;
				})
			);
		}
	}

    //ダメージを与える
    protected void addDamage(float damage)
    {
        // Damage hits the shared gauge. When the gauge reaches zero, every unit is also given a
        // very large hit with no attribute, so the units go down together with the gauge.
        playerHP.AddDamage(damage);
        if (playerHP.HitPoint <= 0)
        {
            foreach (BattleUnit battleunit in battleUnitList)
            {
                battleunit.addDamage(100000000.0f, AppDefine.ChipAttribute.NONE);
            }
        }
    }

    //バフ追加時の処理
    protected override void buffBeginAction()
	{
		// Runs at the start of each step. Only units whose CheckBuffStatus passes are scanned;
		// auto-recovery buffs heal, periods tick down, and expired buffs fire their removal
		// callback and are removed. All healing is summed and applied to the gauge once.
		int recoveryValue = 0;
        BattleUnit playerLeader = getLeaderUnit();

        foreach (BattleUnit battleUnit in battleUnitList)
		{
			if (battleUnit.CheckBuffStatus() == false) continue;

			// バフのチェック
			for (int i = 0; i < battleUnit.buffList.Count; ++i)
			{
				// 自動回復の場合は回復を行う
				if (battleUnit.buffList[i].enchantType == (int)AppDefine.ENCHANT_BUFF_TYPE.AUTO_RECOVERY)
				{
					// Only the leader's auto-recovery heals; other units' auto-recovery buffs
					// still count down.
					if(playerLeader.UnitIndex == battleUnit.UnitIndex)
					{
						// The base comes from the buff's origin unit, with that unit's recovery
						// point as the fallback.
						int recoveryBase = getUnitSkillCalcBase((AppDefine.SkillCalcBase)battleUnit.buffList[i].effectCalcBase, battleUnit.buffList[i].originUnit, battleUnit.buffList[i].originUnit.Recoverpoint);
						recoveryValue += enchantCalculation(battleUnit.buffList[i].effectCalcType, battleUnit.buffList[i].effectValue, recoveryBase);
						// The visual heal on the unit uses the same amount that was just added to
						// recoveryValue.
						battleUnit.healEffect(enchantCalculation(battleUnit.buffList[i].effectCalcType, battleUnit.buffList[i].effectValue, recoveryBase), null);
					}
				}
				// A zero or negative period is not decremented, and only exactly zero removes the
				// buff, so a negative period keeps it forever. Example: period 1 becomes 0 and the
				// buff is removed in this same pass.
				if (battleUnit.buffList[i].effectPeriod > 0)
				{
					--battleUnit.buffList[i].effectPeriod;
				}
				if (battleUnit.buffList[i].effectPeriod == 0)
				{
                    if (battleUnit.buffList[i].onRemoveCallBack != null)
                    {
                        battleUnit.buffList[i].onRemoveCallBack(battleUnit.buffList[i]);
                    }
					battleUnit.buffList.Remove(battleUnit.buffList[i]);
					// Steps back so the element that shifted into index i is not skipped.
					--i;
				}
			}
		}

        // 回復エフェクトを一回だけ再生
        if(playerHP.AddRecovery(recoveryValue))
        {
            // AddRecovery reporting true plays one effect for the whole sum rather than one per
            // buff.
            createRecoveryEffect();
        }

        updateBuffIconSpace();
	}

    //生存しているキャラクター数を取得
    protected override int getUnitAliveCount()
    {
        // Counts every listed unit, whether alive or not.
        return battleUnitList.Count;
    }

    //回復アクション
    protected override bool updateRecoveryAction(float recoverPoint)
    {
        bool recoverySE = false;
        // Leader-skill recovery is added before the check, so a leader skill can heal even when no
        // recovery chips matched; zero or negative totals return false.
        recoverPoint += recoveryByLeaderSkill((int)recoverPoint);
        if (recoverPoint <= 0.0f)
        {
            return false;
        }

        // The fraction is truncated before it reaches the gauge.
        if(playerHP.AddRecovery((int)recoverPoint))
        {
            createRecoveryEffect();

            //回復SE変更フラグ
            recoverySE = true;
        }
        return recoverySE;
    }

    //攻撃を受ける処理
	public override Dictionary<int, float> beAttacked(List<AppDefine.AttackerInfo> attackerList, Dictionary<AppDefine.TARGET_LOT_TYPE, int> opponentTargetLotTable, BattleUnit targetUnit)
	{
		// Each attacker's damage is applied in turn, and leader-skill counters are queued only
		// after all of them. The method returns null rather than a per-unit damage dictionary.
		bool	isSparkEffect = checkEffectEnable();

        foreach (AppDefine.AttackerInfo attacker in attackerList)
		{
			if (isSparkEffect == true)
			{
			}

			// No target unit is passed, so the damage is worked out against the party as a whole.
			addDamage(calcDamage(attacker, null));
		}

        counterByLeaderSkill(attackerList);

		changePhaseDamage();

		return null;
	}

    /// <summary>
    /// Merges by unit index: an existing entry gains the point, and a new index adds the incoming
    /// object itself, so later merges change that object too. Example: entries for A of 100 and
    /// then 50 become one A entry of 150.
    /// </summary>
    private void totalingAttackerInfo(List<AppDefine.AttackerInfo> totalAttackerList, List<AppDefine.AttackerInfo> attackerList)
    {
        foreach(AppDefine.AttackerInfo info in attackerList)
        {
            AppDefine.AttackerInfo totalInfo = totalAttackerList.Find(ainfo => ainfo.unitIndex == info.unitIndex);
            if (totalInfo != null)
            {
                totalInfo.point += info.point;
                continue;
            }
            totalAttackerList.Add(info);
        }
    }

    private void totalingAttackInfoBySA(List<AppDefine.AttackerInfo> totalAttackerList)
    {
        foreach(BattleUnit unit in battleUnitList)
        {
            AppDefine.AttackerInfo totalInfo = totalAttackerList.Find(ainfo => ainfo.unitIndex == unit.UnitIndex);
            if (totalInfo != null)
            {
                // An existing total is passed through the unit's POWER_UP skill effect.
                totalInfo.point = unit.skillEffectOnly(totalInfo.point, AppDefine.ENCHANT_BUFF_TYPE.POWER_UP);
                continue;
            }
            // A unit not yet listed is added only if its POWER_UP effect on zero comes out
            // positive.
            totalInfo = new AppDefine.AttackerInfo(unit);
            totalInfo.point = unit.skillEffectOnly(0.0f, AppDefine.ENCHANT_BUFF_TYPE.POWER_UP);
            if (totalInfo.point > 0.0f)
            {
                totalAttackerList.Add(totalInfo);
            }
        }
    }

    //攻撃力からダメージ値計算
    protected override float calcDamage(AppDefine.AttackerInfo attackerInfo, BattleUnit targetUnit, bool isDefenseIgnored = false)
    {
        // Attacks that carry baseCalc are computed from the party's HP; plain attacks go through
        // the leader's defense enchant using their point and attribute.
        float  calcDamage = 0.0f;
        if (attackerInfo.baseCalc != null)
        {
            calcDamage = calcSkillDamage(attackerInfo);
        }
        else
        {
            BattleUnit leader = getLeaderUnit();
            calcDamage = leader.calcDefenseEnchant(attackerInfo.point, attackerInfo.attribute);
        }
        return calcDamage;
    }

    protected float calcSkillDamage(AppDefine.AttackerInfo attackerInfo)
    {
        float damage = 0.0f;
        int targetValue = 0;
        // The base is the gauge's current or max HP; any other base type leaves it at 0. Example:
        // MUL with offset 25 and max HP 4000 gives 1000, ADD with offset 200 and HP 1500 gives
        // 1700, and EQU returns the offset unchanged.
        switch ((AppDefine.SkillCalcBase)attackerInfo.baseCalc.baseCalcValue)
        {
            case AppDefine.SkillCalcBase.HP:
                targetValue = playerHP.HitPoint; 
                break;
            case AppDefine.SkillCalcBase.HPMAX:
                targetValue = playerHP.HitPointMax;
                break;
        }
        switch ((AppDefine.SkillCorrectionCalcType)attackerInfo.baseCalc.baseCalcOffsetType1)
        {
            case AppDefine.SkillCorrectionCalcType.ADD:
                damage = targetValue + attackerInfo.baseCalc.baseCalcOffsetValue1;
                break;
            case AppDefine.SkillCorrectionCalcType.MUL:
                damage = targetValue * (attackerInfo.baseCalc.baseCalcOffsetValue1 / 100.0f);
                break;
            case AppDefine.SkillCorrectionCalcType.EQU:
                damage = attackerInfo.baseCalc.baseCalcOffsetValue1;
                break;
        }
        return damage;
    }

    protected void garbageRecoveryAction(AppDefine.ChipAttribute attribute, int num, int combination, bool isAllCount = false)
	{
		// Only BLACK chips produce recovery; every other attribute returns without changing the
		// total.
		if(attribute != AppDefine.ChipAttribute.BLACK)
		{
			return;
		}

		int totalRecoveryPointValue = 0;
		foreach (BattleUnit battleUnit in battleUnitList)
		{
            //戦闘不能キャラクターは引かない
			if (battleUnit.IsAlive() || isAllCount)
			{
                totalRecoveryPointValue += battleUnit.Recoverpoint;
			}
		}

        // Chip-count bonus: 3 chips give 1.0 and each extra chip adds 0.25, so 5 give 1.5. Two or
        // fewer give 0.25 per chip, so 2 give 0.5.
        int x = num  - 3;
        if (x < 0) x = 0;
        float garbageComboBonus = 1.0f + 0.25f * x;
        if (num <= 2)
        {
            garbageComboBonus = 0.25f * num;
        }

        float combinationBonus = calcCombinationBonus(combination);

        // Example: summed recovery 400, 5 chips (1.5) and a combination bonus of 1.2 add 720. The
        // value accumulates across actions until hideAttackPointForAllUnit resets it.
        totalRecoveryValue += (int)(totalRecoveryPointValue * garbageComboBonus * combinationBonus);
	}

    // チップ消去による攻撃予告アクションを非表示にする 
    public override void hideAttackPointForAllUnit()
    {
        base.hideAttackPointForAllUnit();
        // Also resets the recovery preview, so the next turn's sum starts from zero.
        if (playerHP.RecoverPowerLabel != null)
        {
            playerHP.RecoverPowerLabel.Hide();
        }
		totalRecoveryValue	= 0.0f;
	}

    //スキル効果値取得
	public override int getUnitSkillCalcBase(AppDefine.SkillCalcBase type, BattleUnit unit, int defaultValue)
	{
        // HP and HPMAX read the shared gauge, not the unit; unlisted types return defaultValue.
        switch (type)
        {
            case AppDefine.SkillCalcBase.ATTACK:
                return unit.Attackpoint;
            case AppDefine.SkillCalcBase.HP:
                return playerHP.HitPoint;
            case AppDefine.SkillCalcBase.RECOVERY:
                return unit.Recoverpoint;
            case AppDefine.SkillCalcBase.HPMAX:
                return playerHP.HitPointMax;
        }
        return defaultValue;
    }


	// 攻撃力表示を0.5秒後に消す（ターゲット変更時にコールバッックを残さないため別処理）
    public IEnumerator delayLabelHide(float second)
    {
        // Runs as a coroutine, so hiding happens after the wait and does not block the caller.
        yield return new WaitForSeconds(second);
        hideAttackPointForAllUnit();
    }

    // 攻撃力ラベルの消去と表示
    public void setPointLabelActive(bool isActive)
    {
        // Shows or hides the unit attack labels together with the recovery label's text.
        setActiveAttackPointForAllUnit(isActive);
        if (playerHP.RecoverPowerLabel != null)
        {
            playerHP.RecoverPowerLabel.setTextActive(isActive);
        }
    }

    public void setActiveLeaderSkill(LeaderSkillParam data)
    {
        // The category list is created on first use. Adding the same param twice stores it twice,
        // and it is then applied twice.
        if (activeLeaderSkillList.ContainsKey(data.ConditionCategory) == false)
        {
            activeLeaderSkillList.Add(data.ConditionCategory, new List<LeaderSkillParam>());
        }
        activeLeaderSkillList[data.ConditionCategory].Add(data);
    }

    /// <summary>
    /// Sums recovery from every DAMAGE-category leader skill; returns 0 when none are registered.
    /// </summary>
    public int recoveryByLeaderSkill(int recovery)
    {
        int value = 0;
        if (activeLeaderSkillList.ContainsKey(AppDefine.LeaderSkillConditionCategory.DAMAGE))
        {
            foreach (LeaderSkillParam data in activeLeaderSkillList[AppDefine.LeaderSkillConditionCategory.DAMAGE])
            {
                value += recoveryByLeaderSkill(data, recovery);
            }
        }

        return value;
    }

    /// <summary>
    /// Counts only CALCULATION entries whose reserve type 2 is AUTO_RECOVERY and that pass their
    /// probability roll. Reserve value 2 picks the base stat of the skill's user, and reserve type
    /// 1 and value 1 pick the formula. Example: user recovery 300 with MUL+1 and value 50 gives
    /// 150.
    /// </summary>
    public int recoveryByLeaderSkill(LeaderSkillParam data, int recovery)
    {
        if (isTriggerByLeaderSkill(data.Data) == false)
        {
            return 0;
        }
        int value = 0;
        foreach (LeaderBaseCalc calc in data.Data.baseCalc)
        {
            //効果計算以外は除外
            if (calc.baseCalcType != AppDefine.SkillBaseCalcType.CALCULATION)
            {
                continue;
            }
            //発動確率チェック
            if (isEventProbability(calc.baseCalcValue) == false)
            {
                continue;
            }
            //回復以外は除外
            if (calc.baseCalcReserveType2 != (int)AppDefine.ENCHANT_BUFF_TYPE.AUTO_RECOVERY)
            {
                continue;
            }

            float point = getCalcBaseTypeByUnit(data.UseUnit, (AppDefine.SkillCalcBase)calc.baseCalcReserveValue2, 0);
            value += (int)calcTypeByLeaderSkill(calc.baseCalcReserveType1, calc.baseCalcReserveValue1, point);
        }
        return value;
    }

    /// <summary>
    /// Applies every DAMAGE-category leader skill in turn; addAction passes the action's
    /// combination as combo.
    /// </summary>
    public void spByLeaderSkill(AppDefine.SkillCalcTarget target, int combo = -1)
    {
        if (activeLeaderSkillList.ContainsKey(AppDefine.LeaderSkillConditionCategory.DAMAGE))
        {
            foreach (LeaderSkillParam data in activeLeaderSkillList[AppDefine.LeaderSkillConditionCategory.DAMAGE])
            {
                spByLeaderSkill(data, target, combo);
            }
        }
    }

    /// <summary>
    /// A PLAYER target accepts every entry, while other targets must equal skillCalcTarget. Reserve
    /// type 3, when nonzero, limits charging to units whose attribute equals reserve value 3. The
    /// amount comes from calcTypeByLeaderSkill on a base of 0, so only ADD+1 and EQU+1 formulas
    /// grant points.
    /// </summary>
    public void spByLeaderSkill(LeaderSkillParam data, AppDefine.SkillCalcTarget target, int combo = -1)
    {
        if (isTriggerByLeaderSkill(data.Data, combo) == false)
        {
            return;
        }
        foreach (LeaderBaseCalc calc in data.Data.baseCalc)
        {
            //効果計算以外は除外
            if (calc.baseCalcType != AppDefine.SkillBaseCalcType.CALCULATION)
            {
                continue;
            }
            //対象外
			if (target != AppDefine.SkillCalcTarget.PLAYER && target != (AppDefine.SkillCalcTarget)calc.skillCalcTarget)
            {
                continue;
            }
            //発動確率チェック
            if (isEventProbability(calc.baseCalcValue) == false)
            {
                continue;
            }
            //スキルポイント以外は除外
            if (calc.baseCalcReserveType2 != (int)AppDefine.ENCHANT_BUFF_TYPE.SKILL_POINT)
            {
                continue;
            }
            // Set as soon as a SKILL_POINT entry passes, even if the attribute filter below then
            // charges no unit.
            isSpCharge = true;
            //キャラクター分チャージ
            foreach (BattleUnit unit in battleUnitList)
            {
                if (calc.baseCalcReserveType3 != 0
                    && calc.baseCalcReserveValue3 != (int)unit.Attribute)
                {
                    continue;
                }
                unit.addSkillPoint(unit.Attribute, (int)calcTypeByLeaderSkill(calc.baseCalcReserveType1, calc.baseCalcReserveValue1, 0.0f), 0, 1.0f, true);
            }
        }

    }

    /// <summary>
    /// Each passing DAMAGE_CUT entry is applied to the running damage, so entries chain. Example:
    /// 1000 through MUL+1 with 80 gives 800, and a further MUL+1 with 50 gives 400.
    /// </summary>
    public int damageByLeaderSkill(LeaderSkillParam data, int target, AppDefine.ChipAttribute attribute, int attackIndex, int damage)
    {
        if (isTriggerByLeaderSkill(data.Data) == false)
        {
            return damage;
        }
        foreach (LeaderBaseCalc calc in data.Data.baseCalc)
        {
            //効果計算以外は除外
            if (calc.baseCalcType != AppDefine.SkillBaseCalcType.CALCULATION)
            {
                continue;
            }
            //対象外
            if (target != (int)AppDefine.SkillCalcTarget.PLAYER && target != calc.skillCalcTarget)
            {
                continue;
            }
            //発動確率チェック
            if (isEventProbability(calc.baseCalcValue) == false)
            {
                continue;
            }
            //ダメージカット以外は除外
            if (calc.baseCalcReserveType2 != (int)AppDefine.ENCHANT_BUFF_TYPE.DAMAGE_CUT)
            {
                continue;
            }
            if(calc.baseCalcReserveType3 != 0
            && calc.baseCalcReserveValue3 != (int)attribute)
            {
                continue;
            }

            damage = (int)calcTypeByLeaderSkill(calc.baseCalcReserveType1, calc.baseCalcReserveValue1, damage);
        }
        return damage;
    }

    /// <summary>
    /// Returns true for every input.
    /// </summary>
    public bool addAttackByLeaderSkill(BattleUnit leader, LeaderBaseCalc calc, AppDefine.ChipAttribute attribute)
    {
        //合計攻撃力にリーダースキルを通すかどうか
        return true;
    }

    public void counterByLeaderSkill(List<AppDefine.AttackerInfo> attackerList)
    {
        if (activeLeaderSkillList.ContainsKey(AppDefine.LeaderSkillConditionCategory.DAMAGE))
        {
            foreach (LeaderSkillParam data in activeLeaderSkillList[AppDefine.LeaderSkillConditionCategory.DAMAGE])
            {
                counterByLeaderSkill(data, attackerList);
            }
        }
    }

    /// <summary>
    /// For each COUNTER entry, every attacker rolls probability and passes the attribute filter on
    /// its own. Each attacking unit index is queued at most once per entry, recording the formula,
    /// the base, the user and the unit to strike back at.
    /// </summary>
    public void counterByLeaderSkill(LeaderSkillParam data, List<AppDefine.AttackerInfo> attackerList)
    {
        if (isTriggerByLeaderSkill(data.Data) == false)
        {
            return;
        }
        foreach (LeaderBaseCalc calc in data.Data.baseCalc)
        {
            //効果計算以外は除外
            if (calc.baseCalcType != AppDefine.SkillBaseCalcType.CALCULATION)
            {
                continue;
            }
            //カウンター以外は除外
            if (calc.baseCalcReserveType2 != (int)AppDefine.ENCHANT_BUFF_TYPE.COUNTER)
            {
                continue;
            }

            List<int> counterAttackIndexList = new List<int>();
            foreach (AppDefine.AttackerInfo info in attackerList)
            {
                //発動確率チェック
                if (isEventProbability(calc.baseCalcValue) == false)
                {
                    continue;
                }
                if (calc.baseCalcReserveType3 != 0
                && calc.baseCalcReserveValue3 != (int)info.attribute)
                {
                    continue;
                }
                // A unit that attacked several times in the list is countered once per entry.
                if (counterAttackIndexList.Contains(info.unitIndex))
                {
                    continue;
                }
                LeaderSkillAction counterAttack = new LeaderSkillAction();
                counterAttack.actionType = AppDefine.LeaderSkillActionType.COUNTER;
                counterAttack.baseType = calc.baseCalcReserveValue2;
                counterAttack.type = calc.baseCalcReserveType1;
                counterAttack.value = calc.baseCalcReserveValue1;
                counterAttack.targetIndex = info.unitIndex;
                counterAttack.useUnit = data.UseUnit;
                leaderSkillActionList.Add(counterAttack);
                counterAttackIndexList.Add(info.unitIndex);
            }
        }
    }

    public bool isTriggerByLeaderSkill(LeaderSkillData data, int combo = -1)
    {
        // NONE always triggers. Every checker below returns false outside its own range of trigger
        // types, so the OR effectively picks the checker for the type's range.
        if (data.triggerConditionType == AppDefine.LeaderSkillTriggerType.NONE)
        {
            return true;
        }
        bool isTrigger = false;
        isTrigger |= isSyncDeleteTriggerByLeaderSkill(data);
        isTrigger |= isSpecialDeleteTriggerByLeaderSkill(data);
        isTrigger |= isAttributeTriggerByLeaderSkill(data);
        isTrigger |= isComboTriggerByLeaderSkill(data, combo);
        isTrigger |= isStatusTrigger(data);

        //並列継続
        isTrigger |= isMultipleAttributeTrigger(data);
        isTrigger |= isMultipleSyncDeleteTrigger(data);

        return isTrigger;
    }

    public bool isSyncDeleteTriggerByLeaderSkill(LeaderSkillData data)
    {
        if (isTriggerRange(data.triggerConditionType, 
            AppDefine.LeaderSkillTriggerType.SYNC_DELETE,
            AppDefine.LeaderSkillTriggerType.SPECIAL_DELETE))
        {
            MatchInformation info = chipManager.GetMatchInfo();
            CountInformation totalInfo = info.totalization();
            // The type value minus 100 selects a count column. The result is true if any single
            // match group reaches the threshold; for example, a type value of 102 would read
            // column 2 of each group.
            int totalIndex = (int)data.triggerConditionType - 100;
            for (int i = 0; i < info.count(); i++)
            {
                if (info.getInfoByIndex(i).get(totalIndex) >= data.triggerConditionValue)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public bool isSpecialDeleteTriggerByLeaderSkill(LeaderSkillData data)
    {
        if (isTriggerRange(data.triggerConditionType, 
            AppDefine.LeaderSkillTriggerType.SPECIAL_DELETE,
            AppDefine.LeaderSkillTriggerType.ATTRIBUTE))
        {
            MatchInformation info = chipManager.GetMatchInfo();
            CountInformation totalInfo = info.totalization();
            if (data.triggerConditionType == AppDefine.LeaderSkillTriggerType.SPECIAL_DELETE)
            {
                // These use totals across all match groups; other types inside this range return
                // false.
                return totalInfo.get((int)AppDefine.MatchType.EXTRA_SPECIAL) >= data.triggerConditionValue;
            }
            else if (data.triggerConditionType == AppDefine.LeaderSkillTriggerType.DELETE_CRROSS)
            {
                return totalInfo.get((int)AppDefine.MatchType.MATCH_CROSS) >= data.triggerConditionValue;
            }
            else if (data.triggerConditionType == AppDefine.LeaderSkillTriggerType.DELETE_SPECIAL)
            {
                return totalInfo.get((int)AppDefine.MatchType.MATCH_SPECIAL) >= data.triggerConditionValue;
            }
        }
        return false;
    }

    public bool isAttributeTriggerByLeaderSkill(LeaderSkillData data)
    {
        if (isTriggerRange(data.triggerConditionType,
            AppDefine.LeaderSkillTriggerType.ATTRIBUTE,
            AppDefine.LeaderSkillTriggerType.COMBO))
        {
            MatchInformation info = chipManager.GetMatchInfo();
            CountInformation totalInfo = info.totalization();
            // The type value minus 300 selects a column of the totals across all match groups.
            int totalIndex = (int)data.triggerConditionType - 300;
            return totalInfo.get(totalIndex) >= data.triggerConditionValue;
        }
        return false;
    }
    
    public bool isComboTriggerByLeaderSkill(LeaderSkillData data, int combo)
    {
        if (isTriggerRange(data.triggerConditionType,
            AppDefine.LeaderSkillTriggerType.COMBO,
            AppDefine.LeaderSkillTriggerType.EVENT_PROBABILITY))
        {
            // Uses combo when it is 0 or more, otherwise ComboCount minus 1. Example: threshold 3,
            // no combo passed and ComboCount 4 gives 3 <= 3, so it triggers.
            return data.triggerConditionValue <= ((combo >= 0) ? combo : (chipManager.ComboCount - 1));
        }
        return false;
    }

    public bool isMultipleAttributeTrigger(LeaderSkillData data)
    {
        bool isTrigger = false;
        if (isTriggerRange(data.triggerConditionType,
            AppDefine.LeaderSkillTriggerType.MULTIPLE_ATTRIBUTE,
            AppDefine.LeaderSkillTriggerType.MULTIPLE_SYNC_DELETE))
        {
            MatchInformation info = chipManager.GetMatchInfo();
            CountInformation totalInfo = info.totalization();

            int typeX = (int)data.triggerConditionType;

            isTrigger = true;
            // Reads the type's decimal digits: ones map to column 5, tens to column 4, up to the
            // hundred-thousands digit for column 0. Each digit equal to 1 requires that column's
            // total to meet the threshold. Example: a value ending in 100010 requires columns 0
            // and 4; with no digit equal to 1, the result stays true.
            for(int index = 5, dim = 1; index >= 0; index--, dim*=10)
            {
                if((typeX / dim) % 10 == 1)
                {
                    isTrigger &= (totalInfo.get(index) >= data.triggerConditionValue);
                }
            }
        }
        return isTrigger;
    }

    public bool isMultipleSyncDeleteTrigger(LeaderSkillData data)
    {
        bool isTrigger = false;
        if (isTriggerRange(data.triggerConditionType,
            AppDefine.LeaderSkillTriggerType.MULTIPLE_SYNC_DELETE,
            AppDefine.LeaderSkillTriggerType.END))
        {
            MatchInformation info = chipManager.GetMatchInfo();
            int typeX = (int)data.triggerConditionType;

            // Same digit mask, but checked per match group; true as soon as one group meets every
            // selected column, and false if none does.
            for (int i = 0; i < info.count(); i++)
            {
                isTrigger = true;
                for (int index = 5, dim = 1; index >= 0; index--, dim *= 10)
                {
                    if ((typeX / dim) % 10 == 1)
                    {
                        isTrigger &= (info.getInfoByIndex(i).get(index) >= data.triggerConditionValue);
                    }
                }
                if (isTrigger)
                {
                    return isTrigger;
                }
            }
            isTrigger = false;
        }
        return isTrigger;
    }

    public bool isStatusTrigger(LeaderSkillData data)
    {
        bool isTrigger = false;
        if (isTriggerRange(data.triggerConditionType,
            AppDefine.LeaderSkillTriggerType.STATUS,
            AppDefine.LeaderSkillTriggerType.MULTIPLE_ATTRIBUTE))
        {
            switch (data.triggerConditionType)
            {
                case AppDefine.LeaderSkillTriggerType.STATUS_HP_UP:
                    // HP ratio against a percentage, with both comparisons inclusive. Example: HP
                    // 600 of 2000 is 0.3, so a threshold of 30 triggers both HP_UP and HP_DOWN.
                    isTrigger = ((float)HitPoint / (float)HitPointMax) >= ((float)data.triggerConditionValue / 100.0f);
					MBEDebug.Log("status hp up is:" + isTrigger);
                    break;
                case AppDefine.LeaderSkillTriggerType.STATUS_HP_DOWN:
                    isTrigger = ((float)HitPoint / (float)HitPointMax) <= ((float)data.triggerConditionValue / 100.0f);
					MBEDebug.Log("status hp down is:" + isTrigger + " v:" + ((float)HitPoint / (float)HitPointMax) + " x:" + (((float)data.triggerConditionValue / 100.0f)));
                    break;
            }
        }
        return isTrigger;
    }

    public bool isTriggerRange(
        AppDefine.LeaderSkillTriggerType type,
        AppDefine.LeaderSkillTriggerType min,
        AppDefine.LeaderSkillTriggerType max
        )
    {
        // Half-open range, min inclusive and max exclusive, so adjacent trigger ranges do not
        // overlap.
        return (type >= min) && (type < max);
    }

    public bool isEventProbability(int value)
    {
        if (value >= 100)
        {
            return true;
        }
        // value is a percentage. Random.Range(0, 100) yields 0 to 99, so value 30 passes on 30 of
        // 100 outcomes, 100 or more always passes, and 0 or less never does.
        int randValue = Random.Range(0, 100);
        return randValue < value;
    }

    public override float enchantDamageCutByLeaderSkill(float damage, AppDefine.ChipAttribute attribute)
    {
        // With no DAMAGE-category skills the damage is returned untouched.
        if (activeLeaderSkillList.Count <= 0
            || activeLeaderSkillList.ContainsKey(AppDefine.LeaderSkillConditionCategory.DAMAGE) == false)
        {
            return damage;
        }

        foreach (LeaderSkillParam param in activeLeaderSkillList[AppDefine.LeaderSkillConditionCategory.DAMAGE])
        {
            //発動条件のチェック
            if (isTriggerByLeaderSkill(param.Data) == false)
            {
                continue;
            }
            foreach (LeaderBaseCalc calc in param.Data.baseCalc)
            {
                //ここに来ないと思うけど、念のため
                if (calc.baseCalcType != AppDefine.SkillBaseCalcType.CALCULATION)
                {
                    continue;
                }
                //イベント発動確率
                if (isEventProbability(calc.baseCalcValue) == false)
                {
                    continue;
                }
                //ダメージかどうか
                if (calc.baseCalcReserveType2 != (int)AppDefine.ENCHANT_BUFF_TYPE.DAMAGE_CUT)
                {
                    continue;
                }
                //属性が一致するか
                if (calc.baseCalcReserveType3 != 0
                && calc.baseCalcReserveValue3 != (int)attribute)
                {
                    continue;
                }

                // The base is chosen by reserve value 2, stored as a BasePoint index plus one; any
                // other value keeps the damage itself as the base.
                float point = damage;
                switch (calc.baseCalcReserveValue2)
                {
                    case ((int)ActionSkillDataTable.BasePoint.ATTACK_POINT + 1):
                        point = param.UseUnit.Attackpoint;
                        break;
                    case ((int)ActionSkillDataTable.BasePoint.HIT_POINT + 1):
                        point = playerHP.HitPoint;
                        break;
                    case ((int)ActionSkillDataTable.BasePoint.RECOVERY_POINT + 1):
                        point = param.UseUnit.Recoverpoint;
                        break;
                    case ((int)ActionSkillDataTable.BasePoint.HIT_POINT_MAX + 1):
                        point = playerHP.HitPointMax;
                        break;
                    default:
                        //ないとは思う
                        break;
                }

                //計算式で計算
                switch (calc.baseCalcReserveType1)
                {
                    // Type 1 raises the user's barrier and leaves point unchanged, so the full
                    // base is still subtracted below.
                    case 1:
                        param.UseUnit.BuffBarrierpoint += calc.baseCalcReserveValue1;
                        break;
                    case 2:
                        point *= ((float)calc.baseCalcReserveValue1 / 100.0f);
                        break;
                    case 3:
                        point = calc.baseCalcReserveValue1;
                        break;
                    case 4:
                        point *= ((float)calc.baseCalcReserveValue1 / 100.0f);
                        break;
                    default:
                        MBEDebug.LogWarning("BattleUnit calcAttackEnchantStatus EffectCalcType NOT Type");
                        break;
                }
                // Example: damage 1000, default base and type 2 with value 30 make point 300,
                // leaving 700; further passing entries subtract from that.
                damage -= point;
            }
        }

        return damage;
    }

    public override float enchantByLeaderSkill(AppDefine.ENCHANT_BUFF_TYPE buffType, BattleUnit unit, float add, float mul, float sub, float baseValue, int combo = -1)
    {
        // Passing entries are folded into add, mul and sub, and the result is (base + add) * mul,
        // replaced by sub whenever sub is positive.
        float value = baseValue;
        if (activeLeaderSkillList.Count <= 0
            || activeLeaderSkillList.ContainsKey(AppDefine.LeaderSkillConditionCategory.DAMAGE) == false)
        {
            // Without DAMAGE-category skills, the caller's own add, mul and sub still apply.
            value = (baseValue + add) * mul;
            if (sub > 0.0f)
            {
                value = sub;
            }
            return value;
        }

        foreach (LeaderSkillParam param in activeLeaderSkillList[AppDefine.LeaderSkillConditionCategory.DAMAGE])
        {
            //発動条件のチェック
            if (isTriggerByLeaderSkill(param.Data, combo) == false)
            {
                continue;
            }
            foreach (LeaderBaseCalc calc in param.Data.baseCalc)
            {
                //ここに来ないと思うけど、念のため
                if (calc.baseCalcType != AppDefine.SkillBaseCalcType.CALCULATION)
                {
                    continue;
                }
                //イベント発動確率
                if (isEventProbability(calc.baseCalcValue) == false)
                {
                    continue;
                }
                //何を対象に影響を与えるか
                if (calc.baseCalcReserveType2 != (int)buffType)
                {
                    continue;
                }
                //何を対象か
                if (isTypeMatch(calc.baseCalcReserveType3, calc.baseCalcReserveValue3, unit) == false)
                {
                    continue;
                }

                //計算式で計算
                switch (calc.baseCalcReserveType1)
                {
                    case 1:
                        // Example: base 100 with an ADD entry of 20 and a type 2 entry of 150
                        // gives (100 + 20) * 1.5 = 180.
                        add += calc.baseCalcReserveValue1;
                        break;
                    case 3:
                        // Later EQU entries overwrite earlier ones, and any positive sub overrides
                        // the formula in the end.
                        sub = calc.baseCalcReserveValue1;
                        break;
                    case 2:
                        mul *= ((float)calc.baseCalcReserveValue1 / 100.0f);
                        break;
                    case 4:
                        mul *= ((float)calc.baseCalcReserveValue1 / 100.0f);
                        break;
                    default:
                        break;
                }
            }
        }

        value = (baseValue + add) * mul;
        if (sub > 0.0f)
        {
            value = sub;
        }

        return value;
    }

    public int getCalcBaseTypeByUnit(BattleUnit unit, AppDefine.SkillCalcBase calcType, int value)
    {
        int point = value;

        // Unlike getUnitSkillCalcBase, HP and HPMAX come from the unit itself rather than the
        // shared gauge; a null unit or an unlisted type returns value.
        if (unit == null)
        {
            return value;
        }

        switch (calcType)
        {
            case AppDefine.SkillCalcBase.ATTACK:
                point = unit.Attackpoint;
                break;
            case AppDefine.SkillCalcBase.HP:
                point = unit.Hitpoint;
                break;
            case AppDefine.SkillCalcBase.RECOVERY:
                point = unit.Recoverpoint;
                break;
            case AppDefine.SkillCalcBase.HPMAX:
                point = unit.HitpointMax;
                break;
            default:
                point = value;
                break;
        }
        return point;
    }

    /// <summary>
    /// calcType is a SkillCorrectionCalcType plus one, and unknown types return point unchanged.
    /// MUL keeps fractions, while PER_EQU truncates. Example: point 333 and value 50 give 166.5
    /// with MUL and 166 with PER_EQU.
    /// </summary>
    public float calcTypeByLeaderSkill(int calcType, int value, float point)
    {
        switch (calcType)
        {
            case (int)AppDefine.SkillCorrectionCalcType.ADD + 1:
                point += value;
                break;
            case (int)AppDefine.SkillCorrectionCalcType.EQU + 1:
                point = value;
                break;
            case (int)AppDefine.SkillCorrectionCalcType.MUL + 1:
                point *= ((float)value / 100.0f);
                break;
            case (int)AppDefine.SkillCorrectionCalcType.PER_EQU + 1:
                point = (int)(((float)point * ((float)value / 100.0f)));
                break;
            default:
                break;
        }
        return point;
    }

    public bool isTypeMatch(int type, int value, BattleUnit unit)
    {
        // ALL, and any type other than ATTRIBUTE or CATEGORY, matches every unit.
        if(type == (int)BattleDataUtility.LeaderParamType.ALL)
        {
            return true;
        }

        switch (type)
        {
            case (int)BattleDataUtility.LeaderParamType.ATTRIBUTE:
                return isAttributeMatch(value, unit);
            case (int)BattleDataUtility.LeaderParamType.CATEGORY:
                return isCategoryMatch(value, unit);
        }
        return true;
    }

    public bool isAttributeMatch(int value, BattleUnit unit)
    {
        return (int)unit.Attribute == value;
    }

    public bool isCategoryMatch(int value, BattleUnit unit)
    {
        return (int)unit.Category == value;
    }

    public void runActionByLeaderSkill()
    {
        // Skill-point actions are applied at once, counters are gathered into one cut-in, the list
        // is cleared and PHASE_END is set. The phase is set before the counter cut-in's callback
        // has run.
        isEndAction = false;
        List<LeaderSkillAction> counterList = new List<LeaderSkillAction>();
        foreach (LeaderSkillAction action in leaderSkillActionList)
        {
            switch (action.actionType)
            {
                case AppDefine.LeaderSkillActionType.SKILL_POINT:
                    action.useUnit.addSkillPoint(action.attribute, (int)calcTypeByLeaderSkill(action.type, (int)action.value, 0.0f), 0, 0.0f, true);
                    break;
                case AppDefine.LeaderSkillActionType.COUNTER:
                    counterList.Add(action);
                    break;
                default:
                    break;
            }
        }

        invokeCounterLeaderSkill(counterList);
        leaderSkillActionList.Clear();
        phaseManager.NextPhase = AppDefine.BATTLE_PHASE.PHASE_END;
    }

    /// <summary>
    /// Each counter becomes an attacker entry for its user, with counterTarget pointing at the unit
    /// that attacked. Its point comes from calcAttackPoint with the user's attack and the fixed
    /// values set below; each user appears only once in the cut-in list, however many counters it
    /// has.
    /// </summary>
    private void invokeCounterLeaderSkill(List<LeaderSkillAction> counterList)
    {
        if (counterList.Count <= 0)
        {
            return;
        }

        // 属性の値設定
        int attribute = 3;
        int rangeType = 1;
        List<AppDefine.AttackerInfo> attackerList = new List<AppDefine.AttackerInfo>();
        foreach (LeaderSkillAction skill in counterList)
        {
            AppDefine.AttackerInfo info = new AppDefine.AttackerInfo(skill.useUnit);

            info.counterTarget = skill.targetIndex;
            info.point = calcAttackPoint(skill.useUnit.Attackpoint, attribute, rangeType);
            attackerList.Add(info);
        }

        List<BattleUnit> attackUnit = new List<BattleUnit>();
        foreach (AppDefine.AttackerInfo info in attackerList)
        {
            if(attackUnit.Find(
                unit =>
                {
                    return unit.UnitIndex == info.unitIndex;
                }) == null)
            {
                attackUnit.Add(getUnitByIndex(info.unitIndex));
            }
        }

        if(attackerList.Count <= 0)
        {
            return;
        }

        // The cut-in starts with combo 0, and no manually chosen target is passed to attackEvent.
        StartCoroutine(SingletonMonoBehaviour<CutInManager>.Instance.StartEyelineCutIn(attackUnit, 0, false,
            () =>
            {
                Dictionary<int, float>	pointSumDictionary	= attackEvent(attackerList, targetLotTable, null);
		
                foreach(KeyValuePair<int, float> pair in pointSumDictionary)
                {
                    BattleUnit tmpUnit = getUnitByIndex(pair.Key);

					if (tmpUnit.CardJob != CardParam.CARD_JOB.HELPER)
					{
						tmpUnit.MvpAttack += (int)pair.Value;
					}
                }
            })
        );
    }

    /// <summary>
    /// Called by name from the unit after skillTrigger's wait. It restores the attack labels and
    /// lets phaseUpdateSkill move to PHASE_SKILL_END.
    /// </summary>
    private void skillActionFinish()
    {
        setActiveAttackPointForAllUnit(true);
        isSkillAction = false;
    }

	//回復系のスキルを実行
    public override void invokeHealing(AppDefine.SkillCorrectionCalcType type, int value, float baseValue, BattleUnit unit)
    {
        // Uses the same ADD, MUL and EQU rules as calcSkillDamage, and other types heal baseValue
        // itself. Example: baseValue 800 with MUL 25 heals 200; the result is truncated before it
        // reaches the gauge.
        float result = baseValue;

        switch (type)
        {
            case AppDefine.SkillCorrectionCalcType.ADD:
                result = baseValue + value;
                break;
            case AppDefine.SkillCorrectionCalcType.MUL:
                result = baseValue * ((float)value / 100.0f);
                break;
            case AppDefine.SkillCorrectionCalcType.EQU:
                result = value;
                break;
        }

        playerHP.AddRecovery((int)result);
        createRecoveryEffect();
    }

    private void createBuffIcon()
    {
        // Nothing is created without both the space and the prefab, which leaves the icon list
        // empty and makes updateBuffIconSpace draw nothing.
        if (buffIconSpace != null && buffIconPrefab != null)
        {
            for(int i = 0; i < 6; ++i)
            {
                Vector3 position = new Vector3();
                BuffIconObject iconObject = Instantiate(buffIconPrefab, Vector3.zero, Quaternion.identity) as BuffIconObject;
                GameObject obj = iconObject.gameObject;
                iconObject.SetParam(0, 0, -1, true);

                if (obj != null)
                {
                    obj.transform.parent = buffIconSpace.transform;
                    // Icons are stacked downward 30 apart starting at -15: -15, -45, up to -165
                    // for the sixth.
                    position.y = -15.0f + -30.0f * i;
                    obj.transform.localPosition = position;
                    obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    buffIconList.Add(iconObject);
                }
            }
        }
    }

    private void updateBuffIconSpace()
    {
        // Collects active buffs, then debuffs other than ATTACK_DOWN, DEFENCE_DOWN and
        // AUTO_RECOVERY, skipping duplicates. They are sorted by enchantCount ascending and
        // written into the pooled icons in that order.
        iconDispList.Clear();

        foreach (BattleUnit battleUnit in battleUnitList)
        {
            for (int i = 0; i < battleUnit.buffList.Count; ++i)
            {
                if (battleUnit.buffList[i].effectPeriod > 0 && buffListCompare(battleUnit.buffList[i]) == true)
                {
                    iconDispList.Add(battleUnit.buffList[i]);
                }
            }
            // Only debuffs with a positive period and a type outside the three excluded ones are
            // listed.
            for (int i = 0; i < battleUnit.debuffList.Count; ++i)
            {
                // デバフは表示させない(攻撃、回復力等を除く)
                if (battleUnit.debuffList[i].effectPeriod > 0
                && battleUnit.debuffList[i].enchantType != (int)AppDefine.ENCHANT_BUFF_TYPE.ATTACK_DOWN
                && battleUnit.debuffList[i].enchantType != (int)AppDefine.ENCHANT_BUFF_TYPE.DEFENCE_DOWN
                && battleUnit.debuffList[i].enchantType != (int)AppDefine.ENCHANT_BUFF_TYPE.AUTO_RECOVERY
                && buffListCompare(battleUnit.debuffList[i]) == true)
                {
                    iconDispList.Add(battleUnit.debuffList[i]);
                }
            }
        }

        //現在かかっているバフ、デバフの数で昇順にならべる
        iconDispList.Sort((a, b) =>
            {
                // Ascending order by enchantCount; entries beyond the icon count are not shown.
                return a.enchantCount - b.enchantCount;
            }
        );

        //表示
        int dispCount = 0;
        // Every icon is blanked first. The inner loop runs at most once, so icon i gets entry i
        // while entries remain, and the rest stay blank.
        for (int i = 0; i < buffIconList.Count; ++i)
        {
            buffIconList[i].SetParam(0, 0, -1, true);
            for (int j = dispCount; j < iconDispList.Count; ++j)
            {
                buffIconList[i].SetParam(iconDispList[j].enchantType, iconDispList[j].effectPeriod, iconDispList[j].effectAttribute, iconDispList[j].isBuff);
                ++dispCount;
                break;
            }
        }
    }

    //バフ、デバフリストに同じものが登録されていないか確認
    private bool buffListCompare(BattleUnit.StatusEnchantInfo obj)
    {
        //比較
        for (int i = 0; i < iconDispList.Count; ++i)
        {
            // An entry counts as a duplicate only if type, period, attribute and origin unit all
            // match. The same effect from different origins therefore shows twice.
            if (iconDispList[i].enchantType == obj.enchantType
            && iconDispList[i].effectPeriod == obj.effectPeriod
            && iconDispList[i].effectAttribute == obj.effectAttribute
            && iconDispList[i].originUnit == obj.originUnit)
            {
                return false;
            }
        }

        return true;
    }

	//攻撃するチップからのエフェクトを生成
    private void createChargeEffect(AppDefine.PuzzleAction action, List<Vector3> positions)
    {
        //スパークの有無
        bool isSparkEffect = checkEffectEnable();

        //各バトルユニットの処理
        foreach (BattleUnit battleUnit in battleUnitList)
        {
            //攻撃可能なユニットにのみ処理する(HPが0以上もしくはプレイヤーのユニット)
            if (battleUnit.Hitpoint > 0 || battleUnit.IsPlayer == true)
            {
                //同じ属性かつ、バインドでないならエフェクトを再生
                if (battleUnit.Attribute == action.attribute && battleUnit.IsBind == false)
                {
                    //チップの場所を全て足して、中心の場所を計算
                    Vector3 averagePosition = Vector3.zero;
                    // For each unit that is alive or a player unit, has the chip's attribute and
                    // is not bound, the attack label pops with TotalAttack. With sparks enabled, a
                    // charge effect then travels from the chip centroid to that unit.
                    bool isFirst = true;
                    foreach (Vector3 pos in positions)
                    {
                        // The label animation starts on the first position only, so it runs once
                        // per unit however many chips there are, and not at all when positions is
                        // empty.
                        averagePosition += pos;
                        if (isFirst == true)
                        {
                            isFirst = false;
                            StartCoroutine(battleUnit.atkLabel.AddPointAndBigAnim_Wait(battleUnit.TotalAttack, 0.25f));
                        }
                    }

                    if (isSparkEffect == true)
                    {
                        //エフェクト再生
                        averagePosition.x /= positions.Count;
                        // Example: chips at (0,0), (2,0) and (4,3) give a centroid of (2,1).
                        averagePosition.y /= positions.Count;
                        EffectUtility.CreateChargeEffect(action.attribute, averagePosition, battleUnit.transform.position, battleUnit.gameObject, "createPowerChargeEffect");
                    }
                }
            }
        }

        //回復の攻撃予告を表示
        if (action.attribute == AppDefine.ChipAttribute.BLACK)
        {
            // BLACK chips do the same for the recovery label, showing the totalRecoveryValue just
            // updated in addAction.
            bool isFirst = true;
            Vector3 averagePosition = Vector3.zero;
            foreach (Vector3 pos in positions)
            {
                averagePosition += pos;
                if (isFirst == true)
                {
                    isFirst = false;
                    if (playerHP.RecoverPowerLabel != null)
                    {
                        StartCoroutine(playerHP.RecoverPowerLabel.AddPointAndBigAnim_Wait((int)totalRecoveryValue, 0.25f));
                    }
                }
            }

            if (isSparkEffect == true)
            {
                averagePosition.x /= positions.Count;
                averagePosition.y /= positions.Count;
                //エフェクト再生
                EffectUtility.CreateChargeEffect(action.attribute, averagePosition, playerHP.RecoverPowerLabel.transform.position, playerHP.gameObject, "createRecoveryPowerChargeEffect");
            }
        }
    }

    /// <summary>
    /// A null unit is ignored, and no effect is created while spark effects are off.
    /// </summary>
    private void createSkillAttackEffect(BattleUnit atkUnit, Vector3 tgtPosition)
    {
        if (atkUnit == null) return;
        //スパークの有無
        if (checkEffectEnable() == true)
        {
            EffectUtility.CreateSkillAttackEffect((int)atkUnit.Attribute, atkUnit.transform.position, tgtPosition);
        }
    }

    protected void createRecoveryEffect(ChipObject chip = null)
    {
        // With spark effects off nothing plays, including the onAnimationEnd call made at the end
        // of the coroutine.
        if (checkEffectEnable() == false) return;

        if (chip != null && chip.UserUnit != null)
        {
            EffectUtility.CreateRecoveryChipEffect(chip.transform.localPosition);
        }

        // The second argument is the gap between the staggered effects.
        StartCoroutine(createRecoveryEffectTimelag(0.3f, 0.03f));
    }

    //タイムラグ出して回復エフェクトを再生するコルーチン
    private IEnumerator createRecoveryEffectTimelag(float weit, float _time)
    {
        // エフェクト再生位置
        float offsetX = -0.56f;
        // Offsets are in world units from the gauge position. After weit seconds the sound plays,
        // then seven effects spawn at X offsets -0.56, -0.33, ..., 0.82, _time apart. With 0.3 and
        // 0.03 that totals about 0.3 + 0.21 + 0.1 = 0.61 seconds before onAnimationEnd.
        float offsetY = -0.2f;

        yield return new WaitForSeconds(weit);

        // SE再生
        SoundManager.Instance.PlaySE( "SE_Puzzle3", 0.5f );

        for (int i = 0; i < 7; ++i)
        {
            EffectUtility.CreateRecoveryEffectLocal(new Vector2(playerHP.transform.position.x + offsetX, playerHP.transform.position.y + offsetY));
            yield return new WaitForSeconds(_time);
            //右側に飛ばす
            offsetX += 0.23f;
        }

        yield return new WaitForSeconds(0.1f);
        onAnimationEnd();
    }

    //退場するキャラクター処理、継承
    protected override void failureUnitUpdate()
    {
        // Moves on to PHASE_FADEOUT_END once checkFailreUnit reports that the exiting units are
        // done.
        if (checkFailreUnit() == true)
        {
            phaseManager.NextPhase = AppDefine.BATTLE_PHASE.PHASE_FADEOUT_END;
        }
    }

	/// <summary>
	/// Applies damage to the gauge and then enters the damage phase through changePhaseDamage, as
	/// beAttacked does.
	/// </summary>
	public void DebugAllDamage(float damage)
	{
		addDamage(damage);
		changePhaseDamage();
	}
}
