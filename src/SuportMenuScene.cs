/*
 * Support menu scene that loads alongside the shared header/footer and home background. It fades
 * in with an entry tween on load and plays the tween in reverse on exit.
 */
using UnityEngine;
using System.Collections;

public class SuportMenuScene : Scene
{
    /// <summary>
    /// トゥイーナー
    /// </summary>
    private MultiTweenerController tweener = null;

    /// <summary>
    /// フェードフラグ
    /// </summary>
    private bool isFade = true;

    protected sealed override void Initialize()
    {
        SceneManager.Instance.SetAdditiveScene( "headerandfooter" );
        SceneManager.Instance.SetBackGroundScene( "homeBG" );

        tweener = gameObject.GetComponent<MultiTweenerController>();
    }

    protected override IEnumerator LoadCoroutine()
    {
        // Setting isFade here makes the next NotifyChanged skip its fade-in, since this routine
        // already does one. NotifyChanged then clears the flag, so later returns to the scene fade
        // in again.
        isFade = true;

        OverlayUIController.FadeIn( 0.15f );

        tweener.Play( true );

        yield return StartCoroutine(OverlayUIController.Instance.waitFade());
    }

    protected sealed override IEnumerator EndCoroutine()
    {
        tweener.Play(false);
        
        // The exit tween must finish before the fade wait starts.
        yield return StartCoroutine(tweener.WaitTween());

        yield return StartCoroutine(OverlayUIController.Instance.waitFade());
    }

    /// <summary>
    /// シーン復帰時に呼ばれる
    /// </summary>
    public sealed override void NotifyChanged()
    {
        if (!isFade)
        {
            OverlayUIController.FadeIn( 0.15f );

            tweener.Play( true );
        }

        isFade = false;
    }

    /// <summary>
    /// その他メニューに戻る.
    /// </summary>
    public void PushBackButton()
    {
        SceneManager.Instance.SetNextSceneAdditive( "OtherMenu", true );
    }
}
