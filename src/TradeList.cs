/*
 * A sortable, paged list of lab products. The owning scene sets the atlas loaders and callbacks,
 * initialize hooks dataSetter into the page manager, resourceLoad loads the icon atlases, and
 * createSummary copies, sorts and lays out the rows. sort, driven by the sort window, stores the
 * new type and order, re-sorts, and calls onSortCallBack before repositioning.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TradeList : SortRunnable
{
    /// <summary>
    /// Can be set from outside but only read inside this class; dataSetter and every sort depend on
    /// it being set.
    /// </summary>
    public List<LaboProduct>       ProductList 
    {
        private get;set;
    }

    [SerializeField]
    private GameObject              summaryItem;

    public ItemAtlasLoader          _ItemAtlasLoader
    {
        private get;set;
    }

    public IconAtlasLoader          _IconAtlasLoader
    {
        private get;set;
    }

    public System.Action<LaboProduct>     PushItemEvent
    {
        private get;set;
    }

    public System.Action<ItemInfo>       PushDetailEvent
    {
        private get;set;
    }

    public void initialize ()
    {
        pageManager.DataSetter = dataSetter;
    }

    /// <summary>
    /// A null argument keeps the previous ProductList but lays out zero rows; an empty array also
    /// lays out zero rows. The page count comes from the argument's length.
    /// </summary>
    public IEnumerator createSummary (LaboProduct[] productList = null)
    {
        if (productList != null) {
            ProductList = new List<LaboProduct> (productList);
        }

        if (productList == null || productList.Length <= 0) {
            yield return StartCoroutine (pageManager.Initialize(0, summaryItem, null, false));
            yield break;
        }

        ProductList.Sort (sortAlgorithm);

        yield return StartCoroutine(pageManager.Initialize(productList.Length, summaryItem,null, false));
    }

    /// <summary>
    /// Reward resources are collected except for "item" rewards, which use the separate item atlas.
    /// Material resources are added once each, and materials with no cached info are skipped.
    /// </summary>
    public IEnumerator resourceLoad(LaboProduct[] productList)
    {
        List<string> resourceList = new List<string>();

        foreach(LaboProduct product in productList)
        {
            if(product.reward != null && product.reward.MasterType != "item")
            {
                resourceList.Add(product.reward.Resource);
            }

            // 素材
            
            if(product.MaterialList != null)
            {
                foreach(LaboMaterial m in product.MaterialList)
                {
                    ItemInfo info = GameDataCache.getMaterialInfo(m.materialId); 
                    if( info != null )
                    {
                        if(resourceList.Contains(info.master.resource) == false)
                        {
                            resourceList.Add(info.master.resource);
                        }
                    }
                }
            }
        }

        yield return StartCoroutine(_IconAtlasLoader.LoadAtlas(resourceList.ToArray()));
    }

    /// <summary>
    /// Indexes at or past the end of ProductList are ignored, so extra page slots stay untouched.
    /// </summary>
    private void dataSetter (GameObject obj, int index)
    {
        if (ProductList.Count <= index) {
            return;
        }

        TradeListItem item = obj.GetComponent<TradeListItem> ();

        item.PushDetailEvent = PushDetailEvent;
        item.PushItemEvent = PushItemEvent;
        item._ItemAtlasLoader = _ItemAtlasLoader;
        item._IconAtlasLoader = _IconAtlasLoader;
        item.initialize(ProductList[index]);
    }

    /// <summary>
    /// onSortCallBack runs before repositioning; in the trade scene it saves the settings and
    /// redraws the rows.
    /// </summary>
    public override IEnumerator sort (int type, SummarySortAlgorithm.OrderType orderType, bool isReposition = true)
    {
        if (null == pageManager) {
            yield break;
        }

        this.sortType = type;
        this.orderType = orderType;

        ProductList.Sort (sortAlgorithm);
        if (onSortCallBack != null)
        {
            onSortCallBack();
        }
        if (isReposition) {
            pageManager.reposition ();
        }
    }

    /// <summary>
    /// Pass true after the product data has changed so the order is rebuilt before redrawing.
    /// </summary>
    public void refresh(bool isReSort = false)
    {
        if (isReSort)
        {
            ProductList.Sort(sortAlgorithm);
        }

        pageManager.refresh ();
    }

    public void reposition(){
        pageManager.reposition ();
    }

    /// <summary>
    /// NO sorts by RewardId, then productId. RARE sorts by Rare, then RewardId. LABO sorts tradable
    /// products (isLaboTradeSuccess) as 1 and the rest as -1, then by RewardId. Every key uses the
    /// current OrderType, and an unknown sort type compares as equal.
    /// </summary>
    private int sortAlgorithm (LaboProduct p1, LaboProduct p2)
    {
        int ret = 0;
        switch ((AppDefine.SortType)sortType)
        {
            case AppDefine.SortType.NO:
            ret = SummarySortAlgorithm.sortEvaluation(p1.reward.RewardId, p2.reward.RewardId, OrderType);
            if (ret == 0)
            {
                ret = SummarySortAlgorithm.sortEvaluation(p1.productId, p2.productId, OrderType);
            }
            break;
            case AppDefine.SortType.RARE:
            ret = SummarySortAlgorithm.sortEvaluation(p1.reward.Rare, p2.reward.Rare, OrderType);
            if (ret == 0)
            {
                ret = SummarySortAlgorithm.sortEvaluation(p1.reward.RewardId, p2.reward.RewardId, OrderType);
            }
            break;
            case AppDefine.SortType.LABO:
                int lv1 = GameDataCache.isLaboTradeSuccess (p1) ? 1 : -1;
                int lv2 = GameDataCache.isLaboTradeSuccess (p2) ? 1 : -1;

                ret = SummarySortAlgorithm.sortEvaluation (lv1, lv2, OrderType);
                if (ret == 0)
                {
                    ret = SummarySortAlgorithm.sortEvaluation(p1.reward.RewardId, p2.reward.RewardId, OrderType);
                }
                break;
        }
        return ret;
    }

}
