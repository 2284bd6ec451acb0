using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A card list that a SortPopupWindow sorts. An algorithm's index in aud is its sort type number,
/// so the order of the setSortAlgorithm calls fixes the numbering.
/// </summary>
public class SortRunnable : MonoBehaviour
{
	public delegate int SortAlgorithm(MenuCardParam param1, MenuCardParam param2, SummarySortAlgorithm.OrderType type);

	public PageManager pageManager;

	public EventDelegate.Callback onSortCallBack;

	protected int sortType;
	protected SummarySortAlgorithm.OrderType orderType = SummarySortAlgorithm.OrderType.Descending;

	protected List<SortAlgorithm> aud = new List<SortAlgorithm>();

	[SerializeField]
	protected List<MenuCardParam> charaList = new List<MenuCardParam>();

	public int SortType
	{
		get { return sortType; }
	}

	public SummarySortAlgorithm.OrderType OrderType
	{
		get { return orderType; }
	}

	protected void addMenuCardParam(MenuCardParam param)
	{
		charaList.Add( param );
	}

	protected void clearMenuCardParamList()
	{
		charaList.Clear();
	}

	protected void setSortAlgorithm(SortAlgorithm sortAlgorithm)
	{
		aud.Add( sortAlgorithm );
	}

	protected void sortListClear()
	{
		aud.Clear();
	}

	/// <summary>
	/// Without a pageManager nothing is sorted or stored. The callback runs after sorting and
	/// before the rows are placed again.
	/// </summary>
	public virtual IEnumerator sort(int type, SummarySortAlgorithm.OrderType orderType, bool isReposition = true)
	{
		if( null == pageManager )
		{
			yield break;
		}

		charaList.Sort( ( MenuCardParam param1, MenuCardParam param2 ) => aud[type]( param1, param2, orderType ) );

		sortType = type;
		this.orderType = orderType;

		if( onSortCallBack != null )
		{
			onSortCallBack();
		}
		if( isReposition )
		{
			pageManager.reposition();
		}
	}
}
