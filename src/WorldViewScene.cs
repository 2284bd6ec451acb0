/*
 * Fades in, plays the opening movie full screen, then sets the first tutorial story as the next
 * scene. Initialize resets the tap fields. touchEvent sets isSkip and ends a tap wait only while
 * one is in progress.
 */
using UnityEngine;
using System.Collections;

public class WorldViewScene : Scene
{
    private int readPoint;
    private bool isTapWait;
    private bool isSkip;

    //=============================================================
    // 各シーンから実装するメソッド
    //=============================================================

    protected override void Initialize()
    {
            readPoint = 0;
            isTapWait = false;
    }

	protected override IEnumerator LoadCoroutine()
    {
		MBEDebug.Log("...............WorldViewScene");
    	OverlayUIController.FadeIn(0.15f);
		yield return StartCoroutine( SingletonMonoBehaviour<OverlayUIController>.Instance.waitFade() );
		// CancelOnInput lets a touch stop the movie before it ends.
		Handheld.PlayFullScreenMovie("OPanime.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput);
		StartCoroutine(storyStart());
    }


    protected override IEnumerator EndCoroutine()
    {
		OverlayUIController.FadeOut(0.15f, 0f, 0f, 0f, 1f, true);
		yield return StartCoroutine( SingletonMonoBehaviour<OverlayUIController>.Instance.waitFade() );
    }

    private IEnumerator storyStart() {
        SceneManager.Instance.SetNextScene(TutorialDefine.getChangeSceneName(TutorialDefine.TUTORIAL_TYPE.TUTORIAL_STORY_1));
        yield return null;

    }

	private IEnumerator tapWaitCoroutine() {
		isTapWait = true;
		// The flag is checked only after a yield, so the wait lasts at least one frame even if
		// touchEvent has already run.
		do {
			yield return null;
		} while(isTapWait);
	}

	public void touchEvent() {
        if (isTapWait)
        {
            isSkip = true;
        	isTapWait = false;
        }
	}
}
