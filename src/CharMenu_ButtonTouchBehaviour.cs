/*
 * Touch handler for the character menu buttons. On start it adds a TouchUtility to the same
 * object, passes drags through to the assigned UIDragScrollView, and routes both still-hold and
 * still-release touches to OnStillTouch. OnStillTouch plays a sound effect and then, by the
 * serialized category, asks SceneManager to load the matching scene additively.
 */
using UnityEngine;

public class CharMenu_ButtonTouchBehaviour : MonoBehaviour {
	
	[SerializeField] private Category category;
	[System.Serializable]
	public enum Category{EDIT,TRAIN,LIMIT_BREAK,EVOLVE,BUY,LIST,}
	private TouchUtility touchUtil = null;
	[SerializeField]
	private UIDragScrollView
		scrollView;
	/// <summary>
	/// Seconds a touch must stay still before the callbacks fire; the same value is used for the
	/// hold and the release callback.
	/// </summary>
	private float WaitTime = 0.2f;
	private StopWatch touchStopWatch = new StopWatch();
	// Use this for initialization
	void Start () {
		touchUtil = gameObject.AddComponent<TouchUtility>();

		touchUtil.SetScrollViewBehavior(scrollView, TouchUtility.SCROLLVIEW_BEHAVIOR.MULTI);
		// Hold and release both call the same method, so either touch outcome after the wait leads
		// to the same scene change.
		touchUtil.AddTouchCallback(TouchUtility.TOUCH_STATUS.STILL_HOLD, WaitTime, "OnStillTouch", null);
		touchUtil.AddTouchCallback(TouchUtility.TOUCH_STATUS.STILL_RELEASE, WaitTime, "OnStillTouch", null);
	}
	/// <summary>
	/// タッチメソッド
	/// </summary>
	void OnStillTouch()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("SE_Common2",0.5f);
		switch(category)
		{
		case Category.EDIT:
			MBEDebug.Log("EDIT");
			SceneManager.Instance.multiLoad (137ul, 0, null, false, true);
			// EDIT is the only branch that sets this static flag; the other handled branches clear
			// QuestManager's NewGetFlagClearFlag instead.
			DeckEditScene.isOnline = true;
			SceneManager.Instance.SetNextSceneAdditive("DeckEdit",true);
			break;
		case Category.TRAIN:
			MBEDebug.Log("TRAIN");
            SceneManager.Instance.multiLoad (201ul, 0, null, false, true);
			SceneManager.Instance.SetNextSceneAdditive("Composition",true);
			QuestManager.Instance.NewGetFlagClearFlag = true;
			break;
		case Category.EVOLVE:
			MBEDebug.Log("EVOLVE");
			SceneManager.Instance.multiLoad (1417ul, 0, null, false, true);
			SceneManager.Instance.SetNextSceneAdditive("Evolution",true);
			QuestManager.Instance.NewGetFlagClearFlag = true;
			break;
		case Category.BUY:
			MBEDebug.Log("BUY");
			SceneManager.Instance.multiLoad (137ul, 0, null, false, true);
			SceneManager.Instance.SetNextSceneAdditive("CharacterSale",true);
			QuestManager.Instance.NewGetFlagClearFlag = true;
			break;
		case Category.LIST:
			MBEDebug.Log("LIST");
			SceneManager.Instance.multiLoad (137ul, 0, null, false, true);
			SceneManager.Instance.SetNextSceneAdditive("CharacterList",true);
			QuestManager.Instance.NewGetFlagClearFlag = true;
			break;
		}
		
	}
}
