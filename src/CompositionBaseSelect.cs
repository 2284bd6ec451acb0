/*
 * Lists the cards that can serve as a composition base and lets the player pick one. initialize
 * clears the previous selection, filters GameDataCache.cardInventorySlots into charaList, and
 * restores the saved sort type and order from PlayerPrefs. It then sorts and either opens the
 * empty popup or builds the paged list, whose rows dataSetter fills. A short tap fetches the
 * card's master data and stores the card in CompositionData; transition then loads its rank table
 * and swaps this view for the standby window. A long tap opens the detail scene, and sort changes
 * are saved back to PlayerPrefs before the pages refresh.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CompositionBaseSelect : SortRunnable {
    // Sort iType...
    public enum SortKind : int {
        GET             = 0,
        NO              = 1,
        ATTACK			= 2,
        HP              = 3,
        ATTRIBUTE       = 4,
        LV				= 5,
        FAVORITE       	= 6,
        RECOVERY		= 7,
        RARE            = 8,
        PRODUCT         = 9,
        LOVE            = 10
    }

    public CompositionScene scene;
    public UnityEngine.GameObject summaryObject;
    public IconAtlasLoader iconAtlasLoader;
    public CompositionStanby stanbayWindow;
    public PopupSimple nonePopupWindow;
    [SerializeField]
    private CompositionCharacterParameterWindow parameterWindow;
    [SerializeField]
    private SortPopupWindow sortWindow;
    /// <summary>
    /// This stops a second tap from starting another master-data fetch while one is still running.
    /// </summary>
    private bool isShortTouching = false;

    private void dataSetter(UnityEngine.GameObject obj, int pos) {
        // The page pool can hold more objects than there are cards, so rows past charaList are
        // hidden.
        obj.SetActive((pos < charaList.Count));
        if (pos < charaList.Count) {

            MenuCardParam param = charaList[pos];

            IconCardParameter cardParameter = obj.GetComponent<IconCardParameter>();
            // Pooled icons without the component get one added on first use.
            if (cardParameter == null) cardParameter = obj.AddComponent<IconCardParameter>();
            cardParameter.setMenuCardParam(param);

            IconBase icon = obj.GetComponent<IconBase>();
            icon.setTouchEvent("shortTouchEvent", "longTouchEvent", this.gameObject);

            icon.setAtlas(iconAtlasLoader.AtlasFromCardName(param.resource), param.resource + "_iconlist");
            icon.setAttribute(IconAttribute.AttributeType.TEXT, true);
            icon.setAttribute(IconAttribute.AttributeType.ORGANIZATION, GameDataCache.isDeckSet(param.instanceId));
            icon.setAttribute(IconAttribute.AttributeType.LOCK, (param.lock_status == 1));
            icon.setAttribute(IconAttribute.AttributeType.NEW, (param.new_status == 1u));
            icon.setLimit(param.limitBreakCount);

            // The love badge is shown only while sorting by LOVE.
            icon.setAttribute(IconAttribute.AttributeType.LOVE, ((sortType == (int)SortKind.LOVE) ? true : false));

            // The overlay text follows the sort key. Attack, recovery and HP sorts show that
            // number, LOVE shows a love count instead of text, and every other sort shows level
            // against max level.
            switch ((SortKind)sortType) {
                case SortKind.ATTACK:
                    icon.setText(param.attack.ToString(), Color.white);
                    break;

                case SortKind.RECOVERY:
                    icon.setText(param.recovery.ToString(), Color.white);
                    break;

                case SortKind.HP:
                    icon.setText(param.hitpoint.ToString(), Color.white);
                    break;

                case SortKind.LOVE:
                    icon.setText(string.Empty);
                    icon.setLoveCount((int)param.love, IconAttribute.AttributeType.LOVE);
                    break;

                default:
                    icon.setAttribute(IconAttribute.AttributeType.TEXT, true);
                    icon.setLv((int)param.level, (int)param.LevelMax);
                    break;
            }
        }
    }

    public IEnumerator initialize() {
        pageManager.DataSetter = dataSetter;

        if (nonePopupWindow.IsOpen) {
            nonePopupWindow.Close();
        }

        // The previous base choice and material list are cleared, so each entry to this view
        // starts with nothing selected.
        CompositionData.s_SelectIcon = null;
        charaList.Clear();

        scene.materialListClear();

#region ハート目的の進化カードの場合は進化不可カードにしない対応
        foreach (KeyValuePair<ulong, MenuCardParam> kvp in GameDataCache.cardInventorySlots)
	    {
			//ハート進化、限界突破進化はベースカードリストから除外する
			if (kvp.Value.card_category == AppDefine.CardCategory.CATEGORY_POWER_UP || kvp.Value.card_category == AppDefine.CardCategory.CATEGORY_EVOLUTION) continue;

            // Cards below max level always qualify. A max-level card is dropped at 4 or more limit
            // breaks. If it also has a limit-break sub list, it is kept only when the inventory
            // holds at least 2 cards whose manageId appears in that list, with duplicates counted.
            // For example, with sub list {A}, two A cards keep it and one A card drops it.
            if (kvp.Value.level >= kvp.Value.LevelMax) {
				if(kvp.Value.limitBreakCount >= 4) continue;
				if(GameDataCache.LBSubList.ContainsKey(kvp.Value.manageId)){
					int hasCount = 0;
					foreach (ulong lbSubId in GameDataCache.LBSubList[kvp.Value.manageId]){
						foreach (KeyValuePair<ulong, MenuCardParam> card in GameDataCache.cardInventorySlots)
						{
							if(card.Value.manageId == lbSubId){
								hasCount++;
							}
							// Counting stops once the count passes 2, because only reaching 2
							// matters.
							if(hasCount > 2){break;}
						} if(hasCount > 2){break;}
					} if(hasCount < 2) continue;
				}
			}
		    charaList.Add(kvp.Value);
	    }
#endregion

        // When nothing is saved, the list sorts by LV with order value 1.
        sortType = PlayerPrefs.GetInt(AppDefine.PLAYERPREFS_KEYS.SORT_COMPOSITION_BASE_TYPE.ToString(), (int)SortKind.LV);
        orderType = (SummarySortAlgorithm.OrderType)PlayerPrefs.GetInt(AppDefine.PLAYERPREFS_KEYS.SORT_COMPOSITION_BASE_ORDER.ToString(), 1);
        sortWindow.initialize((int)orderType, sortType);
        // The list is sorted before the pages are built, so rows appear in sorted order.
        yield return StartCoroutine(sort(sortType, orderType));

        onSortCallBack = this.onSortEvent;

        // An empty list shows the popup instead of building pages.
        if (charaList.Count == 0) {
            nonePopupWindow.Open();
        } else {
            yield return StartCoroutine(pageManager.Initialize(charaList.Count, summaryObject));
        }
    }

    public void setSortAlgorithm() {
        sortListClear();
        setSortAlgorithm(new SortRunnable.SortAlgorithm(CardSortAlgorithm.sortAlgorithm_get_time));
        setSortAlgorithm(new SortRunnable.SortAlgorithm(CardSortAlgorithm.sortAlgorithm_sort_no));
        setSortAlgorithm(new SortRunnable.SortAlgorithm(CardSortAlgorithm.sortAlgorithm_attack));
        setSortAlgorithm(new SortRunnable.SortAlgorithm(CardSortAlgorithm.sortAlgorithm_hitpoint));
        setSortAlgorithm(new SortRunnable.SortAlgorithm(CardSortAlgorithm.sortAlgorithm_attribute));
        setSortAlgorithm(new SortRunnable.SortAlgorithm(CardSortAlgorithm.sortAlgorithm_level));
        setSortAlgorithm(new SortRunnable.SortAlgorithm(CardSortAlgorithm.sortAlgorithm_favorite));
        setSortAlgorithm(new SortRunnable.SortAlgorithm(CardSortAlgorithm.sortAlgorithm_recovery));
        setSortAlgorithm(new SortRunnable.SortAlgorithm(CardSortAlgorithm.sortAlgorithm_rare));
        setSortAlgorithm(new SortRunnable.SortAlgorithm(CardSortAlgorithm.sortAlgorithm_product));
        setSortAlgorithm(new SortRunnable.SortAlgorithm(CardSortAlgorithm.sortAlgorithm_love));
    }

    /// <summary>
    /// アイコン押下時
    /// </summary>
    public void shortTouchEvent(UnityEngine.GameObject iconObject) {
        // Taps are ignored while a fetch started by an earlier tap is still pending.
        if (isShortTouching) {
            return;
        }
        isShortTouching = true;
        IconCardParameter param = iconObject.GetComponent<IconCardParameter>();
        if (param == null) {
            MBEDebug.Log("IconCardParameter is null");
            return;
        }

        MenuCardParam menuCardParam = param.getMenuCardParam();
        if (menuCardParam == null) {
            MBEDebug.Log("MenuCardParam is null");
            return;
        }

        // Master data is fetched on every tap and attached to the card before it becomes the
        // selection.
        StartCoroutine(GameDataCache.getMasterDataByManageId(menuCardParam.manageId, delegate(CardMasterParams result){
            menuCardParam.master = result;
            CompositionData.s_SelectIcon = menuCardParam;
            // The limit-break count from before composition is stored alongside the selection.
            CompositionData.s_beforeLimitBreakCount = menuCardParam.limitBreakCount;
            pushCharacterSelectButton();
            // 処理後、多重起動を解除する
            isShortTouching = false;
        }));
    }

    /// <summary>
    /// アイコン長押し時
    /// </summary>
    public void longTouchEvent(UnityEngine.GameObject iconObject) {
        IconCardParameter param = iconObject.GetComponent<IconCardParameter>();
        if (param == null) {
            MBEDebug.Log("IconCardParameter fiell");
            return;
        }

        MenuCardParam menuCardParam = param.getMenuCardParam();
        if (menuCardParam == null) {
            MBEDebug.Log("MenuCardParam is null");
            return;
        }

        // A long tap has no repeat guard and goes straight to the detail scene for this card.
        StartCoroutine(scene.changeDetailScene(menuCardParam, iconObject));
    }

    public void pushCharacterSelectButton() {
        StartCoroutine(transition());
    }

    public IEnumerator transition() {
        // The rank table for the selected card's growth id is loaded before the standby window is
        // initialized.
        yield return StartCoroutine(GameDataCache.getCacheConnector.getRankMasterList(CompositionData.s_SelectIcon.master.m_growth_id));

        stanbayWindow.gameObject.SetActive(true);
        stanbayWindow.initialize();
        stanbayWindow.OpenAnimation();

        // This list view is hidden only after the standby window has been activated and started
        // opening.
        this.gameObject.SetActive(false);
    }

    public void closeCharacterParameterWindow() {
        parameterWindow.Close();
    }

    public void finish() {
        CompositionData.s_SelectIcon = null;
    }

    public void pushSort() {
        sortWindow.Open();
    }

    public void onSortEvent() {
        // Both sort settings are saved so the next initialize restores them.
        PlayerPrefs.SetInt(AppDefine.PLAYERPREFS_KEYS.SORT_COMPOSITION_BASE_ORDER.ToString(), (int)orderType);
        PlayerPrefs.SetInt(AppDefine.PLAYERPREFS_KEYS.SORT_COMPOSITION_BASE_TYPE.ToString(), sortType);
        pageManager.refresh();
    }
}
