/*
 * Runs the trade screen for the shop whose id is in the static shopId. LoadCoroutine loads server
 * data and atlases, flattens the shop's trades into productItemList and needItemList, builds the
 * held-versus-needed item labels, restores the saved sort and fills the PageManager, which pulls
 * rows back through dataSetter. Tapping a row leads to openTradeInfoPopup, which validates the
 * trade and fills the confirm popup. Confirming runs the trade and refreshes labels and pages. A
 * failed check shows an error popup whose button returns to the title scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TradeScene : Scene
{
    /// <summary>
    /// Pairs one product with the id of the trade it belongs to, so a row can be sorted by card
    /// data and still name its trade.
    /// </summary>
    public class TradeProdectData
    {
        public ulong tradeId;
        public TradeProdectItem item;

        public TradeProdectData()
        {
            tradeId = 0;
            item = null;
        }

        public TradeProdectData(ulong tradeId, TradeProdectItem item)
        {
            this.tradeId = tradeId;
            this.item = item;
        }

        /// <summary>
        /// Looks the card up in cardMaster by the product's displayId as a string and returns null
        /// when it is absent; sortAlgorithm treats null as equal.
        /// </summary>
        public CardMasterParams GetCardParam
        {
            get
            {
                if(!GameDataCache.cardMaster.ContainsKey(item.displayId.ToString()))
                {
                    return null;
                }

                return GameDataCache.cardMaster[item.displayId.ToString()];
            }
        }

        public int SortNo
        {
            get{ return item.sortNo; }
        }
    }

    /// <summary>
    /// The int values are saved in PlayerPrefs and passed to the sort popup as ids.
    /// </summary>
    public enum SortType
    {
        NO = 0,
        ATTACK,
        HP,
        ATTRIBUTE,
        RECOVERY,
        RARE,
        PRODUCT,
        RECOMMEND
    }

    /// <summary>
    /// Negative codes shown in the error popup text; each marks which check in LoadCoroutine or
    /// openTradeInfoPopup failed.
    /// </summary>
    private const int ERROR_NOTHING_SHOP_ID = -1;
    private const int ERROR_NOTHING_TRADE_ID = -2;
    private const int ERROR_NULL_NEED_LIST = -3;
    private const int ERROR_NULL_PRODUCT_LIST = -4;
    private const int ERROR_ZERO_PRODUCT = -5;
    private const int ERROR_NULL_ITEM_LIST = -6;
    private const int ERROR_ZERO_GROUP_ID = -7;
    private const int ERROR_ZERO_MANAGE_ID = -8;
    private const int ERROR_ZERO_PRODUCT_GROUP_ID = -9;
    private const int ERROR_ZERO_PRODUCT_ID = -10;
    private const int ERROR_NO_EXIST_DISPLAY_ID = -11;
    private const int ERROR_NO_TRADE_ATLAS_DATA = -12;


    /// <summary>
    /// Static so TradeShopObject.onClickBtn can set it before this scene loads; every TradeShopList
    /// lookup here keys on it.
    /// </summary>
    public static ulong shopId = 0;

    private SummarySortAlgorithm.OrderType orderType;
    private bool isCharacterDetail = false;

    [SerializeField]
    private GameObject tradeTweenMain;
    [SerializeField]
    private GameObject tradeTweenTitle;
    [SerializeField]
    private GameObject tradeTweenBtn;

    [SerializeField]
    private UIScrollView sView;
    private List<TradeInfoObject> btnList;
    /// <summary>
    /// Set once UpdateLabeTop has placed the scroll view, so later label refreshes leave the view
    /// where it is.
    /// </summary>
    private bool isSet = false;

    [SerializeField]
    private PopupSimple popupTradeSuc;
    [SerializeField]
    private PopupSimple popupTradeError;
    [SerializeField]
    private PopupYesNo popupCharOver;
    [SerializeField]
    private GameObject popupCollider;
    [SerializeField]
    private GameObject popupTradeInfo;
    [SerializeField]
    private TradeInfoSortPopupWindow popupSort;
    [SerializeField]
    private PageManager pageMng;

    private List<TradeInfo> infoList = new List<TradeInfo>();

    /// <summary>
    /// The rows pageMng shows, in the order left by sort; dataSetter indexes it directly.
    /// </summary>
    [SerializeField]
    private List<TradeProdectData> productItemList = new List<TradeProdectData>();

    /// <summary>
    /// Every need entry of every trade in the shop; it is used only to build the label block.
    /// </summary>
    private List<TradeNeedItem> needItemList = new List<TradeNeedItem>();

    [SerializeField]
    private TradeInfoObject tradeInfoObj;

    /// <summary>
    /// One card resource per kept product, filled by ReloadTradeListData and passed to
    /// iconAtlasLoader.
    /// </summary>
    private List<string> iconResourceList = new List<string>();
    public IconAtlasLoader iconAtlasLoader;
    public ItemAtlasLoader itemAtlasLoader;

    private UIAtlas tradeUIAtlas = null;

    [SerializeField]
    private GameObject labelTopObj;
    [SerializeField]
    private UISprite labelTopBg;
    private List<GameObject> labelTopList = new List<GameObject>();
    /// <summary>
    /// Row height and margins for the label block; UpdateLabeTop uses them for row spacing and
    /// background height.
    /// </summary>
    [SerializeField]
    public int LABELTOP_OBJ_HEIGHT_SIZE = 40;
    [SerializeField]
    public int LABELTOP_BG_TOP_MARGIN = 10;
    [SerializeField]
    public int LABELTOP_BG_BOTTOM_MARGIN = 10;

    private TradeScene.SortType sortType = TradeScene.SortType.RECOMMEND;

    private bool isInitSort = false;

    public UIAtlas TradeUIAtlas
    {
        get { return tradeUIAtlas; }
    }

    /// <summary>
    /// Hooks the page manager to dataSetter and hides the template row, every popup and the
    /// collider. labelTopObj stays hidden because UpdateLabeTop clones it and activates only the
    /// clones.
    /// </summary>
    protected override void Initialize()
    {
        pageMng.DataSetter = dataSetter;

        tradeInfoObj.gameObject.SetActive(false);

        popupTradeError.gameObject.SetActive(false);
        popupTradeSuc.gameObject.SetActive(false);
        
        popupTradeInfo.SetActive(false);
        popupCharOver.gameObject.SetActive(false);

        labelTopObj.SetActive(false);

        popupCollider.SetActive(false);

        SceneManager.Instance.SetAdditiveScene("headerandfooter");
    }

    /// <summary>
    /// Rebuilds the four lists from the cached shop data. It clears them first so repeated calls
    /// add no duplicate rows, and leaves them empty when the shop is missing.
    /// </summary>
    public void ReloadTradeListData()
    {
        infoList.Clear();
        productItemList.Clear();
        needItemList.Clear();
        iconResourceList.Clear();

        if(!GameDataCache.TradeShopList.ContainsKey(shopId))
        {
            return;
        }

        foreach(TradeShop shop in GameDataCache.TradeShopList[shopId].Values)
        {
            for(int i = 0;i < shop.info.Length;++i)
            {
                infoList.Add(shop.info[i]);
                for(int j = 0;j < shop.info[i].productList.Length;++j)
                {
                    string strdispId = shop.info[i].productList[j].displayId.ToString();
                    // Products with no cardMaster entry are dropped together with their icon
                    // resource, so productItemList and iconResourceList grow together.
                    if(!GameDataCache.cardMaster.ContainsKey(strdispId))
                    {
                        continue;
                    }

                    productItemList.Add(new TradeProdectData(shop.info[i].tradeId, shop.info[i].productList[j]));
                    CardMasterParams param = GameDataCache.cardMaster[strdispId];
                    iconResourceList.Add(param.resource);
                }

                // Need items are kept whether or not any of the trade's products were dropped.
                for(int j = 0;j < shop.info[i].needList.Length;++j)
                {
                    needItemList.Add(shop.info[i].needList[j]);
                }
            }
        }
    }

    /// <summary>
    /// The order matters. Server data must load before the shop check, the atlas before the label
    /// frame, and ReloadTradeListData before the icon atlases (it fills iconResourceList) and
    /// before UpdateLabeTop (it fills needItemList). pageMng.Initialize must run before sort, which
    /// refreshes the pages.
    /// </summary>
    protected override IEnumerator LoadCoroutine()
    {
        MBEDebug.Log("TradeScene : LoadCoroutine Begin");

        SceneManager.Instance.multiLoad(67371016);

        // Waits for the CONNECT_MULTI connector to be destroyed before GameDataCache is read.
        yield return StartCoroutine(ConnectorManager.getInstance.waitDestroyByType(ConnectorManager.CONNECT_MULTI));

        if(!GameDataCache.TradeShopList.ContainsKey(shopId))
        {
            openErrorPopup(ERROR_NOTHING_SHOP_ID);
            yield break;
        }

        //アトラスが未ロードならロード
        yield return StartCoroutine(loadTradeUIAtlas());

        //ラベルのフレームスプライト設定
        UISprite topLabelSprite = labelTopObj.transform.FindChild("Bg").gameObject.GetComponent<UISprite>();
        // A missing atlas counts as an error only when the frame sprite exists to receive it.
        if(topLabelSprite != null)
        {
            if(tradeUIAtlas == null)
            {
                openErrorPopup(ERROR_NO_TRADE_ATLAS_DATA);
                yield break;
            }
            topLabelSprite.atlas = tradeUIAtlas;
            topLabelSprite.spriteName = "trade_frame";
            // These borders make the trade_frame sprite stretch as a sliced frame: 11 units on the
            // sides and 13 on top and bottom.
            topLabelSprite.GetAtlasSprite().borderRight = 11;
            topLabelSprite.GetAtlasSprite().borderLeft = 11;
            topLabelSprite.GetAtlasSprite().borderBottom = 13;
            topLabelSprite.GetAtlasSprite().borderTop = 13;
        }

        Initialize();
        ReloadTradeListData();

        yield return StartCoroutine(iconAtlasLoader.LoadAtlas(iconResourceList.ToArray()));
        yield return StartCoroutine(itemAtlasLoader.LoadAtlas("ItemAtlas"));

        UpdateLabeTop();

        // The shop is checked again after the yields. The saved order defaults to 1 and the sort
        // type to RECOMMEND when nothing is stored; sort writes both back.
        if(GameDataCache.TradeShopList.ContainsKey(shopId))
        {
            orderType = (SummarySortAlgorithm.OrderType)PlayerPrefs.GetInt(AppDefine.PLAYERPREFS_KEYS.SORT_TRADE_ORDER.ToString(), 1);
            sortType = (TradeScene.SortType)PlayerPrefs.GetInt(AppDefine.PLAYERPREFS_KEYS.SORT_TRADE_TYPE.ToString(), (int)TradeScene.SortType.RECOMMEND);
            popupSort.initialize((int)orderType, (int)sortType);
            // The page count is the number of kept products.
            yield return StartCoroutine(pageMng.Initialize(productItemList.Count, tradeInfoObj.gameObject));
            yield return StartCoroutine(sort(sortType, orderType));
        }

        StartCoroutine(InAnim());

        // Buttons are enabled only after the in-animation has started.
        fButtonEnable = true;
    }

    /// <summary>
    /// Loads the trade atlas bundle only once, because tradeUIAtlas is cached. If the asset is
    /// missing, tradeUIAtlas stays null and LoadCoroutine can report ERROR_NO_TRADE_ATLAS_DATA.
    /// </summary>
    private IEnumerator loadTradeUIAtlas()
    {
        if(tradeUIAtlas != null)
        {
            yield break;
        }

        yield return StartCoroutine(AssetBundleManager.Instance.LoadInvoled("Trade/TradeUIAtlas.ast", "TradeUI", typeof(GameObject)));

        GameObject asset = AssetBundleManager.Instance.GetAsset("Trade/TradeUIAtlas.ast", "TradeUI", typeof(GameObject)) as GameObject;
        if(asset != null)
        {
            tradeUIAtlas = asset.GetComponent<UIAtlas>();
        }

    }

    public override IEnumerator closeAnimation()
    {
        yield return StartCoroutine(OutAnim());
    }

    /// <summary>
    /// Runs the close animation, the overlay fade and the scene hide in turn, and releases the icon
    /// and item atlases only after the scene is hidden.
    /// </summary>
    protected override IEnumerator EndCoroutine()
    {
        MBEDebug.Log("TradeScene : EndCoroutine");

        yield return StartCoroutine(SceneManager.Instance.closeAnimationScene("Trade"));
        OverlayUIController.FadeOut(0.15f,0,0,0,1);
        yield return StartCoroutine(SingletonMonoBehaviour<OverlayUIController>.Instance.waitFade());
        yield return StartCoroutine(SceneManager.Instance.hiddenScene("Trade"));

        //アイコンアトラスの削除
        iconAtlasLoader.ClearAtlas();
        itemAtlasLoader.Clear();

        popupCollider.SetActive(false);
    }

    public void onPushBackButton()
    {
        StartCoroutine(TradeFromShopAnim());
    }

    /// <summary>
    /// Plays the whole-screen tween backwards, waits for it, then opens ShopParent additively
    /// unless that scene is already present.
    /// </summary>
    public IEnumerator TradeFromShopAnim()
    {
        MultiTweenerController tween = MultiTweenerController.GetTweener(gameObject,"all");
        if(tween != null)
        {
            tween.Play(false);
        }

        yield return StartCoroutine(tween.WaitTween());

        Scene target = SceneManager.Instance.getScene("ShopParent");
        if(target == null)
        {
            SceneManager.Instance.SetNextSceneAdditive("ShopParent",true);
        }
    }

    /// <summary>
    /// The collider goes up first so the screen is blocked whether the info popup or an error popup
    /// follows. This first pass only proves the trade id exists in this shop. Its break is checked
    /// once per shop, so scanning stops at the shop after the match.
    /// </summary>
    public void openTradeInfoPopup(ulong tradeId,TradeProdectItem productItem)
    {
        popupCollider.SetActive(true);

        if(!GameDataCache.TradeShopList.ContainsKey(shopId))
        {
            openErrorPopup(ERROR_NOTHING_SHOP_ID);
            return;
        }

        bool flag = false;
        foreach(TradeShop shop in GameDataCache.TradeShopList[shopId].Values)
        {
            if(flag)
            {
                break;
            }

            foreach(TradeInfo info in shop.info)
            {
                if(info.tradeId != tradeId)
                {
                    continue;
                }

                flag = true;
            }
        }

        if(!flag)
        {
            openErrorPopup(ERROR_NOTHING_TRADE_ID);
            return;
        }

        List<TradeShop> tradeShopList = new List<TradeShop>();
        foreach(TradeShop shop in GameDataCache.TradeShopList[shopId].Values)
        {
            tradeShopList.Add(shop);
        }

        TradeShop selectedShop = null;
        TradeInfo selectedInfo = null;
        // Every info with this tradeId, across all shops, is validated; the first one found
        // supplies the shop and needs shown. Any failed check opens its error popup and returns.
        foreach(TradeShop shop in tradeShopList)
        {
            foreach(TradeInfo info in shop.info)
            {
                if(info.tradeId != tradeId)
                {
                    continue;
                }

                if(selectedInfo == null)
                {
                    selectedShop = shop;
                    selectedInfo = info;
                }

                if(info.needList == null)
                {
                    openErrorPopup(ERROR_NULL_NEED_LIST);
                    return;
                }
                else if(info.productList == null)
                {
                    openErrorPopup(ERROR_NULL_PRODUCT_LIST);
                    return;
                }
                else if(info.needList.Length == 0 || info.productList.Length == 0)
                {
                    openErrorPopup(ERROR_ZERO_PRODUCT);
                    return;
                }

                foreach(TradeNeedItem item in info.needList)
                {
                    if(item.itemList == null)
                    {
                        openErrorPopup(ERROR_NULL_ITEM_LIST);
                        return;
                    }
                    else if(item.needGroupId == 0)
                    {
                        openErrorPopup(ERROR_ZERO_GROUP_ID);
                        return;
                    }
                    else if(item.num != 0)
                    {
                        foreach(TradeItem i in item.itemList)
                        {
                            if(i.manageId == 0)
                            {
                                openErrorPopup(ERROR_ZERO_MANAGE_ID);
                                return;
                            }
                        }
                    }
                }

                foreach(TradeProdectItem product in info.productList)
                {
                    if(product.productGroupId == 0)
                    {
                        openErrorPopup(ERROR_ZERO_PRODUCT_GROUP_ID);
                        return;
                    }
                    else if(product.productId == 0)
                    {
                        openErrorPopup(ERROR_ZERO_PRODUCT_ID);
                        return;
                    }
                    else if(GameDataCache.getLocalMasterDataByManageId(product.displayId) == null)
                    {
                        openErrorPopup(ERROR_NO_EXIST_DISPLAY_ID);
                        return;
                    }
                }
            }
        }

        List<ulong> needId = new List<ulong>();
        List<ulong> needManageId = new List<ulong>();
        List<ulong> productDisplayId = new List<ulong>();
        List<TradeInfoPopup.TradeNeedInfo> needInfoList = new List<TradeInfoPopup.TradeNeedInfo>();

        // Only the first entry of each need's itemList is sent on, with the need's group id and
        // count. For example, two needs give needId and needManageId arrays of length two, in
        // needList order.
        foreach(TradeNeedItem item in selectedInfo.needList)
        {
            needId.Add(item.needGroupId);
            needManageId.Add(item.itemList[0].manageId);

            TradeInfoPopup.TradeNeedInfo needInfo = new TradeInfoPopup.TradeNeedInfo();
            needInfo.needNum = item.num;
            needInfo.item = item.itemList[0];
            needInfoList.Add(needInfo);
        }

        // The ids go to PopupTradeInfo.Set and the display data to TradeInfoPopup.Aplly on the
        // same object before it opens.
        popupTradeInfo.GetComponent<PopupTradeInfo>().Set(selectedShop.shopId,tradeId,needId.ToArray(),needManageId.ToArray(),productItem);
        popupTradeInfo.GetComponent<TradeInfoPopup>().Aplly(productItem.displayId,needInfoList.ToArray());
        popupTradeInfo.GetComponent<PopupSimple>().Open();

    }

    public void onPushTradeInfoBtn_Yes()
    {
        StartCoroutine(StartTrade());
    }

    /// <summary>
    /// Closes the info popup; WaitClosePop hides the collider only after the close tween ends.
    /// </summary>
    public void onPushTradeInfoBtn_No()
    {
        popupTradeInfo.GetComponent<PopupSimple>().Close();

        StartCoroutine(WaitClosePop());
    }

    /// <summary>
    /// Skips the wait when the collider is already hidden.
    /// </summary>
    private IEnumerator WaitClosePop()
    {
        if(popupCollider.activeSelf)
        {
            yield return StartCoroutine(popupTradeInfo.GetComponent<PopupSimple>().WaitTween());
            popupCollider.SetActive(false);
        }
    }

    public void onPushPopupBtn()
    {
        popupCollider.SetActive(false);

        popupTradeSuc.Close();

        // Refreshes the labels so held counts reflect the finished trade.
        UpdateLabeTop();
    }

    /// <summary>
    /// Waits for PopupTradeInfo.StartTrade to finish, then closes the popup, replays the
    /// in-animation and refreshes both the held-count labels and the visible rows.
    /// </summary>
    private IEnumerator StartTrade()
    {
        yield return StartCoroutine(popupTradeInfo.GetComponent<PopupTradeInfo>().StartTrade());

        popupTradeInfo.GetComponent<PopupSimple>().Close();

        StartCoroutine(InAnim());

        UpdateLabeTop();
        pageMng.refresh();
    }

    /// <summary>
    /// Builds the message from result in three parts. First comes every obtained card name: with
    /// more than one card, each name (the last included) gets a connector and newline, and a single
    /// card gets just a newline. Then comes a fixed closing line, then one line per used item as
    /// name, old count, arrow, new count.
    /// </summary>
    public void openTradeSuccessPopup(TradeResult result)
    {
        string message = "";
        foreach(MenuCardParam param in result.getCardList)
        {
            CardMasterParams cardParam = GameDataCache.cardMaster[param.manageId.ToString()];
            message += cardParam.display_name;
            if(result.getCardList.Length > 1)
            {
                message += "と\n";
            }
            else
            {
                message += "\n";
            }
            
        }
        message += "を入手しました。\n\n";

        foreach(TradeUseItemInfo info in result.useItemInfo)
        {
            string name = SearchItemNameByTradeShop(info.itemId);
            // Items whose names are not found in this shop's need lists are left out of the
            // message.
            if(name == string.Empty)
            {
                continue;
            }

            message += name + " " + info.oldCount + "⇒" + info.newCount + "\n";
        }

        popupCollider.SetActive(true);
        popupTradeSuc.Open("交換成功",message);
        SoundManager.Instance.PlaySE("SE_Composition3",0.5f);

    }

    /// <summary>
    /// pageMng calls this with a reused row object and the product index it should show. An index
    /// past the list leaves the object unchanged; for example, 12 products and index 12 return at
    /// once.
    /// </summary>
    private void dataSetter(GameObject oldObj, int newIndex)
    {
        if(productItemList.Count <= newIndex)
        {
            return;
        }

        TradeInfoObject data = oldObj.GetComponent<TradeInfoObject>();
        data.SetTradeProdectItem(productItemList[newIndex].tradeId,productItemList[newIndex].item);
        data.Apply();
    }

    /// <summary>
    /// Rebuilds the block of held-versus-needed rows. It deletes earlier clones (every sibling of
    /// the background except Bg and Obj), clones labelTopObj once per distinct item manage id, then
    /// sizes the background to fit and centres it on the rows.
    /// </summary>
    public void UpdateLabeTop()
    {
        labelTopList.Clear();

        foreach(Transform obj in labelTopBg.transform.parent)
        {
            if(obj.name == "Bg" || obj.name == "Obj")
            {
                continue;
            }

            Destroy(obj.gameObject);
        }

        List<ulong> manageIdList = new List<ulong>();
        int List_n = 0;

        foreach(TradeNeedItem need in needItemList)
        {
            foreach(TradeItem trade in need.itemList)
            {
                bool flag = false;

                foreach(ulong itemM in manageIdList)
                {
                    if(itemM == trade.manageId)
                    {
                        flag = true;
                        break;
                    }
                }

                // When this item's manageId already has a row, the rest of this need's itemList is
                // skipped, not just this item.
                if(flag)
                {
                    break;
                }

                GameObject newObj = Instantiate(labelTopObj ,new Vector3(0,0,0),Quaternion.identity) as GameObject;

                newObj.SetActive(true);

                newObj.transform.parent = labelTopBg.transform.parent;

                //① : labelTopObjの原点位置でのオブジェクトListの位置
                Vector3 pos = new Vector3(0, 0, 0);

                pos = labelTopObj.transform.position;

                // The offset is taken from labelTopObj's world position and written as the clone's
                // localPosition. With the defaults the rows sit 10, 50 and 90 below it (List_n *
                // 40 + 10).
                pos.y -= List_n * LABELTOP_OBJ_HEIGHT_SIZE + LABELTOP_BG_TOP_MARGIN;

                List_n++;

                //(List*オブジェクトのyサイズ+余白)分、labelTopObjの座標から下にずらし、localPositionに反映させる
                newObj.transform.localPosition = pos;
                newObj.transform.localScale = Vector3.one;

                int itemNum = 0;

                itemNum = GameDataCache.getItemCountByItemList(trade.manageId);

                // countStr follows both numbers; itemNum is the current held count from
                // getItemCountByItemList.
                newObj.GetComponentInChildren<UILabel>().text = trade.name + "所持数 " + itemNum + trade.countStr + " : 必要数 " + need.num + trade.countStr;

                labelTopList.Add(newObj);

                manageIdList.Add(trade.manageId);
            }
            
        }

        // For example, three rows with the defaults give 3 * 40 + 10 + 10 = 140.
        labelTopBg.height = labelTopList.Count * LABELTOP_OBJ_HEIGHT_SIZE + LABELTOP_BG_TOP_MARGIN + LABELTOP_BG_BOTTOM_MARGIN;

        //② : ①で用意した座標+リストのTopオブジェクトの縦横幅*(List-1/2)をしたら背景スプライトが指定座標を原点にscriptで設定したサイズに拡大する
        Vector3 tempPos = labelTopList[0].transform.position + labelTopList[labelTopList.Count - 1].transform.position;
        tempPos *= 0.5f;

        labelTopBg.transform.position = tempPos;

        // Only on the first call, the scroll view moves to the background's lower edge (its local
        // y minus half its height). Later calls that change the row count do not move the list.
        if(!isSet)
        {
            isSet = true;

            Vector3 m_pos = new Vector3(0, 0, 0);
            m_pos = labelTopBg.transform.localPosition;
            m_pos.y -= labelTopBg.height * 0.5f;

            sView.transform.localPosition = m_pos;
        }
    }

    /// <summary>
    /// Returns the name of the first need item with this manageId across every shop, trade and
    /// need. It returns string.Empty when the shop or the item is absent.
    /// </summary>
    public string SearchItemNameByTradeShop(ulong manageId)
    {
        if(!GameDataCache.TradeShopList.ContainsKey(shopId))
        {
            return string.Empty;
        }

        foreach(TradeShop shop in GameDataCache.TradeShopList[TradeScene.shopId].Values)
        {
            for(int j = 0;j < shop.info.Length;++j)
            {
                for(int k = 0;k < shop.info[j].needList.Length;++k)
                {
                    for(int l = 0;l < shop.info[j].needList[k].itemList.Length;++l)
                    {
                        if(shop.info[j].needList[k].itemList[l].manageId == manageId)
                        {
                            return shop.info[j].needList[k].itemList[l].name;
                        }
                    }
                }
            }
        }

        return string.Empty;
    }

    public void onPushSortBtn()
    {
        popupSort.Open();
    }

    public override void onCreateHeaderAndFooter()
    {
        HeaderAndFooterScene footer = SceneManager.Instance.getHeaderFooterScene();

        if(footer != null)
        {
            footer.setNavigateMessage(new string[] { "好きな家電少女を選択してください。" });
        }
    }

    /// <summary>
    /// Stores the choice in fields before List.Sort, because sortAlgorithm reads sortType and
    /// orderType from them. It waits one frame after the page refresh before resetting the scroll
    /// position, then saves both values under the keys LoadCoroutine reads.
    /// </summary>
    public IEnumerator sort(SortType type,SummarySortAlgorithm.OrderType orderType)
    {
        sortType = type;
        this.orderType = orderType;

        productItemList.Sort(sortAlgorithm);

        pageMng.refresh();
        yield return null;
        sView.ResetPosition();

        //ソートタイプ、タイプ 記録
        PlayerPrefs.SetInt(AppDefine.PLAYERPREFS_KEYS.SORT_TRADE_ORDER.ToString(),(int)this.orderType);
        PlayerPrefs.SetInt(AppDefine.PLAYERPREFS_KEYS.SORT_TRADE_TYPE.ToString(),(int)sortType);
    }

    /// <summary>
    /// Compares by the key for sortType and breaks ties by card_no (NO breaks ties by manage_id),
    /// all in the orderType direction. For example, ATTACK with equal attack values falls through
    /// to card_no. A missing card on either side returns 0.
    /// </summary>
    private int sortAlgorithm(TradeProdectData data1,TradeProdectData data2)
    {
        CardMasterParams param1 = data1.GetCardParam;
        CardMasterParams param2 = data2.GetCardParam;

        if(param1 == null || param2 == null)
        {
            return 0;
        }

        int ret = 0;
        switch(sortType)
        {
        case SortType.RECOMMEND:
            ret = SummarySortAlgorithm.sortEvaluation(data1.SortNo,data2.SortNo,orderType);
            ret = (ret == 0 ) ? SummarySortAlgorithm.sortEvaluation(param1.card_no,param2.card_no,orderType):ret;
            break;
        case SortType.NO:
            ret = SummarySortAlgorithm.sortEvaluation(param1.card_no,param2.card_no,orderType);
            ret = (ret == 0 ) ? SummarySortAlgorithm.sortEvaluation(param1.manage_id,param2.manage_id,orderType):ret;
            break;
        case SortType.ATTACK:
            ret = SummarySortAlgorithm.sortEvaluation(param1.attack,param2.attack,orderType);
            ret = (ret == 0 ) ? SummarySortAlgorithm.sortEvaluation(param1.card_no,param2.card_no,orderType):ret;
            break;
        case SortType.HP:
            ret = SummarySortAlgorithm.sortEvaluation(param1.hitpoint,param2.hitpoint,orderType);
            ret = (ret == 0 ) ? SummarySortAlgorithm.sortEvaluation(param1.card_no,param2.card_no,orderType):ret;
            break;
        case SortType.ATTRIBUTE:
            ret = SummarySortAlgorithm.sortEvaluation((int)param1.attribute,(int)param2.attribute,orderType);
            ret = (ret == 0 ) ? SummarySortAlgorithm.sortEvaluation(param1.card_no,param2.card_no,orderType):ret;
            break;
        case SortType.RECOVERY:
            ret = SummarySortAlgorithm.sortEvaluation(param1.recovery,param2.recovery,orderType);
            ret = (ret == 0 ) ? SummarySortAlgorithm.sortEvaluation(param1.card_no,param2.card_no,orderType):ret;
            break;
        case SortType.PRODUCT:
            ret = SummarySortAlgorithm.sortEvaluation((int)param1.card_category,(int)param2.card_category,orderType);
            ret = (ret == 0 ) ? SummarySortAlgorithm.sortEvaluation(param1.card_no,param2.card_no,orderType):ret;
            break;
        case SortType.RARE:
            ret = SummarySortAlgorithm.sortEvaluation(param1.RaritySortNo,param2.RaritySortNo,orderType);
            ret = (ret == 0 ) ? SummarySortAlgorithm.sortEvaluation(param1.card_no,param2.card_no,orderType):ret;
            break;
        }

        return ret;
    }

    /// <summary>
    /// Blocks the screen and shows err inside a fixed message.
    /// </summary>
    public void openErrorPopup(int err)
    {
        popupCollider.SetActive(true);
        popupTradeError.Open("エラー","存在しないページにアクセスしました。\nタイトルに戻ります。\n\nエラー番号 : " + err + "\n");
    }

    /// <summary>
    /// Hides the collider at once while the out-animation and the return to the title run in the
    /// coroutine.
    /// </summary>
    public void onPushErrorPopupBtn()
    {
        StartCoroutine(closeErrorPopupBtn());
        popupCollider.SetActive(false);
    }

    public IEnumerator closeErrorPopupBtn()
    {
        yield return StartCoroutine(OutAnim());

        ChangeTitle();
    }

    public IEnumerator InAnim()
    {
        MultiTweenerController tween = MultiTweenerController.GetTweener(gameObject,"all");
        if(tween != null)
        {
            tween.Play(true);
        }

        yield return StartCoroutine(tween.WaitTween());

    }

    public IEnumerator OutAnim()
    {
        MultiTweenerController tween = MultiTweenerController.GetTweener(gameObject,"all");
        if(tween != null)
        {
            tween.Play(false);
        }

        yield return StartCoroutine(tween.WaitTween());

    }

    /// <summary>
    /// Requests Start as the error next scene only when that scene is not already present.
    /// </summary>
    public void ChangeTitle()
    {
        Scene target = SceneManager.Instance.getScene("Start");
        if(target == null)
        {
            SceneManager.Instance.SetErrorNextScene("Start");
        }
    }

    /// <summary>
    /// This popup, unlike the others, hides the collider before it opens.
    /// </summary>
    public void openPopupCharOver()
    {
        popupCollider.SetActive(false);
        popupCharOver.Open();
    }

    /// <summary>
    /// Each of the three push handlers calls multiLoad with a fixed id, shows the header and footer
    /// again, then switches additively to another scene.
    /// </summary>
    public void pushRankUpInventoryButton()
    {
        SceneManager.Instance.multiLoad(153);
        SceneManager.Instance.getHeaderFooterScene().gameObject.SetActive(true);
        SceneManager.Instance.SetNextSceneAdditive("ShopParent",true);
    }

    public void pushPowerupButton()
    {
        SceneManager.Instance.multiLoad(201);
        SceneManager.Instance.getHeaderFooterScene().gameObject.SetActive(true);
        SceneManager.Instance.SetNextSceneAdditive("Composition",true);
    }

    public void pushSellButton()
    {
        SceneManager.Instance.multiLoad(137);
        SceneManager.Instance.getHeaderFooterScene().gameObject.SetActive(true);
        SceneManager.Instance.SetNextSceneAdditive("CharacterSale",true);
    }
}
