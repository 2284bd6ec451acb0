/*
 * Support menu button that, after a short still touch, either opens the support page scene or
 * opens the FAQ address, depending on its configured category.
 */
using UnityEngine;

public class SupportMenuButtonTouchBehaviour : MonoBehaviour
{
    /// <summary>
    /// カテゴリ.
    /// </summary>
    [System.Serializable]
    public enum Category
    {
        SupportPage,
        FAQ,
    }

    /// <summary>
    /// カテゴリ.
    /// </summary>
    [SerializeField]
    private Category category;

    /// <summary>
    /// タッチユーティリティ
    /// </summary>
    private TouchUtility touchUtil = null;

    /// <summary>
    /// スクロールビュー.
    /// </summary>
    [SerializeField]
    private UIDragScrollView scrollView = null;

    /// <summary>
    /// 待機秒数.
    /// </summary>
    private float WaitTime = 0.2f;

    /// <summary>
    /// 長押し用ストップウォッチ.
    /// </summary>
    private StopWatch touchStopWatch = new StopWatch();

    private void Start()
    {
        touchUtil = gameObject.AddComponent<TouchUtility>();
        touchUtil.SetScrollViewBehavior( scrollView, TouchUtility.SCROLLVIEW_BEHAVIOR.MULTI );

        // The handler is named by string, so it must match OnStillTouch exactly. A still hold and
        // a still release of WaitTime (0.2 s) both reach the same handler.
        touchUtil.AddTouchCallback( TouchUtility.TOUCH_STATUS.STILL_HOLD,    WaitTime, "OnStillTouch", null );
        touchUtil.AddTouchCallback( TouchUtility.TOUCH_STATUS.STILL_RELEASE, WaitTime, "OnStillTouch", null );
    }

    private void OnStillTouch()
    {
        // The click sound plays before the category chooses between an additive scene change and
        // opening the FAQ address in the system browser.
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("SE_Common2",0.5f,0.0f,false);
		switch ( category )
        {
            case Category.SupportPage:
                SceneManager.Instance.SetNextSceneAdditive( "SupportPage", true );
                break;

            case Category.FAQ:
                Application.OpenURL( GameDataCache.AppInfo.FAQURL );
                break;
        }
    }
}
