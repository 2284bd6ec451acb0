/*
 * Runs a two-level trade screen: a list of labs, then the product list of the chosen lab, with
 * detail popups and a trade request. LoadCoroutine loads the item atlas, waits for pending multi
 * connections, then builds the lab list from GameDataCache.LaboShopList and tweens it in. Each
 * screen change goes through transition, which drops a new request while another is running, and
 * reassigns pushBackEvent so the back button moves one level up. selectLabo and selectProduct hold
 * the current choice, which pushTrade sends through sendTrade; sendTrade then writes the result
 * into GameDataCache and refreshes the product list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MultipleTradeScene : Scene
{
    public static ulong s_ShopId = 0L;

    /// <summary>
    /// Parameterless action run by pushBack; it is swapped whenever the visible level changes.
    /// </summary>
    private delegate void PushBackEvent ();

    [SerializeField]
    private IconAtlasLoader     iconAtlasLoader;

    [SerializeField]
    private ItemAtlasLoader     itemAtlasLoader;

    [SerializeField]
    private MultiTweenerController  tradeShopListTweener;

    [SerializeField]
    private MultiTweenerController  tradeListTweener;

    [SerializeField]
    private TradeShopList       tradeShopList;

    [SerializeField]
    private TradeList           tradeList;

    [SerializeField]
    private GameObject          sortButton;

    [SerializeField]
    private GameObject          titleIcon;

    [SerializeField]
    private SimpleDetailPopup   itemDetailPopup;

    [SerializeField]
    private SimpleDetailPopup   cardDetailPopup;

    [SerializeField]
    private PopupSimple         simplePopup;

    [SerializeField]
    private SortPopupWindow     sortWindow;

    /// <summary>
    /// Set when a product popup opens and cleared when it closes or the screen changes, so
    /// pushTrade only acts while a popup is open.
    /// </summary>
    private LaboProduct         selectProduct;
    /// <summary>
    /// The lab whose products are shown; null while the lab list is visible.
    /// </summary>
    private LaboData            selectLabo;
    /// <summary>
    /// True while a routine started through transition is running, so overlapping taps are ignored
    /// rather than queued.
    /// </summary>
    private bool                isTransition;

    public SortPopupWindow SortWindow
    {
        get
        {
            return sortWindow;
        }
    }

    /// <summary>
    /// Starts as "leave to OtherMenu" and is reassigned by toTradeList and toTradeShopList.
    /// </summary>
    private PushBackEvent pushBackEvent;

    /// <summary>
    /// The loaders and callbacks are handed to tradeList before tradeList.initialize, and the sort
    /// window gets tradeList as its runnable, so sorting from the window ends in sortCallBack.
    /// </summary>
    protected override void Initialize ()
    {
        SceneManager.Instance.SetAdditiveScene("headerandfooter");
        SceneManager.Instance.SetBackGroundScene("homeBG");

        // リスト系初期化
        tradeShopList.initialize(this);

        tradeList._IconAtlasLoader = iconAtlasLoader;
        tradeList._ItemAtlasLoader = itemAtlasLoader;
        tradeList.PushDetailEvent = pushDetailPopupOpen;
        tradeList.PushItemEvent = pushTradePopupOpen;
        tradeList.onSortCallBack = sortCallBack;
        tradeList.initialize();
        SortWindow.Runnable = tradeList;

        // Sort type and order are restored from PlayerPrefs, defaulting to NO and Descending;
        // sortCallBack writes them back.
        int numType   = PlayerPrefs.GetInt (AppDefine.PLAYERPREFS_KEYS.SORT_LABO_TYPE.ToString(),  (int)AppDefine.SortType.NO);
        int numOrder  = PlayerPrefs.GetInt (AppDefine.PLAYERPREFS_KEYS.SORT_LABO_ORDER.ToString(), (int)SummarySortAlgorithm.OrderType.Descending);
        SortWindow.initialize (numOrder, numType);

        // The sort button only applies to the product list, so it is hidden at the lab level.
        sortButton.SetActive(false);
        titleIcon.SetActive(true);

        pushBackEvent = delegate {
            StartCoroutine(transition(toBackScene()));
        };
    }

    protected override IEnumerator LoadCoroutine ()
    {
        SceneManager.Instance.multiLoad(939556872ul, 536870912ul);
        yield return StartCoroutine(loadItemAtlas());

        // 交換API待ち
        yield return StartCoroutine( ConnectorManager.getInstance.waitDestroyByType(ConnectorManager.CONNECT_MULTI) );

        // A fresh list is built from the cache values so the lab list holds its own collection.
        yield return StartCoroutine(tradeShopList.createSummary(new List<LaboData>(GameDataCache.LaboShopList.Values)));
        tradeShopListTweener.Play(true);
        yield return StartCoroutine(tradeShopListTweener.WaitTween());
    }

    public override void onCreateHeaderAndFooter ()
    {
        setNaviMessage(new string[] {"研究所を選択してください。"});
    }

    public void setNaviMessage (string[] messages)
    {
        // The header/footer scene may not be loaded yet; in that case the message is skipped.
        HeaderAndFooterScene hf_scene = SceneManager.Instance.getHeaderFooterScene();
        if (hf_scene != null) {
            hf_scene.setNavigateMessage(messages);
        }
    }

    /// <summary>
    /// Does nothing until Initialize has set a back action.
    /// </summary>
    public void pushBack ()
    {
        if (pushBackEvent != null) {
            pushBackEvent();
        }
    }

    public void pushTradeShopSelect (LaboData data)
    {
        StartCoroutine(transition(toTradeList(data)));
    }

    /// <summary>
    /// There are three cases by reward MasterType. "card" fills the full card popup with stats and
    /// skills. "item" uses the shared ItemAtlas with the bare resource name. Any other type uses
    /// the card icon atlas with the "_iconlist" suffix. isLaboTradeSuccess chooses between showing
    /// the trade button and the close button.
    /// </summary>
    public void pushTradePopupOpen(LaboProduct product)
    {
        selectProduct = product;

        if(selectProduct.reward.MasterType == "card")
        {
            cardDetailPopup.Icon.atlas = iconAtlasLoader.AtlasFromCardName(product.reward.Resource);
            cardDetailPopup.Icon.spriteName = product.reward.Resource + "_iconlist";
            cardDetailPopup.Lv = product.reward.Level.ToString();
            cardDetailPopup.Hp = product.reward.Hp.ToString();
            cardDetailPopup.Attack = product.reward.Attack.ToString();
            cardDetailPopup.Recovery = product.reward.Recovery.ToString();
            cardDetailPopup.LeaderSkillName  = "リーダー機能:"+product.reward.LeaderSkillDisplayName;
            cardDetailPopup.SkillName = "機能:"+product.reward.SkillDisplayName;
            cardDetailPopup.LeaderSkillExplanation = product.reward.LeaderSkillExplanation;
            cardDetailPopup.SkillExplanation = product.reward.SkillExplanation;
            cardDetailPopup.updateView(GameDataCache.isLaboTradeSuccess(product));
            cardDetailPopup.Open(product.reward.DisplayName, product.reward.Explanation);
        }
        else
        {
            if(selectProduct.reward.MasterType == "item"){
                itemDetailPopup.Icon.atlas = itemAtlasLoader.getAtlas( "ItemAtlas" );
                itemDetailPopup.Icon.spriteName = product.reward.Resource;
            }
            else{
                itemDetailPopup.Icon.atlas = iconAtlasLoader.AtlasFromCardName(selectProduct.reward.Resource);
                itemDetailPopup.Icon.spriteName = product.reward.Resource + "_iconlist";
            }
            itemDetailPopup.updateView(GameDataCache.isLaboTradeSuccess(product));
            itemDetailPopup.Open(product.reward.DisplayName, product.reward.Explanation);
        }
    }

    /// <summary>
    /// With the selection cleared, pushTrade does nothing until another product popup opens.
    /// </summary>
    public void pushTradePopupClose()
    {
        selectProduct = null;
    }

    /// <summary>
    /// Used for material rows; updateView(false) shows only the close button, so no trade can start
    /// from here.
    /// </summary>
    public void pushDetailPopupOpen(ItemInfo info)
    {
        if (info != null)
        {
            itemDetailPopup.Icon.atlas = getIconAtlas(info.master.resource);
            itemDetailPopup.Icon.spriteName = info.master.resource + "_iconlist";
            itemDetailPopup.updateView(false);
            itemDetailPopup.Open(info.master.display_name, info.master.explanation);
        }
    }

    public void simplePopupOpen(string title, string body, string method)
    {
        simplePopup.Open(title, body, this.gameObject, method);
    }

    /// <summary>
    /// Needs both a lab and a product; going through transition stops a second tap from sending a
    /// second request while the first is waiting.
    /// </summary>
    public void pushTrade()
    {
        if(selectProduct != null && selectLabo != null) {
            StartCoroutine(transition(sendTrade(selectLabo.shopId, selectProduct)));
        }
    }

    public void pushSort()
    {
        this.sortWindow.Open();
    }

    /// <summary>
    /// Looks up an atlas by card resource name; the overload with no argument returns the shared
    /// ItemAtlas.
    /// </summary>
    public UIAtlas getIconAtlas(string resource)
    {
        return iconAtlasLoader.AtlasFromCardName(resource);
    }

    public UIAtlas getIconAtlas()
    {
        return itemAtlasLoader.getAtlas( "ItemAtlas" );
    }

    public IEnumerator loadIconAtlas(string[] resources)
    {
        yield return StartCoroutine(iconAtlasLoader.LoadAtlas(resources));
    }

    public IEnumerator loadItemAtlas()
    {
        yield return StartCoroutine(itemAtlasLoader.LoadAtlas("ItemAtlas"));
    }

    /// <summary>
    /// tradeList.sort has already re-sorted the list, so refresh(false) only redraws the rows.
    /// </summary>
    private void sortCallBack ()
    {
        PlayerPrefs.SetInt(AppDefine.PLAYERPREFS_KEYS.SORT_LABO_ORDER.ToString(), (int)this.tradeList.OrderType);
        PlayerPrefs.SetInt(AppDefine.PLAYERPREFS_KEYS.SORT_LABO_TYPE.ToString(), this.tradeList.SortType);
        this.tradeList.refresh(false);
    }
    /// <summary>
    /// Runs the routine to completion, then clears the flag; a call made while the flag is set
    /// exits at once and its routine never starts.
    /// </summary>
    private IEnumerator transition (IEnumerator routine)
    {
        if (isTransition) {
            yield break;
        }
        isTransition = true;
        yield return StartCoroutine(routine);
        isTransition = false;
    }

    /// <summary>
    /// The lab list tweens out before the back action is switched. The icon atlases must finish
    /// loading before createSummary builds the rows that use them.
    /// </summary>
    private IEnumerator toTradeList (LaboData data)
    {
        selectLabo = data;
        selectProduct = null;

        tradeShopListTweener.Play(false);
        yield return StartCoroutine(tradeShopListTweener.WaitTween());

        pushBackEvent = delegate {
            StartCoroutine(transition(toTradeShopList()));
        };

        sortButton.SetActive(true);
        titleIcon.SetActive(false);

        setNaviMessage(new string[] {"研究対象を選択してください。"});

        yield return StartCoroutine(tradeList.resourceLoad(data.productList));
        yield return StartCoroutine(tradeList.createSummary(data.productList));
        tradeListTweener.Play(true);
        yield return StartCoroutine(tradeListTweener.WaitTween());
    }

    /// <summary>
    /// The lab list is rebuilt from the cache, so lab data updated by sendTrade shows when
    /// returning, and refresh(true) re-sorts it.
    /// </summary>
    private IEnumerator toTradeShopList ()
    {
        tradeListTweener.Play(false);
        yield return StartCoroutine(tradeListTweener.WaitTween());

        pushBackEvent = delegate {
            StartCoroutine(transition(toBackScene()));
        };

        tradeShopList.DataList = new List<LaboData>(GameDataCache.LaboShopList.Values);
        tradeShopList.refresh(true);
        selectLabo = null;
        selectProduct = null;

        sortButton.SetActive(false);
        titleIcon.SetActive(true);

        setNaviMessage(new string[] {"研究所を選択してください。"});

        tradeShopListTweener.Play(true);
        yield return StartCoroutine(tradeShopListTweener.WaitTween());
    }

    /// <summary>
    /// Only after the lab list has tweened out is the OtherMenu scene requested.
    /// </summary>
    private IEnumerator toBackScene ()
    {
        tradeShopListTweener.Play(false);
        yield return StartCoroutine(tradeShopListTweener.WaitTween());

        SceneManager.Instance.SetNextSceneAdditive("OtherMenu", true);
    }

    /// <summary>
    /// Sends labo/start with the lab id as sid and the product id as pid, waits for the connection,
    /// and takes the result from the finished connections; if several have finished, the last one's
    /// result is kept. The popup selection is cleared whether or not a result arrived.
    /// </summary>
    private IEnumerator sendTrade (ulong laboId, LaboProduct product)
    {
        // 交換
        ConnectorManager.getInstance.createConnectInstance<LaboTradeResult>(210, "labo/start", new List<P_GET> {
            new P_GET(0, "sid", laboId.ToString()),
            new P_GET(0, "pid", product.productId.ToString())
        }, true, string.Empty, false, true);
        // Stays null if no finished connection came back, which leads to the error log below.
        LaboTradeResult result = null;
        yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(210));
        List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(210);
        if(clist.Count > 0) {
            foreach(CONNECTION_DATA c in clist) {
                // ここで結果を取得
                result = c.c.getResult<LaboTradeResult>();

                ConnectorManager.getInstance.deleteConnection(c);
            }
        }
        pushTradePopupClose();

        if(result != null) {
            if(result.mi != null) {
                // Each used material's count is replaced by the server's new count.
                foreach(LaboTradeUseMaterialInfo info in result.mi) {
                    GameDataCache.setMaterialCount(info.manageId, info.newCount, false);
                }
            }
            // The reward popup only appears when the reward has a non-empty display name, which is
            // shown in yellow.
            if(result.ri.displayName.Length > 0) {
                simplePopupOpen(string.Empty, AppDefine.addColorAttributeString(Color.yellow, result.ri.displayName) + "\nを獲得しました。\nメールから受け取る事ができます。", string.Empty);
            }

            GameDataCache.updateLaboProductStockCount(laboId, product.productId, result.stockCount);

            // リストの場合はここに処理
            if(result.lList != null)
            {
                // When the server returns full lab data, the cache is overwritten entry by entry,
                // and the product list is re-pointed at the refreshed copy of this lab.
                foreach(LaboData data in result.lList)
                {
                    GameDataCache.setLaboData(data);
                }

                LaboData wLaboData = GameDataCache.getLaboShop(laboId);
                // selectLabo follows the cache, so it can become null if the lab is no longer
                // there.
                selectLabo = wLaboData;
                if(wLaboData != null)
                {
                    tradeList.ProductList = new List<LaboProduct>(wLaboData.productList);
                }
            }
            // Re-sorts and redraws, so stock and tradable state from this result are shown.
            tradeList.refresh(true);
        }
        else {
            MBEDebug.LogError(" labo/start api result is error ");
        }
    }
}
