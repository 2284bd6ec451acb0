/*
 * Sorts a MenuCardParam list with one of the comparison delegates that subclasses register through
 * the protected helpers. It then calls the optional callback and refreshes the page manager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PageSortRunnable : MonoBehaviour
{
    public PageManager pageManager;

    public delegate int SortAlgorithm(MenuCardParam obj1, MenuCardParam obj2 , SummarySortAlgorithm.OrderType type);

    public EventDelegate.Callback onSortCallBack;

    protected int sortType;

    protected List<SortAlgorithm> sortAlgorithmList = new List<SortAlgorithm>();
    protected SummarySortAlgorithm.OrderType orderType = SummarySortAlgorithm.OrderType.Descending;

    [SerializeField]
    protected List<MenuCardParam> menuCardParamList = new List<MenuCardParam>();

    protected void addMenuCardParam(MenuCardParam param)
    {
        menuCardParamList.Add(param);
    }

    protected void setSortAlgorithm(SortAlgorithm sortAlgorithm)
    {
        sortAlgorithmList.Add(sortAlgorithm);
    }

    protected void sortListClear()
    {
        sortAlgorithmList.Clear();
    }

    protected void clearMenuCardParamList()
    {
        menuCardParamList.Clear();
    }
	/// <summary>
	/// type indexes sortAlgorithmList, so algorithms must be registered in the order of the ids
	/// callers pass. With no pageManager, nothing is sorted or recorded.
	/// </summary>
	public virtual IEnumerator sort(int type ,SummarySortAlgorithm.OrderType orderType)
    {
        if(null == pageManager)
        {
            yield break;
        }

		menuCardParamList.Sort((MenuCardParam param1, MenuCardParam param2) =>
		{
			return sortAlgorithmList[type].Invoke(param1,param2,orderType);
		});

        // Recorded only after sorting, so these fields hold the last applied choice.
        sortType = type;
        this.orderType = orderType;

        if(onSortCallBack != null)
        {
            onSortCallBack();
        }
        pageManager.refresh();
    }
}
