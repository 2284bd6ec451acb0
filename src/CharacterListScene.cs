/*
 * Shows the player's owned cards as a paged icon grid that can be sorted, opened in a detail scene
 * or previewed in a parameter window. Loading fetches data, loads each distinct icon atlas once
 * and copies the inventory into menuCardParamList. It sorts that list by the saved type and order
 * and lets pageManager draw slots through dataSetter, with empty placeholders up to the inventory
 * maximum. The sort choice is kept in PlayerPrefs, applied through sortAlgorithmList indexed by
 * SortType, and changed from CharacterListSortPopupWindow via sort. isCharacterDetail and
 * selectIcon carry the chosen icon across a detail visit so NotifyChanged can redraw its lock mark
 * on return.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharacterListScene : Scene {

	// ソートの種類
	public enum SortType
	{
		/// <summary>
		/// Values are indexes into sortAlgorithmList, so their order must match the Add calls in
		/// setSortAlgorithm.
		/// </summary>
		GET = 0,			// 取得順
		NO = 1,				// NO順
		ATTACK = 2,			// 攻撃力順
		HP = 3,				// 体力順
		ATTRIBUTE = 4,		// 属性順
		LV = 5,				// レベル順
		FAVORITE = 6,		// お気に入り順
		RECOVERY = 7,		// 回復力順
		RARE = 8,			// レア順
		PRODUCT = 9,		// プロダクション順
		LOVE = 10,
	}
	
	[SerializeField]
	private CharacterParameterWindow parameterWindow;
	[SerializeField]
	private UILabel characterNumLabel;
	[SerializeField]
	private UILabel characterMaxLabel;
	[SerializeField]
	private CharacterListSortPopupWindow sortWindow;
	[SerializeField]
	private UIAtlas characterListAtlas;

	public GameObject itemPrefab;
	public PageManager pageManager;
	public HashSet<ulong> deckFlag;
	public IconAtlasLoader iconAtlasLoader;

	// キャラクター詳細画面から戻ったかどうか
	private bool isCharacterDetail;
	// ソートタイプ
	private SortType sortType;



	// 所持キャラカードのメニューカードパラメータ
	private List<MenuCardParam> menuCardParamList;
	// アニメーションタイマー
	private MultiTweenerController tweener = null;

	/// <summary>
	/// Comparer shape shared by every CardSortAlgorithm entry; the order type is passed in, so each
	/// comparer handles ascending or descending itself.
	/// </summary>
	public delegate int sortAlgorithm(MenuCardParam param1, MenuCardParam param2, SummarySortAlgorithm.OrderType orderType);
	private List<sortAlgorithm> sortAlgorithmList = new List<sortAlgorithm>();

	SummarySortAlgorithm.OrderType orderType = SummarySortAlgorithm.OrderType.Descending;

	/// <summary>
	/// Icon opened in the detail scene, kept so NotifyChanged can update it on return.
	/// </summary>
	private IconBase selectIcon;

	/// <summary>
	/// True while a short touch waits for master data; touches that open the detail scene are
	/// ignored until the callback clears it.
	/// </summary>
	private bool isShortTouching;
	
	protected override void Initialize() {

		SceneManager.Instance.SetAdditiveScene("headerandfooter");
		SceneManager.Instance.SetBackGroundScene("homeBG");
		setSortAlgorithm();
		tweener = this.gameObject.GetComponent<MultiTweenerController>();

		// The saved order defaults to 1 and the saved type to GET when nothing has been stored
		// yet.
		orderType = (SummarySortAlgorithm.OrderType)PlayerPrefs.GetInt(AppDefine.PLAYERPREFS_KEYS.SORT_CHARACTER_LIST_ORDER.ToString(), 1);
		sortType = (SortType)PlayerPrefs.GetInt(AppDefine.PLAYERPREFS_KEYS.SORT_CHARACTER_LIST_TYPE.ToString(), (int)SortType.GET);

	}

	public override void NotifyChanged() {
		// On return from CharacterDetail, the lock mark is redrawn from the card's current
		// lock_status before fading in.
		if(isCharacterDetail) {

			if(selectIcon != null) {
				var param = selectIcon.GetComponent<IconCardParameter>().getMenuCardParam();
				if(param != null) {
					selectIcon.setAttribute(IconAttribute.AttributeType.LOCK, param.lock_status == 1);
				}
			}
			selectIcon = null;

			OverlayUIController.FadeIn(0.15f);
			isCharacterDetail = false;

		} else if(parameterWindow != null && parameterWindow.IsOpen) {
			parameterWindow.close();
		}


	}


	public void setSortAlgorithm() {
		// Cleared first so a repeat call does not append a second set; entry n must be the
		// comparer for SortType value n, e.g. RARE (8) is the ninth entry, sortAlgorithm_rare.
		sortAlgorithmList.Clear();
		sortAlgorithmList.Add(CardSortAlgorithm.sortAlgorithm_get_time);
		sortAlgorithmList.Add(CardSortAlgorithm.sortAlgorithm_sort_no);
		sortAlgorithmList.Add(CardSortAlgorithm.sortAlgorithm_attack);
		sortAlgorithmList.Add(CardSortAlgorithm.sortAlgorithm_hitpoint);
		sortAlgorithmList.Add(CardSortAlgorithm.sortAlgorithm_attribute);
		sortAlgorithmList.Add(CardSortAlgorithm.sortAlgorithm_level);
		sortAlgorithmList.Add(CardSortAlgorithm.sortAlgorithm_favorite);
		sortAlgorithmList.Add(CardSortAlgorithm.sortAlgorithm_recovery);
		sortAlgorithmList.Add(CardSortAlgorithm.sortAlgorithm_rare);
		sortAlgorithmList.Add(CardSortAlgorithm.sortAlgorithm_product);
		sortAlgorithmList.Add(CardSortAlgorithm.sortAlgorithm_love);
	}
	
	private IEnumerator LoadCoroutine() {

		deckFlag = GameDataCache.getDeckFlag();

		// Waits for any multi connection to end, starts multiLoad and waits again, so the reads
		// below happen after that load's connection is gone.
		yield return StartCoroutine (ConnectorManager.getInstance.waitDestroyByType (ConnectorManager.CONNECT_MULTI));
		SceneManager.Instance.multiLoad(137, 0, null, false, true);		
		yield return StartCoroutine (ConnectorManager.getInstance.waitDestroyByType (ConnectorManager.CONNECT_MULTI));

		var cSlotMax = GameDataCache.GUserStatus.inventoryMaxSlot;


		// どのアトラスをロードするからしないかを判定してロードする
		var resource = new List<string>();
		// Each distinct resource name is collected once, so cards sharing art load their atlas a
		// single time; e.g. three cards of two resources load two atlases.
		foreach(var kvp in GameDataCache.cardInventorySlots) {
			if(!resource.Contains(kvp.Value.resource)) {
				resource.Add(kvp.Value.resource);
			}
		}
		yield return StartCoroutine(iconAtlasLoader.LoadAtlas(resource.ToArray()));


		// Runs after the atlases load because dataSetter, which draws the slots, looks icons up
		// with AtlasFromCardName.
		yield return StartCoroutine ( initialize () );

		characterNumLabel.text = GameDataCache.cardInventorySlots.Count.ToString();
		characterMaxLabel.text = cSlotMax.ToString ();
		isCharacterDetail = false;
		OverlayUIController.FadeIn(0.15f);
		tweener.Play(true);
		fButtonEnable = true;
	}
	
	protected sealed override IEnumerator EndCoroutine() {
		isCharacterDetail = false;
		tweener.Play(false);
		yield return StartCoroutine(tweener.WaitTween());
		// Atlases are cleared only after the tween reversal and the fade-out have finished.
		OverlayUIController.FadeOut(0.15f, 0f, 0f, 0f, 1.0f, true);
		yield return StartCoroutine(OverlayUIController.Instance.waitFade());
		iconAtlasLoader.ClearAtlas();

	}

	protected override IEnumerator ResetCoroutine() {
		// A reset rebuilds the list and pages from the inventory with the current sort.
		yield return StartCoroutine ( initialize () );
	}


	// キャラクターアイコンにパラメータ等設定してアイコンを初期化
	private void dataSetter(GameObject obj, int pos) {
		// The parameter component is added on first use so the GetComponent lookups below and in
		// the touch handlers find it.
		if (obj.GetComponent<IconCardParameter>() == null) {
			obj.AddComponent<IconCardParameter>();
		}
		var iconCardParm = obj.GetComponent<IconCardParameter>();
		var iconBase = obj.GetComponent<IconBase>();
		// Positions past the card count are empty slots; with 30 cards and 50 slots, positions 30
		// to 49 get the placeholder.
		if (pos < menuCardParamList.Count) {
			var param = menuCardParamList[pos];
			iconCardParm.setMenuCardParam(param);

			// Both touch kinds go to longTouchEvent, so any tap on a card opens its detail.
			iconBase.setTouchEvent("longTouchEvent", "longTouchEvent", gameObject);

			iconBase.setAtlas(iconAtlasLoader.AtlasFromCardName(param.resource), param.resource+"_iconlist");
			iconBase.setLv((int)param.level, param.LevelMax);
			iconBase.setAttribute(IconAttribute.AttributeType.TEXT, true);
			iconBase.setAttribute(IconAttribute.AttributeType.ORGANIZATION, GameDataCache.isDeckSet(param.instanceId));
			iconBase.setAttribute(IconAttribute.AttributeType.LOCK, param.lock_status == 1);
			iconBase.setAttribute(IconAttribute.AttributeType.NEW, param.new_status == 1);
			iconBase.setLimit(param.limitBreakCount);
			// The love mark is shown only under LOVE sort.
			iconBase.setAttribute(IconAttribute.AttributeType.LOVE, sortType == SortType.LOVE);
			// ATTACK, RECOVERY and HP replace the label with that stat in white; LOVE blanks it
			// and shows the love count; every other sort keeps the level display.
			switch(sortType){
				case SortType.ATTACK:
					iconBase.setText(param.attack.ToString(), Color.white);
					break;
				case SortType.LOVE:
					iconBase.setText(string.Empty);
					iconBase.setLoveCount((int)param.love, IconAttribute.AttributeType.LOVE);
					break;
				case SortType.RECOVERY:
					iconBase.setText(param.recovery.ToString(), Color.white);
					break;
				case SortType.HP:
					iconBase.setText(param.hitpoint.ToString(), Color.white);
					break;
				default:
					iconBase.setLv((int)param.level, param.LevelMax);
                    iconBase.setAttribute(IconAttribute.AttributeType.TEXT, true);
					break;
			}
		}
		else {
			// Placeholders get no-op touches, a null card parameter and the empty-slot sprite with
			// all marks cleared; changeDetailScene relies on that null.
			iconBase.setTouchEvent("doNothing", "doNothing", gameObject);
			iconCardParm.setMenuCardParam(null);
			iconBase.setAtlas(characterListAtlas, "non_iconlist");
			iconBase.setAttributeAllClear();
		}
		iconBase.resetTween();

	}


	public IEnumerator initialize(){

		pageManager.DataSetter = dataSetter;
		menuCardParamList = new List<MenuCardParam>();
		foreach (var kvp in GameDataCache.cardInventorySlots) {
			menuCardParamList.Add(kvp.Value);
		}


		sortWindow.initialize((int)orderType, (int)sortType);
		// isRefresh is false because the pages are built by pageManager.Initialize right after.
		yield return StartCoroutine(sort(sortType, orderType, false));

		// The page count is the larger of card count and slot maximum, so unused slots become
		// placeholders and surplus cards still get a slot; e.g. 55 cards with 50 slots gives 55.
		yield return StartCoroutine(pageManager.Initialize ((int)Mathf.Max(GameDataCache.cardInventorySlots.Count, 
		                                                                   GameDataCache.GUserStatus.inventoryMaxSlot), itemPrefab, null, false));

	}

	public void pushCharacterParameterWindow(CharacterIconParam iconParam) {
		if(iconParam.cardParameter.instanceId == 0) {
			return;
		}
	}

	// 戻るボタンを押したときの処理
	public void pushBackbutton() {
		// An open parameter window is closed before leaving for CharacterMenu.
		if(parameterWindow.IsOpen) {
			parameterWindow.close();
		}
		SceneManager.Instance.SetNextSceneAdditive("CharacterMenu", true);
	}

	public void shortTouchEvent2(GameObject iconObject) {
		longTouchEvent(iconObject);
	}

	public void longTouchEvent(GameObject iconObject) {
		// Ignored while a short touch is loading master data.
		if (isShortTouching) {
			return;
		}

		selectIcon = iconObject.GetComponent<IconBase>();
		if (selectIcon == null) {
			MBEDebug.Log("iconBase fiell");
			return;
		}
		StartCoroutine(changeDetailScene(selectIcon));
	}

	public void doNothing(GameObject iconObject) {
		
	}

	public void shortTouchEvent(GameObject iconObject) {
		if (isShortTouching) {
			return;
		}
		// The guard is set before the asynchronous master-data fetch and cleared in its callback,
		// so a second tap cannot open the window twice.
		isShortTouching = true;
		var param = iconObject.GetComponent<IconBase>();
		if (param == null) {
			MBEDebug.Log("IconCardParameter is null");
			return;
		}
		var cardParameter = param.GetComponent<IconCardParameter>().getMenuCardParam();
		// The production scene gets this scene as its return target now and the card once its
		// master record arrives.
		CharacterGetProductionScene.s_BackSceneName = "CharacterList";
		StartCoroutine(GameDataCache.getMasterDataByManageId(cardParameter.manageId, result=>{
			cardParameter.master = result;
			parameterWindow.Initialize(param);
			CharacterGetProductionScene.s_MenuCardParam = cardParameter;
			parameterWindow.open();
			isShortTouching = false;
		}));
	}

	public IEnumerator changeDetailScene(IconBase iconBase) {
		var cardParameter = iconBase.GetComponent<IconCardParameter>().getMenuCardParam();
		// A placeholder slot has a null card parameter, so nothing happens.
		if (cardParameter == null) {
			MBEDebug.Log("IconCardParameter fiell");
			yield break;
		}
	    // フェードアウト
		OverlayUIController.FadeOut(0.15f, 0f, 0f, 0f, 1.0f, false);
	    // フェードが終わるのを待つ
	    yield return StartCoroutine(OverlayUIController.Instance.waitFade());
		// The new mark is cleared only after the screen is covered by the fade.
		iconBase.setAttribute(IconAttribute.AttributeType.NEW, false);
		// キャラ詳細へ切り替え
		CharacterDetailScene.backSceneName = "CharacterList";
		CharacterDetailScene.s_MenuCardParam = cardParameter;
		// Flags the visit so the next NotifyChanged takes the return branch.
		isCharacterDetail = true;
	    SceneManager.Instance.SetNextSceneOnCache("CharacterDetail", false);
	}

	// ソートウィンドウ開く
	public void pushSort(){
		sortWindow.Open();
	}
	
	/// <summary>
	/// CharacterListを並び替える.
	/// </summary>
	/// <param name="orderType">順序</param>
	public IEnumerator sort(SortType type, SummarySortAlgorithm.OrderType orderType, bool isRefresh = true) {

		// Sort state is stored before sorting so dataSetter's per-sort label uses the new type on
		// refresh.
		sortType = type;
		this.orderType = orderType;
		// List.Sort is not stable, so cards the comparer treats as equal may change places between
		// sorts.
		menuCardParamList.Sort((param1, param2)=>{
			return sortAlgorithmList[(int)type](param1, param2, orderType);
		});

		// Both choices are saved so Initialize restores them next time.
		PlayerPrefs.SetInt(AppDefine.PLAYERPREFS_KEYS.SORT_CHARACTER_LIST_ORDER.ToString(), (int)this.orderType);
		PlayerPrefs.SetInt(AppDefine.PLAYERPREFS_KEYS.SORT_CHARACTER_LIST_TYPE.ToString(), (int)sortType);

		if (isRefresh) {
			pageManager.refresh();
			yield return null;
		}
	}
}
