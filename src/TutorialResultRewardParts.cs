/*
 * Reward production for the tutorial result. After each item animation it checks whether that
 * reward character is new, and if so it shows the character-get scene on top before moving on. It
 * reads rewards and cards from QuestManager's shared quest result, so that result must be set
 * first. NotifyEnd closes the production in three cases: the last item has no new character, the
 * character-get scene returns, or the player taps after all items finish.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;


public class TutorialResultRewardParts:RewardParts {
	//----------------------------------
	//SerializeField
	//----------------------------------
	/// <summary>
	/// アイテム情報
	/// </summary>
	[SerializeField]
	private ResultItemData[] itemData;
	/// <summary>
	/// キャラクター獲得演出情報リスト
	/// </summary>
	[SerializeField]
	private MenuCardParam[] cardParamsList;

	//----------------------------------
	/// <summary>
	/// ガチャアニメーション終了後イベント
	/// </summary>
	//----------------------------------
	public override void onFinishedItemAnimation(int index, bool isSkip) {
		List<MenuCardParam> newCard = new List<MenuCardParam>();
		// Both serialized fields are overwritten from the shared quest result on every call.
		itemData = QuestManager.Instance.questResult.stageRewardChara;
		cardParamsList = QuestManager.Instance.questResult.getMenuCardParamList;

		//新しく仲間になったキャラが一体以上いるなら
		if(index < QuestManager.Instance.questResult.stageRewardChara.Length &&
			QuestManager.Instance.questResult.stageRewardChara[index].isNew) {
			ulong manageId = QuestManager.Instance.questResult.stageRewardChara[index].manageId;
			// Takes the first card param whose manageId matches. If none matches, newCard stays
			// empty and the item is treated as not new.
			foreach(MenuCardParam m in QuestManager.Instance.questResult.getMenuCardParamList) {
				if(m.manageId == manageId) {
					newCard.Add(m);
					break;
				}
			}
		}

		if(newCard.Count > 0) {
			// Example: with animationCountMax 5, index 4 is the last item and marks all animations
			// finished.
			if(index >= animationCountMax - 1) {
				isGachaAnimationFinished = true;
			}
			isGachaNew = true;
			// At most one card is ever added, so newCard[0] is the matched card.
			StartCoroutine(addCharacterGetScene(newCard[0]));
		}
		else {
			if(index >= animationCountMax - 1) {
				MBEDebug.Log("this.isGachaAnimationFinished = true");
				isGachaAnimationFinished = true;
				NotifyEnd();
			}
			else {
				// Not the last item and no new character, so the production moves on after a 0.8
				// second delay.
				StartCoroutine(onFinishTweenPositionCoroutine(0.8f));
			}
		}
	}

	//-------------------------------------------------
	/// <summary>
	/// キャラクター獲得演出を開始
	/// </summary>
	/// <param name="menuCardParam">キャラクターのデータ</param>
	//-------------------------------------------------
	public IEnumerator addCharacterGetScene(MenuCardParam menuCardParam) {
		// The fade-out finishes before the additive scene is requested, so the character-get scene
		// opens on a covered screen.
		OverlayUIController.FadeOut(0.15f, 0f, 0f, 0f, 1.0f, true);
		yield return StartCoroutine(SingletonMonoBehaviour<OverlayUIController>.Instance.waitFade());

		// These statics tell the character-get scene which scene to return to, which callback to
		// run and which card to show.
		CharacterGetProductionScene.s_BackSceneName = "TutorialBattleResult";
		CharacterGetProductionScene.s_FinishCallBack = productionFinishCallBack;
		CharacterGetProductionScene.s_MenuCardParam = menuCardParam;
		SceneManager.Instance.SetAdditiveScene("CharacterGetProduction");
	}

	//----------------------------------
	/// <summary>
	/// キャラクター獲得演出の終了通知
	/// </summary>
	//----------------------------------
	public void productionFinishCallBack() {
		StartCoroutine(productionFinish());
	}

	/// <summary>
	/// Fades back in after the character-get scene finishes, then ends this production so the
	/// result screen's wait is released.
	/// </summary>
	public IEnumerator productionFinish() {
		OverlayUIController.FadeIn(0.15f);
		yield return StartCoroutine(SingletonMonoBehaviour<OverlayUIController>.Instance.waitFade());
		NotifyEnd();
	}

	public override void pushEvent() {
		// Taps that come before every item animation has finished are ignored.
		if(isGachaAnimationFinished) {
			NotifyEnd();
		}
	}
}
