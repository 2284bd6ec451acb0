/*
 * Holds the scrollable quest list. It instantiates quest or event rows from prefabs under
 * ListRoot, keeps them in viewItemList, and passes row taps to the single callback given to
 * createItem. Initialize picks the type and title icons from QuestManager's current quest type;
 * resetSceneObjects destroys all rows and runs Initialize again. startNewQuestAnimation finds rows
 * whose quest is newly opened, flashes them, waits a short timed delay and then redraws them
 * unlocked. Title and area tweens are played and awaited by tweener group name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class QuestList : MonoBehaviour {

	public delegate void onPushItem(uint questId);

	[SerializeField]
	private GameObject listRoot;
	public GameObject ListRoot{
		get{
			return listRoot;
		}
	}
	[SerializeField]
	private UISprite questTypeIcon;
	[SerializeField]
	private UISprite questTitleIcon;

	/// <summary>
	/// The view item list.
	/// </summary>
	[SerializeField]
	private List<GameObject> viewItemList = new List<GameObject>();

	[SerializeField]
	private UIScrollView sView;

	/// <summary>
	/// Overwritten by every createItem call, so the callback given last receives taps from all
	/// rows.
	/// </summary>
	private onPushItem onPushItemFunc;

	private void Start() {
		if(sView != null) {
			sView.ResetPosition();
		}
	}
	public void Initialize() {
		// questType 1 selects one pair of button and title sprites, and every other value selects
		// the alternate pair. The button's normal sprite is set as well, so the button's own state
		// handling uses the same sprite.
		if(QuestManager.Instance.questType == 1) {
			questTypeIcon.spriteName = "btn_normal";
			questTypeIcon.GetComponent<UIButton>().normalSprite = "btn_normal";
			questTitleIcon.spriteName = "title_areaselect_Ev";
		} else {
			questTypeIcon.spriteName = "btn_event_02";
			questTypeIcon.GetComponent<UIButton>().normalSprite = "btn_event_02";
			questTitleIcon.spriteName = "title_areaselect_St";
		}
		questTitleIcon.MakePixelPerfect();
	}
	public void Play (bool forward = true){
		MultiTweenerController _tw = MultiTweenerController.GetTweener(gameObject, "questTitle");
		if(_tw != null) {
			_tw.Play(forward);
		}
	}
	public IEnumerator weightTween() {
		MultiTweenerController tween = MultiTweenerController.GetTweener(gameObject, "questTitle");
		yield return StartCoroutine(tween.WaitTween());
	}
	public void PlayArea (bool forward = true){
		MultiTweenerController _tw = MultiTweenerController.GetTweener(gameObject, "eventarea");
		if(_tw != null) {
			_tw.Play(forward);
		}
	}
	public IEnumerator weightAreaTween() {
		MultiTweenerController tween = MultiTweenerController.GetTweener(gameObject, "eventarea");
		yield return StartCoroutine(tween.WaitTween());
	}
	/// <summary>
	/// Event rows are placed at the parent's origin; index plays no part in their layout.
	/// </summary>
	public void createEventItem(int index, QuestParams qParams, System.Action<EventListItem> func){
		GameObject listItem = (GameObject)Instantiate(Resources.Load("Quest/Prefabs/EventQuest", typeof(GameObject)));
		EventListItem eItem = listItem.GetComponent<EventListItem>();
		listItem.transform.parent = ListRoot.transform;
		listItem.transform.localScale = Vector3.one;
		listItem.transform.localPosition = Vector3.zero;

		//新規クエストがあるかどうか判定
		List<QuestParams> tmpQList = QuestManager.Instance.getNewQuestList();
		bool isNewQuest = false;
		if(tmpQList.Count > 0) {
			foreach(QuestParams qp in tmpQList) {
				if(qp.questId == qParams.questId) {
					isNewQuest = true;
					break;
				}
			}
		}

		eItem.setData(qParams, func);

		viewItemList.Add(listItem);
		
		if(sView != null) {
			sView.ResetPosition();
		}
	}

	public void createItem(int index, QuestParams qParams, onPushItem func){
		GameObject listItem = (GameObject)Instantiate(Resources.Load("Quest/Prefabs/questItem", typeof(GameObject)));
		QuestListItem qItem = listItem.GetComponent(typeof(QuestListItem)) as QuestListItem;
		listItem.transform.parent = ListRoot.transform;
		listItem.transform.localScale = new Vector3(1,1,1);
		float x = -0f;
		// Rows are stacked 110 units apart going down: index 3 sits at y = -330.
		float y = -(index*110);
		Vector3 pos = new Vector3(x, y, 0);
		listItem.transform.localPosition = pos;

		//新規クエストがあるかどうか判定
		List<QuestParams> tmpQList = QuestManager.Instance.getNewQuestList();
		bool isNewQuest = false;
		if(tmpQList.Count > 0) {
			foreach(QuestParams qp in tmpQList) {
				if(qp.questId == qParams.questId) {
					isNewQuest = true;
					break;
				}
			}
		}

		// New quests start with the lock look. Row taps go to pushQuestItem here, which passes
		// them on to onPushItemFunc.
		qItem.Initialize(qParams, new QuestListItem.onPushItem(pushQuestItem), new QuestListItem.onTimerClose(onTimeout), isNewQuest);
		viewItemList.Add(listItem);
		onPushItemFunc = func;
		if(sView != null) {
			sView.ResetPosition();
		}
	}

	public IEnumerator startNewQuestAnimation() {
		MBEDebug.Log("@ start");
		
		List<QuestParams> questList = QuestManager.Instance.getNewQuestList();
		List<QuestListItem> questItemList = new List<QuestListItem>();
		// Only rows with a QuestListItem whose quest is in the new list with status NEW_OPEN take
		// part; event rows have no QuestListItem and are skipped.
		if(questList.Count > 0) {
			List<UITweener> tweenList = new List<UITweener>();

			QuestListItem tmpItem = null;
			foreach(GameObject obj in viewItemList) {
				tmpItem = obj.GetComponent(typeof(QuestListItem)) as QuestListItem;
				if(tmpItem != null) {
					foreach(QuestParams st in questList) {
						if(st.status == (int)AppDefine.QuestStatus.NEW_OPEN && tmpItem.QuestId == st.questId) {
							// A scale tween from 1 to 1 changes nothing visible; with a 0.5 s
							// delay and a 0.01 s duration it acts as a timer that waitAnimation
							// can poll.
							TweenScale targetTweener = (TweenScale)obj.AddComponent<TweenScale>();
							targetTweener.from = new Vector3(1f, 1f, 1f);
							targetTweener.to = new Vector3(1f, 1f, 1f);
							targetTweener.delay = 0.5f;
							targetTweener.duration = 0.01f;
							targetTweener.enabled = true;
							targetTweener.Play();
							tweenList.Add(targetTweener);
							questItemList.Add(tmpItem);
							tmpItem.startNewFlush();
							continue;
						}
					}
				}
			}
			// The flash runs during the first wait; only then are the rows redrawn with
			// createUICommon, which replaces the lock look with the real data.
			if(tweenList.Count > 0) {
				yield return StartCoroutine(waitAnimation(tweenList));
				foreach(QuestListItem itm in questItemList) {
					itm.createUICommon();
				}
				yield return StartCoroutine(waitAnimation(tweenList));
			}
		}
		yield return null;
	}
	/// <summary>
	/// Yields a frame, then repeats while any tweener in the list is still enabled, so it takes at
	/// least two frames even when all are already finished.
	/// </summary>
	private IEnumerator waitAnimation(List<UITweener> tList) {
		bool isAnimation = false;
		do {
			isAnimation = false;
			yield return null;
			foreach(UITweener tw in tList) {
				if(tw.enabled) {
					isAnimation = true;
					break;
				}
			}
		} while(isAnimation);
		yield return null;
	}

	public void pushQuestItem(uint questId) {
		onPushItemFunc(questId);
	}
	public void onTimeout() {
	}

	/// <summary>
	/// Destroys every row, empties the list and reapplies the header icons, ready for a fresh set
	/// of createItem calls.
	/// </summary>
	public void resetSceneObjects() {
		if(viewItemList.Count > 0) {
			for(int i = 0;i < viewItemList.Count; i++) {
				Destroy(viewItemList[i]);
			}
			viewItemList.Clear();
		}
		if(sView != null) {
			sView.ResetPosition();
		}
		Initialize();
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
