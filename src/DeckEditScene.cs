/*
 * Runs the deck edit scene, which shows six deck panels in a horizontal scroll. Initialize creates
 * the panels once and names each one by its index, so a panel can report which deck it shows. When
 * isOnline is set, LoadCoroutine reloads deck data through multiLoad, rebuilds the scroll guide's
 * dots and fills the panels. When isOnline has been cleared, as the change window does,
 * ResetCoroutine refills the panels from the cached list instead. Choosing a deck hands it to the
 * selection scene through the static s_SelectDeck. sendDeckEditData posts every deck marked as
 * edited.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class DeckEditScene : Scene
{
	const string AssetBundle_Path = "Card/deck/";
	const string Local_Atlas_Path = "Assets/Project/Texture/Card/deck/";
	const string DeckExtension = "_deck";
	
	/// <summary>
	/// This flag is shared across scenes, and CharSelect_ChangeWindow clears it before coming back
	/// here. True means the next load fetches deck data again; false means deckDataList is reused.
	/// </summary>
	public static bool isOnline = true;

	public DeckEditDeckPanel deckPanelPrefab;
	public UIGrid uiGrid;
	public UIScrollView uiView;
	
	public static bool isSend = false;
	
	// デッキのリスト
	public List<DeckEditDeckPanel> deckPanalList;
	public MultiTweenerController tweenerController;
	[SerializeField] DeckEdit_ScrollGuide guide;
	// デッキデータ群を持つリスト
	// 上記のデッキリストを適用させるのと、並び替え用に持たせてある
	List<DeckEditData.DeckDeta> deckDataList = new List<DeckEditData.DeckDeta>();
	
	protected sealed override void Initialize ()
	{
		SceneManager.Instance.SetAdditiveScene ( "headerandfooter");
		SceneManager.Instance.SetBackGroundScene( "homeBG" );
		
		// Panels are created only while the list is empty, so running Initialize again does not
		// add a second set.
		if( deckPanalList == null || deckPanalList.Count <= 0 )
		{
			deckPanalList = new List<DeckEditDeckPanel>();
			
			for( int i = 0; i < 6; i++ )
			{
				DeckEditDeckPanel deckPanel = Instantiate ( deckPanelPrefab, Vector3.zero, Quaternion.identity ) as DeckEditDeckPanel;
				deckPanel.transform.parent = uiGrid.transform;
				deckPanel.transform.localScale = Vector3.one;
				deckPanel.DeckEdit = this;
				deckPanalList.Add( deckPanel );
				// This name is the deck index that DeckEditDeckPanel.pushAllOrganize parses back
				// with int.Parse.
				deckPanel.name = i.ToString();
			}
			uiGrid.Reposition();
		}
		
		uiView.ResetPosition();
		isOnline = true;
	}
	
	// ナビゲートメッセージの設定
	public override void onCreateHeaderAndFooter() 
	{
		HeaderAndFooterScene hf = SceneManager.Instance.getHeaderFooterScene();
		if( hf != null )
		{
			// 1行目のテキスト
			hf.setNavigateMessage( new string[] { "家電少女にタッチすると家電少女の入れ替えができます。" } );
		}
	}
	
	// シーンの読み込み
	protected override IEnumerator LoadCoroutine ()
	{
		MBEDebug.Log( "-------------------------------------LoadCoroutine" );
		if(isOnline)
		{
			MBEDebug.Log("isOnline");
			yield return StartCoroutine(getData());
			guide.removePointObject();
			yield return null;
			// Deck types start at 10, so a CurrentDeckType of 12 selects the third of the 6 dots.
			guide.Initialize(GameDataCache.CurrentDeckType - 10, 6);
			yield return StartCoroutine( setting( true ) );
			
			yield return StartCoroutine( OverlayUIController.Instance.waitFade() ); 
		}
		else
		{
			yield return StartCoroutine( OverlayUIController.Instance.waitFade() );
		}
		
		OverlayUIController.FadeIn( 0.15f );
		yield return StartCoroutine( OverlayUIController.Instance.waitFade() );
		
		yield return StartCoroutine (tweenPlay(true));
		// fButtonEnable is set only after the fade-in and the panel tweens have finished.
		fButtonEnable = true;
	}
	
	// 明るさを0に
	protected sealed override IEnumerator EndCoroutine () 
	{
		// The fade-out starts first and runs alongside the reverse tween. The fade is awaited only
		// after the tween ends.
		OverlayUIController.FadeOut( 0.15f, 0f, 0f, 0f, 1f, true );
		yield return StartCoroutine (tweenPlay(false));
		yield return StartCoroutine( OverlayUIController.Instance.waitFade() );
	}
	
	public void OnTouchReturnButton()
	{
		isSend = true;
		isOnline = false;
		SceneManager.Instance.SetNextSceneAdditive ( "CharacterMenu", true );
	}
	
	// 並び替え
	public void pushAllOrganize( int number )
	{
		// 選択シーンに移行
		StartCoroutine( changeCharacterSelect( number ) );
	}
	
	public void shiftNext()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("SE_Common5", 0.5f, 0, false);
		guide.onShift(1);
	}
	
	public void shiftBack()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("SE_Common5", 0.5f, 0, false);
		guide.onShift(-1);
	}
	
	// キャラクター選択シーンに移行する
	public IEnumerator changeCharacterSelect( int index )
	{
		if( deckDataList.Count <= index )
		{
			MBEDebug.LogError( "indexがはみ出ています:" + index );
		}
		
		yield return StartCoroutine (tweenPlay(false));
		isSend = false;
		DeckEdit_CharSelectScene.isIndividual = false;
        // The chosen deck reaches the selection scene through the static s_SelectDeck, with
        // isIndividual cleared first.
        DeckEdit_CharSelectScene.s_SelectDeck.setDeck( deckDataList[ index ] );
		
		SceneManager.Instance.SetNextSceneOnCache( "DeckEdit_CharacterSelect", true );
	}
	
	IEnumerator setting( bool isEditingReset )
	{
		// デッキに各要素を入力する処理を呼ぶ
		for( int i = 0; i < deckPanalList.Count; i ++ )
		{
			if( i < deckDataList.Count )
			{
				if (guide.SelectIndex == i)
				{
					// 表示されているパネルは設定完了を待つ
					yield return StartCoroutine( deckPanalList[ i ].setParameter( deckDataList[ i ], GameDataCache.GUserStatus.deckCost, this ) );
				}
				else
				{
					// Panels other than the selected one are started without waiting and finish on
					// their own coroutines.
					StartCoroutine( deckPanalList[ i ].setParameter( deckDataList[ i ], GameDataCache.GUserStatus.deckCost, this ) );
				}
			}
			else
			{
				// データのないパネル
				StartCoroutine( deckPanalList[ i ].setParameter( null, GameDataCache.GUserStatus.deckCost, this ) );
			}
		}
	}
	
	protected sealed override IEnumerator ResetCoroutine ()
	{
		MBEDebug.Log( "-------------------------------------ResetCoroutine" );
		
		// Panels are refilled from the cached deckDataList only when isOnline is cleared. When it
		// is set, the panels stay as LoadCoroutine filled them.
		if(!isOnline)
		{
			yield return StartCoroutine( setting( false ) );
		}
		
		OverlayUIController.FadeIn( 0.15f );
		isSend = true;
	}
	
	public sealed override void NotifyChanged()
	{
		onCreateHeaderAndFooter();
	}
	
	// データ取り出す所
	IEnumerator getData()
	{
		// waitDestroyByType is awaited on both sides of multiLoad, so deckList is read only once
		// no DECK connector remains.
		yield return StartCoroutine( ConnectorManager.getInstance.waitDestroyByType(ConnectorData.ConnectorType.DECK) );
		SceneManager.Instance.multiLoad( 137ul, 0ul, null, false, true, string.Empty, true );
		yield return StartCoroutine( ConnectorManager.getInstance.waitDestroyByType(ConnectorData.ConnectorType.DECK) );

		// The list is rebuilt in the order of GameDataCache.deckList, and panel i shows entry i.
		deckDataList.Clear();
		foreach( KeyValuePair<int, Deck> kvp in GameDataCache.deckList )
		{
			DeckEditData.DeckDeta data = new DeckEditData.DeckDeta();
			data.deckType = kvp.Key;
			data.deck = kvp.Value;
			deckDataList.Add( data );
		}
	}
	
	// 実質何も呼んでない
	IEnumerator loadResource()
	{
		List<string> resourceList = new List<string>();
		foreach( KeyValuePair< ulong, MenuCardParam > kvp in GameDataCache.cardInventorySlots )
		{
			
			string resourceName =  kvp.Value.resource;
			if( resourceList.Contains( resourceName ) )
			{
				continue;
			}
			
			yield return StartCoroutine( AssetBundleManager.Instance.LoadSingle( AssetBundle_Path + resourceName + DeckExtension + ".ast", typeof(Texture2D), true ) );
			resourceList.Add( resourceName );
		}
	}
	
	// 表示されてるキャラ1~6に
	// 設定したパラメータ情報を送る
	public IEnumerator sendDeckEditData()
	{
		string message = string.Empty;
		int count = 0;
		bool sendFlag = false;
		foreach( DeckEditData.DeckDeta deck in deckDataList )
		{
			if( deck.editingStatus )
			{
				count++;
				if( sendFlag )
				{
					message += ',' + deck.sendMessage();
				}
				else
				{
					message = deck.sendMessage();
				}
				sendFlag = true;
			}
			MBEDebug.Log( "sendDeckEditData : " + message + deck.deck.deckType );
		}
		
		if( !sendFlag )
		{
			MBEDebug.Log( "sendDeckEditData empty" );
			yield break;
		}
		message = count.ToString() + ',' + message;
		MBEDebug.Log( "call UpdateDeck" );
		SceneManager.Instance.UpdateDeck( message, deckDataList );
	}

	// トゥイーンを再生して終了を待つ
	public IEnumerator tweenPlay(bool isForward)
	{
		tweenerController.Play(isForward);
		yield return StartCoroutine (tweenerController.WaitTween ());

	}
}
