/*
 * Lists every evolution recipe that applies to a card in the inventory and shows the recipes as
 * paged summary rows. Each row has a base card icon, up to five material icons and a state.
 * initialize must run first: it fills the sort comparer list and hooks dataSetter and onSortEvent
 * into the page manager. createSummary then builds the recipe list, sets up the pages and sorts
 * with the saved settings. The sort callback saves those settings and refreshes the pages, which
 * calls dataSetter for each visible row. Icon touch handlers are named by string and route back to
 * the scene for base selection or the detail view, or open the material popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// 改造窓
/// </summary>
public class EvolutionBaseWindow : SortRunnable
{
	private EvolutionScene evolutionScene;
	private MultiTweenerController mainTwenner;
	[SerializeField] private SortPopupWindow sortWindow;
	[SerializeField] private EvolutionItemDetailPopupWindow itemPopupWindow;
	[SerializeField] private UIAtlas defaultAtlas;
	/// <summary>
	/// Rebuilt by createRecipeList with one entry per pair of inventory card and recipe for that
	/// card's manageId, then reordered in place by sort.
	/// </summary>
	[SerializeField] private List<Recipe> itemList = new List<Recipe>();
#region Public variable
	/// <summary>
	/// Colours for the level text set in setBaseIconParameter: defaultColor while the level is
	/// below level_max_default, lvMaxColor once it is reached.
	/// </summary>
	public Color defaultColor = Color.white;
	public Color lvMaxColor;
	/// <summary>
	/// Row prefab handed to pageManager.Initialize in createSummary.
	/// </summary>
	public GameObject summaryObject;
#endregion

#region Public method
	/// <summary>
	/// 
	/// </summary>
	public void Awake()
	{
		mainTwenner = gameObject.GetComponent<MultiTweenerController>();
	}
	
	/// <summary>
	/// 
	/// </summary>
	/// <param name="scene"></param>
	public void initialize( EvolutionScene scene )
	{
		evolutionScene = scene;

		// sort picks its comparer by indexing the list filled here with the sort type, so this
		// must run before any sort.
		setSortAlgorithm();
		pageManager.DataSetter = dataSetter;
		onSortCallBack = onSortEvent;
	}

	/// <summary>
	/// 
	/// </summary>
	/// <returns></returns>
	public IEnumerator createSummary()
	{
		createRecipeList();
		// With no recipe the popup is shown and the coroutine ends before the page manager is set
		// up or any sort runs.
		if( itemList.Count <= 0 ) {
			evolutionScene.NotCardPopup.Open( "改造", "選択できる家電少女がいません。" );
			yield break;
		}
		else {
			evolutionScene.NotCardPopup.Close();
		}

		yield return StartCoroutine( pageManager.Initialize( itemList.Count, summaryObject ) );
		// The saved sort type and order default to 1 when nothing is stored, and the sort window
		// is synced to them before sorting.
		sortType = PlayerPrefs.GetInt( AppDefine.PLAYERPREFS_KEYS.SORT_EVOLUTION_TYPE.ToString(), 1 ); 
		orderType = (SummarySortAlgorithm.OrderType)PlayerPrefs.GetInt( AppDefine.PLAYERPREFS_KEYS.SORT_EVOLUTION_ORDER.ToString(), 1 ); 
		sortWindow.initialize( (int)orderType, sortType );
		// sort ends by invoking onSortEvent, which writes the same values back and then refreshes
		// and repositions the pages.
		yield return StartCoroutine( sort( sortType, orderType, true ) );
	}

	/// <summary>
	/// 
	/// </summary>
	/// <param name="forward"></param>
	/// <returns></returns>
	public IEnumerator playTweener( bool forward = true )
	{
		mainTwenner.Play( forward );
		yield return StartCoroutine( mainTwenner.WaitTween() );
	}

	/// <summary>
	/// 
	/// </summary>
	/// <param name="obj"></param>
	/// <param name="index"></param>
	void dataSetter( GameObject obj, int index )
	{
		// The page manager can ask for more slots than there are recipes; those extra slots are
		// hidden and left unset.
		obj.SetActive( index < itemList.Count );

		// プレハブの追加で大幅に表示数が増えるのでオブジェクトを表示する
		if( index >= itemList.Count )
		{
			return;
		}

		EvolutionSummaryItem item = obj.GetComponent<EvolutionSummaryItem>();
		// Materials are set first because their result decides whether the base icon is greyed.
		// The row state is the material result unless that is OK, in which case it is the base
		// result. For example, MATERIAL_SHORTAGE with LEVEL_SHORTAGE gives MATERIAL_SHORTAGE, and
		// OK with LEVEL_SHORTAGE gives LEVEL_SHORTAGE.
		Recipe recipe = itemList[index];
		// 改造素材の設定 
		AppDefine.EvolutionType materialParamState = setMaterialIconParameter(item, recipe, GameDataCache.cardInventorySlots);
		// ベースカードの設定
		AppDefine.EvolutionType baseIconParamState = setBaseIconParameter( item.getBase(), recipe.baseCardParam, materialParamState != AppDefine.EvolutionType.OK );
		// 状態によって表示を変更する
		item.State = ( materialParamState == AppDefine.EvolutionType.OK ) ? baseIconParamState : materialParamState;
		item.setEvolutioncardParam( recipe.evolutionCardParam );
		item.playAnimation();
	}

	/// <summary>
	/// ソートを呼ぶ窓を開く
	/// </summary>
	public void pushSort()
	{
		sortWindow.Open();
	}

	/// <summary>
	/// 
	/// </summary>
	public void refresh()
	{
		pageManager.refresh();
	}

	/// <summary>
	/// 改造ベースカードを短押しした時
	/// </summary>
	/// <param name="iconObject"></param>
	public void baseShortTouchEvent( GameObject iconObject )
	{
		// The touched icon is a child of the row, so the row component is read from its parent.
		EvolutionSummaryItem item = iconObject.transform.parent.gameObject.GetComponent<EvolutionSummaryItem>();
		evolutionScene.pushBaseSelectToStandby( item );
	}

	/// <summary>
	/// 素材アイコンを短押しした時
	/// </summary>
	/// <param name="iconObject"></param>
	public void materialShortTouchEvent( GameObject iconObject )
	{
		IconCardParameter iconParam = iconObject.GetComponent<IconCardParameter>();
		if( iconParam == null ) {
			return;
		}
		MenuCardParam cardParam = iconParam.getMenuCardParam();
		if( cardParam == null ) {
			MBEDebug.Log("MenuCardParam is null");
			return ;
		}
		// transitionOpenPopWindow runs inside the scene's transition coroutine; it loads the
		// master data before it opens the popup.
		StartCoroutine( evolutionScene.transition( transitionOpenPopWindow( cardParam ) ) );
	}

	/// <summary>
	/// 改造ベースカードアイコンのロングタップイベント
	/// </summary>
	/// <param name="iconObject"></param>
	public void baseLongTouchEvent( GameObject iconObject )
	{
		IconCardParameter iconParam = iconObject.GetComponent<IconCardParameter>();
		IconBase icon = iconObject.GetComponent<IconBase>();
		// Returns without action when the icon has no card parameter component or that component
		// holds no card.
		if( iconParam == null ) {
			return ;
		}
		MenuCardParam cardParam = iconParam.getMenuCardParam();
		if( cardParam == null ) {
			return ;
		}
		evolutionScene.pushCharacterDetail( cardParam, icon );
	}

	/// <summary>
	/// 何もしないイベント(仮設定)
	/// </summary>
	/// <param name="iconObject"></param>
	public void doNothingShortTouchEvent( GameObject iconObject )
	{
		//何もしない
	}

#endregion

#region Private method

	/// <summary>
	/// 素材の詳細ポップアップを開く
	/// </summary>
	/// <param name="menuCardParam"></param>
	/// <returns></returns>
	IEnumerator transitionOpenPopWindow( MenuCardParam menuCardParam )
	{
		// Master data is fetched by manageId and stored on the card parameter, because
		// setParameter reads display_name, explanation and sub_name from master.
		yield return StartCoroutine( GameDataCache.getMasterDataByManageId( menuCardParam.manageId, ( CardMasterParams result ) => {
			menuCardParam.master = result;
		} ) );

		itemPopupWindow.setParameter( menuCardParam ); 
		itemPopupWindow.Open();
	}
	
	/// <summary>
	/// ベースカードのアイコン設定
	/// </summary>
	/// <param name="baseObject"></param>
	/// <param name="menuCardParam"></param>
	/// <param name="isBlind"></param>
	/// <returns></returns>
	private AppDefine.EvolutionType setBaseIconParameter( GameObject baseObject, MenuCardParam menuCardParam, bool isBlind )
	{
		// Returns LEVEL_SHORTAGE when the level is below level_max_default and OK otherwise;
		// isBlind only greys the icon and never changes the result.
		AppDefine.EvolutionType result = AppDefine.EvolutionType.OK;
		IconBase icon = baseObject.GetComponent<IconBase>();
		icon.setAtlas( evolutionScene.getIconAtlas( menuCardParam.resource ), menuCardParam.resource + "_iconlist" );
		icon.setTouchEvent( "baseShortTouchEvent", "baseLongTouchEvent", gameObject );
		icon.Parameter.setMenuCardParam( menuCardParam );
		
		//タイプ設定
		icon.setAttribute( IconAttribute.AttributeType.TEXT, true );
		// The text reads Lv.level/LevelMax, e.g. Lv.30/50, while the colour and the shortage test
		// compare against level_max_default instead of LevelMax.
		string lvText = "Lv." + menuCardParam.level + "/" + menuCardParam.LevelMax;
		if( ( long )menuCardParam.level < menuCardParam.level_max_default ) {
			icon.setText( lvText, defaultColor );
			result = AppDefine.EvolutionType.LEVEL_SHORTAGE;
		}
		else {
			icon.setText( lvText, lvMaxColor );
		}
		// Greyed when the materials fell short (isBlind) or when the level did.
		icon.setAttribute( IconAttribute.AttributeType.GLAY, isBlind || result != AppDefine.EvolutionType.OK );
		icon.setAttribute( IconAttribute.AttributeType.ORGANIZATION, GameDataCache.isDeckSet( menuCardParam.instanceId ) );
		icon.setAttribute( IconAttribute.AttributeType.LOCK, menuCardParam.lock_status == 1 );
		icon.setAttribute( IconAttribute.AttributeType.NEW, menuCardParam.new_status == 1 );
		icon.setLimit( menuCardParam.limitBreakCount );

		icon.resetTween();
		return result;
	}
	
	/// <summary>
	/// 素材アイコンの設定
	/// </summary>
	/// <param name="item"></param>
	/// <param name="recipe"></param>
	/// <param name="cardSlots"></param>
	/// <returns></returns>
	private AppDefine.EvolutionType setMaterialIconParameter( EvolutionSummaryItem item, Recipe recipe, Dictionary<ulong, MenuCardParam> cardSlots )
	{
		// Stays OK unless a check fails. Each failing material or price check overwrites the
		// result, so when several fail, the last one in elementList order wins.
		AppDefine.EvolutionType result = AppDefine.EvolutionType.OK; 
		item._Recipe = recipe;
		// Per master id and cond, counts how many elements so far need that material, so the n-th
		// element asking for the same card needs n spare copies.
		var multiDic = new Dictionary<ulong/*master_id*/, Dictionary<int/*cond*/, int/*count*/>>();

		int totalCount = recipe.MaterialCount;
		// 一端素材アイコン初期化
		for( int i = 0; i < 5; i++ ) {
			// All five slots are reset first. Slots at or above MaterialCount get the placeholder
			// sprite, a no-op touch handler and a null card parameter, so a row reused from a
			// longer recipe shows no stale material.
			IconBase materialIcon = item.getMaterial(i).GetComponent<IconBase>();
			IconCardParameter iconParam = materialIcon.GetComponent<IconCardParameter>();
			if( i >= totalCount ) {
				materialIcon.setAtlas( defaultAtlas, "non_iconlist" );
				materialIcon.setTouchEvent( "doNothingShortTouchEvent", "doNothingShortTouchEvent", gameObject );
				if( iconParam != null ) {
					iconParam.setMenuCardParam( null );
				}
			}
			materialIcon.setAttribute( IconAttribute.AttributeType.TEXT, false );
			materialIcon.setAttribute( IconAttribute.AttributeType.GLAY, false );
			materialIcon.setAttribute( IconAttribute.AttributeType.OTHER, false );
		}
		
		foreach( RecipeElement element in recipe.elementList ) {
			GameObject materialObject = null;
			// Element types are stored offset by 100. After subtracting, MATERIAL1 to MATERIAL5
			// map to slots 0 to 4 through getTypeByNumber, and PRICE sets the cost; any other type
			// is ignored.
			switch( (AppDefine.RecipeElementType)( element.type - 100 ) ){
			case AppDefine.RecipeElementType.MATERIAL1://material key 1
			case AppDefine.RecipeElementType.MATERIAL2:
			case AppDefine.RecipeElementType.MATERIAL3:
			case AppDefine.RecipeElementType.MATERIAL4:
			case AppDefine.RecipeElementType.MATERIAL5:
				materialObject = item.getMaterial( getTypeByNumber( element.type - 100 ) );
				if( materialObject == null ) {
					break;
				}
				
				// 素材条件設定
				if( multiDic.ContainsKey( element.value ) )
				{
					if( multiDic[element.value].ContainsKey( element.cond ) ) {
						multiDic[element.value][element.cond] += 1;
					}
					else
					{
						multiDic[element.value].Add( element.cond, 1 );
					}
				}
				else
				{
					multiDic.Add( element.value, new Dictionary<int, int>()
					              {
							{ element.cond, 1 }
						} );
				}

				IconBase icon = materialObject.GetComponent<IconBase>();
				// When no card parameter is found for this master id, the icon keeps its previous
				// image and touch handlers.
				MenuCardParam iconParam = GameDataCache.getEvolutionMaterialCardParam( element.value );
				if( iconParam != null ) {
					icon.Parameter.setMenuCardParam( iconParam );
					icon.setAtlas( evolutionScene.getIconAtlas( iconParam.resource ), iconParam.resource + "_iconlist" );
					icon.setTouchEvent( "materialShortTouchEvent", "materialShortTouchEvent", gameObject );
				}

				// 選択されているインスタンスIDを含めて改造素材に触れる数を数える
				int haveNum = 0;
				int setNum = 0;
				// haveNum counts matching inventory cards other than this recipe's base card;
				// setNum counts those among them that are locked or placed in a deck.
				foreach( var pair in cardSlots ) {
					// 素体であれば次のデータを検索
					if( recipe.baseCardParam.instanceId == pair.Key ) {
						continue;
					}
					// 素材であれば数量をインクリメント
					if( element.isMatch( pair.Value ) ) {
						haveNum ++;
						if( ( pair.Value.lock_status == 1 ) || ( GameDataCache.isDeckSet( pair.Value.instanceId ) ) ) {
							setNum ++;
						}
					}
				}
				// 拡張のある素材表示の違い設定
				if( element.cond > 0 ) {
					icon.setAttribute( IconAttribute.AttributeType.TEXT, false );
					icon.setAttribute( IconAttribute.AttributeType.OTHER, true );
					icon.RotationMessageList = new List<string>()
					{
						"拡張" + element.cond,
						haveNum + "個所持"
					};
					icon.attribute.setAnimationText();
				}
				else {
					icon.setAttribute( IconAttribute.AttributeType.TEXT, true );
					icon.setAttribute( IconAttribute.AttributeType.OTHER, false );
					icon.setCount( haveNum );
				}
				
				// 必要数に対して素材が不足している、または、ベースに設定した家電少女を除いて設定数で素材を使用する場合、グレーアウトする。
				if( multiDic[element.value][element.cond] > haveNum - setNum ) {
					icon.setAttribute( IconAttribute.AttributeType.GLAY, true );
					result = AppDefine.EvolutionType.MATERIAL_SHORTAGE;
				}
				break;
			case AppDefine.RecipeElementType.PRICE: //price
				// The price is written on the recipe copy held by the row; PRICE_SHORTAGE is set
				// when the user's gmoney is below it.
				item._Recipe.price = (int)element.value;
				item.setGold( false );
				if( GameDataCache.GUserStatus.gmoney < (int)element.value ) {
					result = AppDefine.EvolutionType.PRICE_SHORTAGE;
				}
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// 
	/// </summary>
	private void createRecipeList()
	{
		// Cards whose manageId has no entry in recipeContainer add nothing, and a card with
		// several recipes adds one row per recipe.
		itemList.Clear();
		foreach( var pair in GameDataCache.cardInventorySlots ) {
			if( !GameDataCache.recipeContainer.ContainsKey( pair.Value.manageId ) ) {
				continue;
			}
			// Each row takes this inventory card as its base; price is not copied here and is
			// filled later by setMaterialIconParameter.
			foreach( var recipe in GameDataCache.recipeContainer[pair.Value.manageId] ) {
				// 配列は参照渡しのため強制コピー
				Recipe r = new Recipe()
				{
					recipeId = recipe.recipeId,
					elementList = new List<RecipeElement>( recipe.elementList ).ToArray(),
					baseCardParam = pair.Value,
					evolutionCardParam = recipe.evolutionCardParam,
					afterManageId = recipe.afterManageId,
				};
				itemList.Add( r );
			}
		}
	}

	/// <summary>
	/// 指定の列挙で改造素材を保持している場合のインデックスを取得
	/// </summary>
	/// <param name="type"></param>
	/// <returns></returns>
	private int getTypeByNumber( int type )
	{
		// Returns 0 to 4 for MATERIAL1 to MATERIAL5 and any other value unchanged.
		int setType = type;
		switch( (AppDefine.RecipeElementType)type ){
		case AppDefine.RecipeElementType.MATERIAL1:
			setType = 0;
			break;
		case AppDefine.RecipeElementType.MATERIAL2:
			setType = 1;
			break;
		case AppDefine.RecipeElementType.MATERIAL3:
			setType = 2;
			break;
		case AppDefine.RecipeElementType.MATERIAL4:
			setType = 3;
			break;
		case AppDefine.RecipeElementType.MATERIAL5:
			setType = 4;
			break;
		}
		return setType;
	}
#endregion

#region Sort
	public enum EvolutionSortType : int { GET, LV, NO, FAVORITE, ATTRIBUTE, RARE, PRODUCT }
	public delegate int sortAlgorithm( Recipe obj1, Recipe obj2, SummarySortAlgorithm.OrderType type );
	List<sortAlgorithm> sortAlgorithmList = new List<sortAlgorithm>();

	/// <summary>
	/// 
	/// </summary>
	void setSortAlgorithm()
	{
		// Cleared first so repeated initialize calls do not append duplicates; the add order fixes
		// which comparer a saved sort type index selects.
		sortAlgorithmList.Clear();
		sortAlgorithmList.Add( EvolutionSortAlgorithm.sortAlgorithm_get_time );
		sortAlgorithmList.Add( EvolutionSortAlgorithm.sortAlgorithm_level );
		sortAlgorithmList.Add( EvolutionSortAlgorithm.sortAlgorithm_sort_no );
		sortAlgorithmList.Add( EvolutionSortAlgorithm.sortAlgorithm_favorite );
		sortAlgorithmList.Add( EvolutionSortAlgorithm.sortAlgorithm_attribute );
		sortAlgorithmList.Add( EvolutionSortAlgorithm.sortAlgorithm_rare );
		sortAlgorithmList.Add( EvolutionSortAlgorithm.sortAlgorithm_product );
		sortAlgorithmList.Add( EvolutionSortAlgorithm.sortAlgorithm_evolution );
	}

	/// <summary>
	/// 
	/// </summary>
	/// <param name="type"></param>
	/// <param name="orderType"></param>
	/// <param name="isReposition"></param>
	/// <returns></returns>
	public override IEnumerator sort( int type, SummarySortAlgorithm.OrderType orderType, bool isReposition = true )
	{
		// Without a page manager nothing is sorted and the callback does not run.
		if( null == pageManager )
		{
			yield break;
		}
		// type indexes sortAlgorithmList directly, so it must be within the range of the
		// registered comparers.
		itemList.Sort( ( Recipe obj1, Recipe obj2 ) => sortAlgorithmList[type]( obj1, obj2, orderType ) );
		sortType = type;
		this.orderType = orderType;

		if( onSortCallBack != null ) {
			onSortCallBack();
		}
	}

	/// <summary>
	/// 
	/// </summary>
	private void onSortEvent()
	{
		// Saving here keeps PlayerPrefs in step with every sort, including the first one started
		// from createSummary.
		PlayerPrefs.SetInt( AppDefine.PLAYERPREFS_KEYS.SORT_EVOLUTION_ORDER.ToString(), (int)orderType );
		PlayerPrefs.SetInt( AppDefine.PLAYERPREFS_KEYS.SORT_EVOLUTION_TYPE.ToString(), sortType );
		pageManager.refresh();
		pageManager.reposition();
	}
#endregion
}
