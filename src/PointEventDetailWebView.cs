/*
 * Web view for the event detail page that turns messages from the page into app actions. setUrl
 * loads at once when the native view exists and otherwise only stores the URL for a later load.
 * callBackMessage compares the message against fixed markers in order, and the first match wins.
 */
using System;
using UnityEngine;

public class PointEventDetailWebView : UIWebViewWidget 
{
	public void setUrl( string iUrl )
	{
		if( webViewImpl != null ){
			webViewImpl.loadURL( iUrl );
		}else{
			url = iUrl;
		}
	}
	
	protected override void callBackMessage(WebMediatorMessage msg)
	{
		// Each check uses Contains, so a message holding several markers takes the earliest
		// branch. The first five checks test msg.path and the last three test msg.rawMessage.
		if( msg.path.Contains( "/message" ) ){
			// The inquiry page gets the user's code as the user_id query parameter.
			string inquiryURL = GameDataCache.AppInfo.inquiryPageURL + "?user_id=" + GameDataCache.GUserStatus.code;
			Application.OpenURL(inquiryURL);
		}else if( msg.path.Contains( "/shop" ) ){
			SceneManager.Instance.multiLoad( 67109017ul );
			SceneManager.Instance.SetNextSceneAdditive("ShopParent", true);
			Scene.fButtonEnable = false;
			hide();		//webviewにプッシュされた時には手動で消す必要がある
			SceneManager.Instance.DestroyAdditiveScene("GameInformation");
		}else if( msg.path.Contains( "/trade" ) ){
			SceneManager.Instance.multiLoad( 67109017ul );
			ulong tradeId = 0;
			// Without a tid argument the shop id stays 0. UInt64.Parse throws on a non-numeric
			// tid.
			if( msg.args.ContainsKey( "tid" ) ){
				string tidStr = (String)msg.args["tid"];
				tradeId = UInt64.Parse( tidStr );
			}
			TradeScene.shopId = tradeId;
			SceneManager.Instance.SetNextSceneAdditive("Trade", true);
			Scene.fButtonEnable = false;
			hide();		//webviewにプッシュされた時には手動で消す必要がある
			SceneManager.Instance.DestroyAdditiveScene("GameInformation");
		}else if( msg.path.Contains( "/faq" ) ){
			Application.OpenURL(GameDataCache.AppInfo.FAQURL);
		}else if( msg.path.Contains( "/back" ) ){
			SceneManager.Instance.SetNextSceneAdditive("OtherMenu", true);
		}else if( msg.rawMessage.Contains( "/url" ) ){
			// The target is the text between the first and second '@'. A message with no '@' opens
			// nothing.
			string[] messageArray = msg.rawMessage.Split('@');
			if(messageArray != null && messageArray.Length>1)
				Application.OpenURL(messageArray[1]);
		}else if( msg.rawMessage.Contains( "/labo" ) ){
			SceneManager.Instance.SetNextSceneAdditive("MultipleTrade", true);
			Scene.fButtonEnable = false;
			hide();		//webviewにプッシュされた時には手動で消す必要がある
			SceneManager.Instance.DestroyAdditiveScene("GameInformation");
		}else if( msg.rawMessage.Contains( "/changeScene" ) ){
			// The scene name is the text between the first and second '@'. With no '@' there is no
			// scene change and the view stays shown.
			string[] messageArray = msg.rawMessage.Split('@');
			if(messageArray != null && messageArray.Length > 1){
				SceneManager.Instance.SetNextSceneAdditive(messageArray[1], true);
				Scene.fButtonEnable = false;
				hide();		//webviewにプッシュされた時には手動で消す必要がある
				SceneManager.Instance.DestroyAdditiveScene("GameInformation");
			}
		}
	}
}
