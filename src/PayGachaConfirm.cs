/*
 * Confirmation popup shown before a paid draw. Initialize builds the message from the currency
 * type, the held amount and the single or multi draw count. Open and Close toggle the collider
 * panel along with the popup.
 */
using UnityEngine;

public class PayGachaConfirm : MonoBehaviour 
{
	[SerializeField]
	private PopupSimple pop;

	[SerializeField]
	private UILabel messageLabel;
	
	[SerializeField]
	private ColliderPanelController collider; //! collider
	
	public bool IsOpen
	{
		get{ return this.pop.IsOpen; }
	}

	void Start () 
	{
	}

	public void Open()
	{
		//! ボタン側も止める
		if(this.collider != null)
		{
			// The collider panel is enabled while the popup is open and disabled again by Close.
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

	public void Initialize(GachaShopInfo info, bool isMulti)
	{
		string itemName = string.Empty;
		string itemMoji = string.Empty;
		int itemCount = 0;
		
		// gacha_type 5 pays in points, 4 or 13 pays in items, and any other value pays in stones.
		if(info.gacha_type == 5 )
		{
			itemName = info.itemName;
			itemMoji = "ポイント";
			itemCount = GameDataCache.GUserStatus.gpoint;
		}
		//! アイテムなんで
		else if(info.gacha_type == 4 || info.gacha_type == 13)
		{
			itemName = info.itemName;
			itemMoji = "枚";
			itemCount = GameDataCache.getItemCountByItemList(info.pmndid);
		}
		else
		{
			itemName = info.itemName;
			itemMoji = "個";
			itemCount = GameDataCache.getStoneNum();
		}
		
		int spendPrice = info.price;
		int buckCount = info.buy_count;

		//! 複数の場合
		if(isMulti)
		{
			// A multi draw spends the largest multiple of price the player holds, so price must be
			// nonzero. For example, 25 held at price 10 gives befo 5, spend 20 and 2 draws; a
			// multi_count of 1 then caps this at 1 draw for 10.
			int befo = itemCount%info.price;
			spendPrice = itemCount-befo;
			buckCount = itemCount/info.price;
			
			//! 最大数より排出数が多い場合は最大数にする
			if(buckCount > info.multi_count)
			{
				buckCount = info.multi_count;
				spendPrice = buckCount*info.price;
			}
		}
		
		this.messageLabel.text = itemName+"を"+spendPrice+itemMoji +"消費して\n"+buckCount+"回開発をします。\n本当によろしいでしょうか？";
	}
}
