/*
 * Popup confirming a purchase; setShopResultParam writes the bought count into the message and
 * Open shows it.
 */
using UnityEngine;

public class ShopResult : MonoBehaviour {

	[SerializeField] private UILabel message;
	[SerializeField] private PopupSimple pop;


	public void setShopResultParam(int count)
	{
		message.text = "家電石を" + count + "個購入しました。";
	}
	public void Open()
	{
		pop.Open (string.Empty, string.Empty, null, null);
	}
	public void Close()
	{
		pop.Close ();
	}
}
