/*
 * Sort popup that keeps an applied sort type and order plus a pending pair that the button groups
 * edit. On close it runs PageSortRunnable.sort with the pending pair when it changed, then updates
 * the sort icon.
 */
using UnityEngine;

public class PageSortPopupWindow : IPopupBase
{
    public ChangeSprite changeSprite;

    [SerializeField]
    private PageSortRunnable runnable;

    [SerializeField]
    private SwitchButtonGroup sortButtonGroup;
    [SerializeField]
    private SwitchButtonGroup orderButtonGroup;

    /// <summary>
    /// The applied selection, which Open restores; selectId and orderType hold the pending choice
    /// until closeButton commits it.
    /// </summary>
    private int oldSelectId;
    private int selectId;

    private SummarySortAlgorithm.OrderType orderType;
    private SummarySortAlgorithm.OrderType oldOrderType;

    public PageSortRunnable Runnable
    {
        get { return runnable; }
        set { runnable = value; }
    }
	
    protected override void OnAwake ()
    {
        base.OnAwake ();
    }

    /// <summary>
    /// Call this before Open. It sets both the applied and the pending values from the saved ids
    /// and shows the sort type on changeSprite.
    /// </summary>
    public void initialize(int orderType, int sortType)
    {
        oldSelectId = sortType;
        oldOrderType = (SummarySortAlgorithm.OrderType)orderType;

        selectId = sortType;
        this.orderType = (SummarySortAlgorithm.OrderType)orderType;

        changeSprite.change(oldSelectId);
    }
	
	public override void Open()
    {
        base.Open ();

        // Each button group is set to the applied value before Reset redraws it.
        orderButtonGroup.selectButtonId = (int)oldOrderType;
        sortButtonGroup.selectButtonId = oldSelectId;

        orderButtonGroup.Reset();
        sortButtonGroup.Reset();
    }

    public void SelectButton(int id)
    {
        selectId = id;
    }

    public void SelectOderButton(int id)
    {
        orderType = (SummarySortAlgorithm.OrderType)id;
    }

    public void closeButton()
    {
        // Sorts only when either value differs from the applied one. For example, reopening and
        // closing with no change skips runnable.sort, but the icon is still refreshed.
        if(oldSelectId != selectId || orderType != oldOrderType)
        {
            StartCoroutine(runnable.sort(selectId, orderType));
        }
        
        oldSelectId = selectId;
        oldOrderType = orderType;
        if(changeSprite != null)
        {
            changeSprite.change(selectId);
        }
        
        Close();
    }
}
