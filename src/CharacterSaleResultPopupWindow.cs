/*
 * Sale result popup. open hands the title, message and callback target to a PopupYesNo, fills the
 * materials panel and shows the window. Yes and No call closeAndEvent with an action that forwards
 * the choice to the PopupYesNo and clears the materials panel.
 */
using System.Collections.Generic;

using UnityEngine;

public class CharacterSaleResultPopupWindow : IWindowBase
{
	//アプリサイズ
	public int w;
	public int h;

	//メッセージ
	public PopupYesNo resultPopup;
	
    //マテリアルセット
	public CharacterSaleMaterialsPanal materialsPanal;
    
    public GameObject explanationePanal;
    
    public UISprite window;

	//座標位置補正
	public Vector3 correctionPosition = new Vector3(0,-90,0);
    
	public void setParameter(List<MenuCardParam> materials)
	{
		// A null list leaves the panel as it is, while an empty list makes the panel reset its
		// scroll view.
		if(materials == null){
			return;
		}
		//マテリアルセット
		materialsPanal.setParameter(materials);
	}
	
	public void open(string title,string message,GameObject notifyObj = null,string notifyMsgYes = null, string notifyMsgNo = null, List<MenuCardParam> materials = null)
	{
		resultPopup.Open(title,message,notifyObj,notifyMsgYes,notifyMsgNo);
		setParameter(materials);
		open();
	}
    
    public void pushYes()
    {
        closeAction(true);
    }
    
    public void pushNo()
    {
        closeAction(false);
    }
    
    public void closeAction(bool isYes)
    {
        // The choice is forwarded, and the materials are cleared, inside the action passed to
        // closeAndEvent.
        closeAndEvent(()=>{
		    if(isYes){
                resultPopup.OnPushYes();
			}else{
				resultPopup.OnPushNo();
			}
			
			materialsPanal.ResetObject();
        });
    }
}
