/*
 * Debug menu scene. Its button handlers switch to other scenes, change the preload setting, clear
 * stored preferences, or cycle through a list of debug panels. Initialize turns off preloading and
 * initialises the payment plugin before LoadCoroutine logs the version and fades in.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using libmwf;

public class DebugTopScene : Scene {
	public UILabel debugButton;

	public GameObject ProductObject;

	private uint characterId;

	public List<GameObject> glist = new List<GameObject>();
	
	// 初期化
	protected override void Initialize(){
		MBEDebug.Log ("Initialize . . . .");
		Debug.Log("server health check : https://api.game-server.example");
		isGetAppInfo = false;
		// Preloading is switched off while in this menu.
		SceneManager.Instance.enablePraLoad (false);
		SceneManager sm = SceneManager.Instance;

		PaymentPlugin.init ();
	}

	// シーン作成関数
	protected override IEnumerator LoadCoroutine(){
		MBEDebug.Log ("@@@@@@@@@@LoadCoroutine");
		string versionstring = Version.Instance.getVersion ();
		int versionint = Version.Instance.getVersionInt ();
		MBEDebug.Log ("versionstring = " + versionstring);
		MBEDebug.Log ("versionint = " + versionint);
		OverlayUIController.FadeIn(0.15f);

		yield return StartCoroutine(SingletonMonoBehaviour<OverlayUIController>.Instance.waitFade());
		yield return null;
	}

	public void pushLoginBonusButton(){
		MBEDebug.Log( "pushLoginBonusButton" );
		SceneManager.Instance.SetNextScene("LoginBonus");
	}

	public void pushHomeButton(){
		// Fades to black and waits before loading home additively.
		OverlayUIController.FadeOut( 0.15f, 0.0f, 0.0f, 0.0f, 1.0f, true );
		MBEDebug.Log( "pushBattleButton" );
		SceneManager.Instance.SetNextSceneAdditive("home", true);
	}

	public void pushProductDebug() {
		ProductObject.SetActive(true);
	}
	
	public void pushPreloadButton(){
		MBEDebug.Log( "pushPreloadButton" );
		SceneManager.Instance.SetNextScene("PreLoad");
	}

	public void pushStartButton(){
		SceneManager.Instance.SetNextScene("PreStart");
	}
	public void pushDisableDownload(){
		// Static flag turns off preloading for the start sequence that follows.
		GameDataCache.isEnablePreLoad = false;
		SceneManager.Instance.SetNextScene("PreStart");
	}
	public void pushDeletePlayerPrefs(){
		// Deletes all saved PlayerPrefs keys.
		PlayerPrefs.DeleteAll ();
	}

	/// <summary>
	/// Shows the panel after the first active one, wrapping to 0, and labels the button with its
	/// name. Example: 3 panels with panel 2 active gives panel 0. If none is active, index stays 0
	/// and panel 1 is shown. An empty list changes nothing.
	/// </summary>
	public void pushDebugChange(){
		int index = 0;
		for ( int i = 0; i < glist.Count; i++ ) {
			if( glist[i].activeSelf ){
				index = i;
				break;
			}
		}
		index = (index+1 >= glist.Count) ? 0 : index+1;
		for ( int i = 0; i < glist.Count; i++ ) {
			if( index == i ){
				glist[i].SetActive (true);
				debugButton.text = glist[i].name;
			}else{
				glist[i].SetActive (false);
			}
		}
	}

	/// <summary>
	/// Appears as "TEST CONNECT" in the component's context menu and only logs a message.
	/// </summary>
	[ContextMenu ("TEST CONNECT")]
	protected void sampleConnectMenu(){
		MBEDebug.Log ("DebugMessage");
	}

	void OnGUI () {
	}

}

/// <summary>
/// Holds a connection response as a string.
/// </summary>
public class testConnectData : libmwf.Connect.DataInterface{
	public string response;
}
