/*
 * Scene that shows the point event's ranking reward page in a web view. LoadCoroutine picks the
 * event the same way the detail scene does and hides the shared header, footer, navigation bar and
 * panel. After one second it posts the device id and auth base type with the request, loads the
 * page, fades in and then enables buttons. EndCoroutine restores the header parts and hides the
 * view. Back always returns to EventLanding.
 */
using System.Collections;
using System.Collections.Generic;

public class PointEventRankingRewardScene : Scene 
{
	public enum ReturnScene
	{
	    Home = 0,
	}

	public PointEventRankingRewardWebView webview;
	
	/// <summary>
	/// Static and kept between scene instances. The back switch has only its default branch.
	/// </summary>
	static ReturnScene returnScene = 0;

	PointEvent eventData;
	
	public static void SetReturnScene(ReturnScene scene)
	{
		PointEventRankingRewardScene.returnScene = scene;
	}
	
	protected override void Initialize () 
	{
		RENTEVANDebug.Log ("Initialize . . . .");
		SceneManager sceneMane = SceneManager.Instance;
		
	}
	
	protected override IEnumerator LoadCoroutine () 
	{
		RENTEVANDebug.Log ("LoadCoroutine . . . .");
		
		eventData = null;
		// The first event is always taken, and later events whose type is below MaterialEventType
		// replace it. With no such events, the first one iterated is used.
		foreach( KeyValuePair<ulong, PointEvent> kvp in GameDataCache.PointEvent ){
			// As on EventLandingScene, a later event below the material type is preferred.
			if( eventData == null || kvp.Value.event_type < EventLandingScene.MaterialEventType )
				eventData = kvp.Value;
		}
		
		//ヘッダ非表示 [header delete off]
		if( SceneManager.Instance.getHeaderFooterScene() != null ){
			SceneManager.Instance.getHeaderFooterScene().header.gameObject.SetActive(false);
			SceneManager.Instance.getHeaderFooterScene().footer.gameObject.SetActive(false);
			SceneManager.Instance.getHeaderFooterScene().navigateBar.gameObject.SetActive(false);
			SceneManager.Instance.getHeaderFooterScene().panal.gameObject.SetActive(false);
		}
		
		yield return new UnityEngine.WaitForSeconds(1.0F);
		
		LoadWebView();
		
		
		OverlayUIController.FadeIn( 0.25f ); // 通常は0.25秒でフェードアウト
		yield return StartCoroutine( OverlayUIController.Instance.waitFade() );
		// Input is enabled only after the fade has completed.
		fButtonEnable = true;	
		
	}
	
	protected void LoadWebView(){
		// Both post fields are set before the URL and before Load, so the request sends the device
		// id and auth base type with it.
		webview.setPostData("uid", Account.Instance.getDeviceId());
		webview.setPostData("authbaseType", Account.getAuthBaseType());
		// Relative path "PointEventPage/" plus the event's ranking reward URL, loaded now or kept
		// for Load by setUrl.
		webview.setUrl("PointEventPage/" + eventData.event_ranking_reward_url);
		
		webview.Load ( true );
	}
	
	
	protected override IEnumerator ResetCoroutine () 
	{
		yield return null;
		
	}
	
	protected sealed override IEnumerator EndCoroutine()
	{
		//ヘッダ表示 [Header Active ON]
		if( SceneManager.Instance.getHeaderFooterScene() != null ){
			SceneManager.Instance.getHeaderFooterScene().header.gameObject.SetActive(true);
			SceneManager.Instance.getHeaderFooterScene().footer.gameObject.SetActive(true);
			SceneManager.Instance.getHeaderFooterScene().navigateBar.gameObject.SetActive(true);
			SceneManager.Instance.getHeaderFooterScene().panal.gameObject.SetActive(true);
		}
		
		// The view is hidden after the header parts are made visible again.
		webview.hide ();
		yield return null;
	}
	protected override void MovePlay()
	{}
	
	public void pushBackButton()
	{
		switch(returnScene)
		{
			default:
				SceneManager.Instance.SetNextSceneAdditive("EventLanding", true);
				break;
		}
	}
}
