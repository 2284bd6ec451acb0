/*
 * Builds one deck panel on the deck edit screen from a DeckDeta. setParameter walks the panel's
 * character views in order and looks up each slot's card. For each card it loads the master data,
 * fills the view, and adds up cost, hitpoint, recovery and attack per attribute. When all slots
 * are done, the totals go to the labels and to the team panel. The first slot's master data
 * supplies the leader skill text. Because the method yields while loading, the totals appear only
 * after every slot has finished.
 */
using System.Collections;
using UnityEngine;


// 編集画面キャラデッキクラス
public class DeckEditDeckPanel : MonoBehaviour {

	public DeckEdit_Character[] characterList; 
	public UILabel deckMaxCostLabel;
	public UILabel deckNowCostLabel;
	
	public UILabel deckMaxHitpointLabel;
	
	[HideInInspector] public DeckEditData.DeckDeta data;
	public DeckEdit_TeamParamPanel teamParamPanel;
	
	public DeckEditSkillFrame skillFrame;
	
	
	DeckEditScene deckEditScene;
	
	public DeckEditScene DeckEdit
	{
		set{ deckEditScene = value; }
		get{ return deckEditScene; }
	}
	
	public void setMaxDeckCost(int cost)
	{
		deckMaxCostLabel.text = string.Empty + cost;
	}
	
	public void setDeckCost(int cost)
	{
		deckNowCostLabel.text = string.Empty + cost;
	}
	// デッキにパラメータをセットしてるだけ
	// 左に表示する1~6の家電のデッキパネル
	public IEnumerator setParameter(DeckEditData.DeckDeta data, int maxDeckCost, DeckEditScene editScene)
	{
		this.data = data;
		
		if( data == null )
		{
			MBEDebug.LogError( "Deck is null" );
			yield break;
		}
		
		int deckCost = 0;

		int recovery = 0;
		int maxHitpoint = 0;
		// Indexed by the card's attribute cast to int, so attribute values must stay below 6.
		// DeckEdit_TeamParamPanel reads only indices 0 to 4.
		int[] attackSum = new int[6];

		for( int i = 0; i < characterList.Length; i++ )
		{
			// Views beyond the deck's slot count are shown empty, as are slots whose card lookup
			// returns null. Neither adds to the totals.
			if( data.deck.slots.Length <= i )
			{
				yield return StartCoroutine( characterList[ i ].setParameter( i, data, null, editScene ) );
			}
			else 
			{
				// ID検索
				MenuCardParam card = GameDataCache.getDeckSlotMenuCardParam(data.deck.deckType, data.deck.slots[ i ].slot_id);
				
				if( card == null )
				{
					yield return StartCoroutine( characterList[ i ].setParameter( i, data, null, editScene ) );
					continue;
				}
				
				// The master data arrives through the callback. The coroutine is awaited so that
				// card.master is set before the leader skill check below.
				yield return StartCoroutine(GameDataCache.getMasterDataByManageId (card.manageId, 
						(CardMasterParams out_masterdata) => 
						{
							card.master = out_masterdata;
						}));	
				yield return StartCoroutine( characterList[ i ].setParameter( i, data, card, editScene ) );
				
				deckCost += card.cost;
				recovery += card.recovery;
				maxHitpoint += card.hitpoint;
				attackSum[( int )card.attribute] += card.attack;
				
				
				// 先頭
				if( i == 0 )
				{
					if (card.master != null && card.master.leaderSkillData != null)
					{
						skillFrame.setParameter( card.master.leaderSkillData.displayName, card.master.leaderSkillData.explanation );
					}
					else 
					{
						if (card.master == null)
						{
							MBEDebug.Log("やばいやばい: i " + i + "objectName:" + this.gameObject.name);
						}
						skillFrame.setParameter( "なし", "なし" );
					}
				}
			}
		}
		setDeckCost( deckCost );
		setMaxDeckCost( maxDeckCost );
		deckMaxHitpointLabel.text = maxHitpoint.ToString();
		teamParamPanel.setParameter( attackSum, recovery );
	}
	
	public void pushAllOrganize()
	{
		if( deckEditScene != null )
		{
			// The GameObject name is the deck index that DeckEditScene gives each panel when it
			// creates it. A non-numeric name would make int.Parse throw.
			deckEditScene.pushAllOrganize( int.Parse( gameObject.name ) );
		}
	}
	
	public Texture2D getResouce( string resouceName, string cardTypeName )
	{
		Texture2D resource = null;

		// For example, resource "abc" with type "deck" gives the path "Card/deck/abc_deck.ast".
		string path = "Card/" + cardTypeName + "/" + resouceName + "_" + cardTypeName + ".ast";
		AssetBundleManager assetBundleManager = AssetBundleManager.Instance;
		resource = assetBundleManager.GetMainAsset( path, typeof( Texture2D ) ) as Texture2D;
		
		return resource;
	}
	
}
