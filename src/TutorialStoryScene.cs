/*
 * Plays the opening story chosen by the cached tutorial progress and moves on when the story ends.
 * A nonzero value below 2 plays "op_ep01" and leads to name input. A value of 2 or 3 plays
 * "op_ep02" with the user name substituted and leads to the first battle. In changeSceneCoroutine,
 * any other value, including 0, goes to "Start". isPreLoadFinish lets EndCoroutine wait for the
 * asset preload started in the second case.
 */
using UnityEngine;
using System.Collections;
using ADVEngine;

/// <summary>
/// 開始時のストーリー演出のシーン
/// </summary>
public class TutorialStoryScene : Scene
{
	//----------------------------------
	//SerializeField
	//----------------------------------
	/// <summary>
	/// ADVシステム本体
	/// </summary>
	[SerializeField]
	private ADVManager advManager;

	//----------------------------------
	//Member
	//----------------------------------
	/// <summary>
	/// シーンのプリロードが完了したかどうか
	/// </summary>
	private bool isPreLoadFinish;

	protected override void Initialize()
    {
    }

	protected override IEnumerator LoadCoroutine()
    {
    	yield return StartCoroutine( TutorialManager.tutorialStart() );
		// Set true here so that EndCoroutine does not wait in the cases where no preload is
		// started.
		isPreLoadFinish = true;

		if( GameDataCache.TutorialProgress != 0 && GameDataCache.TutorialProgress < 2)
		{
	    	OverlayUIController.FadeIn(0.15f);
			yield return StartCoroutine( SingletonMonoBehaviour<OverlayUIController>.Instance.waitFade() );
			StartCoroutine(advManager.run("op_ep01", storyEndCallBack));
		}
		else if( GameDataCache.TutorialProgress != 0 && GameDataCache.TutorialProgress < 4)
		{
			// When no user name is cached, it is fetched through a multi-load. The first wait lets
			// any earlier multi request end, and the second waits for this one.
			if(GameDataCache.UserName.Length <= 0) {
				yield return StartCoroutine(ConnectorManager.getInstance.waitDestroyByType(ConnectorManager.CONNECT_MULTI));
				SceneManager.Instance.multiLoad(1, 0, null, false);
				yield return StartCoroutine(ConnectorManager.getInstance.waitDestroyByType(ConnectorManager.CONNECT_MULTI));
				// If the status is still missing, UserName stays empty and the story runs with an
				// empty replacement.
				if(GameDataCache.GUserStatus != null) {
					GameDataCache.UserName = GameDataCache.GUserStatus.name;
				}
			}
			advManager.setStringReplacement(GameDataCache.UserName);
			StartCoroutine(advManager.run("op_ep02", storyEndCallBack, true));
			// Polls each frame until the ADV manager leaves State.NONE, and only then starts the
			// preload.
			while(advManager.NowState == ADVManager.State.NONE) {
				yield return null;
			}
			StartCoroutine(preLoad());
		}
    }


    protected override IEnumerator EndCoroutine()
    {
		OverlayUIController.FadeOut(0.3f,Color.black);
		yield return StartCoroutine( SingletonMonoBehaviour<OverlayUIController>.Instance.waitFade() );
		TutorialManager.tutorialEnd();

		// The scene end holds here until a running preload sets the flag back to true.
		while( !isPreLoadFinish )
		{
			yield return null;
		}
    }

    /*
    	チュートリアル終了後アプリを放置されても重くならないように
    	BGMと背景を読み込んでおく
    */
    private IEnumerator preLoad() {
		// Cleared at the start so that EndCoroutine waits for this load to finish.
		isPreLoadFinish = false;
		string[] loadList = new string[]
		{
			"BGM/BGM_Puzzle1.ast",
			"BGM/BGM_Puzzle2.ast",
			"Stage/SelfStage.ast",
		};

		yield return StartCoroutine(AssetBundleManager.Instance.PreLoadAssetBundle(true,loadList, false ,false));
		isPreLoadFinish = true;
    }

    private void storyEndCallBack() {
    	StartCoroutine(changeSceneCoroutine());
    }

    private IEnumerator changeSceneCoroutine() {

    	// Uses the same progress test as LoadCoroutine, so each story leads to its own next scene.
    	if( GameDataCache.TutorialProgress != 0 && GameDataCache.TutorialProgress < 2)
    	{
    		OverlayUIController.FadeOut(0.15f, 0f, 0f, 0f, 1f, true);
			yield return StartCoroutine(SingletonMonoBehaviour<OverlayUIController>.Instance.waitFade());
			TutorialResultResponse response = new TutorialResultResponse();
			yield return StartCoroutine(VoltAPI.getInstance.tutorialProgressReport(2, 1, response));

			SceneManager.Instance.SetNextScene(TutorialDefine.getChangeSceneName(TutorialDefine.TUTORIAL_TYPE.NAME_INPUT));
    	}
    	else if( GameDataCache.TutorialProgress != 0 && GameDataCache.TutorialProgress < 4)
    	{
			// This branch shows the loading indicator instead of fading out before the progress
			// report.
			OverlayUIController.loadingBegin(true);
			yield return StartCoroutine(SingletonMonoBehaviour<OverlayUIController>.Instance.waitLoadingAction());

			TutorialResultResponse response = new TutorialResultResponse();
			yield return StartCoroutine(VoltAPI.getInstance.tutorialProgressReport(4, 1, response));

			SceneManager.Instance.SetNextScene(TutorialDefine.getChangeSceneName(TutorialDefine.TUTORIAL_TYPE.FIRST_BATTLE));
    	}
    	else
    	{
	    	OverlayUIController.FadeOut(0.15f, 0f, 0f, 0f, 1f, true);
    		yield return StartCoroutine(SingletonMonoBehaviour<OverlayUIController>.Instance.waitFade());
			SceneManager.Instance.SetNextScene("Start");
    	}
    }
}
