/*
 * Poison chip presentation built on ChipSkillBase. StartSkillEffect repeats the base start,
 * including the early return for a player-side chip with no targets, and adds a damage-chip effect
 * at the chip's local position before the base 0.5 s wait. The CreateEffect_ChipToUnit override
 * spawns a PoisonEffect, picks its sprite by the chip's side and moves it linearly to the target
 * position over 0.3 s. It then starts the base WaitAttack, so the damage and callback steps
 * follow.
 */
using System;
using System.Collections.Generic;
using UnityEngine;	
using static AppDefine;


class ChipSkill_Poison : ChipSkillBase
{
	//=========================================
	// public メソッド
	//=========================================
	/// <summary>
	/// スキルを開始する.
	/// </summary>
	/// <param name="methodObj">メッセージの呼び出し元のオブジェクト.</param>
	/// <param name="methodName">メッセージメソッド名.</param>
	/// <param name="EManager">エネミーマネージャー.</param>
	/// <param name="chip">チップオブジェクト.</param>
	/// <param name="targetUnitList">スキルを受けるキャラリスト.</param>
	/// <param name="isPlayer">プレイヤーのスキルかどうか .</param>
	public override void StartSkillEffect( GameObject methodObj,
										   string methodName,
										   IBattleUnitManager EManager,
										   ChipObject chip,
										   List<BattleUnit> targetUnitList,
										   List<DamageInfo> damageInfoList,
										   bool isPlayer
										 )
	{
		if ( isPlayer && targetUnitList.Count <= 0 ) {
			return;
		}
		startCore( methodObj, methodName, EManager, chip, targetUnitList, damageInfoList, isPlayer );

		//毒を出した演出
		EffectUtility.CreateDamageChipEffect( chip.transform.localPosition );

		StartCoroutine( WaitStartEffect()  );
	}

	//=========================================
	// protected methods
	//=========================================
	/// <summary>
	/// エフェクト生成(チップ→対象ユニット)
	/// </summary>
	/// <param name="from">開始位置</param>
	/// <param name="to">開始終了点</param>
	protected override void CreateEffect_ChipToUnit( Vector3 from, Vector3 to )
	{
		float ss_time = 0.3f;					//毒のエフェクト移動時間

		//毒のエフェクト
		int ss_uniqId = SingletonMonoBehaviour<EffectManager>.Instance.CreateEffect(
							"PoisonEffect",
							from ,
							true );
		//エフェクト取得
		PoisonEffect effect = SingletonMonoBehaviour<EffectManager>.Instance.GetEffectObject( ss_uniqId ) as PoisonEffect;
		AppDefine.BATTLE_SIDE side = chip.GetChipParameter().Side;
		// Only the PLAYER side gets poison_W; ENEMY and BOTH both get poison_B.
		string spriteName = (side == AppDefine.BATTLE_SIDE.PLAYER) ? "poison_W" : "poison_B";
		effect.SetSpriteName( spriteName );

		//移動演出
		SingletonMonoBehaviour<EffectManager>.Instance.SetMoveTween(
						ss_uniqId,
						from,
						to,
						ss_time,
						0,
						iTween.EaseType.linear,
						true );

		StartCoroutine( WaitAttack()  );
	} 
}
