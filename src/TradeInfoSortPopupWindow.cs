using UnityEngine;
using System.Collections;

/// <summary>
/// Sort kind and order picker of the trade screen; TradeScene.sort keeps the choice.
/// </summary>
public class TradeInfoSortPopupWindow : SortPopupWindow
{
	[SerializeField]
	private TradeScene window;

	protected override IEnumerator sort(int sortType, SummarySortAlgorithm.OrderType orderType)
	{
		return window.sort( (TradeScene.SortType)sortType, orderType );
	}
}
