/*
 * Shows information pages in a web view. LoadCoroutine hides the header/footer scene's header,
 * footer, navigate bar and panel, then waits one second. It then loads the web view with the
 * device id and auth type as post data, fades in, and only then enables buttons. EndCoroutine
 * shows those four parts again and hides the web view. pushWeekButton switches between the top and
 * weekly quest pages, and pushBackButton returns to the scene recorded through SetReturnScene.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class InformationScene : Scene
{
    #region 画面遷移
    public enum ReturnScene : int
    {
        Home                = 0,
        OtherMenu           = 1,
    }
    
    /// <summary>
    /// Static, so callers set it before switching scenes; if it is never set it holds Home, the
    /// zero value.
    /// </summary>
    private static ReturnScene returnScene;
    public static void SetReturnScene( ReturnScene scene ) {
        returnScene = scene;
    }
    #endregion
    
    public const string INFOMATION_URL_TOP = "information";
    public const string INFOMATION_URL_WEEK = "information/week_quest";
    
    public InformationWebView webview;
    
    public GameObject title_info;
    public GameObject title_week;
    
    public GameObject btn_info;
    public GameObject btn_weel;
    
    public bool isWeekFlag = false;
    
    protected override void Initialize()
    {
        MBEDebug.Log("Initialize . . . .");
        SceneManager.Instance.SetBackGroundScene( "homeBG" );
    }


    protected override IEnumerator LoadCoroutine()
    {
        MBEDebug.Log("LoadCoroutine . . . .");
        
        if( SceneManager.Instance.getHeaderFooterScene() != null ){
            SceneManager.Instance.getHeaderFooterScene().header.gameObject.SetActive( false );
            SceneManager.Instance.getHeaderFooterScene().footer.gameObject.SetActive( false );
            SceneManager.Instance.getHeaderFooterScene().navigateBar.gameObject.SetActive( false );
            SceneManager.Instance.getHeaderFooterScene().panal.gameObject.SetActive( false );
        }

        yield return new WaitForSeconds(1f);

        LoadWebView();

        OverlayUIController.FadeIn(0.25f);

        yield return StartCoroutine( OverlayUIController.Instance.waitFade());
        fButtonEnable = true;
    }



    protected void LoadWebView()
    {
        // Both post values are set before Load is called.
        webview.setPostData("uid", Account.Instance.getDeviceId() );
        webview.setPostData("authbaseType", Account.getAuthBaseType() );
        
        webview.Load(true);

    }
    
    protected override IEnumerator ResetCoroutine()
    {
        yield return null;
    }
    
    protected sealed override IEnumerator EndCoroutine()
    {
        if( SceneManager.Instance.getHeaderFooterScene() != null ){
            SceneManager.Instance.getHeaderFooterScene().header.gameObject.SetActive( true );
            SceneManager.Instance.getHeaderFooterScene().footer.gameObject.SetActive( true );
            SceneManager.Instance.getHeaderFooterScene().navigateBar.gameObject.SetActive( true );
            SceneManager.Instance.getHeaderFooterScene().panal.gameObject.SetActive( true );
        }
        
        webview.hide();
        yield return null;
    }
    
    protected override void MovePlay()
    {
    }
    
    #region ボタンイベント
    public void pushBackButton()
    {
        // Any value other than OtherMenu, including an unset one, goes back to the home scene.
        switch( returnScene )
        {
            case ReturnScene.OtherMenu:
                SceneManager.Instance.SetNextSceneAdditive( "OtherMenu", true );
                break;

            case ReturnScene.Home:
            default:
                SceneManager.Instance.SetNextSceneAdditive( "home", true );
                break;
        }
    }
    //情報ボタン
    public void pushWeekButton()
    {
        string url = "https://api.appserver.example/app/";
        // isWeekFlag true means the weekly page is showing. Starting from false, the first press
        // shows the week title and info button and loads the base string plus INFOMATION_URL_WEEK.
        // It also flips the flag to true, so the next press returns to the top page.
        if( isWeekFlag == true )
        {
            title_week.SetActive( false );
            btn_info.SetActive( false );
            
            title_info.SetActive( true );
            btn_weel.SetActive( true );
            
            url += INFOMATION_URL_TOP ;

        }else{
            title_info.SetActive( false );
            btn_weel.SetActive( false );
            
            title_week.SetActive( true );
            btn_info.SetActive( true );
            url += INFOMATION_URL_WEEK ;
        }
        
        webview.setUrl( url );
        
        isWeekFlag = !isWeekFlag;
    }
    #endregion
}
