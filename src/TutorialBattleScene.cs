/*
 * Hosts a tutorial battle. Initialize adds the runnable type named by the static s_RunnableType,
 * initializes the TutorialBattleBase on the same object and hands it to the runnable.
 * LoadCoroutine awaits the runnable's load, fades in, and then starts run without waiting, so
 * LoadCoroutine ends before the tutorial script does. run plays tutorialStart, then
 * changeNextScene, and isTutorialRun stops a second run from overlapping.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialBattleScene : Scene {

	/// <summary>
	/// Read in Initialize to choose which runnable component is added, so it must hold the wanted
	/// type before that runs.
	/// </summary>
	public static TutorialDefine.RUNNABLE_TYPE s_RunnableType = TutorialDefine.RUNNABLE_TYPE.FIRST_BATTLE;

	// Runnableは軽いので、アタッチして実行させる。
	private TutorialBattleRunnable tutorialRunnable;

	private TutorialBattleBase battleBase;

	private bool isTutorialRun;

	// 初期化
	protected override void Initialize () {
		// Runnableを追加する
		tutorialRunnable = this.gameObject.AddComponent(TutorialDefine.getBattleRunnableName(s_RunnableType)) as TutorialBattleRunnable;

		// 実行に必要なBaseを取得する
		if(battleBase == null){
			battleBase = GetComponent<TutorialBattleBase>();
		}
		battleBase.initialize();

		// ランナブルも初期化する
		tutorialRunnable.initialize(battleBase);

		// 初期化
		isTutorialRun = false;
	}

	// ロード処理
	protected override IEnumerator LoadCoroutine () {

		// ロード
		yield return StartCoroutine(tutorialRunnable.loadCoroutine());

		// フェードイン
		OverlayUIController.FadeIn (0.15f);
		yield return StartCoroutine (SingletonMonoBehaviour<OverlayUIController>.Instance.waitFade ());


		// Run処理
		StartCoroutine(run());
	}

	// 終了処理
	protected override IEnumerator EndCoroutine () {

		// フェードアウト
		OverlayUIController.FadeOut(0.15f, 0f, 0f, 0f, 1f, true);
		yield return StartCoroutine(SingletonMonoBehaviour<OverlayUIController>.Instance.waitFade());
	}

	// 実行処理
	public IEnumerator run () {

		// 実行中は実行しない
		if(isTutorialRun){ yield break;}
		isTutorialRun = true;

		// チュートリアル開始
		yield return StartCoroutine(tutorialRunnable.tutorialStart());

		// 次のシーンへ
		tutorialRunnable.changeNextScene();

		// 初期化
		isTutorialRun = false;
	}
}
