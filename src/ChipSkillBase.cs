/*
 * Base MonoBehaviour for a chip's skill presentation, run as a chain of timed coroutines.
 * StartSkillEffect stores the call context through startCore. WaitStartEffect then waits 0.5 s and
 * calls CreateEffect_ChipToUnit, which is empty here; subclasses override it to show their effect
 * and start WaitAttack. WaitAttack waits 0.5 s before CreateAttackEffect, which starts OnDamage
 * and, for a player-side chip, damages each target. OnDamage and Wait add 1 s more before the
 * callback object receives its message. Every step reads the stored fields, so startCore must run
 * before the chain begins.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static AppDefine;

///<summary>
///チップ演出の基礎クラス
/// </summary>
class ChipSkillBase : MonoBehaviour
{
	protected	IBattleUnitManager	 BUEnemyManager      = null;
	protected	SendMsg				 callback			 = null;
	protected	string		 		 callbackMethod 	 = string.Empty;
	protected	ChipObject			 chip			 	 = null;
	protected	List<BattleUnit>	 targetUnitList		 = null;
	protected	List<DamageInfo>	 damageInfoList		 = null;
	protected	Vector3				 targetPos			 = default(Vector3);
	protected	Vector3				 chipPos			 = default(Vector3);
	protected	bool				 isPlayer;

	/// <summary>
	/// チップ演出を開始する
	/// </summary>
	/// <param name="methodObj">演出終了時にメッセージを送るオブジェクト</param>
	/// <param name="methodName">演出終了時に実行するメソッド名</param>
	/// <param name="EManager">敵キャラのマネージャー</param>
	/// <param name="chip">発動チップ</param>
	/// <param name="targetUnitList">対象キャラ</param>
	/// <param name="isPlayer">プレイヤーサイドから発動されたか</param>

	public virtual void StartSkillEffect( GameObject methodObj,
										  string methodName,
										  IBattleUnitManager EManager,
										  ChipObject chip,
										  List<BattleUnit> targetUnitList,
										  List<DamageInfo> damageInfoList,
										  bool isPlayer
										)
	{
		// A player-side chip with no targets stops here, so no coroutine runs and the callback
		// message is never sent. An enemy-side chip continues even with an empty list.
		if ( isPlayer && targetUnitList.Count <= 0 ) {
			return;
		}
		startCore( methodObj, methodName, EManager, chip, targetUnitList, damageInfoList, isPlayer );

		StartCoroutine( WaitStartEffect() );
	}

	/// <summary>
	/// スタート、内部処理
	/// </summary>
	protected	void	startCore( GameObject methodObj,
								   string methodName,
								   IBattleUnitManager EManager,
								   ChipObject chip,
								   List<BattleUnit> targetUnitList,
								   List<DamageInfo> damageInfoList,
								   bool isPlayer )
	{
		callback			= new SendMsg(methodObj, methodName);
		BUEnemyManager      = EManager;
		this.chip			= chip;
		this.targetUnitList = targetUnitList;
		this.damageInfoList = damageInfoList;
		callbackMethod      = methodName;
		this.isPlayer		= isPlayer;

		chipPos		= chip.transform.position;

		// The effect travels from the chip to the unit that used it, not to a target unit.
		targetPos	= chip.UserUnit.transform.position;
	}

	/// <summary>
	/// エフェクト開始
	/// </summary>
	protected	IEnumerator	WaitStartEffect()
	{
		yield return new WaitForSeconds( 0.5f );

		CreateEffect_ChipToUnit( chipPos,  targetPos );
	}

	/// <summary>
	/// エフェクト生成(チップ→対象ユニット)
	/// </summary>
	/// <param name="from">開始位置</param>
	/// <param name="to">開始終了点</param>
	protected virtual void CreateEffect_ChipToUnit( Vector3 from, Vector3 to )
	{
	}

	/// <summary>
	/// 攻撃開始演出待ち
	/// </summary>
	protected	IEnumerator	WaitAttack()
	{
		yield return new WaitForSeconds( 0.5f );

		StartCoroutine( CreateAttackEffect()  );
	}

	/// <summary>
	/// チップへの攻撃エフェクトの生成
	/// </summary>
	protected	IEnumerator CreateAttackEffect()
	{
		yield return new WaitForSeconds( 0.2f );

		// OnDamage starts before the damage below is applied, so the 1 s wait before the callback
		// is counted from this point.
		StartCoroutine( OnDamage()  );

		// 敵のチップを設置したときに起きるチップ側の処理
		if ( !isPlayer ){
	 
			float damage = 0.0f;

			// 実際は複数攻撃対象はいないが、リストで計算してるので、ランダムで1回分のみ取得
			int ss_damageInfoIndex = UnityEngine.Random.Range( 0, damageInfoList.Count );
			DamageInfo ss_damageInfo = damageInfoList[ ss_damageInfoIndex ];
			damage = ss_damageInfo.damage;

			float ss_speed = 0.25f;

			Vector3 from = chip.UserUnit.transform.position;

		}
		// プレイヤーが出したチップが回収され、チップが消える時に起こるチップ側の処理
		else {
			// Each target takes the damage from the last damageInfoList entry whose
			// targetUnitIndex matches its UnitIndex, or 0 if no entry matches. The attribute for
			// the effect and for the damage always comes from the first entry.
			foreach ( var targetUnit in targetUnitList ){
				
				float damage = 0f;

				for ( int i = 0 ; i < damageInfoList.Count ; ++i ){
					if ( damageInfoList[ i ].targetUnitIndex == targetUnit.UnitIndex ){
						damage = damageInfoList[ i ].damage;
					}
				}

				Vector3 from = chip.UserUnit.transform.position;
				Vector3 to   = targetUnit.gameObject.transform.position;

				EffectUtility.CreateSkillAttackEffect(	(int)damageInfoList[0].attackAttribute,
														from,
								 						to );
				
				targetUnit.addDamage( damage , damageInfoList[0].attackAttribute );	// ダメージを与える
			}
		}
	}

	/// <summary>
	/// インターバル⇒ダメージを与える
	/// </summary>
	protected	IEnumerator	OnDamage()
	{
		yield return new WaitForSeconds( 0.5f );

		StartCoroutine( Wait() );
	}

	/// <summary>
	/// ダメージを与えた後のインターバル
	/// </summary>
	protected	IEnumerator	Wait()
	{
		yield return new WaitForSeconds( 0.5f );

		//////////////////////////////////////
		// SendMessage
		//////////////////////////////////////

		if( callbackMethod == "EndAnimationWithRechangeChip" ) {
			callback.obj.SendMessage( callback.methodName, chip );
		}else{
			callback.obj.SendMessage( callback.methodName );
		}
	}
}
