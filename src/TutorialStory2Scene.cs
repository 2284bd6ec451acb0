/*
 * Plays the second opening story and then moves the tutorial to the first battle. After the
 * fade-in, LoadCoroutine starts the story without waiting for it. The story's end callback fades
 * out, reports progress to the server, and only then sets the next scene.
 */
using UnityEngine;
using System.Collections;
using ADVEngine;

public class TutorialStory2Scene : Scene
{

	//----------------------------------
	//SerializeField
	//----------------------------------
	/// <summary>
	/// ADVシステム本体
	/// </summary>
	[SerializeField]
	private ADVManager advManager;

	protected override void Initialize()
    {
    }

	protected override IEnumerator LoadCoroutine()
    {
    	OverlayUIController.FadeIn(0.15f);
		yield return StartCoroutine( SingletonMonoBehaviour<OverlayUIController>.Instance.waitFade() );

		// Not awaited, so loading ends while the story plays; storyEndCallBack continues the flow.
		StartCoroutine(advManager.run("op_ep02", storyEndCallBack));
    }


    protected override IEnumerator EndCoroutine()
    {
		OverlayUIController.FadeOut(0.3f,Color.black);
		yield return StartCoroutine( SingletonMonoBehaviour<OverlayUIController>.Instance.waitFade() );
    }

    private void storyEndCallBack() {
    	StartCoroutine(changeSceneCoroutine());
    }

    private IEnumerator changeSceneCoroutine() {
    	OverlayUIController.FadeOut(0.15f, 0f, 0f, 0f, 1f, true);
    	yield return StartCoroutine(SingletonMonoBehaviour<OverlayUIController>.Instance.waitFade());
    	TutorialResultResponse response = new TutorialResultResponse();
    	// The next scene is set only after the progress report coroutine has finished.
    	yield return StartCoroutine(VoltAPI.getInstance.tutorialProgressReport(4, 1, response));
    	SceneManager.Instance.SetNextScene(TutorialDefine.getChangeSceneName(TutorialDefine.TUTORIAL_TYPE.FIRST_BATTLE));
    }
}
