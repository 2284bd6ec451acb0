/*
 * Result panel part that shows three quest goals and animates, in turn, the star and reward icon
 * of each goal that has a reward. InitializeCore fills the goal texts and lights stars already
 * earned, then starts firstCreate, which plays the panel tween, builds the icons and hands off to
 * resatRewardView. resatRewardView and startStarAnimation call each other and advance starIndex
 * through goals 1 to 3 via animationNextStarIndex until it reaches 4. NotifyEnd first speeds up a
 * running star tween; a later call finishes through endAnimation or nextStar.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
/// <summary>
/// クエストクリアパーツ.
/// </summary>
public class StageClearParts : ResultParts {
	[SerializeField] UISprite star1;
	[SerializeField] UISprite star2;
	[SerializeField] UISprite star3;
	[SerializeField] GameObject starAnim1;
	[SerializeField] GameObject starAnim2;
	[SerializeField] GameObject starAnim3;
	[SerializeField] UILabel messageLabel1;
	[SerializeField] UILabel messageLabel2;
	[SerializeField] UILabel messageLabel3;
	List<GameObject> rIronList = new List<GameObject>();
	[SerializeField] Transform iconRoot1;
	[SerializeField] Transform iconRoot2;
	[SerializeField] Transform iconRoot3;
	[SerializeField] TweenScale messageScale;
	[SerializeField] int iconOffsetX = 210;
	[SerializeField] int iconOffsetY = -120;
	[SerializeField] int iconRange = 4;
	[SerializeField] GameObject iconPrefab;

	StarConditions currentScore;	// 現在のミッション状況
	bool isNotify = false;			//通知用フラグ
	QuestResultData qResult = null;
	/// <summary>
	/// Lets playStarSE sound once per resatRewardView pass: resatRewardView sets it true and
	/// playStarSE clears it.
	/// </summary>
	bool isPlaySE = true;
	bool isPartsSkip = false;
	[SerializeField] ItemAtlasLoader itemAtlasLoader;
	List<UITweener> tweenList = new List<UITweener>();
	int starIndex = 0;
	//==========================================
	// 初期化
	//==========================================
	protected override void InitializeCore (QuestResultData data) {
		qResult	= data;
		starIndex = 0;
		
		// ミッション情報
		messageLabel1.text		= "初級\nノーコンテニューでクリアする";
		messageLabel2.text  	= "中級\n" + data.mscore + "コンボを達成する";
		messageLabel3.text  	= "上級\n" + data.hscore + "ターン以内にクリア";
		// With no reward arrays at all this gives 4, and animationNextStarIndex(4) also gives 4,
		// so NotifyEnd goes straight to endAnimation.
		starIndex = animationNextStarIndex();
		if(starIndex >= 4) {
			isPartsSkip = true;
			starIndex = animationNextStarIndex(starIndex);
			NotifyEnd();
		} else {
			// A star is lit when the earlier score already met that goal and hidden otherwise; all
			// three are hidden when isQuestClear is true.
			if(initializeStarActive(0))
				star1.spriteName		= "img_icon_star_on";
			else
				star1.gameObject.SetActive(false);
			if(initializeStarActive(1))
				star2.spriteName		= "img_icon_star_on";
			else
				star2.gameObject.SetActive(false);
			if(initializeStarActive(2))
				star3.spriteName		= "img_icon_star_on";
			else
				star3.gameObject.SetActive(false);
			
			
			StartCoroutine(firstCreate());
		}
	}
	
	void startMessageAnimation() {
	}
	
	protected IEnumerator firstCreate() {
		MultiTweenerController tween = MultiTweenerController.GetTweener(gameObject,"stagemain");
		if(tween != null) {
			tween.Play();
		}
		yield return StartCoroutine(tween.WaitTween());
			
		// ミッション情報
		messageLabel1.text		= "初級\nノーコンテニューでクリアする";
		messageLabel2.text  	= "中級\n" + qResult.mscore + "コンボを達成する";
		messageLabel3.text  	= "上級\n" + qResult.hscore + "ターン以内にクリア";
		
		createRewardObject(qResult.rowScoreReward, 1);
		createRewardObject(qResult.middleScoreReward, 2);
		createRewardObject(qResult.highScoreReward, 3);
		
		StartCoroutine(resatRewardView());
	}
	
	protected IEnumerator resatRewardView() {
		isPlaySE = true;
		ResultItemData[] tmpArray = null;
		MultiTweenerController tween = null;
		ItemAtlasLoader itemAtlasLoader = parentScene.GetComponent<ItemAtlasLoader>();
		
		tweenList.Clear();
		
		// Each pass handles only the goal in starIndex. Its star tween, once finished, moves
		// starIndex on and starts the next pass.
		if(starIndex == 1 && qResult.rowScoreReward != null) {	// 初挑戦でクリア報酬があった場合
			tmpArray = qResult.rowScoreReward;
			
			StartCoroutine(startStarAnimation("star01"));
			StartCoroutine(playStarSE(0.3f));
		}
		if(starIndex == 2 && qResult.middleScoreReward != null){
			tmpArray = qResult.middleScoreReward;
			
			StartCoroutine(startStarAnimation("star02"));
			StartCoroutine(playStarSE(0.3f));
		}
		if(starIndex == 3 && qResult.highScoreReward != null){
			tmpArray = qResult.highScoreReward;
			StartCoroutine(startStarAnimation("star03"));
			StartCoroutine(playStarSE(0.3f));
		}
		
		startMessageAnimation();
		if(tmpArray != null) {
			// The icon is looked up under the current goal's root. A goal with an empty list has
			// no icon.
			GameObject iconObj = findRewardIcon(starIndex);
			StageRewardIcon sicon = iconObj != null ? iconObj.GetComponent<StageRewardIcon>() : null;
			if(sicon != null) {
				sicon.startTween();
			}
		} else {
			NotifyEnd();
		}
		yield return null;
	}
	
	GameObject findRewardIcon(int rindex) {
		// Index 1 and 2 map to their own roots and any other value maps to iconRoot3; the first
		// live icon under that root is returned, or null.
		Transform root = rindex == 1 ? iconRoot1 : (rindex == 2 ? iconRoot2 : iconRoot3);
		foreach(GameObject icon in rIronList) {
			if(icon != null && icon.transform.parent == root) return icon;
		}
		return null;
	}
	
	IEnumerator startStarAnimation(string animName) {
		MultiTweenerController tween = null;
		
		tween = MultiTweenerController.GetTweener(gameObject,animName);
		if(tween != null) {
			tween.setDuration(0.3f);
			tween.setDelay(0.15f);
			tween.Play();
		}
		// When starIndex reaches 4, no further pass starts, so the sequence ends only through a
		// NotifyEnd call.
		yield return StartCoroutine(tween.WaitTween());
		starIndex = animationNextStarIndex(starIndex);
		
		if(starIndex < 4) 
			StartCoroutine(resatRewardView());
		
	}
	
	void createRewardObject(ResultItemData[] tmpArray, int rindex) {
		int count = 0;
		if(tmpArray == null) {
			return;
		}
		int len = tmpArray.Length;
		if(len > 0) {
			foreach(ResultItemData iData in tmpArray) {
				GameObject icon = (GameObject)Instantiate(iconPrefab, Vector3.zero, Quaternion.identity);
				icon.SetActive(true);
				
				// World scale is read before reparenting and reapplied as local scale under the
				// new root.
				Vector3 scale = icon.transform.lossyScale;
				Vector3 pos = icon.transform.localPosition;
				
				if(rindex == 1) {
					icon.transform.parent = iconRoot1;
				}
				if(rindex == 2) {
					icon.transform.parent = iconRoot2;
				}
				if(rindex == 3) {
					icon.transform.parent = iconRoot3;
				}
				
				icon.transform.localScale = scale;
				
				int x = count % iconRange;
				int y = count / iconRange;
				int iLen = len >= iconRange ? iconRange : len;
				pos.y += iconOffsetY * y;
				icon.transform.localPosition = pos;
				
				// Items take their sprite from ItemAtlas and hide the texture. Cards load a battle
				// card texture and hide the sprite. Any other category only logs a warning, and
				// the icon is still kept.
				if(iData.master_category == "item") {
					IconBase iconBase = icon.GetComponent<IconBase>();
					if(iconBase != null) {
						iconBase.setAtlas(itemAtlasLoader.getAtlas("ItemAtlas"), iData.resource);
					}
					UITexture tex = icon.GetComponent<UITexture>();
					tex.enabled = false;
					
				} else if(iData.master_category == "card") {
					CardTexture cardTexture = icon.GetComponent<CardTexture>();
					StartCoroutine(cardTexture.Load(iData.resource, CardTexture.CardType.Battle, true));
					UISprite noComp = icon.GetComponent<UISprite>();
					noComp.enabled = false;
				} else {
					MBEDebug.LogWarning(" StageClearParts <<- 143 Category Error Value=" + iData.master_category);
				}
				
				rIronList.Add(icon);
				count++;
				break;
			}
		}
	}
	
	public override void NotifyEnd() {
		// Re-entry is blocked while a finish is running. Outside skip mode, a call that finds the
		// current star tween running only speeds it up and returns.
		if(isNotify == true) return;
		if(!isPartsSkip) {
			if(animationSkip()) return;
		}
		isNotify = true;
		if(starIndex > 3) {
			StartCoroutine(endAnimation());
		} else {
			StartCoroutine(nextStar());
		}
		
	}
	IEnumerator endAnimation() {
		// The panel tween is played with false and awaited only when a point event result exists;
		// after that the callback is sent and every icon is destroyed.
		if(qResult.pointEventResult != null) {
			MultiTweenerController tween = MultiTweenerController.GetTweener(gameObject,"stagemain");
			if(tween != null) {
				tween.Play(false);
			}
			yield return StartCoroutine(tween.WaitTween());
		}
		if(callbackMsg.obj != null) {
			callbackMsg.obj.SendMessage(callbackMsg.methodName);
		}
		// 最後に消しておく
		if(rIronList.Count > 0) {
			for(int i = 0; i < rIronList.Count; i++) {
				Destroy(rIronList[i]);
			}
			rIronList.Clear();
		}
		isNotify = false;
	}
	
	IEnumerator playStarSE(float wait) {
		yield return new WaitForSeconds(wait);
		if(isPlaySE) {
			SoundManager.Instance.PlaySE("SE_loginBonus1", 0.5f, 0.0f, false);
			isPlaySE = false;
		}
	}
	
	/// <summary>
	/// If animationCheck reports the current star's tween as active, its duration and delay are cut
	/// to nearly zero so it ends at once, and a sound not yet played is queued at 0.15 s.
	/// </summary>
	bool animationSkip() {
		bool ret = false;
		MultiTweenerController tween = null;
		switch(starIndex) {
		case 1:
			tween = MultiTweenerController.GetTweener(gameObject,"star01");
			break;
		case 2:
			tween = MultiTweenerController.GetTweener(gameObject,"star02");
			break;
		case 3:
			tween = MultiTweenerController.GetTweener(gameObject,"star03");
			break;
		}
		
		if(tween != null) {
			if(tween.animationCheck()) {
				tween.setDuration(0.0001f);
				tween.setDelay(0.0f);
				ret = true;
			}
		}
		if(ret) {
			if(isPlaySE) {
				StartCoroutine(playStarSE(0.15f));  //スキップ時は別処理
			}
		}
		return ret;
	}
	
	IEnumerator nextStar() {
		MultiTweenerController tween = null;
		bool finishedAnimation = false;
		switch(starIndex) {
			case 1:
				break;
			case 2:
				break;
			case 3:
				break;
			default:
				finishedAnimation = true;
				break;
		}
		
		// Only a starIndex outside 1 to 3 sends the callback; for 1 to 3 only isNotify is cleared.
		if(finishedAnimation) {
			if(callbackMsg.obj != null) {
				callbackMsg.obj.SendMessage(callbackMsg.methodName);
			}
		}
		
		isNotify = false;
		yield return null;
	}
	
	/// <summary>
	/// Returns the next goal after index that has a reward, else 4. For example, index 1 with no
	/// middle reward and a high reward set gives 3, and index 3 gives 4.
	/// </summary>
	int animationNextStarIndex(int index) {
		if(index == 0 && qResult.rowScoreReward != null) {
			return 1;
		} else if(index <= 1 && qResult.middleScoreReward != null) {
			return 2;
		} else if(index <= 2 && qResult.highScoreReward != null) {
			return 3;
		} else {
			return 4;
		}
	}
	
	int animationNextStarIndex() {
		if(qResult.rowScoreReward != null) {
			return 1;
		} else if(qResult.middleScoreReward != null) {
			return 2;
		} else if(qResult.highScoreReward != null) {
			return 3;
		} else {
			return 4;
		}
	}
	
	/// <summary>
	/// Index 0 checks for no retries, 1 for a combo of at least mscore, and 2 for turns of at most
	/// hscore; any other index gives false.
	/// </summary>
	bool initializeStarActive(int index) {
		if(qResult.isQuestClear) {
			return false;
		}
		switch(index) {
		case 0:
			return qResult.oldScore.retry == 0;
		case 1:
			return qResult.oldScore.combo >= qResult.mscore;
		case 2:
			return qResult.oldScore.turn <= qResult.hscore;
		}
		return false;
	}
}
