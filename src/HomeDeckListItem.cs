/*
 * Represents one deck card item. Initialize stores the card's master data and loads its texture by
 * resource name. Position returns the serialized slot used for depth ordering. Awake replaces any
 * inspector value of cardTexture with the component on the same object.
 */
using UnityEngine;
using System.Collections;

public class HomeDeckListItem : MonoBehaviour
{
	[SerializeField]
	int pos;
	CardMasterParams cardMasterParams;
	public CardTexture cardTexture;

	public CardMasterParams master { get{ return cardMasterParams; } }
	public int Position { get{ return pos; } }

	public IEnumerator Initialize(CardMasterParams _master)
	{
		this.cardMasterParams = _master;
		cardTexture.cardName = _master.resource;
		yield return StartCoroutine( cardTexture.Load() );
	}

	void Awake()
	{
		cardTexture = GetComponent<CardTexture>();
	}
}
