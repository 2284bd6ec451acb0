/*
 * Stores the mail and friend request counts from HomeData in GameDataCache. It then shows the
 * new-message count the cache returns as a badge capped at 99 and hidden at zero. Tapping, unless
 * blocked, disables buttons, records Home as the mail scene's return target and opens it.
 */
using UnityEngine;

/**
 * @brief   通知アイコン(ホーム画面のフッターボタンの一つ)
 */
public class MailIcon : MonoBehaviour {
    
    private const int LIMIT = 99;
    
    public NumAndAdjustBG numObj;
    
    public void OnFinishedDownload(HomeData DLdata)
    {
        //< 要請は、全体の通知数にカウントする
        numObj.SetLimit( LIMIT );
        
        GameDataCache.setUnreadMessageCount( DLdata.mailCount );
        GameDataCache.setFriendRequestCount( DLdata.reqCount );
            
        // The badge uses the cache's value, so the two setters above must run first.
        int num = GameDataCache.getNewMessageCount();
        
        numObj.SetNumber( num );
    
        bool IsActive = ( 0 < num ) ? true : false;
        if( this.numObj.gameObject.activeSelf != IsActive ){
            this.numObj.gameObject.SetActive( IsActive );
        }
	}
    
    public void OnTouchIcon(){
        if (Scene.fButtonEnable == false || HomeScene.s_IsDontAction) {
            return;
        }
        Scene.fButtonEnable = false;
        MailScene.SetReturnScene(MailScene.ReturnScene.Home);
        SceneManager.Instance.SetNextSceneAdditive("mail", true);
    }
    
	// Update is called once per frame
	void Update (){

	}
    void Start(){
        
    }
}
