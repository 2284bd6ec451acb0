/*
 * Runs the bulk-sale screen for cards. It loads the card inventory and icon atlases, lists the
 * cards that are neither locked nor placed in a deck, lets the player check up to MAX_SELECT_NUM
 * of them, and sends their slot ids to the server in exchange for gold. Initialize sets up the
 * sort comparers, LoadCoroutine fills the paged list through createIcon, and PageManager draws
 * each cell by calling dataSetter. selectMaterialsList drives the selected count, the price total,
 * the OK button sprite and the gray and check marks. A sale passes through the auto-mission and
 * rare confirmation popups before sale() posts it and rebuilds the list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using libmwf.Connect;

public class CharacterSaleScene : Scene
{
    //一括出荷できるように変更
    public enum SortType
    {
        GET,
        NO,
        ATTACK,
        HP,
        ATTRIBUTE,
        LV,
        RECOVERY,
        RARE,
        PRODUCT,
        PRICE,

    }

    public PopupSimple      notCardPopupWindow;
    public IconAtlasLoader  iconAtlasLoader;

    public CharacterSaleParameterPanal  parameterPanal              = null;
    public PopupYesNo                   rarePopup;
    public PopupYesNo                   autoMissionPopup;
    public CharacterSaleResultPopupWindow resultPopup;
    public CharacterSaleSortPopupWindow sortWindow;

    public GameObject itemPrefab;
    public PageManager pageManager;
    public UIScrollView scrollView;
    public UIAtlas atlas;
    public UIButton okButton;

    /// <summary>
    /// Server reply to a sale. isResult gates every local update, afterMoney goes to the header,
    /// and buyList names the instances to remove from the card cache.
    /// </summary>
    [System.Serializable]
    public class ReceiveResultData : DataInterface
    {
        public bool         isResult;
        public int          afterMoney;                 // 出荷後の所持金
        public List<ulong>  buyList;                    //　出荷した一覧のインスタンスID
    }
    [System.Serializable]
    public class DLDeckData : DataInterface
    {
    }

    private const string RootDiffURL = "Inventory/get_deck_slots_list";
    /// <summary>
    /// Endpoint that sendSale posts to, with the selected cards' slot ids joined by commas as the
    /// buyListData parameter.
    /// </summary>
    private const string RootDiffURL_Send = "Inventory/inventory_buy";

    /// <summary>
    /// Cards the player has checked for sale, kept in tap order. Membership is tested with Contains
    /// against the same MenuCardParam objects stored in menuCardParamList, so entries must come
    /// from that list.
    /// </summary>
    private List<MenuCardParam>     selectMaterialsList = new List<MenuCardParam>();
    /// <summary>
    /// Cards eligible for sale. createIcon rebuilds it and sort reorders it in place; the pager's
    /// cell positions index into it in dataSetter.
    /// </summary>
    private List<MenuCardParam>     menuCardParamList;
    /// <summary>
    /// Cap on selected cards. Once the selection reaches it, further taps on unchecked cards are
    /// ignored and dataSetter grays every unchecked icon.
    /// </summary>
    private const int               MAX_SELECT_NUM = 30;

    private MultiTweenerController tweenerController;

    /// <summary>
    /// Set from the first sale press until the sale finishes or a confirmation popup is declined,
    /// so repeated presses of the sale button are ignored.
    /// </summary>
    private bool isSend;
    private ReceiveResultData receiveResultData = null;
    private HeaderAndFooterScene headerAndFooter;

    private SortType sortType;
    /// <summary>
    /// When true, NotifyChanged fades the screen back in. It is set after loading and before
    /// opening the detail scene, and cleared by the back button.
    /// </summary>
    private bool isCharacterDetail;

    /// <summary>
    /// Comparer shape that takes the order direction, so a single function serves both ascending
    /// and descending sorts.
    /// </summary>
    public delegate int sortAlgorithm(MenuCardParam obj1, MenuCardParam obj2, SummarySortAlgorithm.OrderType orderType);
    private List<sortAlgorithm> sortAlgorithmList = new List<sortAlgorithm>();

    private SummarySortAlgorithm.OrderType orderType = SummarySortAlgorithm.OrderType.Descending;

    protected sealed override void Initialize()
    {
        SceneManager.Instance.SetBackGroundScene("homeBG");
        SceneManager.Instance.SetAdditiveScene("headerandfooter");

        // sort looks up a comparer in sortAlgorithmList by index, so the list must be filled
        // before createIcon runs a sort.
        setSortAlgorithm();

        // The selection starts empty, so the OK button starts gray. The same two-line update
        // recurs wherever the selection can change: blue with at least one card, gray with none.
        okButton.normalSprite = (selectMaterialsList.Count > 0)? "btn_blue": "btn_gray";
        okButton.GetComponent<UISprite>().spriteName = 
            (selectMaterialsList.Count > 0)? "btn_blue": "btn_gray";

        // --- Tween取得
        tweenerController = GetComponent<MultiTweenerController>();
    }

    protected override IEnumerator LoadCoroutine()
    {
        if( tweenerController != null) {
            // --- Tween取得
            tweenerController = GetComponent<MultiTweenerController>();
        }
                
        // Waits for any pending CONNECT_MULTI connection, requests the multi load, then waits on
        // that connection type again before reading GameDataCache below.
        yield return StartCoroutine(ConnectorManager.getInstance.waitDestroyByType(ConnectorManager.CONNECT_MULTI));

        SceneManager.Instance.multiLoad(33554569UL, 0UL);

        yield return StartCoroutine(ConnectorManager.getInstance.waitDestroyByType(ConnectorManager.CONNECT_MULTI));

        // 使用する画像だけ読み込む
        List<string> resourceNameList = new List<string>();
        // Collects each distinct resource name once, so every atlas is requested a single time.
        // For example, three cards that share one resource add one name.
        foreach (var kvp in GameDataCache.cardInventorySlots)
        {
            if (resourceNameList.Contains(kvp.Value.resource))
            {
                continue;
            }
            else
            {
                resourceNameList.Add(kvp.Value.resource);
            }
        }

        yield return StartCoroutine(iconAtlasLoader.LoadAtlas(resourceNameList.ToArray()));

        // 最大数・選択数を初期化
        parameterPanal.setParameter(GameDataCache.cardInventorySlots.Count, GameDataCache.GUserStatus.inventoryMaxSlot, MAX_SELECT_NUM);

        yield return StartCoroutine(createIcon());

        isCharacterDetail = true;

        // ---- フェードイン
        OverlayUIController.FadeIn(0.15f);

        // ---- フェードイン完了待ち
        yield return StartCoroutine(OverlayUIController.Instance.waitFade());

        yield return StartCoroutine(tweenPlay(true));

       
        // menuCardParamList was filled by createIcon above. It is empty when there are no cards or
        // every card is locked or in a deck, and then a notice popup opens.
        if (menuCardParamList.Count <= 0)
        {
            notCardPopupWindow.Open("出荷", "選択できる家電少女がいません。", null, null);
        }

        Scene.fButtonEnable = true;
    }

    /// <summary>
    /// Reverses the intro: tweens out, closes the no-card popup if it is showing, fades out and
    /// waits, then clears the selection and unloads the icon atlases.
    /// </summary>
    protected sealed override IEnumerator EndCoroutine()
    {
        yield return StartCoroutine(tweenPlay(false));

        if (notCardPopupWindow.gameObject.activeSelf == true)
            notCardPopupWindow.Close();

        OverlayUIController.FadeOut(0.15f, 0f, 0f, 0f, 1f, true);
        yield return StartCoroutine(OverlayUIController.Instance.waitFade());

        resetIcon();
        iconAtlasLoader.ClearAtlas();
    }

    /// <summary>通知受信</summary>
    public override void NotifyChanged()
    {
        if (isCharacterDetail)
        {
            OverlayUIController.FadeIn(0.15f);
        }
    }

    /// <summary>
    /// Adds the comparers in the same order as the SortType values, because sort picks one with
    /// sortAlgorithmList[(int)type]. For example, SortType.HP is 3 and selects
    /// sortAlgorithm_hitpoint. The list is cleared first so repeated calls do not append
    /// duplicates.
    /// </summary>
    public void setSortAlgorithm()
    {
        sortAlgorithmList.Clear();
        sortAlgorithmList.Add(new sortAlgorithm(CardSortAlgorithm.sortAlgorithm_get_time));
        sortAlgorithmList.Add(new sortAlgorithm(CardSortAlgorithm.sortAlgorithm_sort_no));
        sortAlgorithmList.Add(new sortAlgorithm(CardSortAlgorithm.sortAlgorithm_attack));
        sortAlgorithmList.Add(new sortAlgorithm(CardSortAlgorithm.sortAlgorithm_hitpoint));
        sortAlgorithmList.Add(new sortAlgorithm(CardSortAlgorithm.sortAlgorithm_attribute));
        sortAlgorithmList.Add(new sortAlgorithm(CardSortAlgorithm.sortAlgorithm_level));
        sortAlgorithmList.Add(new sortAlgorithm(CardSortAlgorithm.sortAlgorithm_recovery));
        sortAlgorithmList.Add(new sortAlgorithm(CardSortAlgorithm.sortAlgorithm_rare));
        sortAlgorithmList.Add(new sortAlgorithm(CardSortAlgorithm.sortAlgorithm_product));
        sortAlgorithmList.Add(new sortAlgorithm(CardSortAlgorithm.sortAlgorithm_price));
        sortAlgorithmList.Add(new sortAlgorithm(CardSortAlgorithm.sortAlgorithm_material));
    }

    /// <summary>戻るボタン</summary>
    public void pushReturnButton()
    {
        // Cleared so that NotifyChanged no longer fades in once the screen is being left.
        isCharacterDetail = false;

        SceneManager.Instance.SetNextSceneAdditive("CharacterMenu", true);
    }

    /// <summary>
    /// Clears the gray and check marks on a list icon. Slots with an instance id of zero, and
    /// entries without a list icon, are left untouched.
    /// </summary>
    public void initializeCharacter(CharacterIconParam iconParam)
    {
        // スロットが空ならきにしません
        if (iconParam.cardParameter.instanceId <= 0UL)
        {
            return;
        }

        if (iconParam.listIcon == null)
        {
            return;
        }

        iconParam.listIcon.changeGrayScale(false);
        iconParam.listIcon.changeCheck(false);
    }

    /// <summary>選択処理</summary>
    public void shortTouchEvent(GameObject obj)
    {
        // Toggles one card in or out of the selection, then updates the counts, the total price
        // and the OK button sprite.
        MenuCardParam param = obj.GetComponent<IconCardParameter>().getMenuCardParam();

        IconBase icon = obj.GetComponent<IconBase>();

        if (icon == null)
        {
            return;
        }

        // Both flags are taken before the list changes, so checkSelectMax reflects the count
        // before this tap.
        bool existList = selectMaterialsList.Contains(param);
        bool checkSelectMax = (selectMaterialsList.Count >= MAX_SELECT_NUM);

        if (existList == true)
        {
            // リストから要素を削除
            icon.setAttribute(IconAttribute.AttributeType.GLAY, false);
            icon.setAttribute(IconAttribute.AttributeType.CHECK, false);
            selectMaterialsList.Remove(param);
            parameterPanal.setSelectNum(selectMaterialsList.Count);
            parameterPanal.setMoneyNum(salePriceCalculation());
            // Removing a card from a full selection lets other cards be picked again, so the page
            // is redrawn to ungray them. For example, at 30 selected, unchecking one leaves 29,
            // and dataSetter clears the gray on every unchecked cell.
            if (checkSelectMax == true)
                pageManager.refresh();
        }
        else
        {
            // When the selection is already full, a tap on an unselected card changes nothing.
            if (checkSelectMax == false)
            {
                // リストに要素を追加
                icon.setAttribute(IconAttribute.AttributeType.GLAY, true);
                icon.setAttribute(IconAttribute.AttributeType.CHECK, true);
                selectMaterialsList.Add(param);
                // If this tap fills the selection, the page is redrawn so dataSetter grays every
                // unselected icon.
                if ( selectMaterialsList.Count >= MAX_SELECT_NUM )
                    pageManager.refresh();
                parameterPanal.setSelectNum(selectMaterialsList.Count);
                parameterPanal.setMoneyNum(salePriceCalculation());
            }
        }

        okButton.normalSprite = (selectMaterialsList.Count > 0)? "btn_blue": "btn_gray";
        okButton.GetComponent<UISprite>().spriteName = 
            (selectMaterialsList.Count > 0)? "btn_blue": "btn_gray";
    }

    /// <summary>
    /// Opens the detail scene for the touched card. It logs and returns if the icon has no
    /// IconCardParameter or no card.
    /// </summary>
    public void longTouchEvent(GameObject iconObject)
    {
        RENTEVANDebug.Log("CardLongTouch");

        IconCardParameter iconComp = iconObject.GetComponent<IconCardParameter>();
        if (iconComp == null)
        {
            RENTEVANDebug.Log("IconCardParameter fiell");
            return;
        }
        MenuCardParam param = iconComp.getMenuCardParam();
        if (param == null)
        {
            RENTEVANDebug.Log("MenuCardParam is null");
            return;
        }

        StartCoroutine(changeDetailScene(param));
    }

    /// <summary>
    /// Touch target given to empty cells past the end of the list in dataSetter, so tapping them
    /// has no effect.
    /// </summary>
    public void doNothing(GameObject iconObject)
    {

    }

    /// <summary>
    /// Passes the card and this scene's name to CharacterDetailScene through its static fields,
    /// then fades out and waits before switching, so the switch happens behind a finished fade.
    /// </summary>
    public IEnumerator changeDetailScene(MenuCardParam menuCardParam)
    {
        // 呼び元シーン名保存
        CharacterDetailScene.backSceneName = "CharacterSale";

        // 詳細表示するデータを記録
        CharacterDetailScene.s_MenuCardParam    = menuCardParam;
        CharacterDetailScene.s_isLockIcon       = false;

        isCharacterDetail = true;

        OverlayUIController.FadeOut(0.15f, 0f, 0f, 0f, 1f, false);
        yield return StartCoroutine(OverlayUIController.Instance.waitFade());

        // --- シーンを変更
        SceneManager.Instance.SetNextSceneOnCache("CharacterDetail", false);
    }

    // 合計金額計算を返します
    public int salePriceCalculation()
    {
        // Sums price over the selected cards. For example, prices of 100, 250 and 50 give 400, and
        // an empty selection gives 0.
        int sum = 0;
        foreach (MenuCardParam param in selectMaterialsList)
        {
            sum += param.price;
        }
        return sum;
    }

    /// <summary>
    /// Cell callback from PageManager. pos indexes menuCardParamList, and any pos at or past its
    /// count gets a blank cell that ignores touches. Every marker attribute is set explicitly in
    /// both branches, so nothing from data the cell showed earlier is left on it.
    /// </summary>
    private void dataSetter(GameObject obj, int pos)
    {
        okButton.normalSprite = (selectMaterialsList.Count > 0) ? "btn_blue" : "btn_gray";
        okButton.GetComponent<UISprite>().spriteName =
            (selectMaterialsList.Count > 0) ? "btn_blue" : "btn_gray";

        // Adds the parameter component the first time a cell object is seen and reuses it
        // afterwards.
        IconCardParameter cardinfo = (obj.GetComponent<IconCardParameter>() != null) ? obj.GetComponent<IconCardParameter>() : obj.AddComponent<IconCardParameter>();
        IconBase icon = obj.GetComponent<IconBase>();

        if (pos < menuCardParamList.Count)
        {
            MenuCardParam param = menuCardParamList[pos];
            cardinfo.setMenuCardParam(param);

            icon.setTouchEvent("shortTouchEvent", "longTouchEvent", gameObject);

            icon.setAtlas(iconAtlasLoader.AtlasFromCardName(param.resource), param.resource + "_iconlist");

            icon.setLv((int)param.level, param.LevelMax);

            // 共通
            icon.setAttribute(IconAttribute.AttributeType.TEXT, true);

            // The deck and auto-mission flags map to at most one of three badges: both, mission
            // only, or deck only.
            bool bOrganization  = GameDataCache.isDeckSet(param.instanceId);
            bool bMission       = GameDataCache.isDuringAutoMission(param.instanceId);

            icon.setAttribute(IconAttribute.AttributeType.ORGANIZATION_AND_MISSION, bOrganization && bMission);
            icon.setAttribute(IconAttribute.AttributeType.MISSION, !bOrganization && bMission);
            icon.setAttribute(IconAttribute.AttributeType.ORGANIZATION, bOrganization && !bMission);
            icon.setAttribute(IconAttribute.AttributeType.LOCK, (param.lock_status == 1) ? true : false);
            icon.setAttribute(IconAttribute.AttributeType.NEW, (param.new_status == 1) ? true : false);
            icon.setLimit(param.limitBreakCount);
            // For ATTACK, RECOVERY and HP the label shows that stat; every other sort shows the
            // level instead.
            switch (sortType)
            {
                case (SortType.ATTACK):
                    icon.setText(param.attack.ToString(), Color.white);

                    break;
                case (SortType.RECOVERY):
                    icon.setText(param.recovery.ToString(), Color.white);

                    break;
                case (SortType.HP):
                    icon.setText(param.hitpoint.ToString(), Color.white);
                    break;

                default:
                    icon.setAttribute(IconAttribute.AttributeType.TEXT, true);
                    icon.setLv((int)param.level, param.LevelMax);
                    break;
            }

            // 左下
            bool existList = selectMaterialsList.Contains(param);

            // Selected cards are grayed and checked. Unselected cards are grayed only when the
            // selection is full, which marks them as not addable.
            if (existList == true)
            {
                icon.setAttribute(IconAttribute.AttributeType.GLAY, true);
                icon.setAttribute(IconAttribute.AttributeType.CHECK, true);
            }
            else
            {
                icon.setAttribute(IconAttribute.AttributeType.CHECK, false);
                
                if (selectMaterialsList.Count < MAX_SELECT_NUM)
                {
                    icon.setAttribute(IconAttribute.AttributeType.GLAY, false);
                }
                else
                {
                    icon.setAttribute(IconAttribute.AttributeType.GLAY, true);
                }
            }
        }
        else
        {
            icon.setTouchEvent("doNothing", "doNothing", gameObject);

            cardinfo.setMenuCardParam(null);
            icon.setAtlas(atlas, "non_iconlist");

            // 必要な情報を削除する
            // 共通
            icon.setLv(0, 0);
            icon.setAttribute(IconAttribute.AttributeType.TEXT, false);
            icon.setAttribute(IconAttribute.AttributeType.GLAY, false);
            icon.setAttribute(IconAttribute.AttributeType.CHECK, false);
            icon.setAttribute(IconAttribute.AttributeType.ORGANIZATION, false);
            icon.setAttribute(IconAttribute.AttributeType.MISSION, false);
            icon.setAttribute(IconAttribute.AttributeType.ORGANIZATION_AND_MISSION, false);
            icon.setAttribute(IconAttribute.AttributeType.LOCK, false);
            icon.setAttribute(IconAttribute.AttributeType.NEW, false);
            icon.setLimit(0);

            icon.setText(string.Empty);
        }

        icon.resetTween();
    }

    public IEnumerator createIcon()
    {
        pageManager.DataSetter = dataSetter;

        // Rebuilds the eligible list from the cache, skipping any card whose lock_status is 1 or
        // that is set in a deck.
        menuCardParamList = new List<MenuCardParam>();
        // 表示する情報を取得
        foreach (var kvp in GameDataCache.cardInventorySlots)
        {
            if (kvp.Value.lock_status == 1 || GameDataCache.isDeckSet(kvp.Value.instanceId))
            {
                continue;
            }
            menuCardParamList.Add(kvp.Value);
        }

        yield return StartCoroutine(pageManager.Initialize(menuCardParamList.Count, itemPrefab));
        // Restores the last sort key and order from PlayerPrefs, defaulting to GET and order value
        // 1. It then syncs the sort window to them and sorts before the final redraw.
        sortType = (SortType)PlayerPrefs.GetInt(AppDefine.PLAYERPREFS_KEYS.SORT_CHARACTER_SALE_TYPE.ToString(), (int)SortType.GET);
        orderType = (SummarySortAlgorithm.OrderType)PlayerPrefs.GetInt(AppDefine.PLAYERPREFS_KEYS.SORT_CHARACTER_SALE_ORDER.ToString(), 1);
        sortWindow.initialize((int)orderType, (int)sortType);
        yield return StartCoroutine(sort(sortType, orderType));

        pageManager.refresh();
    }

    /// <summary>売却ボタン</summary>
    public void pushSaleButton()
    {
        // Ignored while a sale is pending or when nothing is selected.
        if (isSend == true)
            return;

        if (selectMaterialsList.Count <= 0)
        {
            return;
        }

        isSend = true;
        SoundManager.Instance.PlaySE("SE_Common2", 0.5f);
        // Confirmation order: the auto-mission popup comes first if any selected card is on an
        // auto mission, then the rare popup if any card has rare 2 or more, then the result popup,
        // whose Yes starts the sale.
        bool bNecessaryToConfirmAutoMission = false;
        foreach (MenuCardParam param in selectMaterialsList)
        {
            bool bIsDuringAutoMission = GameDataCache.isDuringAutoMission(param.instanceId);
            if (bIsDuringAutoMission == true)
            {
                bNecessaryToConfirmAutoMission = true;
                break;
            }
        }
        if (bNecessaryToConfirmAutoMission == true)
        {
            openAutoMissionPopup();
        }
        else
        {
            if (IsRareSelected() == true)
            {
                openRarePopup();
            }
            else
            {
                openResultPopup();
            }
        }
    }
    /// <summary>
    /// The total in the message is computed when the popup opens, from the current selection.
    /// </summary>
    public void openResultPopup()
    {
        resultPopup.open("出荷確認", "選択した家電少女をまとめてゴールドにします。\n合計" + salePriceCalculation() + "ゴールドです。\n本当によろしいですか？", gameObject, "startSendSale", "pushNoButton", selectMaterialsList);
    }
    public void openRarePopup()
    { 
        rarePopup.Open("レア以上の\n家電少女が含まれています。", "出荷後、選択された\n家電少女はなくなります。\n本当によろしいですか？", gameObject, "openResultPopup", "pushNoButton");
    }

    /// <summary>
    /// Chains to the rare popup or straight to the result popup, so a selection that meets both
    /// conditions sees all three dialogs in turn.
    /// </summary>
    public void openAutoMissionPopup()
    {
        if (IsRareSelected() == true)
        {
            autoMissionPopup.Open("出張中の家電少女が選択されています。", "出張が無効になりますがよろしいですか？", gameObject, "openRarePopup", "pushNoButton");
        }
        else
        {
            autoMissionPopup.Open("出張中の家電少女が選択されています。", "出張が無効になりますがよろしいですか？", gameObject, "openResultPopup", "pushNoButton");
        }
    }

    /// <summary>
    /// Returns true as soon as any selected card has a rare value of 2 or more, and false for an
    /// empty selection.
    /// </summary>
    private bool IsRareSelected()
    {
        bool bIsRare = false;
        foreach (MenuCardParam param in selectMaterialsList)
        {
            if (param.rare >= 2)
            {
                bIsRare = true;
                break;
            }
        }
        return bIsRare;
    }

    public void startSendSale()
    {
        StartCoroutine(sale());
    }

    /// <summary>売却</summary>
    public IEnumerator sale()
    {
        // After the request, success drops the sold cards from the cache, refreshes the panel,
        // rebuilds and re-sorts the list, clears the selection and updates the header money.
        // isSend is cleared whether or not the sale succeeded.
        yield return StartCoroutine(sendSale());

        if (receiveResultData != null && receiveResultData.isResult == true)
        {
            if(receiveResultData.buyList != null)
            {
                foreach(ulong id in receiveResultData.buyList)
                {
                    GameDataCache.deleteCardSlotParamByInstanceId(id);
                }
            }
            parameterPanal.setParameter(GameDataCache.cardInventorySlots.Count, GameDataCache.GUserStatus.inventoryMaxSlot, MAX_SELECT_NUM);
            yield return StartCoroutine(createIcon());
            // The selection is cleared only after createIcon has redrawn, so the page is refreshed
            // again below so that cells lose their check marks.
            selectMaterialsList.Clear();
            parameterPanal.setSelectNum(0);
            parameterPanal.setMoneyNum(0);
            headerAndFooter.setMoney(receiveResultData.afterMoney);

            pageManager.refresh();
            scrollView.ResetPosition();
        }

        okButton.normalSprite = (selectMaterialsList.Count > 0) ? "btn_blue" : "btn_gray";
        okButton.GetComponent<UISprite>().spriteName =
            (selectMaterialsList.Count > 0) ? "btn_blue" : "btn_gray";

        isSend = false;
    }

    private IEnumerator sendSale()
    {
        string message = string.Empty;
        // Joins the selected slot ids with commas. For example, slots 5, 12 and 40 give "5,12,40",
        // and a single slot gives just its id.
        for (int i = 0; i < selectMaterialsList.Count; i++)
        {
            MenuCardParam param = selectMaterialsList[i];
            if (i <= 0)
            {
                message = param.slotId.ToString();
            }
            else
            {
                message = message + "," + param.slotId.ToString();
            }
        }

        ConnectorManager.getInstance.createConnectInstance<ReceiveResultData>(
            17,
            RootDiffURL_Send,
            new List<P_GET> {
                new P_GET(0, "buyListData", message),
            });

        yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(17));

        // Reset first so that, if no connection finished, the result stays null, which sale treats
        // as a failure. With several finished connections, the last one's result is kept, and each
        // connection is deleted.
        receiveResultData = null;
        List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(17);

        if( clist.Count > 0) {
            foreach (CONNECTION_DATA c in clist) {
                receiveResultData = c.c. getResult<ReceiveResultData>();
                ConnectorManager.getInstance.deleteConnection(c);
            }
        }        

        if (receiveResultData != null)
        {
            // A failed result returns without touching the money or the cache.
            if (receiveResultData.isResult == false)
                yield break;

            headerAndFooter.setMoney(receiveResultData.afterMoney);
            if (receiveResultData.buyList != null)
            {
                foreach (ulong instanceId in receiveResultData.buyList)
                {
                    GameDataCache.deleteCardSlotParamByInstanceId(instanceId);
                }
            }
            StartCoroutine(SoundManager.Instance.PlaySEByAssetBundle("SE_CharacterSale1", 1f));
        }
    }

    /// <summary>アイコンのみの初期化（色系を戻す）</summary>
    public void iconReset(GameObject obj)
    {
        IconBase icon = obj.GetComponent<IconBase>();

        icon.setAttribute(IconAttribute.AttributeType.GLAY, false);
        icon.setAttribute(IconAttribute.AttributeType.CHECK, false);
    }

    /// <summary>
    /// Empties the selection, zeroes the panel counts, then redraws so that every cell loses its
    /// check and gray marks, and scrolls back to the start.
    /// </summary>
    public void resetIcon()
    {
        selectMaterialsList.Clear();
        parameterPanal.setSelectNum(0);
        parameterPanal.setMoneyNum(0);

        pageManager.refresh();

        scrollView.ResetPosition();
    }

    private void onGrayScale(GameObject obj)
    {
        IconBase icon = obj.GetComponent<IconBase>();

        if (icon == null)
        {
            return;
        }
        icon.setAttribute(IconAttribute.AttributeType.GLAY, true);
    }

    private void offGrayScale(GameObject obj)
    {
        IconBase icon = obj.GetComponent<IconBase>();
        if (icon == null)
        {
            return;
        }
        icon.setAttribute(IconAttribute.AttributeType.GLAY, false);
    }

    private void selectIconGrayScale()
    {
    }

    /// <summary>
    /// Stores the header and footer scene that the sale uses to show the updated money.
    /// </summary>
    public override void onCreateHeaderAndFooter()
    {
        headerAndFooter = SceneManager.Instance.getHeaderFooterScene();
    }

    /// <summary>
    /// No callback shared by all three confirmation popups. It closes the result popup if it is
    /// open and allows the sale button again.
    /// </summary>
    public void pushNoButton() {
        if(resultPopup.IsOpen) {
            resultPopup.close();
        }
        isSend = false;
    }
    
    /// <summary>
    /// Stores the key and order, sorts the list in place with the matching comparer, and redraws.
    /// It waits one frame before resetting the scroll position, then saves both values to
    /// PlayerPrefs so createIcon restores them next time. Inside the lambda, orderType is the
    /// parameter, which shadows the field.
    /// </summary>
    public IEnumerator sort(SortType type, SummarySortAlgorithm.OrderType orderType)
    {
        sortType = type;
        this.orderType = orderType;
        menuCardParamList.Sort(
            (param1, param2) =>
            {
                return sortAlgorithmList[(int)type](param1, param2, orderType);
            });
        pageManager.refresh();
        yield return null;
        scrollView.ResetPosition();

        PlayerPrefs.SetInt(AppDefine.PLAYERPREFS_KEYS.SORT_CHARACTER_SALE_ORDER.ToString(), (int)this.orderType);
        PlayerPrefs.SetInt(AppDefine.PLAYERPREFS_KEYS.SORT_CHARACTER_SALE_TYPE.ToString(), (int)sortType);
    }

    public void pushSort()
    {
        sortWindow.Open();
    }

    /// <summary>
    /// Relabels a cell for the current sort: the stat value for ATTACK, RECOVERY and HP, blank for
    /// RARE, and the level for the rest. It returns early for cells without an icon or a card.
    /// </summary>
    public void changeDrawLabel(GameObject obj)
    {
        IconBase icon = obj.GetComponent<IconBase>();
        if ( icon == null)
        {
            return;
        }
        MenuCardParam param = icon.GetComponent<IconCardParameter>().getMenuCardParam();
        if (param == null)
        {
            return;
        }
        switch (sortType)
        {
            case (SortType.ATTACK):
                icon.setText(param.attack.ToString());

                break;
            case (SortType.RECOVERY):
                icon.setText(param.recovery.ToString());

                break;
            case (SortType.HP):
                icon.setText(param.hitpoint.ToString());
                break;
            case (SortType.RARE):
                icon.setText(string.Empty);
                break;
            default:
                icon.setAttribute(IconAttribute.AttributeType.TEXT, true);
                icon.setLv((int)param.level, param.LevelMax);
                break;
        }
    }

    /// <summary>
    /// Plays the scene tweens forward on entry or backward on exit, and waits until they finish.
    /// </summary>
    private IEnumerator tweenPlay(bool isForward)
    {
        tweenerController.Play(isForward);
        yield return StartCoroutine(tweenerController.WaitTween());
    }
}
