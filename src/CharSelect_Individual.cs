/*
 * Builds the card picker for replacing the card in one slot of the selected deck. initialize sums
 * the cost of the other occupied slots, collects the deck's cards and the selected card, fills the
 * inherited charaList from GameDataCache.cardInventorySlots (skipping evolution and power-up
 * material), then creates the paged icons and sorts them. The page manager calls dataSetter for
 * each icon, which reads that shared state to pick one of five visual states and the touch
 * handlers the icon forwards to. When the deck is not a leader deck, the first icon is a remove
 * button and every card index is shifted down by one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharSelect_Individual : SortRunnable
{

	private const UInt64 INSTANCE_ID_EMPTY = 0;

	#region 個別編成用
	public GameObject summaryObject;

	public GameObject removeButtonPrefab;
	#endregion

	public IconAtlasLoader iconAtlasLoader;
	public UIAtlas characterListAtlas;

	public MultiTweenerController tweenerController;

	[SerializeField]
	CharSelect_ChangeWindow changeWindow;


	// ボタンに設定されているカード
	MenuCardParam selectMenuCardParam = null;					// ボタンで状態が変わることがある

	// 編成しているカード
	List<MenuCardParam> deckCardList = new List<MenuCardParam>();

	/// <summary>
	/// Sum of the cost of every occupied deck slot except the selected one. It is set in initialize
	/// and compared against maxCost in changeIconState.
	/// </summary>
	int currentCost;
	/// <summary>
	/// Stays 0 when GameDataCache.GUserStatus is null. In that case any card whose cost lifts the
	/// sum above 0 shows as cost over.
	/// </summary>
	int maxCost;


	GameObject removeButton;
	bool isSelectLeader = false;


	/// <summary>
	/// Scene passed to initialize. It is used for the detail screen and for returning to deck
	/// editing.
	/// </summary>
	DeckEdit_CharSelectScene scene;


	/// <summary>
	/// Each member's position equals its sort index. The int sortType from SortRunnable is cast to
	/// this enum in changeDrawLabel.
	/// </summary>
	public enum CardSortType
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

	/// <summary>
	/// Registration order matches CardSortType member for member. sort indexes aud[type] with the
	/// same int that changeDrawLabel casts to CardSortType, so reordering either list makes the
	/// chosen sort and the shown label disagree.
	/// </summary>
	public void setSortAlgorithm()
	{
		sortListClear();

		setSortAlgorithm( new SortAlgorithm( CardSortAlgorithm.sortAlgorithm_get_time ) );
		setSortAlgorithm( new SortAlgorithm( CardSortAlgorithm.sortAlgorithm_sort_no) );
		setSortAlgorithm( new SortAlgorithm( CardSortAlgorithm.sortAlgorithm_attack ) );
		setSortAlgorithm( new SortAlgorithm( CardSortAlgorithm.sortAlgorithm_hitpoint ) );
		setSortAlgorithm( new SortAlgorithm( CardSortAlgorithm.sortAlgorithm_attribute ) );
		setSortAlgorithm( new SortAlgorithm( CardSortAlgorithm.sortAlgorithm_level ) );
		setSortAlgorithm( new SortAlgorithm( CardSortAlgorithm.sortAlgorithm_favorite ) );
		setSortAlgorithm( new SortAlgorithm( CardSortAlgorithm.sortAlgorithm_recovery ) );
		setSortAlgorithm( new SortAlgorithm( CardSortAlgorithm.sortAlgorithm_rare ) );
		setSortAlgorithm( new SortAlgorithm( CardSortAlgorithm.sortAlgorithm_product ) );
		setSortAlgorithm( new SortAlgorithm( CardSortAlgorithm.sortAlgorithm_love ) );
	}

	public IEnumerator initialize(DeckEdit_CharSelectScene scene)
	{
		this.scene = scene;

		// Without user status, maxCost keeps its previous value, which is 0 on a fresh component.
		if( GameDataCache.GUserStatus != null )
		{
			maxCost = GameDataCache.GUserStatus.deckCost;
		}



		// Read  合計Cost取得
		{
			// Example: slots holding cards of cost 10, 15 and 20, with the 15 in the selected
			// slot, give currentCost 30. The cost check then tests the total after swapping that
			// slot's card.
			currentCost = 0;

			foreach( Slot slot in DeckEdit_CharSelectScene.s_SelectDeck.Slots )
			{
				MenuCardParam card = GameDataCache.getDeckSlotMenuCardParam( DeckEdit_CharSelectScene.s_SelectDeck.DeckType , slot.slot_id );

				// 選択中のスロット以外
				if ( card != null &&
					slot.instance_id != DeckEdit_CharSelectScene.s_SelectDeck.SelectSlot.instance_id )
				{
					// cost値を加算
					currentCost += card.cost;
				}
			}
		}


		// read 編成しているカードをリストにセット
		{
			// Unlike the cost sum, this list also holds the selected slot's card. changeIconState
			// catches that card earlier through selectMenuCardParam.
			deckCardList.Clear();

			foreach( Slot slot in DeckEdit_CharSelectScene.s_SelectDeck.Slots )
			{
				// instanceIdからカードパラメータ取得
				MenuCardParam param = GameDataCache.getMenuCardParamByInstanceId( slot.instance_id );

				if( param == null )
				{
					// Slots whose instance id resolves to no card parameter are left out of the
					// list.
					continue;
				}

				deckCardList.Add( param );
			}
		}



		// Get    選択しているカードをセット
		selectMenuCardParam = GameDataCache.getMenuCardParamByInstanceId( DeckEdit_CharSelectScene.s_SelectDeck.SelectSlot.instance_id );
		// The change window receives the same selected card that changeIconState compares against.
		changeWindow.SelectData = selectMenuCardParam;


		clearMenuCardParamList();


		foreach( KeyValuePair<UInt64, MenuCardParam> kvp in GameDataCache.cardInventorySlots )
		{
			// 進化素材か限界突破素材は非対応
			if ( kvp.Value.card_category == AppDefine.CardCategory.CATEGORY_EVOLUTION ||
				kvp.Value.card_category == AppDefine.CardCategory.CATEGORY_POWER_UP ) continue;

			addMenuCardParam( kvp.Value );
		}
		// Icons are created before sorting because sort ends in pageManager.refresh (through
		// saveSortPrefs) and reposition.
		yield return StartCoroutine( createIcon() );

		// The callback is set before the first sort, so the initial sort also writes the sort
		// prefs and refreshes the pages.
		onSortCallBack = saveSortPrefs;
		yield return StartCoroutine( sort( sortType , orderType ) );
	}

	public IEnumerator tweenPlay(bool isForword)
	{
		tweenerController.Play( isForword );
		yield return StartCoroutine( tweenerController.WaitTween() );
	}

	public IEnumerator createIcon()
	{
		pageManager.DataSetter = dataSetter;
		// Example: 30 cards in a non-leader deck give 31 positions, one extra for the remove
		// button.
		yield return StartCoroutine( pageManager.Initialize( charaList.Count + ( DeckEdit_CharSelectScene.s_SelectDeck.IsLeader() ? 0 : 1 ), summaryObject ) );
	}

	public void dataSetter(GameObject obj , int pos)
	{
		// The name uses the raw page position before the remove-button shift, so position 5 is
		// named "0005" while it shows charaList[4].
		obj.name = string.Format("{0:D4}" , pos );

		IconBase iconBase = obj.GetComponent<IconBase>();

		// Only non-leader decks reserve position 0, so a leader slot can never be emptied from
		// this screen.
		if ( !DeckEdit_CharSelectScene.s_SelectDeck.IsLeader() && pos == 0 )
		{
			// リーダー編成じゃない時は、先頭を解除ボタンにする
			changeRemoveIcon( iconBase );
		}
		else
		{
			if ( !DeckEdit_CharSelectScene.s_SelectDeck.IsLeader() )
			{
				// Example: in a non-leader deck, position 3 becomes index 2 and shows
				// charaList[2].
				--pos;
			}

			// Positions past the end of charaList get no card. They are cleared and hidden instead
			// of reading out of range.
			if( pos < charaList.Count )
			{
				changeIconState( iconBase , charaList[ pos ] );
				changeDrawLabel( iconBase , charaList[ pos ] );
			}
			else
			{
				// 実データが無いため、詳細画面へのデータと描画オフ
				IconCardParameter icp = obj.GetComponent<IconCardParameter>();
				if (icp == null) icp = obj.AddComponent<IconCardParameter>();
				icp.setMenuCardParam( null );
				iconBase.setAttributeAllClear();
				iconBase.setRendererActive( false );
			}
			// Runs for both real and empty card positions, but not for the remove button.
			iconBase.resetTween();
		}
	}

	public void changeIconState( IconBase iconBase , MenuCardParam param )
	{
		IconCardParameter icp = iconBase.GetComponent<IconCardParameter>();
		// The component is attached before the null check, so the icon has one even when no card
		// is drawn.
		if (icp == null) icp = iconBase.gameObject.AddComponent<IconCardParameter>();


		if ( param == null )
		{
			// A null card leaves the icon's previous visuals and handlers in place.
			return;
		}

		// 全て再設定（高速化が望ましい）

		iconBase.setRendererActive( true );
		iconBase.setColliderActive( true );
		icp.setMenuCardParam( param );

		// The icon sprite name is the card's resource name with "_iconlist" appended.
		iconBase.setAtlas( iconAtlasLoader.AtlasFromCardName( param.resource ) , param.resource + "_iconlist" );
		iconBase.setLv( (int)param.level , param.LevelMax );
		iconBase.setAttribute( IconAttribute.AttributeType.TEXT , true );
		iconBase.setAttribute( IconAttribute.AttributeType.NEW , param.new_status == 1 );
		iconBase.setAttribute( IconAttribute.AttributeType.LOCK , param.lock_status == 1 );
		iconBase.setLimit( param.limitBreakCount );

		// 編成しているカードと選択しているカードの異なるパターン

		if ( selectMenuCardParam != null )
		{
			// カードを選択中
			if ( param.instanceId == selectMenuCardParam.instanceId )
			{
				// The card already in the selected slot is greyed, and both taps open its details.
				iconSettingSelecting( iconBase );
				return;
			}
			else if ( param.manageId == selectMenuCardParam.manageId )
			{
				// 選択するスロットタイプが同一タイプは除く 現時点での完全同一の対策
				iconSettingDefault( iconBase );
				// Returning here skips the deck and cost checks, so another copy sharing the
				// selected card's manageId is never marked as same organization or cost over.
				return;
			}
		}

		// The first deck entry that matches, by instanceId or by manageId, decides the state.
		foreach( MenuCardParam card in deckCardList )
		{
			// 編成に入っているインスタンスID
			if ( param.instanceId == card.instanceId )
			{
				iconSettingOrganization( iconBase );
				return;
			}
			else if ( param.manageId == card.manageId )
			{
				iconSettingSameOrganization( iconBase );
				return;
			}
		}

		// コストオーバー
		if ( currentCost + param.cost > maxCost )
		{
			// Example: currentCost 30, maxCost 40 and a card cost of 12 give 42 > 40, so the card
			// is greyed and flagged.
			iconSettingCostOver( iconBase );
			return;
		}

		iconSettingDefault( iconBase );
	}

	/// <summary>
	/// 解除ボタンの描画設定
	/// </summary>
	/// <param name="iconBase"></param>
	void changeRemoveIcon( IconBase iconBase )
	{
		IconCardParameter icp = iconBase.GetComponent<IconCardParameter>();
		if (icp == null) icp = iconBase.gameObject.AddComponent<IconCardParameter>();

		// 個別
		iconBase.setAtlas( characterListAtlas , "charaselect_off" );
		// Both short and long taps on the remove button call touchEventRemove.
		iconBase.setTouchEvent( "touchEventRemove" , "touchEventRemove" , gameObject );
		icp.setMenuCardParam( null );
		iconBase.setAttributeAllClear();
		iconBase.setRendererActive( true );
	}

	/// <summary>
	/// Every state setter writes all four flags, so whatever state the icon held before is
	/// overwritten.
	/// </summary>
	void iconSettingDefault( IconBase iconBase )
	{
		iconBase.setAttribute( IconAttribute.AttributeType.ORGANIZATION , false );
		iconBase.setAttribute( IconAttribute.AttributeType.SAME_ORGANIZATION , false );
		iconBase.setAttribute( IconAttribute.AttributeType.COST , false );
		iconBase.setAttribute( IconAttribute.AttributeType.GLAY , false );

		// The strings are the names of the public handlers below. Renaming a handler requires
		// changing the matching string here.
		iconBase.setTouchEvent( "shortTouchEvent" , "longTouchEvent" , gameObject );
		iconBase.setRendererActive( true );
	}
	/// <summary>
	/// The selected card is greyed without an organization or cost flag.
	/// </summary>
	void iconSettingSelecting( IconBase iconBase )
	{
		if ( iconBase == null )
		{
			return;
		}

		iconBase.setAttribute( IconAttribute.AttributeType.ORGANIZATION , false );
		iconBase.setAttribute( IconAttribute.AttributeType.SAME_ORGANIZATION , false );
		iconBase.setAttribute( IconAttribute.AttributeType.COST , false );
		iconBase.setAttribute( IconAttribute.AttributeType.GLAY , true );

		iconBase.setTouchEvent( "shortTouchEventSelect" , "longTouchEventSelect" , gameObject );
		iconBase.setRendererActive( true );
	}
	/// <summary>
	/// Marks a card whose exact instance is already in the deck. Its short tap opens the change
	/// window.
	/// </summary>
	void iconSettingOrganization( IconBase iconBase )
	{
		if ( iconBase == null )
		{
			return;
		}

		iconBase.setAttribute( IconAttribute.AttributeType.ORGANIZATION , true );
		iconBase.setAttribute( IconAttribute.AttributeType.SAME_ORGANIZATION , false );
		iconBase.setAttribute( IconAttribute.AttributeType.COST , false );
		iconBase.setAttribute( IconAttribute.AttributeType.GLAY , false );

		iconBase.setTouchEvent( "shortTouchEventOrganization" , "longTouchEventOrganization" , gameObject );
		iconBase.setRendererActive( true );
	}

	/// <summary>
	/// Marks a different instance that shares a manageId with a deck card. It is greyed, and only
	/// the detail screen is reachable.
	/// </summary>
	void iconSettingSameOrganization( IconBase iconBase )
	{
		if ( iconBase == null )
		{
			return;
		}

		iconBase.setAttribute( IconAttribute.AttributeType.ORGANIZATION , false );
		iconBase.setAttribute( IconAttribute.AttributeType.SAME_ORGANIZATION , true );
		iconBase.setAttribute( IconAttribute.AttributeType.COST , false );
		iconBase.setAttribute( IconAttribute.AttributeType.GLAY , true );

		iconBase.setTouchEvent( "shortTouchEventSameOrganization" , "longTouchEventSameOrganization" , gameObject );
		iconBase.setRendererActive( true );
	}

	/// <summary>
	/// Marks a card that would push the deck past maxCost. It is greyed, and only the detail screen
	/// is reachable.
	/// </summary>
	void iconSettingCostOver( IconBase iconBase )
	{
		if ( iconBase == null )
		{
			return;
		}

		iconBase.setAttribute( IconAttribute.AttributeType.ORGANIZATION , false );
		iconBase.setAttribute( IconAttribute.AttributeType.SAME_ORGANIZATION , false );
		iconBase.setAttribute( IconAttribute.AttributeType.COST , true );
		iconBase.setAttribute( IconAttribute.AttributeType.GLAY , true );

		iconBase.setTouchEvent( "shortTouchEventCostOver" , "longTouchEventCostOver" , gameObject );
		iconBase.setRendererActive( true );
	}

	#region スロットに入っているイベント

	/// <summary>
	/// アイコンに入ってるカードパラメータを詳細画面に表示
	/// </summary>
	/// <param name="obj"></param>
	public void shortTouchEvent( GameObject obj )
	{
		// Cards without an attached parameter, such as the remove button or empty positions, are
		// ignored.
		IconCardParameter icp = obj.GetComponent<IconCardParameter>();
		MenuCardParam param = icp == null ? null : icp.getMenuCardParam();

		if ( param == null )
		{
			return;
		}

		// false is passed here, while the organization handler passes true.
		changeWindow.OpenWindow( param , false , scene );
	}

	public void longTouchEvent( GameObject obj )
	{
		IconCardParameter icp = obj.GetComponent<IconCardParameter>();
		MenuCardParam param = icp == null ? null : icp.getMenuCardParam();

		if ( param == null )
		{
			return;
		}


		// Opens the detail scene for the card behind this icon.
		StartCoroutine( scene.changeDetailScene( param , obj ) );
	}
	#endregion

	#region 選択しているカードイベント
	/// <summary>
	/// Both taps on the selected card go to the detail scene.
	/// </summary>
	public void shortTouchEventSelect( GameObject obj )
	{
		longTouchEvent( obj );
	}

	public void longTouchEventSelect( GameObject obj )
	{
		longTouchEvent( obj );
	}
	#endregion

	#region CostOverしているカードイベント
	/// <summary>
	/// Cost-over cards cannot be chosen, so both taps only show details.
	/// </summary>
	public void shortTouchEventCostOver( GameObject obj )
	{
		longTouchEvent( obj );
	}

	public void longTouchEventCostOver( GameObject obj )
	{
		longTouchEvent( obj );
	}
	#endregion

	#region 編成しているカードに対しての動作
	public void shortTouchEventOrganization( GameObject obj )
	{
		IconCardParameter icp = obj.GetComponent<IconCardParameter>();
		MenuCardParam param = icp == null ? null : icp.getMenuCardParam();

		if ( param == null )
		{
			return;
		}

		// Same as shortTouchEvent, except that true is passed as the second argument.
		changeWindow.OpenWindow( param , true , scene );
	}

	public void longTouchEventOrganization( GameObject obj )
	{
		longTouchEvent( obj );
	}
	#endregion

	#region 類似している対しての動作
	/// <summary>
	/// Same-organization cards cannot be chosen, so taps only show details.
	/// </summary>
	public void shortTouchEventSameOrganization( GameObject obj )
	{
		longTouchEvent( obj );
	}

	public void longTouchEventEventSameOrganization( GameObject obj )
	{
		longTouchEvent( obj );
	}
	#endregion

	/// <summary>
	/// The tapped object is not used. The removal always applies to the deck's selected slot.
	/// </summary>
	public void touchEventRemove( GameObject obj )
	{
		StartCoroutine( removeCoroutine() );
	}

	/// <summary>
	/// 解除ボタン押下処理
	///
	/// 個別変更のシーンに遷移
	/// </summary>
	/// <returns></returns>
	public IEnumerator removeCoroutine()
	{
		// Both flags are cleared before leaving the scene.
		DeckEditScene.isOnline = false;
		DeckEditScene.isSend = false;

		// 仕様に無いが編成を解除しているため、ここで処理しておく
		DeckEdit_CharSelectScene.s_SelectDeck.setCharacter(0);


		// Returns to deck editing with true, after the slot has been given 0 through setCharacter.
		yield return StartCoroutine( scene.returnDeckEditScene( true ) );
	}


	public void changeDrawLabel( IconBase iconBase , MenuCardParam cardParameter )
	{
		if ( iconBase == null )
		{
			return;
		}
		if ( cardParameter == null )
		{
			return;
		}

		// The LOVE attribute is on only while sorting by LOVE, so switching to another sort turns
		// it off.
		iconBase.setAttribute( IconAttribute.AttributeType.LOVE , ( CardSortType.LOVE == ( CardSortType )sortType ) );

		// ATTACK, RECOVERY and HP show that stat as text. LOVE shows a love count. Every other
		// sort shows the level.
		switch ( ( CardSortType )sortType )
		{
		case CardSortType.ATTACK:
			iconBase.setText( cardParameter.attack.ToString() , Color.white );
			break;
		case CardSortType.RECOVERY:
			iconBase.setText( cardParameter.recovery.ToString() , Color.white );
			break;
		case CardSortType.HP:
			iconBase.setText( cardParameter.hitpoint.ToString() , Color.white );
			break;
		case CardSortType.LOVE:
			iconBase.setText( string.Empty );
			iconBase.setLoveCount( (int)cardParameter.love , IconAttribute.AttributeType.LOVE );
			break;
		default:
			iconBase.setAttribute( IconAttribute.AttributeType.TEXT , true );
			iconBase.setLv( (int)cardParameter.level , cardParameter.LevelMax );
			break;
		}
	}

	#region ソート処理
	public override IEnumerator sort( int type , SummarySortAlgorithm.OrderType orderType , bool isReposition = true )
	{
		if ( null == pageManager )
		{
			yield break;
		}

		// The comparator counts how often each card's instanceId appears in deckCardList. Those
		// counts are compared with a fixed Descending order, whatever orderType the user chose.
		charaList.Sort( ( MenuCardParam param1 , MenuCardParam param2 ) =>
		{
			// cardIdでの検索だとすでに選択しているカードの判定をできなくするので使用しない
			int sameParam1 = 0;
			int sameParam2 = 0;

			foreach ( MenuCardParam param in deckCardList )
			{
				if ( param1.instanceId == param.instanceId )
				{
					++sameParam1;
				}
				if ( param2.instanceId == param.instanceId )
				{
					++sameParam2;
				}
			}

			int e = SummarySortAlgorithm.sortEvaluation( sameParam1 , sameParam2 , SummarySortAlgorithm.OrderType.Descending );

			// Only when the deck counts tie does the user's chosen algorithm, aud[type], decide
			// the order.
			return e == 0 ? aud[type]( param1 , param2 , orderType ) : e;
		}
		);


		//  ソート状態を保存
		this.sortType = type;
		// The new type and order are stored before the callback, so saveSortPrefs writes these
		// values rather than the previous ones.
		this.orderType = orderType;

		if ( onSortCallBack != null )
		{
			onSortCallBack();
		}



		// 配置場所を再設定
		if ( isReposition )
		{
			// Passing false keeps the pages in place after sorting.
			pageManager.reposition();
		}
	}

	public void saveSortPrefs()
	{
		// Uses keys separate from the Together picker's keys, so each screen remembers its own
		// sort.
		PlayerPrefs.SetInt( AppDefine.PLAYERPREFS_KEYS.SORT_DECK_EDIT_INDIVIDUAL_ORDER.ToString() , ( int )orderType );
		PlayerPrefs.SetInt( AppDefine.PLAYERPREFS_KEYS.SORT_DECK_EDIT_INDIVIDUAL_TYPE.ToString() , sortType );

		// Refreshes the pages, whose labels depend on sortType through changeDrawLabel.
		pageManager.refresh();
	}
	#endregion

	// 他シーンから更新を通知するメソッド
	public void notifyChanged()
	{
	}

}
