/*
 * Holds the card data for an icon along with a string copy of its manage id; passing null clears
 * the card but keeps the previous id.
 */
using UnityEngine;

public class IconCardParameter : MonoBehaviour {

	public MenuCardParam menuCardParam;
	public string manageId = string.Empty;

	public void setMenuCardParam( MenuCardParam card ) {	
		menuCardParam = card;
		if( card != null ) {
			manageId = card.manageId.ToString();
		}
	}

	public MenuCardParam getMenuCardParam() {
		return menuCardParam;
	}
}
