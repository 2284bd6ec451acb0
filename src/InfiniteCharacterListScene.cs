/*
 * Scene controller for the paged character list. LoadCoroutine waits for manual connectors and
 * loads icon atlases for each distinct card resource. initialize then copies
 * GameDataCache.cardInventorySlots into menuCardParamList, wires dataSetter into PageManager,
 * sorts and refreshes. dataSetter fills each page slot from the list, or blanks it past the end. A
 * short touch opens the parameter window, and a long touch fades out and moves to CharacterDetail.
 * isCharacterDetail tells NotifyChanged to fade back in after that return instead of hiding the
 * parameter window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InfiniteCharacterListScene : Scene 
{
	#region Attribute
	[SerializeField]
	private CharacterParameterWindow
		parameterWindow;					//右下のパラメーターウインドウ

	[SerializeField]
	private UILabel
		characterNumLabel;						

	[SerializeField]
	private UILabel
		characterMaxLabel;					

	[SerializeField]
	private CharacterListSortPopupWindow
		sortWindow;
    
    /// <summary>
    /// Atlas for the "non_iconlist" sprite that dataSetter puts on empty slots.
    /// </summary>
    [SerializeField]
    private UIAtlas 
        characterListAtlas;//非表示用

    public GameObject
		itemPrefab;
    
	public PageManager
		pageManager;
        
    public IconAtlasLoader iconAtlasLoader;
	/// <summary>
	/// Set just before moving to the detail scene and cleared by NotifyChanged, LoadCoroutine and
	/// EndCoroutine.
	/// </summary>
	private bool
		isCharacterDetail;					//キャラクターの詳細に飛ぶ時に入る

	private List<MenuCardParam>
		menuCardParamList;
  
	private MultiTweenerController
		tweener;
//ソート
	public enum SortType
	{
		/// <summary>
		/// sort uses the integer value as an index into sortAlgorithmList, from GET = 0 to PRODUCT
		/// = 9.
		/// </summary>
		GET = 0,
		NO,
		ATTACK,
		HP,
		ATTRIBUTE,
		LV,
		FAVORITE,
		RECOVERY,
		RARE,
        PRODUCT
	}
    
	/// <summary>
	/// Remains GET until sort is called. dataSetter also reads it to choose the text shown on each
	/// icon.
	/// </summary>
	private SortType
		sortType;						//ソート方式
	/// <summary>
	/// Comparison-style comparer: it returns a negative value, zero or a positive value, as
	/// List.Sort expects.
	/// </summary>
	public delegate int sortAlgorithm(MenuCardParam param1, MenuCardParam param2);
	private List<sortAlgorithm>
		sortAlgorithmList = new List<sortAlgorithm>();
	#endregion
    
	#region Methods
	protected override void Initialize()
	{
		SceneManager.Instance.SetAdditiveScene ("headerandfooter");
		SceneManager.Instance.SetBackGroundScene ("homeBG");
        
        // Must run before any sort, because sort reads sortAlgorithmList.
        setSortAlgorithm();
        
		tweener = gameObject.GetComponent<MultiTweenerController> ();
        
		
	}

	public override void NotifyChanged() 
	{
		// After a return from the detail scene the overlay fades back in; any other notification
		// hides the parameter window.
		if(isCharacterDetail) 
		{
			OverlayUIController.FadeIn(0.15f);
			isCharacterDetail = false;
		}else{
			if(parameterWindow != null) {
				parameterWindow.gameObject.SetActive(false);
			}
		}
	}
    
    /// <summary>
    /// ソート方式のアルゴリズムを登録する
    /// </summary>
    public void setSortAlgorithm()
    {
        // Starts from an empty list. Because sort indexes by SortType value, any comparer added
        // here must sit at the position of its enum value.
        sortAlgorithmList.Clear();
    }
    
    /// <summary>
    /// 情報をロード
    /// </summary>
	private IEnumerator LoadCoroutine()
	{
		SceneManager.Instance.multiLoad (137ul, 0, null, false, true, string.Empty);
		
		// Blocks until the connectors of the MANUAL type are gone, so the cache read below
		// reflects that load.
		yield return StartCoroutine (ConnectorManager.getInstance.waitDestroyByType (ConnectorManager.GET_TYPE.MANUAL));
		
		//初期化
		int cSlotMax = GameDataCache.GUserStatus.inventoryMaxSlot;
		
		List<string> resource = new List<string>();
		// Collects each resource name once. Example: cards with resources a, b and a give ["a",
		// "b"]. List.Contains is linear, so the cost grows with the square of the card count.
		foreach(KeyValuePair<ulong, MenuCardParam> kvp in GameDataCache.cardInventorySlots){
			if(!resource.Contains(kvp.Value.resource)){
				resource.Add(kvp.Value.resource);
			}
		}
		
		// The atlases must be loaded before initialize, because dataSetter calls AtlasFromCardName
		// for each card.
		yield return StartCoroutine(iconAtlasLoader.LoadAtlas(resource.ToArray()));
		
		yield return StartCoroutine(initialize());
		
		characterNumLabel.text = GameDataCache.cardInventorySlots.Count.ToString(); //所持数レベル
		characterMaxLabel.text = cSlotMax.ToString();
		isCharacterDetail = false;
		
		
		//フェードイン
		OverlayUIController.FadeIn (0.15f);
		tweener.Play (true);
		// Input is enabled as soon as the fade starts; this method does not wait for it to finish.
		fButtonEnable = true; //受付許可
	}
	/// <summary>
	/// キャラクターリストの
	/// </summary>
	/// <returns></returns>
	protected sealed override IEnumerator EndCoroutine()
	{
		isCharacterDetail = false;
		tweener.Play (false);
		yield return StartCoroutine(tweener.WaitTween() );
		OverlayUIController.FadeOut (0.15f);
		yield return StartCoroutine(OverlayUIController.Instance.waitFade());
	}

	protected override IEnumerator ResetCoroutine() {
		MBEDebug.Log("ResetCoroutine");
		// Rebuilds the list and pages from the current cache contents with the current sortType.
		yield return StartCoroutine(initialize());
    }
    
    /// <summary>
    /// ページアイテムにデータを詰める
    /// </summary>
    /// <param name="obj">ページアイテム</param>
    /// <param name="pos">ページ配置位置</param>
    private void dataSetter(GameObject obj, int pos)
    {
        // The IconCardParameter component is added on first use. The slot object must already
        // carry an IconBase.
        IconCardParameter iconData = obj.GetComponent<IconCardParameter>();
        if (iconData == null) iconData = obj.AddComponent<IconCardParameter>();
			IconBase iconBase = obj.GetComponent<IconBase>();
			
        // Page positions run up to inventoryMaxSlot, not the card count. Example: 30 cards and 50
        // slots leave positions 30 to 49 blank.
        if(pos < menuCardParamList.Count){
            
            MenuCardParam param = menuCardParamList[pos];
            
            iconData.setMenuCardParam(param);
            iconBase.setTouchEvent("shortTouchEvent", "longTouchEvent", gameObject);
            iconBase.setAtlas(iconAtlasLoader.AtlasFromCardName(param.resource), param.resource + "_iconlist");
            iconBase.setLv((int)param.level, param.LevelMax);
            iconBase.setAttribute(IconAttribute.AttributeType.TEXT, true);
            iconBase.setAttribute(IconAttribute.AttributeType.SET, GameDataCache.isDeckSet(param.instanceId));
            iconBase.setAttribute(IconAttribute.AttributeType.ORGANIZATION, param.lock_status == 1);
            iconBase.setAttribute(IconAttribute.AttributeType.NEW, param.new_status == 1);
            iconBase.setLimit(param.limitBreakCount);
            
            // ATTACK, RECOVERY and HP show that stat as text, RARE shows no text, and every other
            // type shows the level.
            switch(sortType)
            {
                case SortType.ATTACK: iconBase.setText(param.attack.ToString());break;
                case SortType.RECOVERY: iconBase.setText(param.recovery.ToString());break;
                case SortType.HP: iconBase.setText(param.hitpoint.ToString());break;
                case SortType.RARE:iconBase.setText(string.Empty);break; 
                default:
                    iconBase.setAttribute(IconAttribute.AttributeType.TEXT, true);
                    iconBase.setLv((int)param.level, param.LevelMax);
                    break;
            }
            
        }else{
            
            // A null parameter marks the slot as empty; changeDetailScene checks for it and
            // returns early.
            iconData.setMenuCardParam(null);
            iconBase.setAtlas(characterListAtlas, "non_iconlist");
            iconBase.setLv(0,0);
            iconBase.setAttribute(IconAttribute.AttributeType.TEXT, false);
            iconBase.setAttribute(IconAttribute.AttributeType.SET, false);
            iconBase.setAttribute(IconAttribute.AttributeType.ORGANIZATION, false);
            iconBase.setAttribute(IconAttribute.AttributeType.LOCK, false);
            iconBase.setAttribute(IconAttribute.AttributeType.NEW, false);
            iconBase.setLimit(0);
            iconBase.setText(string.Empty);
			
        }
    
    }
    
	public IEnumerator initialize()
	{
        // The setter is wired before PageManager.Initialize, so any slot that Initialize fills
        // already uses it. Execution then waits one frame.
        pageManager.DataSetter = dataSetter;
        yield return null;
        
		menuCardParamList = new List<MenuCardParam>();
		
		// The order follows dictionary enumeration until sort reorders the list.
		foreach(KeyValuePair<ulong, MenuCardParam> kvp in GameDataCache.cardInventorySlots)
		{
			menuCardParamList.Add(kvp.Value);
		}
        
        // The page count is based on the slot maximum, so blank slots are included.
        yield return StartCoroutine(pageManager.Initialize(GameDataCache.GUserStatus.inventoryMaxSlot, itemPrefab, null, false));
        
		yield return StartCoroutine(sort(sortType));
        pageManager.refresh();
    }
    /// <summary>
    /// パラメーターウィンドウを開く
    /// </summary>
    /// <param name="iconParam"></param>
	public void pushCharacterParameterWindow(CharacterIconParam iconParam) 
	{
        // An instanceId of 0 is treated as an empty slot, and the method returns.
        if (iconParam.cardParameter.instanceId == 0)//存在しなかったら
        {
            return;//終了
        }
		
	}
	/// <summary>
	/// キャラクターリストの戻るボタンが押された時の処理
	/// </summary>
	public void pushBackbutton()
	{
		// The parameter window is hidden before the menu scene is requested.
		parameterWindow.gameObject.SetActive (false);
		SceneManager.Instance.SetNextSceneAdditive ("CharacterMenu", true);
	}
   

    /// <summary>
    /// 詳細画面への遷移
    /// </summary>
    /// <param name="iconObject">アイコンオブジェクト</param>
    public void longTouchEvent(GameObject iconObject)
    {
        IconBase iconBase = iconObject.GetComponent<IconBase>();
        // A touched object without IconBase is logged and ignored.
        if(iconBase == null){
            MBEDebug.Log("iconBase fiell");
            return;
        }
        
		StartCoroutine(changeDetailScene(iconBase));
        
    }

    /// <summary>
    /// パラメーターウィンドウを開く
    /// </summary>
    /// <param name="iconObject">アイコンオブジェクト</param>
    public void shortTouchEvent(GameObject iconObject)
    {
        IconBase iconBase = iconObject.GetComponent<IconBase>();//personalParameterを取りに行く
        if (iconBase == null)
        {
            MBEDebug.Log("IconCardParameter fiell");
            return;//存在しなかったら
        }

        // The window is filled before it is activated, so it never shows the previous card's
        // values.
        parameterWindow.Initialize(iconBase);//パラメーターウィンドウを開くとき使用するパラメータを渡す
        parameterWindow.gameObject.SetActive(true);//パラメーターウィンドウ表示
    }
    
    /// <summary>
    /// キャラクター詳細画面に行くまでの行程
    /// </summary>
    /// <param name="iconBase">選択されたアイコン</param>
    /// <returns></returns>
    public IEnumerator changeDetailScene(IconBase iconBase)
    {
		MenuCardParam cardParameter = iconBase.GetComponent<IconCardParameter>().getMenuCardParam();
        
        // Blank slots hold a null parameter, so a long touch on one does nothing.
        if (cardParameter == null)
        {
            MBEDebug.Log("IconCardParameter fiell");
            yield break;
        }
        
        // The screen fades out and the fade completes before the scene change.
        OverlayUIController.FadeOut(0.15f, 0.0f, 0.0f, 0, 1, false);
		yield return StartCoroutine(OverlayUIController.Instance.waitFade());

		// Clears the NEW marker on the icon only; the card data's new_status is left unchanged.
		iconBase.setAttribute(IconAttribute.AttributeType.NEW, false);
        
		// CharacterDetailScene reads these static fields. backSceneName names this list as the
		// return target.
		CharacterDetailScene.backSceneName = "CharacterList";
		CharacterDetailScene.s_MenuCardParam = cardParameter; //キャラクター個体ID
		// Lets NotifyChanged fade back in when this scene is notified again.
		isCharacterDetail = true;
		SceneManager.Instance.SetNextSceneOnCache ("CharacterDetail",false); //CharacterDetailへ遷移
    }
    public void pushSort()
    {
        sortWindow.Open();
    }
	/// <summary>
	/// ソート
	/// </summary>
	/// <param name="type">並べ方の種類</param>
	/// <returns></returns>
	public IEnumerator sort(SortType type)
	{
		sortType = type;
		
		// Sorts with the comparer at index (int)type. For example, ATTACK uses index 2.
		menuCardParamList.Sort((param1,param2) => { return sortAlgorithmList[(int)type](param1,param2); });
        
        // Refreshes so the page slots are refilled through dataSetter in the new order.
        pageManager.refresh();
        
		yield return null;
    }
	#endregion
}
