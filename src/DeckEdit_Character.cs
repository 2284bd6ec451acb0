/*
 * Fills one character view of a deck panel with a card's level, hitpoint and cost, and loads its
 * deck card texture through CardTexture. setParameter also hands the slot number, deck and card to
 * the CardTouchBehavior on CharacterObject. setTutorialParameter fills the same view without that
 * step. A null card shows zeros and loads with a null resource.
 */
using System.Collections;
using UnityEngine;


// 表示されている家電少女に対する挙動を司るクラス
// いわゆるデッキで使用されるクラス
public class DeckEdit_Character : MonoBehaviour
{
	[SerializeField]
	UILabel LEVELLabel;
	[SerializeField]
	UILabel HPLabel;
	[SerializeField]
	UILabel COSTLabel;
	
	[SerializeField]
	GameObject CharacterObject;
	
	
	MenuCardParam menuCardParam;
	
	
	public IEnumerator setParameter( int slotNumber, DeckEditData.DeckDeta data, MenuCardParam menuCardParam, DeckEditScene editScene )
	{
		if( menuCardParam == null )
		{
			LEVELLabel.text = string.Empty + 0;
			HPLabel.text = string.Empty + 0;
			COSTLabel.text = string.Empty + 0;
			yield return StartCoroutine( Load( null ) );
		}
		else 
		{
			LEVELLabel.text = string.Empty + menuCardParam.level;
			HPLabel.text = string.Empty + menuCardParam.hitpoint;
			COSTLabel.text = string.Empty + menuCardParam.cost;
			yield return StartCoroutine( Load( menuCardParam.resource ) );
			// The card is stored only after its texture has loaded. A null card leaves the
			// previously stored one in place.
			this.menuCardParam = menuCardParam;
			
		}
		// This also runs for empty slots, and then passes a null card.
		CharacterObject.GetComponent< CardTouchBehavior >().setParameter(slotNumber, data, menuCardParam, editScene );
	}
	
	// チュートリアル用、タッチ処理は設定しない
	public IEnumerator setTutorialParameter( int slotNumber, MenuCardParam menuCardParam )
	{
		if( menuCardParam == null )
		{
			LEVELLabel.text = string.Empty + 0;
			HPLabel.text = string.Empty + 0;
			COSTLabel.text = string.Empty + 0;
			yield return StartCoroutine( Load( null ) );
		}
		else 
		{
			LEVELLabel.text = string.Empty + menuCardParam.level;
			HPLabel.text = string.Empty + menuCardParam.hitpoint;
			COSTLabel.text = string.Empty + menuCardParam.cost;
			yield return StartCoroutine( Load( menuCardParam.resource ) );
			this.menuCardParam = menuCardParam;
		}
	}
	
	
	/// <summary>
	/// CharacterObject must carry a CardTexture component. This coroutine ends when that load ends.
	/// </summary>
	IEnumerator Load( string resource )
	{
		CardTexture cardTexture = CharacterObject.GetComponent< CardTexture >();
		yield return StartCoroutine( cardTexture.Load( resource, CardTexture.CardType.Deck, true ) );
	}
}
