/*
 * Plays the comeback animation and then shows the comeback message. LoadCoroutine loads the asset
 * bundle, instantiates the animation prefab under parentUIObj, and points its AnimationEndCallback
 * at animationEnd on this object. When the animation ends, the popup opens with the cached title
 * and body; if no popup is assigned, the animation object is destroyed at once. closeInfoWindow
 * closes the popup and destroys the animation, and either path sets IsEndAnim.
 */
using UnityEngine;
using System.Collections;

public class ComebackScene : Scene
{
	[SerializeField] private GameObject popupComeback = null;
	[SerializeField] private GameObject popupCollider = null;
	[SerializeField] private GameObject parentUIObj = null;

	GameObject animObj = null;
	bool isEndAnim = false;
	string ASSET_FILE_PATH = "Home/comeback/comeback.ast";
	const string ANIM_ASSET_NAME = "comeback" ;

	public bool IsEndAnim { get { return isEndAnim;} }

	protected override void Initialize()
	{
		popupComeback.SetActive(false);
		if (animObj != null)	animObj.SetActive(false);
	}

	protected override IEnumerator LoadCoroutine()
	{
		yield return StartCoroutine(AssetBundleManager.Instance.LoadAll(ASSET_FILE_PATH));
		GameObject loadAnimPrefab = AssetBundleManager.Instance.GetAsset(ASSET_FILE_PATH, ANIM_ASSET_NAME, typeof(GameObject)) as GameObject;
		// The prefab is deactivated before instantiating, so the copy starts inactive and only
		// plays when StartAnimation activates it.
		loadAnimPrefab.SetActive (false);

		animObj = GameObject.Instantiate(loadAnimPrefab, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
		animObj.transform.parent = parentUIObj.transform;
		animObj.transform.localScale = new Vector3(1f, 1f, 1f);

		AnimationEndCallback anim = animObj.GetComponent<AnimationEndCallback>();
		anim.sendMessage = "animationEnd";
		anim.sendTarget = this.gameObject;

		StartCoroutine(StartAnimation());
	}
	
	protected override IEnumerator EndCoroutine()
	{
		yield break;
	}
	
	public IEnumerator StartAnimation()
	{
		animObj.SetActive(true);
		yield return null;
	}
	
	public void closeInfoWindow()
	{
		if (popupComeback != null) popupComeback.GetComponent<PopupSimple>().Close();
		animObj.SetActive(false);
		Destroy(animObj);
		animObj = null;
		isEndAnim = true;
	}

	private void animationEnd()
	{
		if (popupComeback != null) {
			popupComeback.SetActive(true);
			popupComeback.GetComponent<PopupSimple>().Open(GameDataCache.g_comebackInfo.title, GameDataCache.g_comebackInfo.body, null, null);
		} else {
			animObj.SetActive(false);
			Destroy(animObj);
			animObj = null;
			isEndAnim = true;
		}
	}
}
