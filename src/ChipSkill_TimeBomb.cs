/*
 * Time bomb chip presentation built on ChipSkillBase. StartSkillEffect matches the base start and
 * adds a count-damage chip effect at the chip's local position. The CreateEffect_ChipToUnit
 * override spawns an absorb effect chosen by the chip's attribute, moves it linearly to the target
 * over 0.5 s and enlarges it to 1.5 times scale. It then starts WaitAttack, so the base damage and
 * callback steps follow.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static AppDefine;

class ChipSkill_TimeBomb : ChipSkillBase
{
	//=========================================
	// public メソッド
	//=========================================
	public override void StartSkillEffect( GameObject methodObj,
										   string methodName,
										   IBattleUnitManager EManager,
										   ChipObject chip,
										   List<BattleUnit> targetUnitList,
										   List<DamageInfo> damageInfoList,
										   bool isPlayer
										 )
	{
		if (isPlayer && targetUnitList.Count <= 0) {
			return;
		}
		startCore( methodObj, methodName, EManager, chip, targetUnitList, damageInfoList, isPlayer );

		//時限爆弾が起動した演出を流す
		EffectUtility.CreateCountDamageChipEffect( chip.transform.localPosition );
        
		StartCoroutine(WaitStartEffect());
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
		// The black effect is the default, so any attribute not listed below, such as NONE, also
		// uses it.
		string name = "AbsorbChipBlack";
		switch (chip.Attribute) {
		case ChipAttribute.BLACK:
			name = "AbsorbChipBlack";
			break;
		case ChipAttribute.BLUE:
			name = "AbsorbChipBlue";
			break;
		case ChipAttribute.GREEN:
			name = "AbsorbChipGreen";
			break;
		case ChipAttribute.PURPLE:
			name = "AbsorbChipPurple";
			break;
		case ChipAttribute.RED:
			name = "AbsorbChipRed";
			break;
		case ChipAttribute.YELLOW:
			name = "AbsorbChipYellow";
			break;
		}

		float ss_time = 0.5f;

		int ss_uniqId = SingletonMonoBehaviour<EffectManager>.Instance.CreateEffect(
			name, 
			from ,
			true );

		//移動
		SingletonMonoBehaviour<EffectManager>.Instance.SetMoveTween(
			ss_uniqId,
			from,
			to,
			ss_time,
			0,
			iTween.EaseType.linear,
			true );

		iTweenEffect effect = SingletonMonoBehaviour<EffectManager>.Instance.GetEffectObject( ss_uniqId ) as iTweenEffect;
		effect.transform.localScale = new Vector3( 1.5f, 1.5f, 1.5f );

		StartCoroutine( WaitAttack() );
	}
}
