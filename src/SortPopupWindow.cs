using UnityEngine;
using System.Collections;

/// <summary>
/// Sort kind and order picker for a SortRunnable. old* hold the applied sort, the others the
/// pending choice.
/// </summary>
public class SortPopupWindow : IPopupBase
{
	public ChangeSprite changeSprite;

	[SerializeField]
	private SortRunnable runnable;

	[SerializeField]
	private SwitchButtonGroup sortButtonGroup;
	[SerializeField]
	private SwitchButtonGroup orderButtonGroup;

	private int oldSelectId;
	private int selectId;

	private SummarySortAlgorithm.OrderType orderType = SummarySortAlgorithm.OrderType.Descending;
	private SummarySortAlgorithm.OrderType oldOrderType = SummarySortAlgorithm.OrderType.Descending;

	public SortRunnable Runnable
	{
		get { return runnable; }
		set { runnable = value; }
	}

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

	/// <summary>
	/// The buttons reopen on the applied sort and order.
	/// </summary>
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

	protected virtual IEnumerator sort(int sortType, SummarySortAlgorithm.OrderType orderType)
	{
		return runnable.sort( sortType, orderType );
	}

	/// <summary>
	/// Re-sorts only when the kind or the order changed.
	/// </summary>
	public void closeButton()
	{
		if( oldSelectId != selectId || orderType != oldOrderType )
		{
			StartCoroutine( sort( selectId, orderType ) );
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
