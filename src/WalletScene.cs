/*
 * Shows the user's free, paid and total stone counts. Initialize puts "0個" in all three labels.
 * LoadCoroutine waits for the pending user status request, fills the labels from GameDataCache,
 * fades in and plays the "all" tween. EndCoroutine plays the tween backwards and fades out, and
 * the back button opens "OtherMenu" additively.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// ウォレット画面のシーンクラス
/// </summary>
public class WalletScene : Scene
{
	//----------------------------------
	//SerializeField
	//----------------------------------
	/// <summary>
	/// 無課金石の枚数を表示するラベル
	/// </summary>
	[SerializeField]
	private UILabel freeWallet;
	/// <summary>
	/// 有課金石の枚数を表示するラベル
	/// </summary>
	[SerializeField]
	private UILabel payWallet;
	/// <summary>
	/// 両者の合計枚数を表示するラベル
	/// </summary>
	[SerializeField]
	private UILabel sumWallet;


    //=============================================================
    // 各シーンから実装するメソッド
    //=============================================================

    protected override void Initialize()
    {
    	// 表示を初期化
    	freeWallet.text = "0個";
    	payWallet.text = "0個";
    	sumWallet.text = "0個";

    	SceneManager.Instance.SetAdditiveScene("headerandfooter");
        SceneManager.Instance.SetBackGroundScene("homeBG");
    }

	protected override IEnumerator LoadCoroutine()
    {
		// User情報更新
		yield return StartCoroutine( ConnectorManager.getInstance.waitDestroyByType(ConnectorManager.CONNECT_GET_GAMEUSERSTATUS));

		// Filled only after the status request has finished, so the labels read the status it
		// produced.
		freeWallet.text = GameDataCache.GUserStatus.freeRmoney + "個";
    	payWallet.text = GameDataCache.GUserStatus.payRmoney + "個";
    	// The total comes from GameDataCache.getStoneNum, not from adding the two values shown
    	// above.
    	sumWallet.text = GameDataCache.getStoneNum() + "個";

    	OverlayUIController.FadeIn(0.5f);
		yield return StartCoroutine( SingletonMonoBehaviour<OverlayUIController>.Instance.waitFade() );

		MultiTweenerController alltween = MultiTweenerController.GetTweener(gameObject, "all");
		// The tween is optional; without one, loading ends right after the fade.
		if(alltween != null) {
			alltween.Play(true);
			yield return StartCoroutine(alltween.WaitTween()); // 終わりを待つ。
		}

		yield return null;
    }

    protected override IEnumerator ResetCoroutine()
    {
		yield return null;
    }

    /// <summary>
    /// Sealed, so subclasses keep this closing tween and fade order.
    /// </summary>
    protected sealed override IEnumerator EndCoroutine()
    {
		MultiTweenerController alltween = MultiTweenerController.GetTweener(gameObject, "all");
		if(alltween != null) {
			alltween.Play(false);
			yield return StartCoroutine(alltween.WaitTween()); // 終わりを待つ。
		}
		OverlayUIController.FadeOut(0.5f,0f, 0f, 0f, 1f,true);
		yield return StartCoroutine( SingletonMonoBehaviour<OverlayUIController>.Instance.waitFade() );
    }

    protected override void MovePlay()
    {
    }


	/// <summary>
	/// 戻るボタンを押した時の処理
	/// </summary>
	public void onBackButton() {
			SceneManager.Instance.SetNextSceneAdditive("OtherMenu",true);
	}
}
