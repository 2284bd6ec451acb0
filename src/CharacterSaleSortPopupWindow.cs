/*
 * Sort popup for the sale screen. It keeps the committed sort key and order (oldSelectId,
 * oldOrderType) apart from the pending choice made with the buttons, and closeButton asks
 * CharacterSaleScene.sort to re-sort only if either one changed. The scene calls initialize with
 * the values restored from PlayerPrefs, and Open resets both button groups to the committed
 * values.
 */
using UnityEngine;

public class CharacterSaleSortPopupWindow : IPopupBase
{

    public ChangeSprite changeSprite;

    [SerializeField]
    private CharacterSaleScene window;

    [SerializeField]
    private SwitchButtonGroup orderButtonGroup;
    [SerializeField]
    private SwitchButtonGroup sortButtonGroup;

    private int oldSelectId = 0;

    private int selectId = 0;

    private SummarySortAlgorithm.OrderType orderType = SummarySortAlgorithm.OrderType.Descending;
    private SummarySortAlgorithm.OrderType oldOrderType = SummarySortAlgorithm.OrderType.Descending;

    public void initialize(int orderType, int sortType)
    {
        oldSelectId     = sortType;
        oldOrderType    = (SummarySortAlgorithm.OrderType)orderType;
        selectId        = sortType;
        this.orderType  = (SummarySortAlgorithm.OrderType)orderType;

        // Shows the restored key on the sort button sprite.
        changeSprite.change(oldSelectId);
    }

    public override void Open()
    {
        base.Open();

        orderButtonGroup.selectButtonId = (int)oldOrderType;

        sortButtonGroup.selectButtonId = oldSelectId;

        orderButtonGroup.Reset();
        sortButtonGroup.Reset();

    }

    protected override void OnAwake()
    {
        base.OnAwake();
    }

    public void SelectButton(int id)
    {
        selectId = id;
    }

    public void SelectOrderButton(int id)
    {
        orderType = (SummarySortAlgorithm.OrderType)id;
    }

    public void closeButton()
    {
        // The pending choice becomes the committed one even when unchanged, and the sprite is
        // updated to the chosen key.
        if (oldSelectId != selectId || oldOrderType != orderType)
            StartCoroutine(window.sort((CharacterSaleScene.SortType)selectId, orderType));
        oldSelectId = selectId;
        oldOrderType = orderType;

        if (null != changeSprite)
        {
            changeSprite.change(selectId);
        }
        Close();
    }
}
