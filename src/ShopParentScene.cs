/*
 * Parent scene for the shop that registers the header/footer and home background, then loads the
 * Shop child additively or reactivates it if it already exists. On the first MovePlay after a load
 * it waits for the header/footer, sets its navigation message, and polls every 0.125 s until Shop
 * exists and no longer reports pending sub-scene loads. EndCoroutine plays the child's close
 * animation, fades out and hides it.
 */
using System.Collections;

/// <summary>
/// ShopParentScene ショップ画面用シーン
/// </summary>
public class ShopParentScene : Scene
{
	/// <summary>
	/// Reset on each load so MovePlay starts waitChild once per load.
	/// </summary>
	bool isLoad = true;

	protected sealed override void Initialize()
	{
		SceneManager.Instance.SetAdditiveScene("headerandfooter");
		SceneManager.Instance.SetBackGroundScene("homeBG");
	}

	protected override IEnumerator LoadCoroutine()
	{
		isLoad = true;

		Scene tmp = SceneManager.Instance.getScene("Shop");
		if (tmp == null) {
			SceneManager.Instance.SetAdditiveScene ("Shop");
		} else {
			yield return StartCoroutine (SceneManager.Instance.activeScene ("Shop"));
		}

		yield return null;
	}

	IEnumerator waitChild()
	{
		bool isWait = true;

		yield return StartCoroutine (SceneManager.Instance.waitLoadHeaderFooter (5f));

		HeaderAndFooterScene hfScene = SceneManager.Instance.getHeaderFooterScene ();
		string[] tmpMessages = {
			"家電石の購入、体力回復などができます。"
		};
		hfScene.setNavigateMessage (tmpMessages);

		Scene tmp = SceneManager.Instance.getScene ("Shop");
		while (isWait) {
			if (tmp == null) {
				yield return new UnityEngine.WaitForSeconds (0.125f);
				tmp = SceneManager.Instance.getScene ("Shop");
			}
			else 
			{
				yield return new UnityEngine.WaitForSeconds (0.125f);
				isWait = tmp.IsWaitSubSceneLoad;
			}
		}

		yield return null;
	}

	protected override void MovePlay()
	{
		if (isLoad) {
			isLoad = false;
			StartCoroutine (waitChild ());
		}

	}

	protected sealed override IEnumerator EndCoroutine()
	{
		RENTEVANDebug.Log ("ShopParentScene : EndCoroutine");
		yield return StartCoroutine (SceneManager.Instance.closeAnimationScene ("Shop"));
		OverlayUIController.FadeOut (0.15f);
		yield return StartCoroutine (OverlayUIController.Instance.waitFade ());
		yield return StartCoroutine (SceneManager.Instance.hiddenScene ("Shop"));
	}
}
