/*
 * Handles touches on one card in the character selection list. SetStatus stores the card's deck
 * status and shows or hides the gray overlay and the caption sprite to match it. TouchBehaviour
 * then either opens the shared change window or goes to the character detail scene, depending on
 * that status. Start registers a hold callback with TouchUtility, so holding the card for 0.6
 * seconds also opens the detail scene. The window, the card data and the status must all be
 * assigned before a touch is handled.
 */
using System.Collections;
using UnityEngine;


public class CharSelect_CardTouchBehaviour : MonoBehaviour
{
	/// <summary>
	/// Seconds the touch must stay held before OnHoldTouchToCharInfo runs. Start passes this value
	/// to TouchUtility.
	/// </summary>
	const float HOLD_WAITTIME = 0.6f;
	
	[SerializeField]
	MenuCardParam cardData;
	
	[SerializeField]
	UISprite grayAlpha;
	[SerializeField]
	UISprite textSprite;
	
	
	CharSelect_ChangeWindow window;
	
	public CharSelect_ChangeWindow Window
	{
		set{ window = value; }
	}
	
	public MenuCardParam CardData
	{
		set{ cardData = value; }
	}
	
	[SerializeField]
	DeckEditData.CARD_STATUS status;
	
	DeckEdit_CharSelectScene scene;
	
	/// <summary>
	/// The stored status decides what TouchBehaviour does later. A status outside the five cases
	/// leaves both sprites as they were. The scene is kept only so it can be passed on to the
	/// change window.
	/// </summary>
	public void SetStatus( DeckEditData.CARD_STATUS status, DeckEdit_CharSelectScene scene )
	{
		this.status = status;
		
		switch (status)
		{
			case DeckEditData.CARD_STATUS.NONE:
				grayAlpha.gameObject.SetActive( false );
				textSprite.gameObject.SetActive( false );
			break;
			
			case DeckEditData.CARD_STATUS.SETTING:
				grayAlpha.gameObject.SetActive( false );
				textSprite.gameObject.SetActive( true );
				textSprite.spriteName = "text_002";
				textSprite.SetDimensions( 68, 26 );
			break;
			
			case DeckEditData.CARD_STATUS.SAME_SETTING:
				grayAlpha.gameObject.SetActive( true );
				textSprite.gameObject.SetActive( true );
				textSprite.spriteName = "text_003";
				textSprite.SetDimensions( 87, 49 );
			break;
			
			case DeckEditData.CARD_STATUS.COST_OVER:
				grayAlpha.gameObject.SetActive( true );
				textSprite.gameObject.SetActive( true );
				textSprite.spriteName = "text_001";
				textSprite.SetDimensions( 104, 25 );
			break;
			
			case DeckEditData.CARD_STATUS.SELECTTING:
				grayAlpha.gameObject.SetActive( true );
				textSprite.gameObject.SetActive( false );
			break;
		}
		
		this.scene = scene;
	}
	
	void Start()
	{
		TouchUtility touch = GetComponent< TouchUtility >();
		// The callback is given by method name as a string, so it must match OnHoldTouchToCharInfo
		// exactly.
		touch.AddTouchCallback( TouchUtility.TOUCH_STATUS.STILL_HOLD, HOLD_WAITTIME, "OnHoldTouchToCharInfo", null );
	}

	void TouchBehaviour()
	{
		// Cards that are over cost, already set or being selected cannot be placed. A touch on
		// them opens their details instead of the change window.
		if( status == DeckEditData.CARD_STATUS.COST_OVER || status == DeckEditData.CARD_STATUS.SAME_SETTING || status == DeckEditData.CARD_STATUS.SELECTTING )
		{
			StartCoroutine( OnHoldTouchToCharInfo_Impl() );
			return;
		}
		
		bool isExchange = false;
		// A card with SETTING status opens the window as an exchange. This happens only when the
		// deck's selected slot holds a card (instance_id above zero); otherwise the touch does
		// nothing.
		if(status == DeckEditData.CARD_STATUS.SETTING)
		{
			// 空き無し
			if( 0 >= DeckEdit_CharSelectScene.s_SelectDeck.SelectSlot.instance_id )
			{
				return;
			}
			isExchange = true;
		}
		
		window.OpenWindow( cardData, isExchange, scene );
	}
	
	void OnHoldTouchToCharInfo()
	{
		StartCoroutine( OnHoldTouchToCharInfo_Impl() );
	}
	
	/// <summary>
	/// isTransforme stops a second transition from starting while the fade of the first is still
	/// running. It is cleared only after the next scene has been queued.
	/// </summary>
	IEnumerator OnHoldTouchToCharInfo_Impl()
	{
		if( isTransforme )
		{
			yield break;
		}
		
		isTransforme = true;
	    OverlayUIController.FadeOut( 0.15f, 0f, 0f, 0f, 1f, false );
	    yield return StartCoroutine( OverlayUIController.Instance.waitFade() );
		
	    // The detail scene is given the card through these statics. backSceneName names this
	    // selection scene for it.
	    CharacterDetailScene.s_MenuCardParam = cardData;
	    CharacterDetailScene.backSceneName = "DeckEdit_CharacterSelect";
	    SceneManager.Instance.SetNextSceneOnCache( "CharacterDetail", false );
		isTransforme = false;
	}
	
	bool isTransforme;
}
