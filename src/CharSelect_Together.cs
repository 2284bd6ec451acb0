/*
 * Builds the card picker for setting several deck slots at once; panal holds the chosen cards, not
 * this class. initialize fills the inherited charaList from GameDataCache.cardInventorySlots
 * (skipping evolution and power-up material), copies panal's card list, leader, cost total and
 * full flag, then creates the paged icons and sorts them. dataSetter keeps position 0 for a
 * remove-all button and styles every other icon from the copied state. Each tap that changes panal
 * ends in iconSetting, which copies that state again and refreshes the pages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharSelect_Together : SortRunnable
{
	public DeckEdit_CharSelectScene scene;

	public CharSelect_TogetherPanal panal;
	public PopupYesNo deckWarningPopup;

	#region 一括変更用
	public GameObject summaryObject;
	#endregion

	public IconAtlasLoader iconAtlasLoader;
	public UIAtlas characterListAtlas;

	public MultiTweenerController tweenerController;

	GameObject removeButton;

	/// <summary>
	/// Total cost of the cards currently chosen in panal, recopied by iconSetting after every
	/// change.
	/// </summary>
	int currentCost;
	int maxCost;

	// 編成しているカード
	List<MenuCardParam> deckCardList;

	// 所有カードで設定
	MenuCardParam leaderParam;

	/// <summary>
	/// Copied from panal.isFullSet. While true, every remaining available card is greyed.
	/// </summary>
	bool isFullSet = false;

	IconBase selectIcon = null;

	/// <summary>
	/// Each member's position equals its sort index. sortType is cast to this enum in
	/// changeDrawLabel.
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
	/// Registration order must match CardSortType, since sort uses aud[type] and changeDrawLabel
	/// casts the same int to CardSortType.
	/// </summary>
	public void setSortAlgorithm()
	{
		sortListClear();

		setSortAlgorithm( new SortAlgorithm( CardSortAlgorithm.sortAlgorithm_get_time ) );
		setSortAlgorithm( new SortAlgorithm( CardSortAlgorithm.sortAlgorithm_sort_no ) );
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
		// panal is initialized first, before its getters are read below.
		panal.initialize();
		maxCost = GameDataCache.GUserStatus.deckCost;


		clearMenuCardParamList();


		foreach( KeyValuePair<UInt64, MenuCardParam> kvp in GameDataCache.cardInventorySlots ) 
		{
			// 進化素材か限界突破素材は非対応
			if ( kvp.Value.card_category == AppDefine.CardCategory.CATEGORY_EVOLUTION ||
				kvp.Value.card_category == AppDefine.CardCategory.CATEGORY_POWER_UP ) continue;
			
			addMenuCardParam( kvp.Value );
		}

		// 編成を設定
		deckCardList = panal.getMenuCardParamList();
		leaderParam = panal.getLeader();
		currentCost = panal.costCalculation();
		isFullSet = panal.isFullSet();

		// The state must be copied from panal before the icons are built: dataSetter reaches
		// changeIconState, which iterates deckCardList, and that list is null until set above.
		yield return StartCoroutine( createIcon() );

		// The callback is set before the first sort, so the initial sort also stores prefs and
		// refreshes.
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
		// Position 0 is always the remove-all button, so 30 cards give 31 positions.
		yield return StartCoroutine( pageManager.Initialize( charaList.Count + 1 , summaryObject ) );
	}


	public void dataSetter(GameObject obj , int pos)
	{
		IconBase iconBase = obj.GetComponent<IconBase>();

		if ( pos == 0 )
		{
			changeRemoveIcon( iconBase );
		}
		else
		{
			// Example: position 4 shows charaList[3].
			--pos;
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
				// Empty positions also turn off the collider, so they cannot receive taps.
				iconBase.setColliderActive(false);
			}
			iconBase.resetTween();
		}
	}

	public void pushReturnButton()
	{
		// The warning tells the user that the selection changes will not be applied.
		deckWarningPopup.Open( "" , "編成への変更は反映されません。\nよろしいですか？" , null , null , null);
	}

	public void pushYesButton()
	{
		// Returns to deck editing with false, so nothing is sent.
		StartCoroutine( scene.returnDeckEditScene( false ) );
	}

	public void pushNoButton()
	{
		deckWarningPopup.Close();
	}

	public bool isChange()
	{
		// Delegates to panal, which owns the working selection.
		return panal.isChange();
	}

	/// <summary>
	///  個別編成と違って選択中のスロットに設定していないため、差分設定を作成
	///  ボタンでの状態変化をを見た目で表現
	/// </summary>
	/// <param name="iconBase"></param>
	/// <param name="param"></param>
	public void changeIconState( IconBase iconBase , MenuCardParam param )
	{
		IconCardParameter icp = iconBase.GetComponent<IconCardParameter>();
		if (icp == null) icp = iconBase.gameObject.AddComponent<IconCardParameter>();

		// A null card leaves the icon's previous visuals and handlers unchanged.
		if ( param == null )
		{
			return;
		}

		// 全て再設定（高速化が望ましい）

		iconBase.setRendererActive( true );
		iconBase.setColliderActive(true);
		icp.setMenuCardParam( param );

		iconBase.setAtlas( iconAtlasLoader.AtlasFromCardName( param.resource ) , param.resource + "_iconlist" );
		iconBase.setLv( (int)param.level , param.LevelMax );
		iconBase.setAttribute( IconAttribute.AttributeType.TEXT , true );
		iconBase.setAttribute( IconAttribute.AttributeType.NEW , param.new_status == 1 );
		iconBase.setAttribute( IconAttribute.AttributeType.LOCK , param.lock_status == 1 );
		iconBase.setLimit( param.limitBreakCount );

		// リーダーインスタンスID設定
		bool isLeader = false;

		// The leader flag is worked out separately and passed to every state, so the leader mark
		// can appear together with any of them.
		if ( leaderParam != null && leaderParam.instanceId == param.instanceId )
		{
			isLeader = true;
		}

		// 編成しているカードと選択しているカードの異なるパターン
		foreach( MenuCardParam card in deckCardList )
		{
			// 編成に入っているインスタンスID
			if ( param.instanceId == card.instanceId )
			{
				// Chosen cards keep shortTouchEvent, so tapping one calls panal.setSlot again.
				iconSettingOrganization( iconBase , isLeader );
				return;
			}
			else if ( param.manageId == card.manageId )
			{
				// A different instance sharing a manageId with a chosen card is greyed and
				// flagged.
				iconSettingSameOrganization( iconBase , isLeader );
				return;
			}
		}

		// コストオーバー
		if( currentCost + param.cost > maxCost )
		{
			// Unlike the individual picker, currentCost is the total of the whole selection.
			// Example: 45 + 8 > 50 marks the card as cost over.
			iconSettingCostOver( iconBase , isLeader );
			return;
		}

		// 全て選択時表示
		if( isFullSet )
		{
			// Checked after the cost test, so a card that is both over cost and blocked by a full
			// selection shows the cost flag.
			iconSettingAllSelect( iconBase , isLeader );
			return;
		}


		// Only an unchosen card that fits the cost while the selection is not full can be added by
		// a short tap.
		iconSettingDefault( iconBase , isLeader );
	}

	/// <summary>
	/// 解除ボタンの描画設定
	/// </summary>
	/// <param name="iconBase"></param>
	public void changeRemoveIcon( IconBase iconBase )
	{
		iconBase.setRendererActive( true );
		iconBase.setColliderActive(true);
		IconCardParameter icp = iconBase.GetComponent<IconCardParameter>();
		if (icp == null) icp = iconBase.gameObject.AddComponent<IconCardParameter>();

		// 一括
		iconBase.setAtlas( characterListAtlas , "charaselect_alloff" );
		// Both taps on the button clear the whole selection through touchEventRemove.
		iconBase.setTouchEvent( "touchEventRemove" , "touchEventRemove" , gameObject );
		icp.setMenuCardParam( null );
		iconBase.setAttributeAllClear();
	}


	void iconSettingDefault( IconBase iconBase , bool isLeader )
	{
		if ( iconBase == null )
		{
			return;
		}

		// Each setter writes LEADER and all four state flags, so no flag from an earlier state
		// survives.
		iconBase.setAttribute( IconAttribute.AttributeType.LEADER , isLeader );
		iconBase.setAttribute( IconAttribute.AttributeType.ORGANIZATION , false );
		iconBase.setAttribute( IconAttribute.AttributeType.SAME_ORGANIZATION , false );
		iconBase.setAttribute( IconAttribute.AttributeType.COST , false );
		iconBase.setAttribute( IconAttribute.AttributeType.GLAY , false );

		iconBase.setTouchEvent( "shortTouchEvent" , "longTouchEvent" , gameObject );
		iconBase.setRendererActive( true );
	}
	void iconSettingOrganization( IconBase iconBase , bool isLeader )
	{
		if ( iconBase == null )
		{
			return;
		}

		iconBase.setAttribute( IconAttribute.AttributeType.LEADER , isLeader );
		iconBase.setAttribute( IconAttribute.AttributeType.ORGANIZATION , true );
		iconBase.setAttribute( IconAttribute.AttributeType.SAME_ORGANIZATION , false );
		iconBase.setAttribute( IconAttribute.AttributeType.COST , false );
		iconBase.setAttribute( IconAttribute.AttributeType.GLAY , false );

		iconBase.setTouchEvent( "shortTouchEvent" , "longTouchEvent" , gameObject );
		iconBase.setRendererActive( true );
	}

	void iconSettingSameOrganization( IconBase iconBase , bool isLeader )
	{
		if ( iconBase == null )
		{
			return;
		}

		iconBase.setAttribute( IconAttribute.AttributeType.LEADER , isLeader );
		iconBase.setAttribute( IconAttribute.AttributeType.ORGANIZATION , false );
		iconBase.setAttribute( IconAttribute.AttributeType.SAME_ORGANIZATION , true );
		iconBase.setAttribute( IconAttribute.AttributeType.COST , false );
		iconBase.setAttribute( IconAttribute.AttributeType.GLAY , true );

		// Short taps go to the empty shortTouchNotEvent, while long taps still open details.
		iconBase.setTouchEvent( "shortTouchNotEvent" , "longTouchEvent" , gameObject );
		iconBase.setRendererActive( true );
	}

	void iconSettingCostOver( IconBase iconBase , bool isLeader )
	{
		if ( iconBase == null )
		{
			return;
		}

		iconBase.setAttribute( IconAttribute.AttributeType.LEADER , isLeader );
		iconBase.setAttribute( IconAttribute.AttributeType.ORGANIZATION , false );
		iconBase.setAttribute( IconAttribute.AttributeType.SAME_ORGANIZATION , false );
		iconBase.setAttribute( IconAttribute.AttributeType.COST , true );
		iconBase.setAttribute( IconAttribute.AttributeType.GLAY , true );

		iconBase.setTouchEvent( "shortTouchNotEvent" , "longTouchEvent" , gameObject );
		iconBase.setRendererActive( true );
	}

	void iconSettingAllSelect( IconBase iconBase , bool isLeader )
	{
		if ( iconBase == null )
		{
			return;
		}

		iconBase.setAttribute( IconAttribute.AttributeType.LEADER , isLeader );
		iconBase.setAttribute( IconAttribute.AttributeType.ORGANIZATION , false );
		iconBase.setAttribute( IconAttribute.AttributeType.SAME_ORGANIZATION , false );
		iconBase.setAttribute( IconAttribute.AttributeType.COST , false );
		iconBase.setAttribute( IconAttribute.AttributeType.GLAY , true );

		iconBase.setTouchEvent( "shortTouchNotEvent" , "longTouchEvent" , gameObject );
		// Greyed without any flag, to show that the selection has no room left.
		iconBase.setRendererActive( true );
	}


	#region スロットに入っているカードに対してのイベント

	/// <summary>
	/// TogetherPanel上のスロットにデータを設定
	/// </summary>
	/// <param name="obj"></param>
	public void shortTouchEvent( GameObject obj )
	{
		IconBase iconBase = obj.GetComponent<IconBase>();
		IconCardParameter icp = obj.GetComponent<IconCardParameter>();
		MenuCardParam param = icp == null ? null : icp.getMenuCardParam();

		if ( param == null )
		{
			// nullでもアイコン更新を回すため処理をしないが、情報無い場合(ありえない)確認（あってほしくない）
			MBEDebug.LogError( "no MenuCardParam found. obj name is: " + obj.name );
		}


		// panal decides how the tapped card changes the selection. This class only reads the
		// result back.
		panal.setSlot( param );

		// Recopies panal's state and redraws every icon to match the new selection.
		iconSetting();
	}

	public void longTouchEvent( GameObject obj )
	{
		IconCardParameter icp = obj.GetComponent<IconCardParameter>();
		MenuCardParam param = icp == null ? null : icp.getMenuCardParam();

		if ( param != null )
		{
			// Cards without a parameter, such as the remove button, do nothing on a long tap.
			StartCoroutine( scene.changeDetailScene( param , obj ) );
		}
	}
	#endregion

	#region 選択不可カードに対してのイベント

	/// <summary>
	/// Left empty on purpose, so that short taps on unselectable icons are ignored.
	/// </summary>
	public void shortTouchNotEvent( GameObject obj )
	{

	}
	#endregion

	public void touchEventRemove( GameObject obj )
	{
		// Empties panal's selection, then redraws so every card is available again.
		panal.allRemove();
		iconSetting();
	}

	/// <summary>
	/// Must follow any change to panal. changeIconState reads only these four copies, never panal
	/// itself.
	/// </summary>
	public void iconSetting()
	{
		// 編成を再設定
		deckCardList = panal.getMenuCardParamList();
		leaderParam = panal.getLeader();
		currentCost = panal.costCalculation();
		isFullSet = panal.isFullSet();

		pageManager.refresh();
	}

	public void changeDrawLabel( IconBase iconBase , MenuCardParam cardParameter )
	{
		// The LOVE attribute is on only while sorting by LOVE. Other sorts show a stat or the
		// level as text.
		iconBase.setAttribute( IconAttribute.AttributeType.LOVE , ( CardSortType.LOVE == ( CardSortType )sortType ) );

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
		// Cards appearing in deckCardList are compared first by their count of matches, in fixed
		// Descending order. The user's algorithm aud[type] breaks ties.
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

			return e == 0 ? aud[type]( param1 , param2 , orderType ) : e;
		}
		);


		//  ソート状態を保存
		this.sortType = type;
		// Stored before the callback, so saveSortPrefs writes the new type and order.
		this.orderType = orderType;

		if ( onSortCallBack != null )
		{
			onSortCallBack();
		}



		// 配置場所を再設定
		if ( isReposition )
		{
			pageManager.reposition();
		}

	}


	public void saveSortPrefs()
	{
		// Uses keys separate from the individual picker, so each screen keeps its own sort.
		PlayerPrefs.SetInt( AppDefine.PLAYERPREFS_KEYS.SORT_DECK_EDIT_TOGETHER_ORDER.ToString() , ( int )orderType );
		PlayerPrefs.SetInt( AppDefine.PLAYERPREFS_KEYS.SORT_DECK_EDIT_TOGETHER_TYPE.ToString() , sortType );
		// Refreshes the pages so the labels follow the new sortType.
		pageManager.refresh();
	}
	#endregion

	/// <summary>
	/// 編成情報更新へ
	/// </summary>
	/// <param name="isSend">
	/// true:サーバーへ情報送信<br/>
	/// false:送信しない
	/// </param>
	/// <returns></returns>
	public IEnumerator changeDeckEditScene( bool isSend )
	{
		// isSend is passed straight to the scene. true sends the selection to the server, and
		// false does not.
		yield return StartCoroutine( scene.returnDeckEditScene( isSend ) );
	}


}
