/*
 * Scene that shows information pages in a web view. LoadCoroutine shows or hides the quest button
 * according to the one-shot hiddenQuest flag, waits one second, sets the uid and authbaseType post
 * fields, and opens either initURL (then cleared) or the top page. ResetCoroutine waits one more
 * second before activating rootObj and showing the web view. pushWeekButton switches between the
 * top and weekly pages and swaps the matching title and button objects. onCloseButton hides the
 * view, removes the "GameInformation" additive scene, and deactivates an on-screen keyboard if one
 * is visible. EndCoroutine hides and destroys the web view component.
 */
using UnityEngine;
using System.Collections;
using GallerexGlobal;
using GallerexGlobal.Data;


//特設ページのシーンです
public class GameInformationScene : Scene
{
	//お知らせ
	public const string INFOMATION_URL_TOP = "information";
	//週替り
	public const string INFOMATION_URL_WEEK = "information/week_quest";

	/// <summary>
	/// One-shot flag: the next load hides the quest button and then resets it to false.
	/// </summary>
	public static bool hiddenQuest = false;

	public GameObject rootObj;
	public InformationWebView webview;

	public GameObject title_info;
	public GameObject title_week;
	public GameObject btn_info;
	public GameObject btn_weel;
	public GameObject questButton;

	private TouchScreenKeyboard m_keyboard = null;

	//週替りページのフラグ
	public bool isWeekFlag = false;

	/// <summary>
	/// A path under the base URL to open on the next load; it is cleared after use, so later loads
	/// fall back to the top page.
	/// </summary>
	public static string initURL = string.Empty;

	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Initialize ()
	{
		MBEDebug.Log("Initialize . . . .");
		SceneManager sm = SceneManager.Instance;
	}

	/// <summary>
	/// 滞在開始コルーチン
	/// </summary>
	protected override IEnumerator ResetCoroutine()
	{
		yield return new WaitForSeconds(1.0f);

		rootObj.SetActive(true);

		//WEBVIEWの表示を開始する
		webview.show();
	}


	/// <summary>
	/// ロードコルーチン
	/// </summary>
	protected override IEnumerator LoadCoroutine() 
	{
		if(this.questButton != null)
		{
			if( GameInformationScene.hiddenQuest )
			{
				GameInformationScene.hiddenQuest = false;
				// The flag is cleared here, so only one load is affected.
				this.questButton.SetActive( false );
			}
			else
			{
				this.questButton.SetActive( true );
			}
		}

		yield return new WaitForSeconds(1.0f);

		//WEBVIEWの初期化
		this.LoadWebView();
	}


	protected void LoadWebView()
	{
		this.webview.setPostData ("uid",Account.Instance.getDeviceId());
		this.webview.setPostData ("authbaseType",Account.getAuthBaseType());

		this.webview.Load(true);
		MBEDebug.Log("initURL : " + initURL);
		// Only an exact empty string picks the top page.
		if (initURL != string.Empty)
		{
			this.webview.loadUrl("https://api.game.example/app/" + initURL);
			initURL = string.Empty;
		}
		else
		{
			this.webview.loadUrl("https://api.game.example/app/" + INFOMATION_URL_TOP);
		}
	}

	/// <summary>
	/// シーンの終了コルーチン
	/// </summary>
	protected sealed override IEnumerator EndCoroutine()
	{
		if(m_keyboard != null)
		{
			m_keyboard.active = false;
		}

		//WEBVIEWを破棄する
		webview.hide();
		// Destroying the component removes the InformationWebView only, not the GameObject it sits
		// on.
		GameObject.Destroy(webview);
		
		yield return null;

        if(m_keyboard != null)
        {
            m_keyboard.active = false;
        }

		rootObj.SetActive(false);
	}

	/// <summary>
	/// 定期的に動かす処理達
	/// </summary>
	protected override void MovePlay()
	{
		//更新はない
	}

	public void onCloseButton()
	{
		//トップへボタンを押した時
		this.webview.hide();
		//追加シーンの削除
		SceneManager.Instance.DestroyAdditiveScene("GameInformation");
        if (TouchScreenKeyboard.visible)
        {
            // Open returns a handle to the visible keyboard so it can be deactivated; the handle
            // stays in m_keyboard for EndCoroutine.
            m_keyboard = TouchScreenKeyboard.Open(string.Empty, TouchScreenKeyboardType.Default);
            if (m_keyboard != null)
            {
                m_keyboard.active = false;
            }
        }
	}

	public void pushWeekButton()
	{
		string url = "https://api.game.example/app/";

		// isWeekFlag true means the weekly page is showing, so this branch goes back to the top
		// page; the flag is flipped at the end.
		if(	isWeekFlag )
		{
			this.title_week.SetActive(false);
			this.btn_info.SetActive(false);

			this.title_info.SetActive(true);
			this.btn_weel.SetActive(true);
			url += INFOMATION_URL_TOP;
		}
		else
		{
			this.title_info.SetActive(false);
			this.btn_weel.SetActive(false);

			this.title_week.SetActive(true);
			this.btn_info.SetActive(true);
			url += INFOMATION_URL_WEEK;
		}

		this.webview.setUrl(url);

		this.isWeekFlag = !this.isWeekFlag;
	}
}
