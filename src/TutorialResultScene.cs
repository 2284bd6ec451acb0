/*
 * Hosts the tutorial battle result screen. It adds the runnable type named by the static
 * s_RunnableType and wires it to the TutorialResultBase on the same object. Loading waits for the
 * item atlas, the runnable's data and story loads, a fade-in and the title tween, then starts run.
 * run plays the runnable's sequence and asks it for the next scene. Ending clears the shared quest
 * result.
 */
using UnityEngine;
using System.Collections;

public class TutorialResultScene:Scene {
	/// <summary>
	/// 実行する演出スクリプトの種別
	/// </summary>
	public static TutorialDefine.RUNNABLE_TYPE s_RunnableType;

	//----------------------------------
	//SerializeField
	//----------------------------------
	/// <summary>
	/// リザルトの演出補助用オブジェクト
	/// </summary>
	[SerializeField]
	private TutorialResultSuppotObject suppotObject;
	/// <summary>
	/// 処理を行うスクリプト
	/// </summary>
	[SerializeField]
	private TutorialResultRunnable resultRunnable;
	/// <summary>
	/// リザルトやADV，クエスト名などの親オブジェクト
	/// </summary>
	private TutorialResultBase resultBase;
	/// <summary>
	/// アイテムやカード画像のアトラスロード用オブジェクト
	/// </summary>
	[SerializeField]
	private ItemAtlasLoader itemAtlasLoader;
	/// <summary>
	/// 処理が実行されたかどうか
	/// </summary>
	private bool isTutorialRun;

	//-------------------------------------------------
	/// <summary>
	/// 初期化処理(シーン遷移の度に呼ばれる)
	/// </summary>
	//-------------------------------------------------
	protected override void Initialize() {
		//リザルトの種別ごとに処理したいスクリプトを作成
		resultRunnable = base.gameObject.AddComponent(TutorialDefine.getResultRunnableName(s_RunnableType)) as TutorialResultRunnable;
		// resultBase is not serialized, so it is looked up on the first Initialize and kept for
		// later ones.
		if(resultBase == null) {
			resultBase = base.gameObject.GetComponent<TutorialResultBase>();
		}
		// Runs before the runnable's initialize, so the base is already reset when the runnable
		// receives it.
		resultBase.initialize();
		resultRunnable.initialize(resultBase, suppotObject);
		//背景セット
		SceneManager.Instance.SetBackGroundScene("homeBG");
		//処理実行中フラグはfalseにしておく
		isTutorialRun = false;
	}

	//----------------------------------
	/// <summary>
	/// 読み込みのコルーチン
	/// </summary>
	//----------------------------------
	protected override IEnumerator LoadCoroutine() {
		//アトラスクラス読み込み待機
		yield return StartCoroutine(itemAtlasLoader.LoadAtlas("ItemAtlas"));
		//演出の読み込み待機
		yield return StartCoroutine(resultRunnable.loadCoroutine());

		OverlayUIController.FadeIn(0.15f);
		yield return StartCoroutine(SingletonMonoBehaviour<OverlayUIController>.Instance.waitFade());

		//右上のクエスト名のトゥイーン開始
		MultiTweenerController tween = MultiTweenerController.GetTweener(base.gameObject, "title");
		if(tween != null) {
			tween.Play(true);
			//終わり待ち
			yield return StartCoroutine(tween.WaitTween());
		}

		// Started without waiting, so LoadCoroutine finishes while the result sequence plays.
		StartCoroutine(run());
	}


	//----------------------------------
	/// <summary>
	/// 後始末処理開始
	/// </summary>
	//----------------------------------
	protected override IEnumerator EndCoroutine() {
		//右上のクエスト名のトゥイーン戻す
		MultiTweenerController tween = MultiTweenerController.GetTweener(base.gameObject, "title");
		if(tween != null) {
			tween.Play(false);
			yield return StartCoroutine(tween.WaitTween());
		}
		OverlayUIController.FadeOut(0.15f, 0f, 0f, 0f, 1f, true);
		yield return StartCoroutine(SingletonMonoBehaviour<OverlayUIController>.Instance.waitFade());
		// Cleared after the fade, so the result set by the runnable does not remain in
		// QuestManager once this scene ends.
		QuestManager.Instance.questResult = null;
	}


	//-------------------------------------------------
	/// <summary>
	/// Topに戻ってきたときの通知
	/// </summary>
	//-------------------------------------------------
	public override void NotifyChanged() {
		OverlayUIController.FadeIn(0.15f);

		// Passes the notice on to whichever production part is currently on screen.
		resultBase.notifyChanged();
	}

	//-------------------------------------------------
	/// <summary>
	/// 実質的な処理実行コルーチン
	/// </summary>
	//-------------------------------------------------
	public IEnumerator run() {
		// A second call while the sequence is running returns at once, so the sequence never plays
		// twice at the same time.
		if(isTutorialRun) {
			yield break;
		}
		isTutorialRun = true;

		yield return StartCoroutine(resultRunnable.tutorialStart());
		// Also runs when tutorialStart quit early for missing data, so the scene still moves on.
		resultRunnable.changeNextScene();

		isTutorialRun = false;
	}
}
