/*
 * Shows one quest row. It holds the name, cleared and total stages, earned and maximum stars, an
 * icon and background picked from the quest's resource key, a remaining-time text and an optional
 * campaign banner. Initialize stores the params and callbacks, then draws either the full row or a
 * locked look; a locked row ignores taps. Update runs setLimitTime every frame so the countdown
 * stays current. QuestList calls createUICommon later to reveal a newly opened quest after
 * startNewFlush has played its tween group.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class QuestListItem : MonoBehaviour {
	
	public delegate void onPushItem(uint questId);
	public delegate void onTimerClose();

	/// <summary>
	/// The new status image.
	/// </summary>
	[SerializeField]
	private UISprite newStatusImg;
	[SerializeField]
	private UISprite ClearStatusImg;
	[SerializeField]
	private UISprite CompleteStatusImg;
	[SerializeField]
	private UISprite bgImg;
	[SerializeField]
	private UISprite IconImg;

	[SerializeField]
	private UILabel stageCountLabelLeft;
	[SerializeField]
	private UILabel stageCountLabelRight;
	[SerializeField]
	private UILabel starCountLabelLeft;
	[SerializeField]
	private UILabel starCountLabelRight;
	[SerializeField]
	private UILabel limitText;
	[SerializeField]
	private UILabel questName;
	[SerializeField]
	private UILabel ticketText;

	[SerializeField]
	private TextureLoader tLoader;
	
	[SerializeField]
	private GameObject starObj;
	[SerializeField]
	private GameObject stageObj;
	
	private bool isEnableTimeout = true;
	private bool isLock = false;

	private onPushItem onPushItemFunc;
	private onTimerClose onTimerCloseFunc;
	
	private uint questId;
	public uint QuestId{
		get{
			return questId;
		}
	}
	/// <summary>
	/// The quest params.
	/// </summary>
	private QuestParams memQuestParams;
	
	/// <summary>
	/// Blank defaults, shown until Initialize fills the row.
	/// </summary>
	private void Awake() {
		starCountLabelLeft.text = "0";
		starCountLabelRight.text = "0";
		stageCountLabelLeft.text = "0";
		stageCountLabelRight.text = "0";
		ticketText.text = string.Empty;
		if(questName != null) {
			questName.text = string.Empty;
		}
		if(limitText !=null) {
			limitText.text = string.Empty;
		}
		if(newStatusImg != null) {
			newStatusImg.gameObject.SetActive(false);
		}
		if(ClearStatusImg != null) {
			ClearStatusImg.gameObject.SetActive(false);
		}
		if(CompleteStatusImg != null) {
			CompleteStatusImg.gameObject.SetActive(false);
		}
		if(tLoader != null) {
			tLoader.gameObject.SetActive(false);
		}
		if(IconImg != null) {
			IconImg.gameObject.SetActive(false);
		}
	}
	// Use this for initialization
	public void Initialize(QuestParams questParams, onPushItem func, onTimerClose closefunc, bool isNewQuest = false) {
		// The callbacks are assigned after the UI is built, so on a fresh row the setLimitTime
		// call inside createUICommon cannot yet invoke onTimerCloseFunc.
		memQuestParams = questParams;

		if(isNewQuest) {
			craeteLockUI();
		} else {
			createUICommon();
		}
		onPushItemFunc = func;
		onTimerCloseFunc = closefunc;
		questId = questParams.questId;
	}

	public void createUICommon() {
		starObj.SetActive(true);
		stageObj.SetActive(true);
		// Clears the lock so the row can be tapped again; a NEW_QUEST status locks it again
		// further down.
		isLock = false;
		if(questName != null) {
			questName.text = memQuestParams.name;
			questName.color = memQuestParams.status == (int)AppDefine.QuestStatus.NEW_QUEST ? Color.gray : Color.white;
		}
		
		stageCountLabelLeft.text = memQuestParams.stageCount.ToString();
		stageCountLabelRight.text = memQuestParams.stageMax.ToString();
		// Each stage is worth three stars: 5 stages give a maximum of 15.
		int maxStar = 3 * memQuestParams.stageMax;
		starCountLabelLeft.text = memQuestParams.score.ToString();
		starCountLabelRight.text = maxStar.ToString();

		// Quest Icon
		if(IconImg != null) {
			IconImg.gameObject.SetActive(true);
			// A ticket-locked quest shows the lock icon, plus a ticket cost text built from the
			// item name and count, instead of its own icon.
			if(memQuestParams.ticketLockCount > 0) {
				IconImg.spriteName = "at_lock";
				ticketText.text = memQuestParams.ticketLockItem + "×" + memQuestParams.ticketLockCount + "枚消費";
			} else {
				IconImg.spriteName = memQuestParams.resource;
			}
		}
		string str = string.Empty;

		// Quest BG
		switch(memQuestParams.resource) {
		case "at_atom" :
			str = "qe_purple";break;
		case "at_nothing" :
			str = "qe_white";break;
		case "at_sun" :
			str = "qe_yellow";break;
		case "at_water" :
			str = "qe_blue";break;
		case "at_wind" :
			str = "qe_green";break;
		case "at_fire" :
			str = "qe_red";break;
		}
		if(str != string.Empty) {
			bgImg.spriteName = str;
		}

		// Quest Limit
		setLimitTime(memQuestParams, true);

		// NEW_QUEST overrides the data drawn above by switching to the lock look; NEW_OPEN only
		// shows the new badge.
		if(memQuestParams.status == (int)AppDefine.QuestStatus.NEW_QUEST) {
			craeteLockUI();
		} else if(memQuestParams.status == (int)AppDefine.QuestStatus.NEW_OPEN) {
			newStatusImg.gameObject.SetActive(true);
		} 

		// A full star score shows the complete badge; otherwise, clearing all stages shows the
		// clear badge. Example: 15 of 15 stars shows complete, while 12 stars with 5 of 5 stages
		// shows clear.
		if(memQuestParams.score == maxStar) {
			CompleteStatusImg.gameObject.SetActive(true);
		} else if(memQuestParams.stageCount == memQuestParams.stageMax) {
			ClearStatusImg.gameObject.SetActive(true);
		}
	}
	private void craeteLockUI() {
		starObj.SetActive(false);
		stageObj.SetActive(false);
		bgImg.spriteName = "qe_lock";
		IconImg.spriteName = "at_ques";
		isLock = true;
	}
	/// <summary>
	/// limitSec is the number of seconds left before the quest limit, replaced by the campaign
	/// limit when that is set; it stays 0 when neither is positive. The campaign banner loads only
	/// when isResourceUpdate is true. createUICommon passes true and Update passes false, so the
	/// frame loop never restarts the load.
	/// </summary>
	private void setLimitTime(QuestParams questParams, bool isResourceUpdate) {
		long limitSec = 0;
		if(questParams.limit > 0) {
			limitSec = questParams.limit - UnixTime.getUnixTime(System.DateTime.Now);
		}
		if(questParams.campaign_limit > 0) {
			limitSec = questParams.campaign_limit - UnixTime.getUnixTime(System.DateTime.Now);
			if(questParams.status != (int)AppDefine.QuestStatus.NEW_QUEST
			   && questParams.ticketLockCount <= 0
			   && isResourceUpdate
			   && questParams.campaign_resource != string.Empty
			   ) {
				tLoader.gameObject.SetActive(true);
				string url = "Campaign/Quest/" + questParams.campaign_resource;
				StartCoroutine(tLoader.Load(url, true));
			}
		} else {
			tLoader.gameObject.SetActive(false);
		}
		// Only the largest unit is shown: 90000 s gives 1 day; 5000 s gives 0 days and 5000 / 3600
		// = 1 hour; 3599 s gives 59 minutes. limitHour holds total hours and is read only when
		// less than a day remains.
		if(questParams.status != (int)AppDefine.QuestStatus.NEW_QUEST
		   && questParams.ticketLockCount <= 0
		   && limitSec > 0) {
			// Quest Limit
			string limitStr = string.Empty;
			int limitDay = (int)(limitSec / (24*60*60));		// day
			int limitHour = (int)((limitSec / (60*60)));		// hour
			int limitMinute = (int)((limitSec%(60*60)) / 60);	// minute
			int limitSceonds = (int)(limitSec % 60);			// sec
			if(limitDay >= 1) {
				limitText.text = "残り" + limitDay +"日";
			} else {
				if(limitHour >= 1) {
					limitText.text = "残り" + limitHour +"時間";
				} else {
					if(limitMinute >= 1) {
						limitText.text = "残り" + limitMinute +"分";
					} else {
						if(limitSceonds >= 1) {
							limitText.text = "残り" + limitSceonds +"秒";
						}
					}
				}
			}
		} else {
			// Also reached when no limit is set, so onTimerCloseFunc then runs on each Update for
			// an opened quest without a ticket lock.
			limitText.text = string.Empty;
			if(questParams.status != (int)AppDefine.QuestStatus.NEW_QUEST 
			   && questParams.ticketLockCount <= 0 
			   && isEnableTimeout && onTimerCloseFunc != null) {
				onTimerCloseFunc();
			}
		}
	}

	public void pushQuestItem() {
		MBEDebug.Log("push quest item");
		// Locked rows, including new quests still waiting to be revealed, do not pass on taps.
		if(!isLock) {
			if(onPushItemFunc != null) {
				onPushItemFunc(this.questId);
			}
		}
	}
	// Update is called once per frame
	void Update () {
		setLimitTime(memQuestParams, false);
	}

	public void startNewFlush() {
		MultiTweenerController _tw = MultiTweenerController.GetTweener(gameObject, "new_quest_open");
		if(_tw != null) {
			_tw.Play(true);
		}
	}
	/// <summary>
	/// Waits for the new_quest_open tween group if the row has one, then waits one more frame.
	/// </summary>
	public IEnumerator waitNewAnimation() {
		MultiTweenerController tween = MultiTweenerController.GetTweener(gameObject, "new_quest_open");
		if(tween != null) {
			yield return StartCoroutine(tween.WaitTween());
		}
		yield return null;
	}
}
