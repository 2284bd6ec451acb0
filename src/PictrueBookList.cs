/*
 * Shows picture-book cards in a paged grid. initialize sorts the cards by number, loads one icon
 * atlas per distinct resource, and gives dataSetter to pageManager. pageManager then calls
 * dataSetter for each slot, indexing into filteredCharacterCardList. UpdateNarrow rebuilds that
 * filtered list from the full list and resizes the pages. A touch on an icon reads its
 * SelectedPos, loads master data into a static on CharacterDetailScene, fades out, and switches
 * scenes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PictrueBookList : MonoBehaviour {
    public IconAtlasLoader iconAtlasLoader;
    public GameObject scrollView;
    public GameObject summaryObject;
    public PageManager pageManager;

    private MultiTweenerController tweener;
    private bool isCharacterDetail;
    [SerializeField]
    private UIAtlas defaultAtlas;

    [SerializeField]
    private List<PictureBookCard> characterCardList;
    /// <summary>
    /// The cards currently shown, a subset of characterCardList. Slot positions index into this
    /// list.
    /// </summary>
    private List<PictureBookCard> filteredCharacterCardList;


    public void Awake()
    {
        tweener = this.gameObject.GetComponent<MultiTweenerController>();
    }

    //  初期化
    public IEnumerator initialize(List<PictureBookCard> cardList)
    {
        // Sorts ascending by card_no. For card_no 5 and 3 the comparer returns 2, so card 3 comes
        // first.
        cardList.Sort((lho, rho) => lho.card_no - rho.card_no);

        var resourceNameList = new List<string>();
        foreach (PictureBookCard card in cardList)
        {
            // Removes duplicate resources while keeping first-seen order, so each atlas is
            // requested once. For resources a, b, a the result is a, b.
            if (resourceNameList.Contains(card.resource))
            {
                continue;
            }
            resourceNameList.Add(card.resource);
        }

        yield return StartCoroutine(iconAtlasLoader.LoadAtlas(resourceNameList.ToArray()));
        
        // Both fields start as the same list. UpdateNarrow's FindAll builds a new list, so
        // characterCardList stays complete.
        filteredCharacterCardList = characterCardList = cardList;

        // DataSetter has to be assigned before Initialize so the page slots can be filled.
        pageManager.DataSetter = dataSetter;
        yield return StartCoroutine( pageManager.Initialize( filteredCharacterCardList.Count, summaryObject ) );
    }

    void dataSetter(GameObject obj, int pos)
    {
        // Slots past the filtered count are hidden. With 7 cards, slot 7 and above are
        // deactivated.
        obj.SetActive(pos < filteredCharacterCardList.Count);
        if (!obj.activeSelf)
        {
            return;
        }

        var tmpIconBase = obj.GetComponent<IconBase>();
        var selectedPos = obj.GetComponent<SelectedPos>();
        // Slot objects are reused, so SelectedPos is added once and its pos is rewritten on each
        // fill. That way a touch maps to the current filtered index.
        if (selectedPos == null) selectedPos = obj.AddComponent<SelectedPos>();
        selectedPos.pos = pos;

        tmpIconBase.setTouchEvent("shortTouchEvent", "longTouchEvent", gameObject);

        // Only cards with display_status 0 keep an active collider and can be tapped.
        tmpIconBase.iconCollider.gameObject.SetActive(filteredCharacterCardList[pos].display_status == 0);

        // Gray is reset first because a reused slot may still be gray from a status-1 card.
        tmpIconBase.setAttribute(IconAttribute.AttributeType.GLAY, false);
        if (filteredCharacterCardList[pos].display_status == 1)
        {
            tmpIconBase.setAttribute(IconAttribute.AttributeType.GLAY, true);
        }

        if (filteredCharacterCardList[pos].display_status == 2)
        {
            var atlasName = string.Empty;
            // Status-2 cards use a placeholder from defaultAtlas chosen by attribute. Unknown
            // attributes fall back to the same sprite as RED.
            switch (filteredCharacterCardList[pos].attribute) 
			{
                case AppDefine.ChipAttribute.RED: 	
					atlasName = "iconlist_000"; 	break;
                case AppDefine.ChipAttribute.GREEN: 
					atlasName = "iconlist_001"; 	break;	
                case AppDefine.ChipAttribute.BLUE: 	
					atlasName = "iconlist_002"; 	break;	 
                case AppDefine.ChipAttribute.YELLOW: 	
					atlasName = "iconlist_003"; 	break;	
                case AppDefine.ChipAttribute.PURPLE: 
					atlasName = "iconlist_004"; 	break;
                default:						  
					atlasName = "iconlist_000"; 	break;
            }
            
			tmpIconBase.setAtlas(defaultAtlas, atlasName);
        }
        else
        {
			// The atlas is looked up by resource name among those loaded in initialize, and the
			// sprite name is the resource plus "_iconlist".
			tmpIconBase.setAtlas(iconAtlasLoader.AtlasFromCardName(filteredCharacterCardList[pos].resource), filteredCharacterCardList[pos].resource + "_iconlist");
        }

        tmpIconBase.setText("NO." + filteredCharacterCardList[pos].card_no + "    ");
        tmpIconBase.setAttribute(IconAttribute.AttributeType.TEXT, true);
    }

    public void shortTouchEvent(GameObject target) {
        StartCoroutine(changeDetailScene(target.GetComponent<SelectedPos>()));
    }

    public void longTouchEvent(GameObject target) {
        // A long touch behaves the same as a short touch.
        StartCoroutine(changeDetailScene(target.GetComponent<SelectedPos>()));
    }
    
    void masterDataCallback(CardMasterParams data)
    {
        if (data == null)
        {
            MBEDebug.LogError("FATAL: master data is null");
            return;
        }

        var param = new MenuCardParam();
        param.master = data;
        // Each stat and its base are both set from the master values.
        var lvMax = param.hitpoint = param.hitpoint_base = data.hitpoint;
            lvMax = param.attack = param.attack_base = data.attack;
            lvMax = param.recovery = param.recovery_base = data.recovery;
        param.level_max_default = data.level_max_default;
        
        // The result is handed over through a static field rather than returned.
        CharacterDetailScene.s_MenuCardParam = param;
    }
    
    public IEnumerator changeDetailScene(SelectedPos target) {
        CharacterDetailScene.backSceneName = "PictrueBook";

        // target.pos indexes the filtered list as it stood when the slot was last filled.
        yield return StartCoroutine( GameDataCache.getMasterDataByManageId(
            filteredCharacterCardList[target.pos].manage_id,
            masterDataCallback));

        isCharacterDetail = true;
        OverlayUIController.FadeOut();
        CharacterDetailScene.s_isLockIcon = false;
        yield return StartCoroutine(OverlayUIController.Instance.waitFade());
        // The scene switch waits for the fade-out to finish.
        SceneManager.Instance.SetNextSceneOnCache("CharacterDetail");
	}

	public void UpdateNarrow(AppDefine.NARROW_BUTTON_TYPE id) 
	{
        // Starts as accept-all, so an id not matched below shows every card.
        System.Predicate<PictureBookCard> selectFunc = target => true;
		switch (id)
		{
			case AppDefine.NARROW_BUTTON_TYPE.ALL:				selectFunc = (target) => { return true; };		break;
			case AppDefine.NARROW_BUTTON_TYPE.ATTRIBUTE_RED:	selectFunc = (target) => { return target.attribute == AppDefine.ChipAttribute.RED; };		break;
			case AppDefine.NARROW_BUTTON_TYPE.ATTRIBUTE_YELLOW: selectFunc = (target) => { return target.attribute == AppDefine.ChipAttribute.YELLOW; };		break;
			case AppDefine.NARROW_BUTTON_TYPE.ATTRIBUTE_GREEN:	selectFunc = (target) => { return target.attribute == AppDefine.ChipAttribute.GREEN; };		break;
			case AppDefine.NARROW_BUTTON_TYPE.ATTRIBUTE_PURPLE: selectFunc = (target) => { return target.attribute == AppDefine.ChipAttribute.PURPLE; };		break;
			case AppDefine.NARROW_BUTTON_TYPE.ATTRIBUTE_BLUE:	selectFunc = (target) => { return target.attribute == AppDefine.ChipAttribute.BLUE; };		break;
			case AppDefine.NARROW_BUTTON_TYPE.CATEGORY_INFO:	selectFunc = (target) => { return target.card_category == AppDefine.CardCategory.CATEGORY_INFO; };		break;
			case AppDefine.NARROW_BUTTON_TYPE.CATEGORY_LIFE:	selectFunc = (target) => { return target.card_category == AppDefine.CardCategory.CATEGORY_LIFE; };		break;
			case AppDefine.NARROW_BUTTON_TYPE.CATEGORY_COOK:	selectFunc = (target) => { return target.card_category == AppDefine.CardCategory.CATEGORY_COOK; };		break;
			case AppDefine.NARROW_BUTTON_TYPE.CATEGORY_HEALTH:	selectFunc = (target) => { return target.card_category == AppDefine.CardCategory.CATEGORY_HEALTH; };		break;
			case AppDefine.NARROW_BUTTON_TYPE.CATEGORY_EQUIPMENT:	selectFunc = (target) => { return target.card_category == AppDefine.CardCategory.CATEGORY_EQUIPMENT; };		break;
			// The material filter matches two categories, power-up and evolution.
			case AppDefine.NARROW_BUTTON_TYPE.CATEGORY_MATERIAL:	
				selectFunc = (target) => {
					return target.card_category == AppDefine.CardCategory.CATEGORY_POWER_UP ||
							target.card_category == AppDefine.CardCategory.CATEGORY_EVOLUTION;
				};
				break;
		}
        
        // Filters the full list, not the current filtered one, so filters replace each other
        // instead of stacking.
        filteredCharacterCardList = characterCardList.FindAll(selectFunc);
        pageManager.resize(filteredCharacterCardList.Count);
        pageManager.reposition();
	}

    public IEnumerator playTweener(bool forward = true) {
        tweener.Play(forward);
        yield return StartCoroutine(tweener.WaitTween());
    }

    /// <summary>
    /// Stores a slot's index into the filtered list, so touch handlers can find its card.
    /// </summary>
    public class SelectedPos : MonoBehaviour {
        public int pos;
    }
}
