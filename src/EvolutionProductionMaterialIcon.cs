/*
 * Wraps a card texture that loads by resource and type as a coroutine, and toggles its own
 * GameObject.
 */
using System.Collections;
using UnityEngine;

public class EvolutionProductionMaterialIcon : MonoBehaviour
{
	public CardTexture cardTexture;

	public IEnumerator load( string resource, CardTexture.CardType type )
	{
		yield return StartCoroutine( cardTexture.Load( resource, type, true ) );
	}

	public void setActive( bool isActive )
	{
		this.gameObject.SetActive( isActive );
	}
}
