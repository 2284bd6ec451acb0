/*
 * Shows the unread information count as a badge on a home footer icon and opens the Information
 * scene when tapped. The count is capped at 99, so 150 shows as "99", and the badge hides at zero.
 */
using UnityEngine;

/**
 * @brief   インフォメーションアイコン(ホーム画面のフッターボタンの一つ)
 */
public class InfomationIcon : MonoBehaviour {
    
    private const int LIMIT = 99;
    
    public NumAndAdjustBG numObj;

    public void OnFinishedDownload(HomeData DLdata)
    {
        numObj.SetLimit( LIMIT );
        numObj.SetNumber( DLdata.infoCount );
        bool IsActive = ( 0 < DLdata.infoCount ) ? true : false;
        if( this.numObj.gameObject.activeSelf != IsActive ){
            this.numObj.gameObject.SetActive( IsActive );
        }
	}

    public void OnTouchIcon(){
        // Ignored while buttons are disabled or HomeScene's guard is set; Home is recorded as the
        // return target before switching.
        if (Scene.fButtonEnable == false || HomeScene.s_IsDontAction) {
            return;
        }
        Scene.fButtonEnable = false;
        InformationScene.SetReturnScene(InformationScene.ReturnScene.Home);
        SceneManager.Instance.SetNextScene("Information");
    }
	
	// Update is called once per frame
	void Update () {
	
	}
    void Start()
    {
    }
}
