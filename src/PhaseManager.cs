/*
 * Runs a phase state machine with current, next and reserved phases, and keeps one change handler
 * and one update handler per phase. Callers set NextPhase directly, or park a phase in
 * ReservePhase and call changeReservePhase. When current and next differ, update runs the change
 * handler registered for the new phase and makes that phase current. updatePhase runs the handler
 * for the current phase. initialize clears every handler, so registration has to come after it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// フェーズ・マネジャー
/// </summary>
[Serializable]
public class PhaseManager {
	public delegate void PhaseEvent();
	/// <summary>リザーブフェーズのプロパティ</summary>
	[SerializeField]
	AppDefine.BATTLE_PHASE	reservePhase;
	/// <summary>カレントフェーズのプロパティ</summary>
	[SerializeField]
	AppDefine.BATTLE_PHASE	currentPhase = AppDefine.BATTLE_PHASE.PHASE_WAIT;
	/// <summary>ネクストフェーズのプロパティ</summary>
	[SerializeField]
	AppDefine.BATTLE_PHASE	nextPhase = AppDefine.BATTLE_PHASE.PHASE_WAIT;
	
	/// <summary>フェーズチェンジのイベントコンテナ</summary>
	Dictionary<AppDefine.BATTLE_PHASE, PhaseEvent>	phaseChangeEventContainer = new Dictionary<AppDefine.BATTLE_PHASE, PhaseEvent>();
	/// <summary>フェーズ別アップデートイベントコンテナ</summary>
	Dictionary<AppDefine.BATTLE_PHASE, PhaseEvent>	phaseUpdateContainer      = new Dictionary<AppDefine.BATTLE_PHASE, PhaseEvent>();

	/// <summary>カレントフェーズ</summary>
	public AppDefine.BATTLE_PHASE CurrentPhase { get { return currentPhase; } }
    /// <summary>ネクストフェーズ</summary>
	public AppDefine.BATTLE_PHASE NextPhase
    {
        get { return nextPhase; }
        set { nextPhase = value; }
    }
	/// <summary>予約フェーズ</summary>
	public AppDefine.BATTLE_PHASE ReservePhase
	{
		get { return this.reservePhase; }
		set { this.reservePhase = value; }
	}

	/// <summary>初期化関数</summary>
	public void initialize( AppDefine.BATTLE_PHASE current, AppDefine.BATTLE_PHASE next, AppDefine.BATTLE_PHASE reserve )
	{
		currentPhase = current;
        nextPhase = next;
		reservePhase = reserve;

		// フェーズチェンジ、アップデートの登録済み情報を削除
		phaseChangeEventContainer.Clear();
		phaseUpdateContainer.Clear();
	}

	/// <summary>アップデート関数</summary>
	public void update( AppDefine.BATTLE_PHASE waitPhase, AppDefine.BATTLE_PHASE nonePhase )
	{
		// フェーズの変更を確認。
		if( currentPhase != nextPhase )
		{
			// Captures the target before the handler runs, so a handler that sets NextPhase does
			// not alter which phase becomes current now. Its new target then causes another change
			// on a later update.
			AppDefine.BATTLE_PHASE beforePhase = nextPhase;
			this.onChangePhase();

			currentPhase = beforePhase;
			
			// ドロップが全部終わってなくても所定の動作をすでに開いていたらフェーズ予約は中断する
			if( currentPhase == waitPhase )
			{
				// On reaching waitPhase with no further change pending, any reserved phase is
				// dropped by setting it to nonePhase.
				if( nextPhase == waitPhase )
				{
					reservePhase = nonePhase;
				}
			}
		}
	}
	
	/// <summary>予約フェーズに切り替える</summary>
	public void changeReservePhase()
	{
		// PHASE_NONE means nothing is reserved. Clearing the reservation after using it makes each
		// reserved phase apply only once.
		if( AppDefine.BATTLE_PHASE.PHASE_NONE != reservePhase )
		{
			nextPhase = reservePhase;
			reservePhase = AppDefine.BATTLE_PHASE.PHASE_NONE;
		}
	}

	/// <summary>変更時イベント</summary>
	private void onChangePhase()
	{
		if( phaseChangeEventContainer.ContainsKey( nextPhase ) )
		{
			phaseChangeEventContainer[nextPhase]();
		}
	}

	/// <summary>アップデート</summary>
	public void updatePhase()
	{
		if( phaseUpdateContainer.ContainsKey( currentPhase ) )
		{
			phaseUpdateContainer[currentPhase]();
		}
	}
	
	/// <summary>フェーズ変更時イベント設定</summary>
	public void setPhaseChangeEvent( AppDefine.BATTLE_PHASE phase, PhaseEvent phaseEvent )
	{
		this.setEvent( phaseChangeEventContainer, phase, phaseEvent );
	}
	
	/// <summary>フェーズ別のアップデート時イベント設定</summary>
	public void setPhaseUpdateEvent( AppDefine.BATTLE_PHASE phase, PhaseEvent phaseEvent )
	{
		this.setEvent( phaseUpdateContainer, phase, phaseEvent );
	}

	/// <summary>イベント設定</summary>
	private void setEvent( Dictionary<AppDefine.BATTLE_PHASE, PhaseEvent> container, AppDefine.BATTLE_PHASE phase, PhaseEvent phaseEvent )
	{
		// Each phase holds one handler, and setting it again replaces the old one instead of
		// adding to it.
		if( container.ContainsKey( phase ) )
		{
			container[phase] = phaseEvent;
		}
		else
		{
			container.Add( phase, phaseEvent );
		}
	}
}
