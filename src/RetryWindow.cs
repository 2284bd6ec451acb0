/*
 * Offers a paid continue. Show activates the window, writes the price and the owned count into the
 * prompt labels, and opens the popup. The retry and give-up actions forward to the BattleManager
 * set by Initialize. Give-up closes the popup first; retry does not close it here.
 */
using UnityEngine;

public class RetryWindow : MonoBehaviour
{
	[SerializeField] private UILabel OwnMoneyItemLabel;
	[SerializeField] private UILabel UseMoneyItemLabel;

	[SerializeField] private PopupSimple		popup = null;

#region Variables
	private BattleManager targetScene;
#endregion

#region Unity
	void Awake()
	{
	}
#endregion

#region Methods
	public void Initialize(BattleManager scene)
	{
		targetScene = scene;
	}

	public void Show(SaleItemInfo info)
	{
		this.gameObject.SetActive(true);
		UseMoneyItemLabel.text = "家電石を" + info.price + "個消費してコンティニューしますか？";
		OwnMoneyItemLabel.text = "家電石所持数：" + GameDataCache.getStoneNum() + "個";

		if (popup != null) {
			popup.Open( string.Empty, string.Empty, null, null );
		}
	}
#endregion


#region User Actions

	public void OnRetry()
	{
		if (targetScene != null)
		{
			targetScene.pushRetryButton();
		}
	}

	public void OnGiveup()
	{
		if (popup != null) {
			popup.Close();
		}

		if (targetScene != null)
		{
			targetScene.pushGiveupButton();
		}
	}
#endregion
}
