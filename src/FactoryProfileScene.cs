/*
 * Scene controller for the user profile screen. LoadCoroutine starts the item atlas load, waits
 * for multi connections and prepares the header and footer. It then fills the profile display and
 * its item popup and fades in. EndCoroutine fades out and brings the header back. sendDisplayName
 * sends a name change request and writes the accepted name to the cache and the header, with
 * isSend blocking overlapping sends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FactoryProfileScene : Scene
{

	private VoltConnect Vconnect;

	public	FactoryProfilePopupItemWindow	popupItemWindow;
	
	public	FactoryProfilePopupWorningWindow	popupWorningWindow;

	public	ItemAtlasLoader	itemAtlasLoader;
	
	public	FactoryProfileDisplay	factoryProfileDisplay;
	
	private UpdateUserNameResult			receiveResultData;
	/// <summary>
	/// Not assigned in this class; sendDisplayName reads it once the save connection has ended.
	/// </summary>
	public static UpdateUserNameResult DLData;
	private	const	string	RootDiffURL = "user_status/get_all_card_list";
	private	const	string	RootDiffURL_Send = "user_status/edit_character";

	private HeaderAndFooterScene headerAndFooter;

	public const string WORNING_NGWORD = "使用できない文字列が含まれています。";
	public const string WORNING_ZOROWORD = "名前は１文字以上、\n１０文字以内で入力してください。";
    public const string NO_ITEM = "アイテムがありません。";
	
	protected sealed override void Initialize()
	{
		this.Vconnect = this.gameObject.AddComponent<VoltConnect> ();
		Vconnect.dispose ();
		
		SceneManager.Instance.SetBackGroundScene(SceneManager.SceneName.homeBG.ToString());
		SceneManager.Instance.SetAdditiveScene(SceneManager.SceneName.headerandfooter.ToString());
	}

	/// <summary>
	/// True while a name change request is pending; cleared at the end of loading and on both
	/// outcomes of sendDisplayName.
	/// </summary>
	bool isSend = false;

	protected override IEnumerator LoadCoroutine(){

		// Not awaited; FactoryProfilePopupItemWindow.initialize polls for this atlas later.
		StartCoroutine(itemAtlasLoader.LoadAtlas("ItemAtlas"));

		// Waits for any running multi connection before calling multiLoad, then waits again for
		// the load it started.
		yield return StartCoroutine( ConnectorManager.getInstance.waitDestroyByType( ConnectorManager.CONNECT_MULTI ) );
		SceneManager.Instance.multiLoad(7ul, 0 );

		yield return StartCoroutine( ConnectorManager.getInstance.waitDestroyByType( ConnectorManager.CONNECT_MULTI ) );

		yield return StartCoroutine(loadHeaderFooter());
		
		headerAndFooter.setFooterButtonIcon("other");
		// The header stays hidden on this screen until EndCoroutine shows it again.
		headerAndFooter.header.gameObject.SetActive(false);

		{
			// 社名表記
			string[] tmpMessages = {PlayerNaviWords.getStringByType(PlayerNaviWords.Type.ClosingCopyright).message};
			headerAndFooter.setNavigateMessage(tmpMessages);
		}

		factoryProfileDisplay.gameObject.SetActive( true );
		// initialize fills the labels synchronously before Load builds the item popup.
		factoryProfileDisplay.initialize();
		yield return StartCoroutine(factoryProfileDisplay.Load());
		popupWorningWindow.Close();
		// The warning popup is closed first and only then moved to the center, so it is not seen
		// while it is placed.
		popupWorningWindow.gameObject.transform.localPosition = Vector3.zero;
		
		OverlayUIController.FadeIn( 0.15f );
        yield return StartCoroutine( SingletonMonoBehaviour<OverlayUIController>.Instance.waitFade () );
        // Buttons respond only after the fade-in has completed.
        fButtonEnable = true;
		isSend = false;
	}
	
	protected sealed override IEnumerator EndCoroutine()
	{    
        OverlayUIController.FadeOut( 0.15f );
        yield return StartCoroutine( SingletonMonoBehaviour<OverlayUIController>.Instance.waitFade () );
        
		headerAndFooter.header.gameObject.SetActive(true);

		//ユーザー名の表示だけ更新する
		headerAndFooter.header.factoryName.setParamater(GameDataCache.UserName);
	}
	
	public override void NotifyChanged()
	{
        OverlayUIController.FadeIn( 0.15f );
	}
	
	///	<summary>
	///	戻るボタンを押したときに呼び出される
	///	</summary>
	public void pushReturnButton()
	{
        SceneManager.Instance.SetNextSceneAdditive("OtherMenu", true);
	}

	public IEnumerator sendDisplayName(string check_word)
	{
		// A second call while a request is pending returns at once.
		if( isSend ){
			yield break;
		}
		isSend = true;

        // Sends the label's current text.
        SceneManager.Instance.SaveUpdateUserName(factoryProfileDisplay.text_displayName.text);
		yield return StartCoroutine(ConnectorManager.getInstance.waitDestroyByType(CONNECT_TYPE.SAVE_UPDATE_USER_NAME));
		receiveResultData = DLData;
		// On a forbidden word the warning is shown and the cached name stays as it was.
		if (DLData.isNGWord) {
			popupWorningWindow.setParameter(FactoryProfileScene.WORNING_NGWORD);
			popupWorningWindow.Open();
			isSend = false;
			yield break;
		}
		// The accepted name is the result's checkword, written to the cache, the header and
		// UserName.
		GameDataCache.setDisplayName(receiveResultData.checkword);
		headerAndFooter.header.factoryName.setParamater (receiveResultData.checkword);
		GameDataCache.UserName = receiveResultData.checkword;
		Vconnect.dispose ();
		isSend = false;
	}

	public IEnumerator loadHeaderFooter()
	{
		yield return StartCoroutine(SceneManager.Instance.waitLoadHeaderFooter());
		headerAndFooter = SceneManager.Instance.getHeaderFooterScene();
	}
	
	public void setMoney( int num )
	{
		headerAndFooter.setMoney(num);
	}
	
	public int getMoney()
	{
		return headerAndFooter.getMoney();
	}
}
