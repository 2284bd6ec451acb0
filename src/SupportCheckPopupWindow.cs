/*
 * Popup that fills its labels from SupportDownloadData, with counts suffixed "回" and points "pt",
 * so a friendCount of 3 reads "3回". pushOK just calls Close. OnClosed sends the inspector-set
 * recieveMsg to recieverObj through Unity's SendMessage when an object is assigned, then calls the
 * base handler.
 */
using UnityEngine;

public class SupportCheckPopupWindow : IPopupBase
{
    [SerializeField]
    private string recieveMsg = string.Empty;

    public SupportCheck supportCheck;
    public GameObject  textobj;

    [SerializeField]
    private GameObject recieverObj = null;

    public UILabel friendCount;
    public UILabel notFriendCount;
    public UILabel getGachaPoint;
    public UILabel totalGachaPoint;
	public UILabel gachaCount;

    public void initialize()
    {
    }
    
    public void setParameter(SupportDownloadData Ddata){
        friendCount.text = Ddata.friendCount.ToString() + "回";
        notFriendCount.text = Ddata.notFriendCount.ToString() + "回";
        getGachaPoint.text = Ddata.getGachaPoint.ToString() + "pt";
        totalGachaPoint.text = Ddata.totalGachaPoint.ToString() + "pt";
		gachaCount.text = "通常開発を" + Ddata.gachaCount.ToString() + "回引けます。";
	}

    public void pushOK()
    {
        Close();
    }

    protected override void OnClosed()
    {
        if( recieverObj != null )
        {
            recieverObj.SendMessage(recieveMsg);
        }
        base.OnClosed();
    }
}
