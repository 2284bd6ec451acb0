/*
 * Plays a unit's idle, attack and attack-end motions through three MultiTweenerController groups.
 * idolPlay starts the idle group after an optional delay, and idolStop stops it and resets it.
 * attackStart and attackEndStart are coroutines that reset their group, play it, wait on WaitTween
 * and then invoke the callback.
 */
using UnityEngine;
using System.Collections;

public class UnitMovementObject : MonoBehaviour {
	// 各アニメ管理オブジェクト
	[SerializeField] private MultiTweenerController idolTweener;
	[SerializeField] private MultiTweenerController attackTweener;
	[SerializeField] private MultiTweenerController attackEndTweener;

	/// <summary>
	/// 待機中モーションを再生する.
	/// </summary>
	public void idolPlay( float delay = 0f ) {
		// 再生
		idolTweener.setDelay( delay );
		idolTweener.Play( true );
	}

	/// <summary>
	/// 待機中モーションを停止する.
	/// </summary>
	public void idolStop() {
		idolTweener.Stop( true );
		idolTweener.Reset();
	}

	/// <summary>
	/// 攻撃開始モーション.
	/// </summary>
	/// <param name="callBack">callBack.</param>
	public IEnumerator attackStart( System.Action callBack ) {
		// リセット＋再生
		attackTweener.Reset();
		attackTweener.Play( true );

		// 終了待ち
		yield return StartCoroutine( attackTweener.WaitTween() );

		// コールバック実行
		if( callBack != null ) {
			callBack();
		}

	}

	/// <summary>
	/// 攻撃開始終了モーション.
	/// </summary>
	/// <param name="callBack">callBack.</param>
	public IEnumerator attackEndStart( System.Action callBack ) {
		// リセット＋再生
		attackEndTweener.Reset();
		attackEndTweener.Play( true );
		
		// 終了待ち
		yield return StartCoroutine( attackEndTweener.WaitTween() );
		
		// コールバック実行
		if( callBack != null ) {
			callBack();
		}
		
	}
}
