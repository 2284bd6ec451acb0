/*
 * Fills and shows a confirmation popup for raising the list limit, using price and slot count from
 * a SaleItemInfo and the current limit from cached user status.
 */
using UnityEngine;

public class ExtensionConfirm : MonoBehaviour {

	[SerializeField] private UILabel message;
	[SerializeField] private UILabel count;
	[SerializeField] private PopupSimple pop;

	public void setParameter(SaleItemInfo info)
	{
		message.text = "家電石を" + info.price + "個使用して、\n家電少女一覧の上限を\n" + info.count + "枠拡張できます。";
		count.text = GameDataCache.GUserStatus.inventoryMaxSlot.ToString();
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
