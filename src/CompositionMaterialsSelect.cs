/*
 * Lets the player pick up to ten material cards to feed into a chosen base card, and keeps the
 * preview of the gained experience, the cost and the resulting level up to date. setParameter
 * builds the candidate list from the inventory, restores the saved sort and fills the pages
 * through dataSetter. Touch handlers add or remove cards in the shared CompositionData selection
 * lists and then recompute totals and the level preview. isSelectAll decides whether every card is
 * selectable or only those listed in GameDataCache.LBSubList for the base card.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class CompositionMaterialsSelect : SortRunnable
{
    /// <summary>
    /// dataSetter casts the saved int sortType to this enum; the member order matches the order in
    /// which setSortAlgorithm registers the sort algorithms, from GET = 0 to LOVE = 10.
    /// </summary>
    public enum MaterialSortType
    {
        GET,
        NO,
        ATTACK,
        HP,
        ATTRIBUTE,
        LV,
        FAVORITE,
        RECOVERY,
        RARE,
        PRODUCT,
        LOVE,
    }

    public GameObject summaryObject;//子画面
    public IconAtlasLoader iconAtlasLoader;
    public SortPopupWindow sortWindow;  //子画面
    public CompositionScene scene;      //親画面

    public CompositionMaterialsParamWindow paramWindow;
    public PopupSimple nonePopupWindow;

    /// <summary>
    /// When false, only cards whose manageId appears in LBSubList for the base card stay ungrayed;
    /// it is false only while the base is at LevelMax and no such card is selected.
    /// </summary>
    bool isSelectAll;
    /// <summary>
    /// Upper bound on CompositionData.s_SelectMaterialsList; once it holds this many cards, every
    /// unselected icon is grayed.
    /// </summary>
    private int MAX_SELECT_NUM = 10;
    [SerializeField]
    private UILabel expText;

    /// <summary>
    /// Page callback that fills one pooled icon object for position pos in charaList, setting its
    /// text by the current sort and its gray and number marks from the shared selection.
    /// </summary>
    void dataSetter(GameObject obj, int pos)
    {
        // Slots past the end of charaList are hidden and left untouched.
        obj.SetActive(pos < charaList.Count);
        IconCardParameter iconCardParam = obj.GetComponent<IconCardParameter>();
        // Pooled objects may lack the parameter component, so it is added on first use.
        if (iconCardParam == null) iconCardParam = obj.AddComponent<IconCardParameter>();
        IconBase iconBase = obj.GetComponent<IconBase>();

        if (pos < charaList.Count)
        {
            iconCardParam.setMenuCardParam(charaList[pos]);
            iconBase.setTouchEvent("shortTouchEvent", "longTouchEvent", this.gameObject);
            iconBase.setAtlas(iconAtlasLoader.AtlasFromCardName(charaList[pos].resource), charaList[pos].resource + "_iconlist");

            iconBase.setAttribute(IconAttribute.AttributeType.NEW, charaList[pos].new_status == 1);
            iconBase.setLimit(charaList[pos].limitBreakCount);
            iconBase.setAttribute(IconAttribute.AttributeType.LOVE, sortType == (int)MaterialSortType.LOVE);
            bool isDuringAutoMission = GameDataCache.isDuringAutoMission( charaList[ pos ].instanceId );
            iconBase.setAttribute( IconAttribute.AttributeType.MISSION, isDuringAutoMission );

            // The caption follows the active sort: attack, recovery or HP as a number, a love
            // count for LOVE, and level out of LevelMax for every other sort type.
            switch ((MaterialSortType)sortType)
            {
                case MaterialSortType.ATTACK:
                    iconBase.setText(charaList[pos].attack.ToString(), Color.white);
                    break;

                case MaterialSortType.RECOVERY:
                    iconBase.setText(charaList[pos].recovery.ToString(), Color.white);
                    break;

                case MaterialSortType.HP:
                    iconBase.setText(charaList[pos].hitpoint.ToString(), Color.white);
                    break;

                case MaterialSortType.LOVE:
                    iconBase.setText(string.Empty);
                    iconBase.setLoveCount((int)charaList[pos].love, IconAttribute.AttributeType.LOVE);
                    break;

                default:
                    iconBase.setAttribute(IconAttribute.AttributeType.TEXT, true);
                    iconBase.setLv((int)charaList[pos].level, (int)charaList[pos].LevelMax);
                    break;
            }

            // Selection is looked up by the card parameter instance, so index is -1 for an
            // unselected card and otherwise gives its selection order.
            int index = CompositionData.s_SelectMaterialsList.IndexOf(obj.GetComponent<IconCardParameter>().getMenuCardParam());
            bool isLoveLevelUp = CompositionData.s_SelectMaterialsList.Contains(obj.GetComponent<IconCardParameter>().getMenuCardParam());

            // A selected card is grayed and shows its 1-based order, so the third card picked
            // (index 2) shows 3.
            if (isLoveLevelUp)
            {
                iconBase.setAttribute(IconAttribute.AttributeType.NUMBER, true);
                iconBase.setAttribute(IconAttribute.AttributeType.GLAY, true);
                iconBase.setNumber(index + 1);
            }
            else
            {
                iconBase.setAttribute(IconAttribute.AttributeType.NUMBER, false);
                iconBase.setAttribute(IconAttribute.AttributeType.GLAY, CompositionData.s_SelectMaterialsList.Count == MAX_SELECT_NUM);
            }

            // This loop overrides the gray state set above: a card found in the base card's
            // LBSubList entry is ungrayed and any other card is grayed; an empty entry leaves the
            // earlier state.
            if (!isSelectAll)
            {

                for (int j = 0; j < GameDataCache.LBSubList[CompositionData.s_SelectIcon.manageId].Length; j++)
                {
                    if (charaList[pos].manageId == GameDataCache.LBSubList[CompositionData.s_SelectIcon.manageId][j])
                    {
                        iconBase.setAttribute(IconAttribute.AttributeType.GLAY, false);
                        break;
                    }
                    iconBase.setAttribute(IconAttribute.AttributeType.GLAY, true);
                }
            }
            else
            {
                // Same marks as above without renumbering: selected cards are grayed with a
                // number, and others are grayed only when the selection is full.
                if (index >= 0)
                {
                    iconBase.setAttribute(IconAttribute.AttributeType.NUMBER, true);
                    iconBase.setAttribute(IconAttribute.AttributeType.GLAY, true);
                }
                else
                {
                    iconBase.setAttribute(IconAttribute.AttributeType.NUMBER, false);
                    iconBase.setAttribute(IconAttribute.AttributeType.GLAY, CompositionData.s_SelectMaterialsList.Count == MAX_SELECT_NUM);
                }

            }
        }
    }

    /// <summary>
    /// Coroutine that prepares the screen for the base card in CompositionData.s_SelectIcon; it
    /// stops with a logged error when no base is set.
    /// </summary>
    public IEnumerator setParameter()    //素材画面の親画面からパラメーター渡す遷移時
    {
        // The delegate is set before any exit so later page refreshes go through dataSetter.
        pageManager.DataSetter = this.dataSetter;

        if (CompositionData.s_SelectIcon == null)
        {
            MBEDebug.LogError("CompositionMaterialsSelect:NoneSelectIcon");
            yield break;
        }

        // Resets the parameter window and totals and closes the empty popup before the list is
        // rebuilt.
        initialize();
		//Clear
		charaList.Clear();
		
		//Add
		foreach (var kvp in GameDataCache.cardInventorySlots)
		{
			// Candidates exclude evolution-category cards, locked cards, cards in a deck and the
			// base card itself.
			if (kvp.Value.card_category == AppDefine.CardCategory.CATEGORY_EVOLUTION)
			{
				continue;
			}

            if (kvp.Value.lock_status == 1 || GameDataCache.isDeckSet(kvp.Value.instanceId))
			{
				continue;
			}

            if (kvp.Value.instanceId == CompositionData.s_SelectIcon.instanceId)
            {
                continue;
            }

			charaList.Add(kvp.Value);
		}
	
        // The stored sort type defaults to 0 (GET) and the order to 1; these are the same keys
        // onSortEvent writes.
        sortType = (int)PlayerPrefs.GetInt((AppDefine.PLAYERPREFS_KEYS.SORT_COMPOSITION_MATERIAL_TYPE).ToString(), 0);
        orderType = (SummarySortAlgorithm.OrderType)PlayerPrefs.GetInt((AppDefine.PLAYERPREFS_KEYS.SORT_COMPOSITION_MATERIAL_ORDER).ToString(), 1);
        sortWindow.initialize((int)orderType, sortType);
		
        // The list is sorted before pageManager.Initialize below, so pages are filled in the saved
        // order.
        yield return StartCoroutine(sort(sortType, orderType, true));

        // A base below its level cap accepts any card; at the cap only LBSubList cards are
        // allowed, unless one is already selected.
        if (CompositionData.s_SelectIcon.level >= CompositionData.s_SelectIcon.LevelMax)
        {
            isSelectAll = false;
        }
        else
        {
            isSelectAll = true;
        }

        if (!isSelectAll)
        {

            for (int i = 0; i < CompositionData.s_SelectMaterialsList.Count; i++)
            {
                for (int j = 0; j < GameDataCache.LBSubList[CompositionData.s_SelectIcon.manageId].Length; j++)
                {
                    if (CompositionData.s_SelectMaterialsList[i].manageId == GameDataCache.LBSubList[CompositionData.s_SelectIcon.manageId][j])
                    {
                        isSelectAll = true;
                        break;
                    }
                }
            }
        }

        paramWindow.setParameter(GameDataCache.GUserStatus.inventoryMaxSlot, GameDataCache.cardInventorySlots.Count);
        paramWindow.initialize();

        // Totals are zeroed and recomputed from the current selection, which can already hold
        // cards when coming back from the result screen.
        CompositionData.s_CompositionSumExp = 0;
        CompositionData.s_CompositionPrice = 0;

        sumExpCalculation();
        compositionPriceCalculation();
        //LevelUp
        paramWindow.setLabelUp(levelCalculation());

        // With no candidates the empty popup opens and the page list is not initialized.
        if (charaList.Count <= 0)
        {
            nonePopupWindow.Open();
        }
        else
        {
            yield return StartCoroutine(pageManager.Initialize(charaList.Count, summaryObject, null, false));
            pageManager.reposition();
        }
    }

    //--------------------------------------------------------------------------------------------
    public void listClear()
    {
        CompositionData.s_SelectMaterialsObjectList.Clear();
        CompositionData.s_SelectMaterialsList.Clear();
    }

    ///<summary>
    ///親コンポーネントからのイベント
    ///getParam後の、初期化
    ///</summary>
    public void initialize()
    {
        // Re-zeroes and recomputes totals, then updates the level label from them.
        paramWindow.initialize();

        CompositionData.s_CompositionSumExp = 0;
        CompositionData.s_CompositionPrice = 0;

        sumExpCalculation();
        compositionPriceCalculation();

        paramWindow.setLabelUp(levelCalculation());
        // levelCalculation can lower s_CompositionSumExp when the cap is reached; recomputing here
        // replaces that value with the full uncapped sum.
        sumExpCalculation();
        compositionPriceCalculation();

        // Closes the empty popup left open by an earlier setParameter call.
        if (nonePopupWindow.IsOpen)
        {
            nonePopupWindow.Close();
        }
    }

    /// <summary>
    /// Registers the sort algorithms in the same order as MaterialSortType, so a sortType value
    /// picks the matching comparer.
    /// </summary>
    public void setSortAlgorithm()
    {
        //Clear
        sortListClear();

        //Add
        setSortAlgorithm(new SortAlgorithm(CardSortAlgorithm.sortAlgorithm_get_time));
        setSortAlgorithm(new SortAlgorithm(CardSortAlgorithm.sortAlgorithm_sort_no));
        setSortAlgorithm(new SortAlgorithm(CardSortAlgorithm.sortAlgorithm_attack));
        setSortAlgorithm(new SortAlgorithm(CardSortAlgorithm.sortAlgorithm_hitpoint));
        setSortAlgorithm(new SortAlgorithm(CardSortAlgorithm.sortAlgorithm_attribute));
        setSortAlgorithm(new SortAlgorithm(CardSortAlgorithm.sortAlgorithm_level));
        setSortAlgorithm(new SortAlgorithm(CardSortAlgorithm.sortAlgorithm_favorite));
        setSortAlgorithm(new SortAlgorithm(CardSortAlgorithm.sortAlgorithm_recovery));
        setSortAlgorithm(new SortAlgorithm(CardSortAlgorithm.sortAlgorithm_rare));
        setSortAlgorithm(new SortAlgorithm(CardSortAlgorithm.sortAlgorithm_product));
        setSortAlgorithm(new SortAlgorithm(CardSortAlgorithm.sortAlgorithm_love));
		// After each sort, onSortEvent refreshes the pages and saves the choice.
		onSortCallBack = onSortEvent;
    }

    /// <summary>
    /// Toggles selection of a tapped icon; the gray mark is used to tell selected or unavailable
    /// cards from selectable ones.
    /// </summary>
    public void shortTouchEvent(GameObject obj)
    {
        IconBase iconBase = obj.GetComponent<IconBase>();
		
		if(null == iconBase)
			return;

        bool isGlay = iconBase.isAttributeActive(IconAttribute.AttributeType.GLAY);

        //選択されているoject
        if (isGlay)
        {
            // A gray icon that is not in the selection is unavailable, so the tap is ignored.
            if (!CompositionData.s_SelectMaterialsList.Contains(obj.GetComponent<IconCardParameter>().getMenuCardParam()))
            {
                return;
            }

            iconBase.setAttribute(IconAttribute.AttributeType.GLAY, false);
            iconBase.setAttribute(IconAttribute.AttributeType.NUMBER, false);
            // The object list and the parameter list are updated together so that position i in
            // one matches position i in the other, which resetNumber relies on.
            CompositionData.s_SelectMaterialsObjectList.Remove(obj);
            CompositionData.s_SelectMaterialsList.Remove(obj.GetComponent<IconCardParameter>().getMenuCardParam());

            resetCalculation();


            // Checks whether any remaining material is listed in LBSubList for the base card.
            bool ischgAll = false;
            for (int i = 0; i < CompositionData.s_SelectMaterialsList.Count; i++)
            {
                for (int j = 0; j < GameDataCache.LBSubList[CompositionData.s_SelectIcon.manageId].Length; j++)
                {
                    if (CompositionData.s_SelectMaterialsList[i].manageId == GameDataCache.LBSubList[CompositionData.s_SelectIcon.manageId][j])
                    {
                        ischgAll = true;
                        break;
                    }
                }
            }

            // With no such material left and the base at its cap, reset clears the whole selection
            // and the screen returns to LBSubList-only mode.
            if (!ischgAll)
            {
                if (CompositionData.s_SelectIcon.level >= CompositionData.s_SelectIcon.LevelMax)
                {
                    reset();
                    isSelectAll = false;
                }
            }


        }
        //選択されていないobject
        else
        {


            // Taps on an ungrayed icon are ignored once ten cards are selected.
            if (CompositionData.s_SelectMaterialsList.Count < MAX_SELECT_NUM)
            {

                iconBase.setAttribute(IconAttribute.AttributeType.GLAY, true);
                iconBase.setAttribute(IconAttribute.AttributeType.NUMBER, true);
                CompositionData.s_SelectMaterialsObjectList.Add(obj);
                CompositionData.s_SelectMaterialsList.Add(obj.GetComponent<IconCardParameter>().getMenuCardParam());
                resetCalculation();


                // Picking an LBSubList card opens every card for selection.
                for (int i = 0; i < CompositionData.s_SelectMaterialsList.Count; i++)
                {
                    for (int j = 0; j < GameDataCache.LBSubList[CompositionData.s_SelectIcon.manageId].Length; j++)
                    {
                        if (CompositionData.s_SelectMaterialsList[i].manageId == GameDataCache.LBSubList[CompositionData.s_SelectIcon.manageId][j])
                        {
                            isSelectAll = true;
                            break;
                        }
                    }
                }
            }
        }
        // The label and pages are refreshed for both branches, so gray and number marks are
        // rebuilt by dataSetter.
        paramWindow.setLabelUp(levelCalculation());
        pageManager.refresh();
    }

    /// <summary>
    /// Sums powerup_exp over the selection, with a 1.5 multiplier for cards sharing the base card's
    /// attribute, truncating each card's share: 101 at the same attribute adds 151, and 100 at
    /// another attribute adds 100.
    /// </summary>
    public void sumExpCalculation()
    {
        int temp = 0;
        foreach (MenuCardParam param in CompositionData.s_SelectMaterialsList)
        {
            float z = 1.0f;
            if (CompositionData.s_SelectIcon.attribute == param.attribute)
            {
                z = 1.5f;
            }
            temp += (int)(param.powerup_exp * z);
        }
        CompositionData.s_CompositionSumExp = temp;
    }

    public void compositionPriceCalculation()
    {
        if (CompositionData.s_SelectIcon == null)
        {
            CompositionData.s_CompositionPrice = 0;
            return;
        }
        // Cost is base level times material count times 100, so a level 12 base with 3 materials
        // costs 3600.
        CompositionData.s_CompositionPrice = (int)CompositionData.s_SelectIcon.level * CompositionData.s_SelectMaterialsList.Count * 100;
    }

    public void resetCalculation()
    {
        sumExpCalculation();
        compositionPriceCalculation();
    }

    public void resetNumber()
    {
        // Numbers follow the object list order, starting at 1.
        for (int i = 0; i < CompositionData.s_SelectMaterialsObjectList.Count; i++)
        {
            CompositionData.s_SelectMaterialsObjectList[i].GetComponent<IconBase>().setNumber(i + 1);
        }
    }

    /// <summary>
    /// Empties both selection lists, then recomputes the now-zero totals and refreshes the level
    /// label and pages.
    /// </summary>
    public void resetIcon()
    {
        listClear();
        resetCalculation();
        paramWindow.setLabelUp(levelCalculation());
        pageManager.refresh();
    }

    public void finish()
    {

    }

    ///<summary>
    ///レベル計算
    ///親コンポーネントからのイベント
    ///</summary>
    public uint levelCalculation()
    {
        // Predicts the base card's level after feeding the selection, and may lower
        // s_CompositionSumExp to the experience that level needs; it returns 0 when the rank table
        // or base is missing.
        if (CompositionStanby.s_RankMasterList == null || CompositionData.s_SelectIcon == null)
        {

            return 0;
        }



        uint rank = 0;

        // Walks the rank table in list order and keeps the last rank whose value is within base
        // exp plus gained exp, stopping at the first entry above it.
        foreach (RankMaster master in CompositionStanby.s_RankMasterList)
        {

            if (master.value > CompositionData.s_SelectIcon.exp + CompositionData.s_CompositionSumExp)
            {
                break;
            }

            rank = master.rank;
        }

        int _selectMaterialLBCnt = 0;

        // Counts selected materials found in LBSubList for the base card, once per match.
        foreach (MenuCardParam param in CompositionData.s_SelectMaterialsList)
        {
            foreach (ulong manage in GameDataCache.LBSubList[CompositionData.s_SelectIcon.manageId])
            {
                if (param.manageId == manage)
                {
                    _selectMaterialLBCnt++;
                }
            }
        }

        int _currentLBCnt = CompositionData.s_SelectIcon.limitBreakCount + _selectMaterialLBCnt;


        // The limit break count is capped at 4.
        if (_currentLBCnt > 4)
        {
            _currentLBCnt = 4;
        }
        

			// The cap grows by 5 per limit break: a default of 40 with 1 break on the base and 1
			// selected LBSubList material gives 40 + 2 * 5 = 50.
			int _maxLv = (int)(CompositionData.s_SelectIcon.level_max_default + ( _currentLBCnt * 5));
		
        // At or past the cap, the rank is clamped and the gained-exp text turns red.
        if (_maxLv <= rank)
        {
            rank = (uint)_maxLv;

            expText.color = Color.red;

            uint _requiredExp = 0;

            foreach (RankMaster master in CompositionStanby.s_RankMasterList)
            {
                if (master.rank == rank)
                {
                    _requiredExp = master.value;
                }
            }

            // Excess experience is cut: with 5000 needed for the capped rank, base exp 4000 and
            // 1500 gained, s_CompositionSumExp becomes 1000.
            if (_requiredExp != 0 && _requiredExp < CompositionData.s_SelectIcon.exp + CompositionData.s_CompositionSumExp)
            {
                CompositionData.s_CompositionSumExp = (int)(_requiredExp - CompositionData.s_SelectIcon.exp);
            }
        }
        else
        {
            expText.color = new Color(0.94f, 0.86f, 0.07f, 1);
        }

        // A rank of 0 means no table entry was reached, so the current base level is returned.
        return rank <= 0 ? CompositionData.s_SelectIcon.level : rank;
    }

    /// <summary>
    /// A long press opens the detail screen for the card, logging and returning when the icon lacks
    /// a card parameter.
    /// </summary>
    public void longTouchEvent(GameObject iconObject)
    {
        MBEDebug.Log("CardLongTouch");
        IconCardParameter cardParam = iconObject.GetComponent<IconCardParameter>();
        if (cardParam == null)
        {
            MBEDebug.Log("IconCardParameter fiell");
            return;
        }
        MenuCardParam param = cardParam.getMenuCardParam();
        if (param == null)
        {
            MBEDebug.Log("MenuCardParam is null");
            return;
        }
        StartCoroutine(changeDetailScene(param));
    }

    public IEnumerator changeDetailScene(MenuCardParam menuCardParam)
    {
        // These static fields are set before the scene change so the detail scene shows this card,
        // unlocked, and leads back to Composition.
        CharacterDetailScene.backSceneName = "Composition";
        CharacterDetailScene.s_MenuCardParam = menuCardParam;
        CharacterDetailScene.s_isLockIcon = false;
        CompositionScene.isCharacterDetail = true;
        // The scene switches only after the fade-out finishes.
        OverlayUIController.FadeOut(0.15f, 0.0f, 0.0f, 0.0f, 1.0f, false);
        yield return StartCoroutine(SingletonMonoBehaviour<OverlayUIController>.Instance.waitFade());
        SceneManager.Instance.SetNextSceneOnCache("CharacterDetail", false);
    }

    public void pushSort()
    {
        sortWindow.Open();
    }

    /// <summary>
    /// Resets totals, then clears the selection and refreshes.
    /// </summary>
    public void reset()
    {
        initialize();
        resetIcon();
    }

    /// <summary>
    /// onSortCallBack
    /// </summary>
    public void onSortEvent()
    {
        // Saves the current order and type under the keys setParameter reads on the next visit.
        pageManager.refresh();
        PlayerPrefs.SetInt((AppDefine.PLAYERPREFS_KEYS.SORT_COMPOSITION_MATERIAL_ORDER).ToString(), (int)orderType);
        PlayerPrefs.SetInt((AppDefine.PLAYERPREFS_KEYS.SORT_COMPOSITION_MATERIAL_TYPE).ToString(), sortType);
    }

    public void CloseAnimation()
    {
        // Uses the first MultiTweenerController on this object; false plays the closing tween.
        MultiTweenerController mTween = GetComponents<MultiTweenerController>()[0];
        mTween.Play(false);
    }

    public void OpenAnimation()
    {
        // The level label is recomputed before the screen opens, as the selection may have
        // changed.
        paramWindow.setLabelUp(levelCalculation());
        MultiTweenerController mTween = GetComponents<MultiTweenerController>()[0];
        mTween.Play(true);
    }

}
