/*
 * Terms-consent scene that fades and tweens in, then lets the user open the terms scene, agree and
 * go home, or decline and see an error window. isService records that the terms scene was opened
 * from here, so NotifyChanged fades back in only on return from it.
 */
using UnityEngine;
using System.Collections;

public class ServiceConsentScene : Scene
{
	[SerializeField] private ServiceErrorWindow errorWindow;

	private MultiTweenerController tweener;

	private bool isService = false;

	protected override void Initialize()
	{
		// The tweener must sit on the same GameObject, since playTweener uses it.
		tweener = this.gameObject.GetComponent<MultiTweenerController> ();
	}

	protected override IEnumerator LoadCoroutine()
	{
		StartCoroutine(playTweener());
		OverlayUIController.FadeIn (0.15f);
		yield return StartCoroutine (OverlayUIController.Instance.waitFade ());
		// Buttons are enabled only after the fade-in completes.
		fButtonEnable = true;
	}

	protected override IEnumerator EndCoroutine()
	{
		isService = false;
		yield return StartCoroutine(playTweener(false));
		OverlayUIController.FadeOut (0.15f);
		yield return StartCoroutine (OverlayUIController.Instance.waitFade ());
	}

	public IEnumerator playTweener(bool forward = true)
	{
		tweener.Play (forward);
		yield return StartCoroutine (tweener.WaitTween ());
	}

	public override void NotifyChanged()
	{
		if (isService) {
			OverlayUIController.FadeIn (0.15f);
		}
	}

	public void pushService()
	{
		RENTEVANDebug.Log ("-- 利用規約ボタン -------------------------------------------------------");
		StartCoroutine (changeService ());
	}

	public IEnumerator changeService()
	{
		isService = true;
		// Tells ServiceScene where its back button returns to.
		ServiceScene.backSceneName = "ServiceConsent";
		OverlayUIController.FadeOut (0.15f);
		yield return StartCoroutine (OverlayUIController.Instance.waitFade ());
		// The next scene loads additively only after the fade-out finishes.
		SceneManager.Instance.SetNextSceneAdditive("Service",true);
	}
	public void pushConfirm()
	{
		StartCoroutine (changeConfirm ());
	}

	public IEnumerator changeConfirm()
	{
		isService = false;
		OverlayUIController.FadeOut (0.15f);
		yield return StartCoroutine (OverlayUIController.Instance.waitFade ());
		SceneManager.Instance.SetNextSceneAdditive("home",true);
	}
	public void pushNotConfirm()
	{
		isService = false;
		errorWindow.Open ();
	}
}
