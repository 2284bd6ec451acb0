using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The enemy side of a battle. Enemies act by skills only: each turn their countdowns run down,
/// SkillAI queues a skill for every enemy whose countdown reached 0, and nextAction uses them one
/// by one (BattleManager calls it again after each skill's end). A defeated enemy drops its money,
/// experience, event points and card.
/// </summary>
public class EnemyUnitManager : IBattleUnitManager
{
	public delegate void DropValueCountEvent(int money, int rankExp, int cardExp, int eventPoint);
	public delegate void StringArgumentEvent(string value);

	// Damage rates when the attacker's attribute is strong or weak against the target's.
	private const float ATTRIBUTE_STRONG_RATE = 2.0f;
	private const float ATTRIBUTE_WEAK_RATE = 0.5f;

	private NoticeEvent onAddDispMoneyEvent;
	private NoticeEvent onAddDispBoxEvent;
	private DropValueCountEvent dropCountEvent;
	private StringArgumentEvent addDropCardEvent;
	private SkillAIControler skillAI;
	private bool isSkillAction = false;

	public NoticeEvent OnAddDispMoneyEvent { set { onAddDispMoneyEvent = value; } }
	public NoticeEvent OnAddDispBoxEvent { set { onAddDispBoxEvent = value; } }
	public DropValueCountEvent DropCountEvent { set { dropCountEvent = value; } }
	public StringArgumentEvent AddDropCardEvent { set { addDropCardEvent = value; } }
	public SkillAIControler SkillAI { set { skillAI = value; } }

	void Awake()
	{
		isDie = false;
		createAttributeList();
		createTargetLotTable();
		phaseManager.initialize( AppDefine.BATTLE_PHASE.PHASE_WAIT, AppDefine.BATTLE_PHASE.PHASE_WAIT, AppDefine.BATTLE_PHASE.PHASE_NONE );
		createTablePhaseUpdateEvent();
		createTableOnChangePhaseEvent();
	}

	void Update()
	{
		phaseManager.update( AppDefine.BATTLE_PHASE.PHASE_WAIT, AppDefine.BATTLE_PHASE.PHASE_NONE );
		phaseManager.updatePhase();
	}

	protected override void createTablePhaseUpdateEvent()
	{
		phaseManager.setPhaseUpdateEvent( AppDefine.BATTLE_PHASE.PHASE_FAILURE, new PhaseManager.PhaseEvent( phaseUpdateFailure ) );
		phaseManager.setPhaseUpdateEvent( AppDefine.BATTLE_PHASE.PHASE_SPARK, new PhaseManager.PhaseEvent( phaseUpdateSpark ) );
		phaseManager.setPhaseUpdateEvent( AppDefine.BATTLE_PHASE.PHASE_FADEOUT, new PhaseManager.PhaseEvent( phaseUpdateFadeOut ) );
		phaseManager.setPhaseUpdateEvent( AppDefine.BATTLE_PHASE.PHASE_SKILL, new PhaseManager.PhaseEvent( phaseUpdateSkill ) );
	}

	protected override void createTableOnChangePhaseEvent()
	{
		phaseManager.setPhaseChangeEvent( AppDefine.BATTLE_PHASE.PHASE_DAMAGE, new PhaseManager.PhaseEvent( phaseOnChangeDamage ) );
		phaseManager.setPhaseChangeEvent( AppDefine.BATTLE_PHASE.PHASE_DAMAGE_END, new PhaseManager.PhaseEvent( phaseOnChangeDamageEnd ) );
		phaseManager.setPhaseChangeEvent( AppDefine.BATTLE_PHASE.PHASE_SKILL, new PhaseManager.PhaseEvent( phaseOnChangeSkill ) );
		phaseManager.setPhaseChangeEvent( AppDefine.BATTLE_PHASE.PHASE_SKILL_END, new PhaseManager.PhaseEvent( phaseOnChangeSkillEnd ) );
		phaseManager.setPhaseChangeEvent( AppDefine.BATTLE_PHASE.PHASE_SPARK, new PhaseManager.PhaseEvent( phaseOnChangeSpark ) );
		phaseManager.setPhaseChangeEvent( AppDefine.BATTLE_PHASE.PHASE_SPARK_END, new PhaseManager.PhaseEvent( phaseOnChangeSparkEnd ) );
		phaseManager.setPhaseChangeEvent( AppDefine.BATTLE_PHASE.PHASE_FAILURE, new PhaseManager.PhaseEvent( phaseOnChangeFailure ) );
		phaseManager.setPhaseChangeEvent( AppDefine.BATTLE_PHASE.PHASE_FADEOUT, new PhaseManager.PhaseEvent( phaseOnChangeFadeOut ) );
		phaseManager.setPhaseChangeEvent( AppDefine.BATTLE_PHASE.PHASE_FADEOUT_END, new PhaseManager.PhaseEvent( phaseOnChangeFadeOutEnd ) );
		phaseManager.setPhaseChangeEvent( AppDefine.BATTLE_PHASE.PHASE_END, new PhaseManager.PhaseEvent( phaseOnChangePhaseEnd ) );
	}

	//----------------------------------------------------------------------------------------
	// Units
	//----------------------------------------------------------------------------------------
	public IEnumerator createBattleUnit(ChipManager chipManager, CardData cardData, Vector3 position)
	{
		this.chipManager = chipManager;
		if( prefabBattleUnit == null || cardData == null )
		{
			yield break;
		}

		GameObject obj = Instantiate( prefabBattleUnit ) as GameObject;
		obj.transform.parent = unitObjectParent;
		obj.layer = unitObjectParent.gameObject.layer;
		obj.transform.localPosition = position;
		obj.transform.localScale = Vector3.one;
		obj.SetActive( true );

		BattleUnit bunit = obj.GetComponent<BattleUnit>();
		yield return StartCoroutine( bunit.Initialize( cardData, false, battleUnitList.Count ) );
		bunit.SetReceiver( this.gameObject, "onAnimationEnd" );

		if( cardData.characterSkillData != null )
		{
			foreach( CharacterSkillData skill in cardData.characterSkillData )
			{
				bunit.CreateCharacterSkillObject( skill, this, chipManager );
			}
		}
		// A resumed battle brings back each skill's remaining limitation.
		if( cardData.limitationList != null )
		{
			for( int i = 0; i < cardData.limitationList.Length && i < bunit.CharacterSkillList.Count; ++i )
			{
				bunit.CharacterSkillList[i].LimitationCount = cardData.limitationList[i];
			}
		}
		bunit.createPreemtiveSkillObject( cardData.preemtiveSkillData, this, chipManager );

		bunit.setOnPushCharacterIconTouchFunc( onPushUnitTouchEvent );
		bunit.setOnPushCharacterIconPressFunc( onPushUnitPressEvent );
		bunit.SetBattleManager( this );
		bunit.LabelInitialize();
		battleUnitList.Add( bunit );

		isDie = false;
	}

	public void deleteBattleUnit()
	{
		foreach( BattleUnit unit in battleUnitList )
		{
			if( unit != null )
			{
				unit.PreDestroy();
				Destroy( unit.gameObject );
			}
		}
		battleUnitList.Clear();
		resetChipUnitList.Clear();
		failureNameList.Clear();
		targetUnit = null;
		isDie = false;
	}

	public override bool checkBattleEnable()
	{
		foreach( BattleUnit unit in battleUnitList )
		{
			if( unit != null && unit.IsAlive() )
			{
				return true;
			}
		}
		isDie = true;
		return false;
	}

	//----------------------------------------------------------------------------------------
	// Turn
	//----------------------------------------------------------------------------------------
	/// <summary>
	/// Runs the countdowns down and starts the first skill. False when no enemy acts this turn.
	/// </summary>
	public override bool startStep()
	{
		if( checkBattleEnable() == false )
		{
			return false;
		}

		updateUnitCoolTime();
		updateLimitationCount();
		buffBeginAction();

		if( skillAI == null || skillAI.CheckUseSkill() == false )
		{
			return false;
		}

		isEndAction = false;
		nextAction();
		return true;
	}

	/// <summary>
	/// Uses the next queued skill; with none left the enemy turn's action ends (PHASE_END).
	/// </summary>
	public void nextAction()
	{
		while( skillAI != null )
		{
			AppDefine.SkillCallInfo info = skillAI.GetUseSkill();
			if( info.skillId == 0 || info.unit == null )
			{
				break;
			}
			if( !info.unit.IsAlive() )
			{
				continue;
			}

			isSkillAction = true;
			bool isUse = info.isForce
				? info.unit.UsePreemitiveSkillBySkillId( this.gameObject, "skillActionFinish" )
				: info.unit.UseCharacterSkillBySkillId( info.skillId, this.gameObject, "skillActionFinish" );
			if( isUse )
			{
				phaseManager.NextPhase = AppDefine.BATTLE_PHASE.PHASE_SKILL;
				return;
			}
			isSkillAction = false;
		}

		isEndAction = false;
		phaseManager.NextPhase = AppDefine.BATTLE_PHASE.PHASE_END;
	}

	// Sent by the skill when all of its calculations ran.
	private void skillActionFinish()
	{
		isSkillAction = false;
	}

	protected override void phaseUpdateSkill()
	{
		if( isSkillAction == false )
		{
			phaseManager.NextPhase = AppDefine.BATTLE_PHASE.PHASE_SKILL_END;
		}
	}

	protected override void phaseOnChangeSkill()
	{
		onChangePhaseEvent( AppDefine.BATTLE_PHASE.PHASE_SKILL, this.IsPlayer );
	}

	/// <summary>
	/// A skill's own animation may end the phase early; it goes back to waiting for the skill.
	/// </summary>
	protected override void phaseOnChangeSkillEnd()
	{
		if( isSkillAction )
		{
			phaseManager.NextPhase = AppDefine.BATTLE_PHASE.PHASE_SKILL;
			return;
		}
		notifySkillEnd();
		phaseManager.NextPhase = AppDefine.BATTLE_PHASE.PHASE_WAIT;
		onChangePhaseEvent( AppDefine.BATTLE_PHASE.PHASE_SKILL_END, this.IsPlayer );
	}

	public bool IsCheckPreemitiveAction()
	{
		return getEnablePreemitiveSkillUnitList().Count > 0;
	}

	public List<BattleUnit> getEnablePreemitiveSkillUnitList()
	{
		List<BattleUnit> unitList = new List<BattleUnit>();
		foreach( BattleUnit unit in battleUnitList )
		{
			if( unit != null && unit.PreemitiveSkill != null && !unit.IsSkillBind && unit.IsAlive() )
			{
				unitList.Add( unit );
			}
		}
		return unitList;
	}

	/// <summary>
	/// The first-strike skills at the start of a wave.
	/// </summary>
	public void preemitiveActionStep()
	{
		isEndAction = false;
		if( skillAI != null )
		{
			skillAI.CheckUsePreemitiveSkill();
		}
		nextAction();
	}

	/// <summary>
	/// The queued skills are given up (a continue): their users wait their cool time again.
	/// </summary>
	public void notUseSkillUpdateCoolTime()
	{
		if( skillAI == null )
		{
			return;
		}
		AppDefine.SkillCallInfo info = skillAI.GetUseSkill();
		while( info.skillId != 0 && info.unit != null )
		{
			info.unit.notUseSkillUpdateCoolTime( info.skillId );
			info = skillAI.GetUseSkill();
		}
	}

	public bool checkPowerUpUnit()
	{
		foreach( BattleUnit unit in battleUnitList )
		{
			if( unit != null && unit.IsAlive() && unit.CheckPowerUp() )
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Powers up every enemy whose hit points fell to its trigger, then reports PHASE_POWERUP_END.
	/// </summary>
	public IEnumerator startPowerUp()
	{
		isEndAction = false;
		foreach( BattleUnit unit in battleUnitList )
		{
			if( unit != null && unit.IsAlive() && unit.CheckPowerUp() )
			{
				yield return StartCoroutine( unit.LoadPowerUpSprite() );
				yield return StartCoroutine( unit.PlayPowerUpEffect() );
			}
		}
		isEndAction = true;
		onChangePhaseEvent( AppDefine.BATTLE_PHASE.PHASE_POWERUP_END, this.IsPlayer );
	}

	//----------------------------------------------------------------------------------------
	// Damage
	//----------------------------------------------------------------------------------------
	/// <summary>
	/// Each attacker hits its counter target, the chosen target, or one drawn from the lot table;
	/// an attack on all hits every living enemy, weakened. Returns each attacker's total damage.
	/// </summary>
	public override Dictionary<int, float> beAttacked(List<AppDefine.AttackerInfo> attackerList, Dictionary<AppDefine.TARGET_LOT_TYPE, int> opponentTargetLotTable, BattleUnit targetUnit)
	{
		Dictionary<int, float> pointSum = new Dictionary<int, float>();
		foreach( AppDefine.AttackerInfo attacker in attackerList )
		{
			List<BattleUnit> targets = new List<BattleUnit>();
			float rate = 1.0f;
			if( attacker.isAttackAll )
			{
				rate = ALL_ATTACK_ADJUST_VALUE;
				foreach( BattleUnit unit in battleUnitList )
				{
					if( unit != null && unit.IsAlive() )
					{
						targets.Add( unit );
					}
				}
			}
			else
			{
				BattleUnit target = ( attacker.counterTarget >= 0 ) ? getUnitByIndex( attacker.counterTarget ) : targetUnit;
				if( target == null || !target.IsAlive() )
				{
					target = getAttackTarget( attacker, opponentTargetLotTable );
				}
				if( target != null )
				{
					targets.Add( target );
				}
			}

			float total = 0.0f;
			foreach( BattleUnit target in targets )
			{
				float damage = calcDamage( attacker, target ) * rate;
				total += damage;
				damageUnit( target, damage, attacker.attribute );
			}
			pointSum[attacker.unitIndex] = ( pointSum.ContainsKey( attacker.unitIndex ) ? pointSum[attacker.unitIndex] : 0.0f ) + total;
		}

		changePhaseDamage();
		return pointSum;
	}

	/// <summary>
	/// The attack point times the attribute rate, less the target's defense enchants.
	/// </summary>
	protected override float calcDamage(AppDefine.AttackerInfo attackerInfo, BattleUnit targetUnit, bool isDefenseIgnored = false)
	{
		float damage = attackerInfo.point * attributeRate( attackerInfo.attribute, targetUnit.Attribute );
		if( !isDefenseIgnored )
		{
			damage = targetUnit.calcDefenseEnchant( damage, attackerInfo.attribute );
		}
		return Mathf.Max( 0.0f, damage );
	}

	private float attributeRate(AppDefine.ChipAttribute attack, AppDefine.ChipAttribute target)
	{
		AppDefine.ChipAttribute tmp;
		if( attributeWeakList.TryGetValue( attack, out tmp ) && tmp == target )
		{
			return ATTRIBUTE_STRONG_RATE;
		}
		if( attributeStrongList.TryGetValue( target, out tmp ) && tmp == attack )
		{
			return ATTRIBUTE_WEAK_RATE;
		}
		return 1.0f;
	}

	// Damages one enemy; the one who falls drops its rewards.
	private void damageUnit(BattleUnit unit, float damage, AppDefine.ChipAttribute attribute)
	{
		bool isAlive = unit.IsAlive();
		unit.addDamage( damage, attribute );
		if( isAlive && !unit.IsAlive() )
		{
			dropUnit( unit );
		}
	}

	private void dropUnit(BattleUnit unit)
	{
		if( dropCountEvent != null )
		{
			dropCountEvent( unit.DropMoney, unit.DropExp, unit.DropCardExp, unit.DropEventPoint );
		}
		if( unit.DropMoney > 0 )
		{
			unit.CreateDropMoneyAnim();
		}
		// A rarity of 0 or more means the enemy drops a card (a box).
		if( unit.DropRarity >= 0 )
		{
			if( onAddDispBoxEvent != null )
			{
				onAddDispBoxEvent();
			}
			if( addDropCardEvent != null )
			{
				addDropCardEvent( unit.DropSpriteName );
			}
		}
	}

	public void DebugAllDamage(float damage, BattleUnit target)
	{
		foreach( BattleUnit unit in battleUnitList )
		{
			if( unit != null && unit.IsAlive() && ( target == null || target == unit ) )
			{
				damageUnit( unit, damage, AppDefine.ChipAttribute.NONE );
			}
		}
		changePhaseDamage();
	}

	//----------------------------------------------------------------------------------------
	// Defeat
	//----------------------------------------------------------------------------------------
	/// <summary>
	/// The wipe cut-in plays only when no enemy is left; otherwise the fallen just fade out.
	/// </summary>
	protected override void phaseOnChangeSparkEnd()
	{
		onChangePhaseEvent( AppDefine.BATTLE_PHASE.PHASE_SPARK_END, this.IsPlayer );
		bool isAllDown = true;
		foreach( BattleUnit unit in battleUnitList )
		{
			if( unit != null && unit.IsAlive() )
			{
				isAllDown = false;
			}
		}
		phaseManager.NextPhase = isAllDown ? AppDefine.BATTLE_PHASE.PHASE_FAILURE : AppDefine.BATTLE_PHASE.PHASE_FADEOUT;
	}

	/// <summary>
	/// The fallen fade out and show the money they dropped.
	/// </summary>
	protected override void phaseOnChangeFadeOut()
	{
		startFailreUnit();
		foreach( int index in failureNameList.Keys )
		{
			BattleUnit unit = getUnitByIndex( index );
			if( unit != null && unit.DropMoney > 0 )
			{
				unit.StartDropMoneyAnim();
				if( onAddDispMoneyEvent != null )
				{
					onAddDispMoneyEvent();
				}
			}
		}
	}

	protected override void failureUnitUpdate()
	{
		if( checkFailreUnit() == true )
		{
			phaseManager.NextPhase = AppDefine.BATTLE_PHASE.PHASE_FADEOUT_END;
		}
	}

	/// <summary>
	/// The fallen are done (the next damage starts a new list); the action ends with PHASE_END,
	/// as after damage that defeats nobody.
	/// </summary>
	protected override void phaseOnChangeFadeOutEnd()
	{
		failureNameList.Clear();
		base.phaseOnChangeFadeOutEnd();
		phaseManager.NextPhase = AppDefine.BATTLE_PHASE.PHASE_END;
	}
}
