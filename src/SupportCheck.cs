/*
 * Waits on API_SUPPORT connectors, then opens the popup only when SupportData exists with a
 * positive getGachaPoint. It fills the popup and clears SupportData so the same result is not
 * shown again. OnTouchIcon clears it without showing anything.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SupportCheck : MonoBehaviour {

    public SupportCheckPopupWindow popupWindow;

    public void CheckSupportData()
    {
        StartCoroutine( StartConnectCoroutine() );
    }

    private IEnumerator StartConnectCoroutine(){
        yield return StartCoroutine( ConnectorManager.getInstance.waitDestroyByType((int)ConnectorDefine.CONNECTOR_TYPE.API_SUPPORT));

		if( GameDataCache.SupportData != null && GameDataCache.SupportData.getGachaPoint > 0 ){
            popupWindow.Open();
            popupWindow.initialize();

			popupWindow.setParameter(GameDataCache.SupportData);
            GameDataCache.SupportData = null;
        }
    }
    
    public void OnTouchIcon() {
        GameDataCache.SupportData = null;
    }

}
