/*
 * Connects an icon's touch area to a receiver chosen at run time. setTouchEvent makes sure a
 * TouchUtility sits on the same object and, when it adds one, registers hold and release callbacks
 * that reach OnPressLong and OnPressShort. Those callbacks play an optional sound effect and send
 * the stored method name to the receiver, with sendObject as the argument. Changing targets later
 * only replaces the receiver and the method names.
 */
using UnityEngine;

public class IconCollider : MonoBehaviour {
	#region Public value
	public GameObject sendObject;
	public float LongPressTime;
	public bool playLongPressSE;
	public bool playTouchSE = true;
	#endregion

	#region Member value
	// コールバック受け取るためのクラス
	TouchUtility touchUtil;
	// イベントを取りに行くGameObject
	GameObject receiver;
	// 受け取るメソッド名 onPressShort
	string onPressShortEventName;
	// 受け取るメソッド名 onPressLong
	string onPressLongEventName;
	#endregion

	#region Public methods

	/// <summary>
	/// 受け取るイベント名と、それを受け取るゲームオブジェクトを指定するメソッド
	/// 初めてメソッドを呼んだのなら、TouchUtilityの呼び出しを行います。
	/// *基本的にイベント処理は行いません
	/// </summary>
	/// <param name="shortEventName">Short event name.</param>
	/// <param name="longEventName">Long event name.</param>
	/// <param name="receiver">Receiver.</param>
	public void setTouchEvent( string shortEventName, string longEventName, GameObject receiver ) {
		// An existing TouchUtility is reused as it is, so the callbacks are registered only once
		// and LongPressTime is read only when the component is first added.
		touchUtil = gameObject.GetComponent<TouchUtility>();
		if ( touchUtil == null ) {
			touchUtil = gameObject.AddComponent<TouchUtility>();
			touchUtil.AddTouchCallback( TouchUtility.TOUCH_STATUS.STILL_HOLD, LongPressTime, "OnPressLong", null );
			touchUtil.AddTouchCallback( TouchUtility.TOUCH_STATUS.STILL_RELEASE, LongPressTime, "OnPressShort", null );
		}
		changeTouchIvent( shortEventName, longEventName, receiver );
	}

	/// <summary>
	/// イベント受け取りに行くGameObject、受け取るメソッド名を指定するメソッド
	/// </summary>
	/// <param name="shortIventName">Short iventName.</param>
	/// <param name="longIventName">Long iventName.</param>
	/// <param name="receiver">Receiver.</param>
	public void changeTouchIvent( string shortIventName , string longIventName , GameObject receiver ) {
		this.receiver				= receiver;
		onPressShortEventName	= shortIventName;
		onPressLongEventName		= longIventName;
	}

	/// <summary>
	/// IconColliderのBoxColliderの大きさを変更できるメソッド
	/// </summary>
	/// <param name="w">Width.</param>
	/// <param name="h">Height.</param>
	public void setSize( int w, int h ) {
		BoxCollider Bcollider = GetComponent<BoxCollider>();
		// Only width and height follow the sprite size; the depth is left at zero.
		Bcollider.size = new Vector3 ( w , h );
	}
	#endregion

	#region callback

	/// <summary>
	/// ショートで押したときのコールバック
	/// </summary>
	public void OnPressShort() {
		// With no receiver set, the press is ignored and no sound plays.
		if( receiver != null ) {
			if( playTouchSE ) {
				SingletonMonoBehaviour<SoundManager>.Instance.PlaySE( "SE_Common3", 0.5f, 0f, false );
			}
			receiver.SendMessage( onPressShortEventName , sendObject );
		}
	}

	/// <summary>
	/// 長押しの時のコールバック
	/// </summary>
	public void OnPressLong() {
		if( receiver != null ) {
			if( playLongPressSE ) {
				SingletonMonoBehaviour<SoundManager>.Instance.PlaySE( "SE_Common3", 0.5f, 0f, false );
			}
			receiver.SendMessage( onPressLongEventName, sendObject );
		}
	}
	#endregion
}
