/*
 * Shortage popup shown when a draw cannot be paid for. Initialize fills the name, the held amount
 * and the draw cost in units chosen by category. Open and Close toggle the collider panel with the
 * popup, as the confirm popup does.
 */
using UnityEngine;

public class PayShortageInfo : MonoBehaviour 
{	
	[SerializeField]
	private PopupSimple pop;
	[SerializeField]
	private UILabel gachaName;
	[SerializeField]
	private UILabel countMessage;
	[SerializeField]
	private UILabel message;
	[SerializeField]
	private ColliderPanelController collider; //! collider
	
	public void Initialize(GachaShopInfo info, bool isMulti = false)
	{
		this.gachaName.text = info.name;
		
		int playerQau = 0;
		//! Gポイント
		if(info.category == 3)
		{
			playerQau = 0;
		}
		//! ポイント
		else if(info.category == 2)
		{
			playerQau = GameDataCache.GUserStatus.gpoint;
		}
		//! アイテム
		else if(info.category == 4 || info.category == 5)
		{
			playerQau = GameDataCache.getItemCountByItemList(info.pmndid);
		}
		//! ラビ
		else
		{
			playerQau = GameDataCache.getStoneNum();
		}
		
		if(playerQau < 0)
		{
			// A negative held amount is shown as 0.
			playerQau = 0;
		}
		
		string itemMoji = info.itemName+"所持数：";
		string countPriceMoji = "個";
		//! ポイントガチャ
		if(info.category == 3 || info.category == 2)
		{
			itemMoji = "所持"+info.itemName+"：";
			countPriceMoji = "ポイント";
		}
		//! アイテムガチャ
		else if(info.category == 4 || info.category == 5)
		{
			itemMoji = info.itemName+"所持数：";
			countPriceMoji = "枚";
		}
		
		int spendPrice = info.price;
		int buckCount = info.buy_count;
		
		//! 複数の場合
		if(isMulti)
		{
			// A multi shortage shows 1 draw but still shows the single-draw price.
			buckCount = 1;
		}
		
		// For example, 3 held at price 5 for one draw shows the item's holding line ending in 3個,
		// then "1回開発：5個".
		this.countMessage.text = itemMoji+playerQau+countPriceMoji+"\n"+buckCount+"回開発："+spendPrice+countPriceMoji;
		this.message.text = info.itemName+"が足りません。";
	}
	
	
	public void Open()
	{
		//! ボタン側も止める
		if(this.collider != null)
		{
			this.collider.SetColliderEnabled( true );
		}
		pop.Open( string.Empty , string.Empty );
	}
	

	public void Close()
	{
		//! ボタン側を戻す
		if(this.collider != null)
		{
			this.collider.SetColliderEnabled( false );
		}
		pop.Close();
	}
}
