using UnityEngine;

/// <summary>
/// Sort kind and order picker of the trade screen. old* hold the applied sort, the others the
/// pending choice.
/// </summary>
public class TradeInfoSortPopupWindow : IPopupBase
{
	public ChangeSprite changeSprite;

	[SerializeField]
	private TradeScene window;

	[SerializeField]
	private SwitchButtonGroup sortButtonGroup;
	[SerializeField]
	private SwitchButtonGroup orderButtonGroup;

	private int oldSelectId;
	private int selectId;

	private SummarySortAlgorithm.OrderType orderType = SummarySortAlgorithm.OrderType.Descending;
	private SummarySortAlgorithm.OrderType oldOrderType = SummarySortAlgorithm.OrderType.Descending;

	public void initialize(int orderType, int sortType)
	{
		oldSelectId = sortType;
		oldOrderType = (SummarySortAlgorithm.OrderType)orderType;

		selectId = sortType;
		this.orderType = (SummarySortAlgorithm.OrderType)orderType;

		if( changeSprite != null )
		{
			changeSprite.change( oldSelectId );
		}
	}

	public override void Open()
	{
		base.Open();

		orderButtonGroup.selectButtonId = (int)oldOrderType;
		sortButtonGroup.selectButtonId = oldSelectId;

		orderButtonGroup.Reset();
		sortButtonGroup.Reset();
	}

	public void SelectButton(int id)
	{
		selectId = id;
	}

	public void SelectOrderButton(int id)
	{
		orderType = (SummarySortAlgorithm.OrderType)id;
	}

	/// <summary>
	/// Re-sorts only when the kind or the order changed; TradeScene.sort keeps the choice.
	/// </summary>
	public void closeButton()
	{
		if( oldSelectId != selectId || orderType != oldOrderType )
		{
			StartCoroutine( window.sort( (TradeScene.SortType)selectId, orderType ) );
		}

		oldSelectId = selectId;
		oldOrderType = orderType;
		if( changeSprite != null )
		{
			changeSprite.change( selectId );
		}

		Close();
	}
}
