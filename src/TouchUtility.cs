/*
 * Turns NGUI press and drag events on its object into timed callbacks sent by SendMessage,
 * optionally forwarding the same events to a UIDragScrollView. OnPress starts the stopwatch and
 * sets STILL_HOLD, OnDrag switches to DRAG, and Update fires hold callbacks while the touch is
 * still held; release callbacks fire from OnPress on release. currentTouchStatus and the isCall
 * flags tie these steps together across frames.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// タッチに関するクラス
/// </summary>
public class TouchUtility : MonoBehaviour {
	
	///スクロールビューの動作パターン
	///MULTI:　タッチと移動を同時に扱う
	///TOUCH_ONLY:　移動しながらタッチを扱わない
	public enum SCROLLVIEW_BEHAVIOR
	{
		MULTI,
		TOUCH_ONLY
	}
	
	///タッチの状態
	///STILL_HOLD:　とまった状態でタッチ中
	///DRAG:　移動中
	///STILL_RELEASE:　止まった状態でリリース
	public enum TOUCH_STATUS
	{
		STILL_HOLD,
		DRAG,
		STILL_RELEASE
	}
	
	///タッチコールバックのデータ
	///status:		 コールバックを有効にするタッチの状態
	///time:		 制限時間
	///methodaName: 呼び出し先のメソッド名
	///isCall:		 コールバック済みかどうか
	///targetObi:	 呼び出し先オブジェクトを指定する	
	private class CallBackData
	{
		public TOUCH_STATUS		status;
		public float			time;
		public string			methodName;
		public bool				isCall;
		public GameObject	    targetObj;
	}
	
	//ScrollViewのビヘイビア
	private UIDragScrollView scrollView;
	private SCROLLVIEW_BEHAVIOR scrlBehavior;
	
	
	//タイマー
	private StopWatch touchStopWatch = new StopWatch();
	
	//各状態でのコールバック
	private List<CallBackData> callBackList = new List<CallBackData>();
	
	//押下時のコールバック
	public delegate void OnPressDelegate(bool pressed);
	private OnPressDelegate onPressFunc = null;
	public OnPressDelegate OnPressFunc
	{
		set
		{
			onPressFunc = value;
		}
	}
	
	//ドラッグ時のコールバック
	public delegate void OnDragDelegate (Vector2 delta);
    private OnDragDelegate onDragFunc = null;
    public OnDragDelegate OnDragFunc
	{
		set
		{
			onDragFunc = value;
		}
	}
	
	//現在のタッチステータス
	private TOUCH_STATUS currentTouchStatus = TOUCH_STATUS.STILL_RELEASE;
	
	void Update()
	{
		//状態に応じてタッチ状態をチェックする
		
		foreach(CallBackData data in callBackList)
		{
			if(currentTouchStatus == TOUCH_STATUS.STILL_HOLD)
			{
				// A hold callback fires once per press when the touch has stayed still for at
				// least its time; for example, with time 1.0 it fires on the first frame where
				// elapsed time reaches 1.0, and any drag before that stops it.
				if(data.status == TOUCH_STATUS.STILL_HOLD && data.time <= touchStopWatch.ElapsedTime && data.isCall == false
					&& data.targetObj != null)
				{
					data.targetObj.SendMessage(data.methodName);
					data.isCall = true;
				}
			}
		}
	}
	
	/// <summary>
	/// ScrilViewのBehaviorを決める
	/// </summary>
	public void SetScrollViewBehavior(UIDragScrollView scrollView,SCROLLVIEW_BEHAVIOR behavior)
	{
		this.scrollView = scrollView;
		this.scrlBehavior = behavior;
	}
	
	/// <summary>
	/// コールバック登録
	/// </summary>
	public void AddTouchCallback(TOUCH_STATUS status,float time,string methodName,GameObject targetObj = null )
	{
		CallBackData data = new CallBackData();
		
		data.isCall = false;
		data.methodName = methodName;
		data.status = status;
		data.time = time;
		
		// With no target given, the message goes to this component's own GameObject.
		data.targetObj = (targetObj == null) ? this.gameObject : targetObj;
		
		// Entries are only appended, so registering the same callback twice makes it fire twice.
		callBackList.Add(data);
	}
	
	/// <summary>
	/// タッチ押下or離すときにコールされる
	/// </summary>
	void OnPress(bool pressed)
	{
		//ScrollViewの関数を呼ぶ
		if(scrollView && scrlBehavior == SCROLLVIEW_BEHAVIOR.MULTI)
		{
			scrollView.SendMessage("OnPress",pressed);
		}
		
		if(pressed)  //押されているとき
		{
			currentTouchStatus = TOUCH_STATUS.STILL_HOLD;
			touchStopWatch.Start();
			
		}
		else
		{
			//放す
			
			foreach(CallBackData data in callBackList)
			{
				//押されていなかったらコールバックを呼ぶ
				if(currentTouchStatus == TOUCH_STATUS.STILL_HOLD)
				{
					// A release callback fires only for a tap: no drag since the press and a hold
					// no longer than its time, so with time 0.3 a release at 0.2 fires it and one
					// at 0.5 does not.
					if(data.status == TOUCH_STATUS.STILL_RELEASE && data.time >= touchStopWatch.ElapsedTime
						&& data.targetObj != null)
					{
					   	data.targetObj.SendMessage(data.methodName);
					}
				}
				// Clearing isCall here re-arms every hold callback for the next press.
				data.isCall = false;
			}
			
			currentTouchStatus = TOUCH_STATUS.STILL_RELEASE;
		}
		
		if(onPressFunc != null) onPressFunc(pressed);
	}
	
	/// <summary>
	/// ドラッグしたときにコールされる
	/// </summary>
	void OnDrag(Vector2 delta)
	{
		
		//ScrollViewの関数を呼ぶ
		if(scrollView && scrlBehavior == SCROLLVIEW_BEHAVIOR.MULTI)
		{
			scrollView.SendMessage("OnDrag",delta);
		}
		
		currentTouchStatus = TOUCH_STATUS.DRAG;
		
		if(onDragFunc != null) onDragFunc(delta);
		
	}
	
}	
