/*
 * Lists the player's cards as paged, sortable icons for choosing a card for an auto mission.
 * initialize filters the inventory slots, leaving out evolution and power-up cards, and gathers
 * each card resource name once to load icon atlases. It then fills in the possession count and
 * restores the sort type and order from PlayerPrefs, which default to LV and order 1. Next it
 * builds pages through pageManager, which calls dataSetter for each icon, and sorts. dataSetter
 * draws each icon from charaList in one of four states, set by whether the card is in a deck and
 * whether it is on an auto mission, and labels it by the current sort. Taps go to missionBase, and
 * sort changes are saved by saveSortPrefs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharacterSelect : SortRunnable {

    /// <summary>
    /// ソートタイプ
    /// </summary>
    public enum SORT_TYPE {
        /// <summary>
        /// These ints are the values stored in PlayerPrefs as the sort type, and their order 0–10
        /// is the same order in which setSortAlgorithm registers its eleven algorithms.
        /// </summary>
        GET         = 0,
        NO          = 1,
        ATTACK      = 2,
        HP          = 3,
        ATTRIBUTE   = 4,
        LV          = 5,
        FAVORITE    = 6,
        RECOVERY    = 7,
        RARE        = 8,
        PRODUCT     = 9,
        LOVE        = 10,

    };

    /// <summary>
    /// アイコンアトラス
    /// </summary>
    [SerializeField]
    private IconAtlasLoader iconAtlasLoader;

    /// <summary>
    /// デフォルトアトラス
    /// </summary>
    [SerializeField]
    private UIAtlas defaultAtlas;

    /// <summary>
    /// 所持枠チェッカー(カカシ化)
    /// </summary>
    [SerializeField]
    private CharSelect_PossessionCount possessionCount;
    
    /// <summary>
    /// ソートウィンドウ
    /// </summary>
    [SerializeField]
    private SortPopupWindow sortWindow;
    
    /// <summary>
    /// ページ
    /// </summary>
    [SerializeField]
    private GameObject pageObject;

    /// <summary>
    /// 親
    /// </summary>
    [SerializeField]
    private AutoMissionScene missionBase;



    /// <summary>
    /// ソート方法設定
    /// </summary>
    public void setSortAlgorithm() {
        // The list is cleared first, so calling this again does not register the algorithms twice.
        sortListClear();
        setSortAlgorithm( new SortAlgorithm( CardSortAlgorithm.sortAlgorithm_get_time              ) );
        setSortAlgorithm( new SortAlgorithm( CardSortAlgorithm.sortAlgorithm_sort_no                ) );
        setSortAlgorithm( new SortAlgorithm( CardSortAlgorithm.sortAlgorithm_attack                 ) );
        setSortAlgorithm( new SortAlgorithm( CardSortAlgorithm.sortAlgorithm_hitpoint               ) );
        setSortAlgorithm( new SortAlgorithm( CardSortAlgorithm.sortAlgorithm_attribute              ) );
        setSortAlgorithm( new SortAlgorithm( CardSortAlgorithm.sortAlgorithm_level                  ) );
        setSortAlgorithm( new SortAlgorithm( CardSortAlgorithm.sortAlgorithm_favorite               ) );	// お気に入り
        setSortAlgorithm( new SortAlgorithm( CardSortAlgorithm.sortAlgorithm_recovery               ) );
        setSortAlgorithm( new SortAlgorithm( CardSortAlgorithm.sortAlgorithm_rare                   ) );
        setSortAlgorithm( new SortAlgorithm( CardSortAlgorithm.sortAlgorithm_product                ) );
        setSortAlgorithm( new SortAlgorithm( CardSortAlgorithm.sortAlgorithm_love                ) );
    }
    
    /// <summary>
    /// 初期化(general)
    /// </summary>
    /// <returns></returns>
    public IEnumerator initialize( AutoMissionScene _base ) {
        // Assigned before anything else, because the touch handlers forward selections and detail
        // requests to this parent.
        missionBase = _base;

        // アトラス用リソース名リスト
        List<string> resourceNames = new List<string>();
        
        // 一応初期化しておく
        clearMenuCardParamList ();

        // 所持カード群から選択肢に入るカードを選別
        foreach( KeyValuePair<ulong, MenuCardParam> kvp in GameDataCache.cardInventorySlots ) {
            // 進化・強化利用のカードは当然ダメ
            if( kvp.Value.card_category == AppDefine.CardCategory.CATEGORY_EVOLUTION || kvp.Value.card_category == AppDefine.CardCategory.CATEGORY_POWER_UP ) {
                // Skipped cards are kept out of both the selectable list and the atlas names, so
                // their atlases are never loaded.
                continue;
            }
            // リソース名の記憶
            if( !resourceNames.Contains( kvp.Value.resource ) ) {
                // Each resource name is stored only once, e.g. three cards that share one resource
                // give one entry for LoadAtlas.
                resourceNames.Add( kvp.Value.resource );
            }
            // スワイプ送りリストに加える
            addMenuCardParam( kvp.Value );
        }

        // ソート方法指定
        setSortAlgorithm();

        // 記憶したリソース名からアトラスを準備する。
        yield return StartCoroutine( iconAtlasLoader.LoadAtlas( resourceNames.ToArray() ) );

        // 所持枠数
        possessionCount.SetLimit( GameDataCache.GUserStatus.inventoryMaxSlot );
        // The total counts every inventory slot, including the evolution and power-up cards left
        // out of the list above.
        possessionCount.SetTotal( GameDataCache.cardInventorySlots.Count );

        // ソートウィンドウの初期化
        sortWindow.Runnable = this;								// コールバック用
        // On first use no preferences exist, so the list opens sorted by level (5) with order 1.
        int sortType      = PlayerPrefs.GetInt( AppDefine.PLAYERPREFS_KEYS.SORT_AUTO_MISSION_TYPE.ToString(), (int)SORT_TYPE.LV );
        int orderType     = PlayerPrefs.GetInt( AppDefine.PLAYERPREFS_KEYS.SORT_AUTO_MISSION_ORDER.ToString(), 1 );
        // The window receives the saved order and type, and the sort below uses this component's
        // sortType and orderType fields.
        sortWindow.initialize( orderType, sortType );				// 初期化

        // アイコン生成
        yield return StartCoroutine( createIcon() );

        // ソート後の処理を紐づける
        onSortCallBack = saveSortPrefs;

        // アイコンセット・サイズ整形
        yield return StartCoroutine( sort( this.sortType, this.orderType, true ) );
    }

    /// <summary>
    /// アイコン生成
    /// </summary>
    /// <returns></returns>
    IEnumerator createIcon() {
        
        // ページを作る
        pageManager.DataSetter = dataSetter;
        // The page count comes from the number of listed cards, and pageManager fills each icon
        // object by calling dataSetter with its position.
        yield return StartCoroutine( pageManager.Initialize( charaList.Count, pageObject ) );
    }

    /// <summary>
    /// データをセット
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="pos"></param>
    public void dataSetter( GameObject obj, int pos ) {
        // A position past the end of the list, e.g. pos 10 with 10 cards, leaves the object
        // untouched.
        if( charaList.Count <= pos ) {
            return;
        }

        // 前準備
        IconBase iconBase = obj.GetComponent<IconBase>();

        // アイコン状態切替
        changeIconState( iconBase, (MenuCardParam)charaList[pos] );
        
        // 描画ラベルの切替
        changeDrawLabel( iconBase, (MenuCardParam)charaList[pos] );

        // アニメーションのリセット（残存防止）
        iconBase.resetTween();
    }
    
    /// <summary>
    /// アイコン状態切替
    /// </summary>
    public void changeIconState(IconBase iconBase, MenuCardParam param) {
        IconCardParameter iconCardParameter = iconBase.GetComponent<IconCardParameter>();
        // The parameter component is added here if missing, before the null-param return, so later
        // touch handlers always find one on icons that passed through here.
        if (iconCardParameter == null) iconCardParameter = iconBase.gameObject.AddComponent<IconCardParameter>();
        
        if (param == null) {
            return;
        }
        // 表示だけはいれちゃう
        iconBase.setRendererActive( true );
        iconBase.setColliderActive( true );

        // パラメータセット
        iconCardParameter.setMenuCardParam( param );
        
        // アトラス指定
        iconBase.setAtlas( iconAtlasLoader.AtlasFromCardName( param.resource ), param.resource +"_iconlist" );

        // レベル描画指定
        iconBase.setLv( (int)param.level, param.LevelMax );

        // 描画内容
        iconBase.setAttribute( IconAttribute.AttributeType.TEXT , true );
        // NEW and LOCK show only when the status equals 1, and any other value hides them.
        iconBase.setAttribute( IconAttribute.AttributeType.NEW  , ( param.new_status == 1 ) );
        iconBase.setAttribute( IconAttribute.AttributeType.LOCK , ( param.lock_status == 1 ) );
        iconBase.setLimit( param.limitBreakCount );

        // 状態シフト
        bool isOrg     = GameDataCache.isDeckSet( param.instanceId );
        bool isMission = GameDataCache.isDuringAutoMission( param.instanceId );

        // If the card is in a deck and on a mission, it is greyed with the combined mark and taps
        // do nothing. Deck only shows the organization mark and can still be selected. Mission
        // only is greyed and cannot be selected, and all other cards are drawn normally.
        if( isOrg && isMission ) {
            iconSettingMissionAndOrganization( iconBase );
        } else if( isOrg ) {
            iconSettingOrganization( iconBase );
        } else if( isMission ) {
            iconSettingMission( iconBase );
        } else {
            iconSettingNormal( iconBase );
        }
    }
    
    /// <summary>
    /// アイコンの状態を通常処理へ
    /// </summary>
    /// <param name="iconBase"></param>
    private void iconSettingNormal( IconBase iconBase ) {
        if( iconBase == null ) {
            return;
        }

        // Each state method sets all four state flags, so an icon object drawn earlier in another
        // state is fully overwritten.
        iconBase.setAttribute( IconAttribute.AttributeType.ORGANIZATION             , false );
        iconBase.setAttribute( IconAttribute.AttributeType.MISSION                  , false );
        iconBase.setAttribute( IconAttribute.AttributeType.ORGANIZATION_AND_MISSION , false );
        iconBase.setAttribute( IconAttribute.AttributeType.GLAY                     , false );
        
        // タッチイベント設定
        iconBase.setTouchEvent( "shortTouchEventSelect", "longTouchEventSelect", this.gameObject );
    }
    
    /// <summary>
    /// アイコンの状態をミッションへ
    /// </summary>
    /// <param name="iconBase"></param>
    private void iconSettingMission( IconBase iconBase ) {
        
        if( iconBase == null ) {
            return;
        }

        if( iconBase == null ) {
            return;
        }

        // Mission cards are greyed, and the short tap below is bound to the handler that does
        // nothing.
        iconBase.setAttribute( IconAttribute.AttributeType.MISSION                  , true );
        iconBase.setAttribute( IconAttribute.AttributeType.GLAY                     , true );

        iconBase.setAttribute( IconAttribute.AttributeType.ORGANIZATION             , false );
        iconBase.setAttribute( IconAttribute.AttributeType.ORGANIZATION_AND_MISSION , false );
        
        // タッチイベント設定
        iconBase.setTouchEvent( "shortTouchEventNotAction", "longTouchEventSelect", this.gameObject );
    }
    
    /// <summary>
    /// アイコンの状態を編成へ
    /// </summary>
    /// <param name="iconBase"></param>
    private void iconSettingOrganization( IconBase iconBase ) {

        if( iconBase == null ) {
            return;
        }
        iconBase.setAttribute( IconAttribute.AttributeType.MISSION                  , false );
        iconBase.setAttribute( IconAttribute.AttributeType.GLAY                     , false );

        // Cards in a deck keep normal colour and stay selectable, and only the organization mark
        // is shown.
        iconBase.setAttribute( IconAttribute.AttributeType.ORGANIZATION             , true );
        iconBase.setAttribute( IconAttribute.AttributeType.ORGANIZATION_AND_MISSION , false );
        
        // タッチイベント設定
        iconBase.setTouchEvent( "shortTouchEventSelect", "longTouchEventSelect", this.gameObject );
    }
    
    /// <summary>
    /// アイコンの状態をミッション＋編成へ
    /// </summary>
    /// <param name="iconBase"></param>
    private void iconSettingMissionAndOrganization( IconBase iconBase ) {

        if( iconBase == null ) {
            return;
        }

        // Both grey and the combined mark are turned on, while the two single marks are turned off
        // so only one mark shows.
        iconBase.setAttribute( IconAttribute.AttributeType.GLAY                     , true );
        iconBase.setAttribute( IconAttribute.AttributeType.ORGANIZATION_AND_MISSION , true );

        iconBase.setAttribute( IconAttribute.AttributeType.ORGANIZATION             , false );
        iconBase.setAttribute( IconAttribute.AttributeType.MISSION                  , false );
        
        // タッチイベント設定
        iconBase.setTouchEvent( "shortTouchEventNotAction", "longTouchEventSelect", this.gameObject );
    }

    /// <summary>
    /// 短押し処理（選択した際）
    /// </summary>
    /// <param name="obj"></param>
    public void shortTouchEventSelect( GameObject obj ) {
        
        // パラメータ取得
        var iconCardParameter = obj.GetComponent<IconCardParameter>();
        // The card comes from the IconCardParameter set in changeIconState, and a tap on an icon
        // without one does nothing.
        MenuCardParam param = ( iconCardParameter != null ) ? iconCardParameter.getMenuCardParam() : null;
        
        if( param == null ) {
            return;
        }

        // 親に送る
        missionBase.pushSelect( param );
    }

    /// <summary>
    /// 短押し処理（何もしない）
    /// </summary>
    /// <param name="obj"></param>
    public void shortTouchEventNotAction( GameObject obj ) {
    }

    /// <summary>
    /// 詳細押した時
    /// </summary>
    /// <param name="obj"></param>
    public void longTouchEventSelect( GameObject obj ) {
        
        // 前準備
        IconBase        iconBase            = obj.GetComponent<IconBase>(); 
        var             iconCardParameter   = obj.GetComponent<IconCardParameter>();
        // The long tap works in every icon state, so details can be opened even for greyed mission
        // cards.
        MenuCardParam   param               = ( iconCardParameter != null ) ? iconCardParameter.getMenuCardParam() : null;

        if( param == null ) {
            return;
        }

        // 親に送る
        missionBase.pushDetail( param, iconBase );
    }
    
    /// <summary>
    /// ソート方法に応じたラベルを表示
    /// </summary>
    /// <param name="iconBase"></param>
    /// <param name="cardParameter"></param>
    public void changeDrawLabel(IconBase iconBase, MenuCardParam cardParameter)
    {
        if (iconBase == null) {
            return;
        }
        
        if (cardParameter == null) {
            return;
        }

        // The love mark shows only under love sorting and is turned off for every other sort type.
        iconBase.setAttribute( IconAttribute.AttributeType.LOVE, ( sortType == (int)SORT_TYPE.LOVE ) );

        // Attack, recovery and HP sorts show that value in white text. Love sort clears the text
        // and draws the love count, and every other sort shows the level.
        switch( (SORT_TYPE)sortType ) {
            case SORT_TYPE.ATTACK:
                iconBase.setText( cardParameter.attack.ToString(), Color.white );
                break;
            case SORT_TYPE.RECOVERY:
                iconBase.setText( cardParameter.recovery.ToString(), Color.white );
                break;
            case SORT_TYPE.HP:
                iconBase.setText( cardParameter.hitpoint.ToString(), Color.white );
                break;
            case SORT_TYPE.LOVE:
                iconBase.setText( string.Empty );
                iconBase.setLoveCount( (int)cardParameter.love, IconAttribute.AttributeType.LOVE );
                break;
            default:
                iconBase.setAttribute( IconAttribute.AttributeType.TEXT, true );
                iconBase.setLv( (int)cardParameter.level, cardParameter.LevelMax );
                break;
        }
    }
    
    /// <summary>
    /// ソート情報記憶（onSortCallbackに紐づけ）
    /// </summary>
    public void saveSortPrefs() {
        // Written under the same keys that initialize reads, so the next opening restores this
        // sort.
        PlayerPrefs.SetInt( AppDefine.PLAYERPREFS_KEYS.SORT_AUTO_MISSION_ORDER.ToString() , (int)this.orderType );
        PlayerPrefs.SetInt( AppDefine.PLAYERPREFS_KEYS.SORT_AUTO_MISSION_TYPE.ToString()  , this.sortType );
        // Refreshing makes the visible icons run dataSetter again, so their labels match the new
        // sort type.
        pageManager.refresh();
    }
    
    /// <summary>
    /// ソートウィンドウオープン
    /// </summary>
    public void pushSortWinodw() {
        // The window calls back into this component through the Runnable set in initialize, so
        // initialize must have run first.
        sortWindow.Open();
    }
};
