/*
 * Shows one home-screen banner and acts on taps. setData loads the image through txLoader from
 * Home/Banner/ plus the resource name, and keeps the banner info that OnClick switches on. Taps
 * are ignored in tutorial mode. Otherwise each banner type leads to a scene change, an external
 * URL or the home information callback.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// @brief バナー表示クラス
/// </summary>
public class HomeBanner : MonoBehaviour
{
	public HomeScene.HomeInformationCallBackFunction homeinfocallback;

	[SerializeField]
	TextureLoader txLoader;

	BannerInfo bannerInfo;
	bool isTutorial;

	public IEnumerator setData(BannerInfo bannerInfo, bool isTutorial)
	{
		this.isTutorial = isTutorial;

		// This compares against the previous info, so it must run before the field is replaced.
		// The new info is stored even when the load is skipped, so a changed type or URL still
		// takes effect on the next tap.
		var isSameResource = this.bannerInfo != null && this.bannerInfo.resource.CompareTo(bannerInfo.resource) == 0;

		this.bannerInfo = bannerInfo;

		if( isSameResource ) yield break;

		string path = string.Empty;
		// Every branch builds the same path, so the banner type does not change which image is
		// loaded.
		switch(bannerInfo.type)
		{
		case AppDefine.HOME_BANNER_TYPE.DAILY_QUEST:
		case AppDefine.HOME_BANNER_TYPE.EVENT_QUEST:
			path = "Home/Banner/" + bannerInfo.resource; break;

		case AppDefine.HOME_BANNER_TYPE.GACHA:
		case AppDefine.HOME_BANNER_TYPE.INVITE_FRIEND:
		case AppDefine.HOME_BANNER_TYPE.OUTER_SITE:
			path = "Home/Banner/" + bannerInfo.resource; break;
			
		case AppDefine.HOME_BANNER_TYPE.POINT_EVENT:
			path = "Home/Banner/" + bannerInfo.resource; break;

		case AppDefine.HOME_BANNER_TYPE.COMMUNITY:
			path = "Home/Banner/" + bannerInfo.resource; break;

		default:
			path = "Home/Banner/" + bannerInfo.resource; break;
		}

		// The coroutine returned by setData ends only once the image load has finished.
		yield return StartCoroutine( txLoader.Load(path, false) );
	}

	void OnClick()
	{
		if (isTutorial) {
			return;
		}
		// A type with no matching case does nothing on tap.
		switch (bannerInfo.type) {

		case AppDefine.HOME_BANNER_TYPE.GACHA:
			SceneManager.Instance.multiLoad(297, 0, null, false, true, string.Empty, true);
			SceneManager.Instance.SetNextSceneAdditive("GachaShop", true);
			break;

		case AppDefine.HOME_BANNER_TYPE.DAILY_QUEST:
		case AppDefine.HOME_BANNER_TYPE.EVENT_QUEST:
			SceneManager.Instance.multiLoad(671, 0, null, false, true, string.Empty, true);
			QuestManager.Instance.questType = 1;
			SceneManager.Instance.SetNextSceneAdditive("PreQuest", true);
			break;

		case AppDefine.HOME_BANNER_TYPE.INVITE_FRIEND:
			SceneManager.Instance.multiLoad(7, 0, null, false, true, string.Empty, true);
			SceneManager.Instance.LoadInviteData(false);
			SceneManager.Instance.SetNextSceneAdditive("Invite", true);
			break;

		case AppDefine.HOME_BANNER_TYPE.OUTER_SITE:
			Application.OpenURL( bannerInfo.url );
			break;
			
		case AppDefine.HOME_BANNER_TYPE.POINT_EVENT:
			SceneManager.Instance.LoadPointEventList(false);
			SceneManager.Instance.SetNextSceneAdditive("EventLanding", true);
			break;

		case AppDefine.HOME_BANNER_TYPE.COMMUNITY:
			SceneManager.Instance.SetNextSceneAdditive("Community", true);
			break;

		// The callback is optional. With none assigned, tapping a home-information banner does
		// nothing.
		case AppDefine.HOME_BANNER_TYPE.HOME_INFORMATION:
			if (homeinfocallback != null)
			 homeinfocallback(0, bannerInfo.url);
			break;

		case AppDefine.HOME_BANNER_TYPE.URL_ANDROID:
			Application.OpenURL( bannerInfo.url );
			break;
			
		case AppDefine.HOME_BANNER_TYPE.URL_IOS:
			Application.OpenURL( bannerInfo.url );
			break;
		}
	}
}
