/*
 * Shows the inventory cards that can serve as materials for one recipe and lets the user pick them
 * into the recipe panel. initialize hooks dataSetter and the sort callback and registers the
 * comparers. createSummary then fills the panel with the recipe and any auto-selected cards, loads
 * the matching cards and sorts with the saved settings. Page slot 0 is a remove-all button, and
 * slot n shows card n-1. Every add or remove goes through recipePanel, recomputes isComplete and
 * refreshes the page, because completeness changes which icons accept taps.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// 改造素材の選択窓
/// </summary>
public class EvolutionMaterialSelectWindow : SortRunnable
{
	[SerializeField] private GameObject summaryObject;
	[SerializeField] private UIAtlas defaultAtlas;
	[SerializeField] private EvolutionRecipePanel recipePanel;
	[SerializeField] private SortPopupWindow sortWindow;

	private EvolutionScene evolutionScene;
	private MultiTweenerController mainTweener;
	/// <summary>
	/// Cached result of recipePanel.isComplete(); while it is true, cards not already set are
	/// greyed and ignore taps.
	/// </summary>
	private bool isComplete;

	/// <summary>
	/// 
	/// </summary>
	public void Awake()
	{
		mainTweener = gameObject.GetComponent<MultiTweenerController>();
	}

	/// <summary>
	/// 
	/// </summary>
	/// <param name="scene"></param>
	public void initialize( EvolutionScene scene )
	{
		evolutionScene = scene;
		recipePanel.Scene = scene;
		pageManager.DataSetter = dataSetter;
		onSortCallBack = saveSortPrefs;
		setSortAlgorithm();
	}
	
	/// <summary>
	/// 
	/// </summary>
	/// <param name="baseInstanceId"></param>
	/// <param name="recipe"></param>
	/// <param name="autoSelectList"></param>
	/// <returns></returns>
	public IEnumerator createSummary( ulong baseInstanceId, Recipe recipe, List<ulong> autoSelectList )
	{
		recipePanel.initialize( recipe, autoSelectList );
		isComplete = recipePanel.isComplete();
		charaList = GameDataCache.getMatchInventoryCardListForRecipe( baseInstanceId, recipe, 0 );
		// One extra slot is reserved for the remove-all icon at index 0.
		yield return StartCoroutine( pageManager.Initialize( charaList.Count + 1, summaryObject ) );
		
		if( charaList.Count <= 0 ) {
			evolutionScene.NotCardPopup.Open( "改造", "選択できる家電少女がいません。" );
			yield break;
		}
		else {
			evolutionScene.NotCardPopup.Close();
		}

		// The saved sort type defaults to 0 and the order defaults to 1.
		sortType = PlayerPrefs.GetInt( AppDefine.PLAYERPREFS_KEYS.SORT_EVOLUTION_MATERIAL_TYPE.ToString(), 0 ); 
		orderType = (SummarySortAlgorithm.OrderType)PlayerPrefs.GetInt( AppDefine.PLAYERPREFS_KEYS.SORT_EVOLUTION_MATERIAL_ORDER.ToString(), 1 ); 
		sortWindow.initialize( (int)orderType, sortType );
		yield return StartCoroutine( sort( sortType, orderType, true ) );
	}
	
	/// <summary>
	/// 
	/// </summary>
	/// <param name="forward"></param>
	/// <returns></returns>
	public IEnumerator playTweener( bool forward = true )
	{
		mainTweener.Play( forward );
		yield return StartCoroutine( mainTweener.WaitTween() );
	}

	/// <summary>
	/// ソート画面を呼ぶ
	/// </summary>
	public void pushSort()
	{
		sortWindow.Open();
	}

	/// <summary>
	/// 素材を改造する画面へ
	/// </summary>
	public void pushOK()
	{
		evolutionScene.pushMaterialSelectToStandby();
	}
	
#region private method
	/// <summary>
	/// 
	/// </summary>
	/// <param name="obj"></param>
	/// <param name="index"></param>
	void dataSetter( GameObject obj, int index )
	{
		IconBase icon = obj.GetComponent<IconBase>();
		// Renderer and collider are re-enabled every time; slots past the end of the card list
		// keep whatever they showed before.
		icon.setRendererActive( true );
		icon.setColliderActive( true );
		// Index 0 is the remove-all icon; other indexes shift down by one to address charaList.
		if( index == 0 ) {
			iconSettingAllRemove( icon );
			return;
		}
		index --;
		if( charaList.Count > index ) {
			changeIconSetting( icon, charaList[index] );
			icon.resetTween();
		}
	}
	
	/// <summary>
	/// 
	/// </summary>
	/// <param name="icon"></param>
	/// <param name="param"></param>
	void changeIconSetting( IconBase icon, MenuCardParam param )
	{
		icon.Parameter.setMenuCardParam( param );
		icon.setAttribute( IconAttribute.AttributeType.LOVE_TYPE2, true );
		icon.setLoveCount( (int)param.love, IconAttribute.AttributeType.LOVE_TYPE2 );
		icon.setAttribute( IconAttribute.AttributeType.TEXT, true );
		icon.setLv( (int)param.level, param.LevelMax );
		icon.setAtlas( evolutionScene.getIconAtlas( param.resource ), param.resource + "_iconlist" );
		// Checks run in priority order. A card already set can always be removed. Otherwise a
		// complete recipe blocks every other card, and otherwise only cards the panel still needs
		// can be added. A long tap always opens the detail view.
		if( recipePanel.isSet( param.instanceId ) ) {
			icon.setTouchEvent( "shortTapEventRemove", "longTapEventDetail", gameObject );
			icon.setAttribute( IconAttribute.AttributeType.GLAY, true );
			icon.setAttribute( IconAttribute.AttributeType.CHECK, true );	
		}
		else if( isComplete ) {
			icon.setTouchEvent( "tapEventDoNot", "longTapEventDetail", gameObject );
			icon.setAttribute( IconAttribute.AttributeType.GLAY, true );
			icon.setAttribute( IconAttribute.AttributeType.CHECK, false );
		}
		else if( recipePanel.isNeed( param ) ) {
			icon.setTouchEvent( "shortTapEventAdd", "longTapEventDetail", gameObject );
			icon.setAttribute( IconAttribute.AttributeType.GLAY, false );
			icon.setAttribute( IconAttribute.AttributeType.CHECK, false );	
		}
		else {
			icon.setTouchEvent( "tapEventDoNot", "longTapEventDetail", gameObject );
			icon.setAttribute( IconAttribute.AttributeType.GLAY, true );
			icon.setAttribute( IconAttribute.AttributeType.CHECK, false );	
		}
	}
	
	/// <summary>
	/// 
	/// </summary>
	/// <param name="icon"></param>
	void iconSettingAllRemove( IconBase icon )
	{
		// Clears the card parameter so taps on this icon carry no card.
		icon.Parameter.setMenuCardParam( null );
		icon.setAttributeAllClear();
		icon.setAtlas( defaultAtlas, "charaselect_alloff" );
		icon.setTouchEvent( "tapEventAllRemove", "tapEventAllRemove", gameObject );
	}

	/// <summary>
	/// 
	/// </summary>
	/// <param name="obj"></param>
	void shortTapEventAdd( GameObject obj )
	{
		IconCardParameter iconParam = obj.GetComponent<IconCardParameter>();
		MenuCardParam param = ( iconParam == null ) ? null : iconParam.getMenuCardParam();
		if( param == null ) {
			return;
		}
		// On success, completeness is recomputed and the whole page is refreshed, because one
		// addition can block or unblock every other icon.
		bool isSuccses = recipePanel.set( param );
		if( isSuccses ) {
			isComplete = recipePanel.isComplete();
			pageManager.refresh();
		}
		else {
			MBEDebug.LogError( "setSlot is error" );
		}
	}
	
	/// <summary>
	/// 
	/// </summary>
	/// <param name="obj"></param>
	void shortTapEventRemove( GameObject obj )
	{
		IconCardParameter iconParam = obj.GetComponent<IconCardParameter>();
		MenuCardParam param = ( iconParam == null ) ? null : iconParam.getMenuCardParam();
		if( param == null ) {
			return;
		}

		// Mirrors shortTapEventAdd, removing the card from the panel by instanceId.
		bool isRemved = recipePanel.remove( param.instanceId );
		if( isRemved ) {
			isComplete = recipePanel.isComplete();
			pageManager.refresh();
		}
		else {
			MBEDebug.LogError( "remove is errer" );
		}
	}
	
	/// <summary>
	/// 
	/// </summary>
	/// <param name="obj"></param>
	void longTapEventDetail( GameObject obj )
	{
		IconCardParameter iconParam = obj.GetComponent<IconCardParameter>();
		MenuCardParam param = ( iconParam == null ) ? null : iconParam.getMenuCardParam();
		if( param == null ) {
			return;
		}
		// Clears the detail scene's static lock-icon flag before pushing the detail view, and
		// passes no icon.
		CharacterDetailScene.s_isLockIcon = false;
		evolutionScene.pushCharacterDetail( param, null );
	}
	
	/// <summary>
	/// 
	/// </summary>
	/// <param name="obj"></param>
	void tapEventAllRemove( GameObject obj )
	{
		// Empties the panel, then recomputes completeness and redraws every icon.
		recipePanel.allRemove();
		isComplete = recipePanel.isComplete();
		pageManager.refresh();
	}

	/// <summary>
	/// 
	/// </summary>
	void tapEventDoNot()
	{
		// タップ操作がブロック
	}
#endregion private method

#region sort
	private void setSortAlgorithm()
	{
		// Registration order fixes which comparer a stored sort type index selects; for example, 1
		// selects the level comparer.
		sortListClear();
		setSortAlgorithm( CardSortAlgorithm.sortAlgorithm_get_time );
		setSortAlgorithm( CardSortAlgorithm.sortAlgorithm_level );
		setSortAlgorithm( CardSortAlgorithm.sortAlgorithm_sort_no );
		setSortAlgorithm( CardSortAlgorithm.sortAlgorithm_recovery );
		setSortAlgorithm( CardSortAlgorithm.sortAlgorithm_attack );
		setSortAlgorithm( CardSortAlgorithm.sortAlgorithm_rare );
		setSortAlgorithm( CardSortAlgorithm.sortAlgorithm_hitpoint );
		setSortAlgorithm( CardSortAlgorithm.sortAlgorithm_product );
		setSortAlgorithm( CardSortAlgorithm.sortAlgorithm_attribute );
		setSortAlgorithm( CardSortAlgorithm.sortAlgorithm_love );
	}

	/// <summary>
	/// ソートの状態を保存する
	/// </summary>
	public void saveSortPrefs()
	{
		PlayerPrefs.SetInt( AppDefine.PLAYERPREFS_KEYS.SORT_EVOLUTION_MATERIAL_ORDER.ToString(), (int)orderType );
		PlayerPrefs.SetInt( AppDefine.PLAYERPREFS_KEYS.SORT_EVOLUTION_MATERIAL_TYPE.ToString(), sortType );
		// Only refreshes; the page is not repositioned after sorting.
		pageManager.refresh();
	}
#endregion
}
