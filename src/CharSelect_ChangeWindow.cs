/*
 * Shows a popup that compares the card in the chosen slot (selectData) with a candidate card
 * (changeData), and applies the swap. selectData must be set through its setter first. OpenWindow
 * then fills both character panels, picks an up, down or flat arrow for each stat difference, and
 * opens the window. OnTouchChangeButton writes the change into the shared s_SelectDeck and returns
 * to the deck edit scene. If the change would leave the leader slot empty, it instead closes the
 * window and shows noLeaderPopup. The info button fades out and moves to the character detail
 * scene.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;


public class CharSelect_ChangeWindow : IWindowBase
{
	public PopupSimple noLeaderPopup;
	
	[SerializeField]
	CharSelect_ChangeWindow_Character SelectCharacter;
	[SerializeField]
	CharSelect_ChangeWindow_Character ChangeCharacter;

	[SerializeField]
	NGUISpriteSwitcher HP_Arrow;
	[SerializeField]
	NGUISpriteSwitcher ATK_Arrow;
	[SerializeField]
	NGUISpriteSwitcher HEAL_Arrow;
	
	[SerializeField]
	MenuCardParam selectData;
	public MenuCardParam SelectData{ set{ selectData = value; } }

	[SerializeField]
	MenuCardParam changeData;
	
	bool isExchange;
	DeckEdit_CharSelectScene scene;
	
	public void OpenWindow( MenuCardParam changeData, bool isExchange, DeckEdit_CharSelectScene scene )
	{
		this.isExchange = isExchange;
		this.changeData = changeData;
		SelectCharacter.SetParameter( selectData );
		ChangeCharacter.SetParameter( changeData );

		// A null selectData is an empty slot, so its stats count as zero. For example, a candidate
		// with hitpoint 1200 against an empty slot gives a difference of 1200 and an up arrow,
		// while 450 against 500 gives -50 and a down arrow.
		int selectHit = 0;
		int selectAtk = 0;
		int selectRec = 0;
		if (selectData != null)
		{
			selectHit = selectData.hitpoint;
			selectAtk = selectData.attack;
			selectRec = selectData.recovery;
		}
		int difHit = changeData.hitpoint - selectHit;
		int difAtk = changeData.attack - selectAtk;
		int difRec = changeData.recovery - selectRec;
		ChangeDifArrow( HP_Arrow, difHit );
		ChangeDifArrow( ATK_Arrow, difAtk );
		ChangeDifArrow( HEAL_Arrow, difRec );
		
		this.scene = scene;
		open();
	}
	
	void ChangeDifArrow( NGUISpriteSwitcher sprite, int difNum )
	{
		if (0 < difNum)
		{
			sprite.SetSprite( "icon_up" );
		}
		else if (difNum < 0)
		{
			sprite.SetSprite( "icon_down" );
		}
		else if (difNum == 0)
		{
			sprite.SetSprite( "icon_flat" );
		}
	}

	public void OnTouchChangeButton()
	{
		bool isNoLeaderPopup = false;
		// Clearing isOnline makes DeckEditScene skip getData in its next LoadCoroutine.
		// ResetCoroutine then refills its panels from the cached deck list instead.
		DeckEditScene.isOnline = false;
		// The id is read before the loop because, in an exchange, the matching slot is overwritten
		// with selectData's id.
		ulong instanceId = changeData.instanceId;
		
		// In an exchange the candidate already sits in another slot of this deck. That slot
		// receives the card being replaced, which turns the move into a swap.
		if (isExchange)
		{
			for( int i = 0; i < DeckEdit_CharSelectScene.s_SelectDeck.Slots.Length; ++i )
			{
				if( DeckEdit_CharSelectScene.s_SelectDeck.Slots[ i ].instance_id == changeData.instanceId )
				{
					// リーダー科目入れ替えをキャンセルする判定
					if (i == 0)
					{
						if (selectData == null || selectData.instanceId == 0)
						{
							isNoLeaderPopup = true;
							break;
						}
					}
					
					DeckEdit_CharSelectScene.s_SelectDeck.Slots[i].instance_id = (selectData == null) ? 0 : selectData.instanceId;
					// The slot status becomes 0 when no card id is written, and 1 otherwise.
					DeckEdit_CharSelectScene.s_SelectDeck.Slots[i].status = (selectData == null || selectData.instanceId == 0) ? 0 : 1;
				}
			}
		}
		
		if (isNoLeaderPopup)
		{
			closeAndEvent(()=>{noLeaderPopup.Open();});
			return;
		}
		
		DeckEdit_CharSelectScene.s_SelectDeck.setCharacter( instanceId );
		StartCoroutine( scene.returnDeckEditScene( true ) );
	}
	
	public void OnTouchCharInfoButton()
	{
		StartCoroutine( ChangeCharacterDetailScene() );
	}
	
	IEnumerator ChangeCharacterDetailScene()
	{
		if( isTransforme )
		{
			yield break;
		}
		
		isTransforme = true;
	    OverlayUIController.FadeOut( 0.15f, 0f, 0f, 0f, 1f, false );
	    yield return StartCoroutine( OverlayUIController.Instance.waitFade() );
		
	    CharacterDetailScene.s_MenuCardParam = changeData;
	    CharacterDetailScene.backSceneName = "DeckEdit_CharacterSelect";
	    SceneManager.Instance.SetNextSceneOnCache( "CharacterDetail", false );
		// Unlike the card's own hold handler, this one also deactivates the window once the detail
		// scene is queued.
		gameObject.SetActive( false );
		isTransforme = false;
	}
	bool isTransforme;
}
