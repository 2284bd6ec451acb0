/*
 * Scene controller for the character menu. Initialize registers the header/footer and home
 * background scenes and caches the tweener. LoadCoroutine fades in, plays the tween forward and
 * accepts buttons once the fade ends. EndCoroutine plays the tween back and fades out. isFade
 * makes NotifyChanged skip its re-fade on the first notification after a load and replay the
 * fade-in on later ones.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharacterMenuScene : Scene 
{
	#region Attribute
	private MultiTweenerController
		tweener;

    private bool isFade = true;

	#endregion
	
	#region Methods
    
    protected sealed override void Initialize() 
	{
		SceneManager.Instance.SetAdditiveScene ("headerandfooter");
		SceneManager.Instance.SetBackGroundScene ("homeBG");
		
		tweener = gameObject.GetComponent<MultiTweenerController> ();
	}
    
	protected sealed override IEnumerator LoadCoroutine()
	{
		isFade = true;
		//フェードイン
		OverlayUIController.FadeIn (0.15f);
        tweener.Play(true);
		yield return StartCoroutine(OverlayUIController.Instance.waitFade());

		// Input is enabled only after waitFade returns, so buttons cannot be pressed during the
		// fade-in.
		fButtonEnable = true; //受付許可
    }
	public override void onCreateHeaderAndFooter() {
		// If the header/footer scene is not available yet, the navigation message is simply not
		// set.
		var hfs = SceneManager.Instance.getHeaderFooterScene();
		if (hfs != null) hfs.setNavigateMessage(
				"家電少女の編成や、強化、出荷などができます。"
		);
	}
    
	protected sealed override IEnumerator EndCoroutine()
	{
		//フェードアウト
        tweener.Play(false);
		// The tween must finish before the fade-out starts, so the two animations do not overlap.
		yield return StartCoroutine(tweener.WaitTween() );
		OverlayUIController.FadeOut (0.15f);
        yield return StartCoroutine(OverlayUIController.Instance.waitFade());
	}
	
	public sealed override void NotifyChanged()
	{
            if(!isFade)
            {
                OverlayUIController.FadeIn(0.15f);
                tweener.Play(true);
                onCreateHeaderAndFooter();
            }
            isFade = false;
        
	}
	
	/// <summary>
	/// ホームへ戻る
	/// </summary>
	public void PushBackButton()
	{
		SceneManager.Instance.SetNextSceneAdditive("home",true);
	}

	#endregion
}
