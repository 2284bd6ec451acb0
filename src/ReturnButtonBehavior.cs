/*
 * Adds a TouchUtility at start. After a 0.2-second hold, or on release, it sends
 * sendMsg.methodName to the configured object. Nothing is sent when sendMsg.obj is not set.
 */
using UnityEngine;


// 家電ホーム（編集画面）に戻るポータル
public class ReturnButtonBehavior : MonoBehaviour
{
	[SerializeField] public AppDefine.SendMsg sendMsg;
	TouchUtility touchUtil = null;

	// アタッチした情報を元に確認時間を設定
	void Start()
	{
		float holdFrame = 0.2f;
		touchUtil = this.gameObject.AddComponent<TouchUtility>();
		touchUtil.AddTouchCallback( TouchUtility.TOUCH_STATUS.STILL_HOLD, holdFrame, "OnTouch", null );
		touchUtil.AddTouchCallback( TouchUtility.TOUCH_STATUS.STILL_RELEASE, holdFrame, "OnTouch", null );
	}

	void OnTouch()
	{
		if( sendMsg.obj )
		{
			sendMsg.obj.SendMessage( sendMsg.methodName );
		}
	}

}
