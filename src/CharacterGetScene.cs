/*
 * Shows newly obtained cards one at a time. Each NotifyChanged passes the next card to
 * CharacterGetProductionScene with this scene as its return target, and once the list is used up
 * it leaves for s_BackSceneName. count indexes the copied list; with two cards, the calls show
 * card 0, then card 1, and the third call leaves.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharacterGetScene : Scene {

	public static List<MenuCardParam> s_NewGetCardList;

	public static string s_BackSceneName;

	private List<MenuCardParam> cardList;
	private int count;

	protected sealed override void Initialize() {
	}
	
	protected override IEnumerator LoadCoroutine() {

		if (s_NewGetCardList != null) {
			// A copy is taken so the sequence does not depend on the static list, which
			// EndCoroutine sets to null.
			cardList = new List<MenuCardParam>(s_NewGetCardList);
		}

		yield return null;
		fButtonEnable = true;
	}

	protected sealed override IEnumerator EndCoroutine(){
		cardList = null;
		count = 0;
		s_NewGetCardList = null;
		s_BackSceneName = string.Empty;
		yield return null;
	}

	public sealed override void NotifyChanged() {
		// With no list there is nothing to show, so the scene leaves at once.
		if (cardList == null) {
			MBEDebug.Log ("******************** cardList null");
			StartCoroutine (endNotification ());
			return;
		}

		if (count < cardList.Count) {
			CharacterGetProductionScene.s_MenuCardParam = cardList [count];
			CharacterGetProductionScene.s_BackSceneName = "CharacterGet";
			count++;

			StartCoroutine (changeProductionScene());
		} else {
			cardList.Clear ();
			StartCoroutine (endNotification ());
		}
	}

	public IEnumerator endNotification() {

		yield return null;
		SceneManager.Instance.SetNextSceneOnDestroy (s_BackSceneName);

	}

	public IEnumerator changeProductionScene() {

		yield return null;
		SceneManager.Instance.SetNextSceneOnCache ("CharacterGetProduction");
	}

}
