/*
 * Shows terms pages and, through the static backSceneName, returns to whichever scene set it,
 * defaulting to home.
 */
using UnityEngine;
using System.Collections;

public class ServiceScene : Scene
{
	/*
		利用規約とか、特商法を表示させるシーン
		backの伝送用シーンになる
	*/
	public static string backSceneName = "home";

	protected override void Initialize()
	{
		// Header/footer and home background are hidden on entry and reactivated in EndCoroutine
		// after the fade-out.
		StartCoroutine (SceneManager.Instance.hiddenScene ("headerandfooter"));

		StartCoroutine (SceneManager.Instance.hiddenScene ("background_homeBG"));
	}

	protected override IEnumerator LoadCoroutine()
	{
		OverlayUIController.FadeIn (0.15f);
		yield return StartCoroutine (OverlayUIController.Instance.waitFade ());
		fButtonEnable = true;
	}

	protected override IEnumerator EndCoroutine()
	{
		OverlayUIController.FadeOut (0.15f);
		yield return StartCoroutine (OverlayUIController.Instance.waitFade ());
		StartCoroutine (SceneManager.Instance.activeScene ("headerandfooter"));
		StartCoroutine (SceneManager.Instance.activeScene ("background_homeBG"));
	}
		
	public override void NotifyChanged()
	{
		// Fades in on every notification, with no flag check as in the consent scene.
		OverlayUIController.FadeIn (0.15f);
	}
	public void PushBackButton()
	{
		SceneManager.Instance.SetNextSceneAdditive (backSceneName,true);
	}
}
