/*
 * Support page scene that hosts an embedded web view, plus the web view subclass that routes page
 * callbacks. Loading fades in, posts the device id and auth type, and loads the page. Buttons stay
 * disabled until the page is shown. The page then requests actions through path messages.
 */
using UnityEngine;
using System.Collections;

public class SupportPageScene : Scene
{
    public UIWebView webview;

    protected sealed override void Initialize()
    {
        SceneManager.Instance.SetAdditiveScene( "headerandfooter" );
        SceneManager.Instance.SetBackGroundScene( "homeBG" );
    }

    protected override IEnumerator LoadCoroutine()
    {
        fButtonEnable = false;

        OverlayUIController.FadeIn( 1.0f );
        yield return StartCoroutine( OverlayUIController.Instance.waitFade() );

        webview.setPostData( "uid",         Account.Instance.getDeviceId() );
        webview.setPostData( "authbaseType",Account.getAuthBaseType() );
        // A further one-second pause separates setting the post data from loading the page.
        yield return new WaitForSeconds( 1.0f );

        webview.Load( true );

        while( !webview.isShow() )
        {
            yield return null;
        }

        fButtonEnable = true;
    }

    protected sealed override IEnumerator EndCoroutine()
    {
        yield return null;

        webview.hide();
    }
}


public class SupportPageWebView : UIWebViewWidget
{
    protected override void beforeStart()
    {
    }

    protected override void callBackMessage( WebMediatorMessage msg )
    {
        UnityEngine.Debug.Log( string.Format( "CallFromJS Support Page[{0}]", msg.path ) );

        // Branches are tested in order by substring, so a path that contains several keywords
        // takes the first match. The inquiry page receives the invite code as its user_id query
        // value.
        if( msg.path.Contains( "/message" ) )
        {
            string URL = GameDataCache.AppInfo.inquiryPageURL + "?user_id=" + GameDataCache.InviteCode;
            Application.OpenURL( URL );
        }
        else if( msg.path.Contains( "/faq" ) )
         {
             Application.OpenURL( GameDataCache.AppInfo.FAQURL );
         }
         else if( msg.path.Contains( "/back" ) )
         {
            SceneManager.Instance.SetNextSceneAdditive( "OtherMenu", true );
         }
        else if (msg.path.Contains("/url"))
        {
            // Only the text between the first and second '@' is used. It is opened only if it
            // parses as an absolute http or https address.
            string[] pathtoken = msg.path.Split('@');
            if (pathtoken != null && pathtoken.Length > 1)
            {
                System.Uri uri;
                if (System.Uri.TryCreate(pathtoken[1], System.UriKind.Absolute, out uri)
                    && (uri.Scheme == System.Uri.UriSchemeHttp || uri.Scheme == System.Uri.UriSchemeHttps))
                {
                    Application.OpenURL(uri.AbsoluteUri);
                }
            }
        }
    }
}
