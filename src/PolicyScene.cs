/*
 * Shows a policy panel that can be opened and closed, plus two answer buttons that each lead to a
 * different scene. Both answer handlers share the buttonEnable flag, so only the first tap on
 * either button takes effect. Yes waits for a tutorial progress report before it picks the first
 * story scene. No goes straight to "PreStart".
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PolicyScene : Scene {
	public GameObject policyObject;
	public bool buttonEnable = true;

	protected override void Initialize()
    {
		policyObject.SetActive(false);
    }

	protected override IEnumerator LoadCoroutine()
	{
		OverlayUIController.FadeIn(0.15f);
		yield return StartCoroutine( SingletonMonoBehaviour<OverlayUIController>.Instance.waitFade() );
	}


    protected override IEnumerator EndCoroutine()
    {
    	return base.EndCoroutine();
    }

	public void openPolicy () {
		policyObject.SetActive(true);
	}

	public void onClosePolicy () {
		policyObject.SetActive(false);
	}

	public void onButtonYes () {
		if( !buttonEnable )
		{
			return;
		}

		buttonEnable = false;
		StartCoroutine( onNext() );
	}

	public IEnumerator onNext() 
	{
		yield return StartCoroutine(VoltAPI.getInstance.tutorialProgressReport(1, 1));
		SceneManager.Instance.SetNextScene(TutorialDefine.getChangeSceneName(TutorialDefine.TUTORIAL_TYPE.TUTORIAL_STORY_1));
	}

	public void onButtonNo () {

		if( !buttonEnable )
		{
			return;
		}

		buttonEnable = false;
		SceneManager.Instance.SetNextScene( "PreStart" );
	}
}
