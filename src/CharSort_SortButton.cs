/*
 * Forwards touches on a sort button. At startup it adds a TouchUtility with two callbacks, and
 * both a held touch and a short release send this button's category to the object and method named
 * in TouchSndMsg.
 */
using UnityEngine;

public class CharSort_SortButton : MonoBehaviour {

	[SerializeField]
	private CharSort_Manager.Category category;
	//タッチユーティリティクラス
	private TouchUtility		touchUtil = null;
	/// <summary>ボタンタッチ時に実行するメッセージ情報</summary>
	[SerializeField]
	private AppDefine.SendMsg	TouchSndMsg	= new AppDefine.SendMsg();
	private float WaitTime = 0.2f;

	private StopWatch touchStopWatch = new StopWatch();
	// Use this for initialization
	void Start () {
		touchUtil = gameObject.AddComponent<TouchUtility>();
		touchUtil.AddTouchCallback(
			TouchUtility.TOUCH_STATUS.STILL_HOLD,
			WaitTime,
			"OnStillTouch",
			null
		);
		touchUtil.AddTouchCallback(
			TouchUtility.TOUCH_STATUS.STILL_RELEASE,
			WaitTime,
			"OnShortRelease",
			null
		);
	}
	void OnStillTouch()
	{
		// Nothing is sent when no target object is assigned, so a button without a configured
		// message does nothing.
		if(TouchSndMsg.obj)
			TouchSndMsg.obj.SendMessage(TouchSndMsg.methodName, category);
	}

	void OnShortRelease()
	{
		if(TouchSndMsg.obj)
			TouchSndMsg.obj.SendMessage(TouchSndMsg.methodName, category);
	}
}
