/*
 * Label for a rarity title, emptied on Awake and replaced by setTitle.
 */
using UnityEngine;

public class OfferRareTitle : MonoBehaviour 
{
	[SerializeField]
	private UILabel rareName;
	
	// Use this for initialization
	void Awake () 
	{
		this.rareName.text = string.Empty;
	}
	
	public void setTitle (string title)
	{
		this.rareName.text = title;
	}
}
