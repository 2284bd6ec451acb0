/*
 * Shows the kitchenette count as a badge capped at 99 and hidden at zero. On tap, unless input is
 * blocked, it issues a multiLoad request with its own mask before switching to the
 * OfficeKitchenetteTop scene.
 */
using UnityEngine;


public class KitchenetteIcon : MonoBehaviour {
    
    private const int LIMIT = 99;
    
    public NumAndAdjustBG numObj;

    public void OnFinishedDownload(HomeData DLdata)
    {
        numObj.SetLimit( LIMIT );
        numObj.SetNumber( DLdata.kitchenetteCount );
        bool IsActive = ( 0 < DLdata.kitchenetteCount ) ? true : false;
        this.numObj.gameObject.SetActive( IsActive );
	}
	
    public void OnTouchIcon(){
        if (Scene.fButtonEnable == false || HomeScene.s_IsDontAction) {
            return;
        }
        SceneManager.Instance.multiLoad(1572866ul, 0);
        SceneManager.Instance.SetNextSceneAdditive("OfficeKitchenetteTop", true);
    }
	
	// Update is called once per frame
	void Update () {
        
	}
    void Start()
    {
    }
}
