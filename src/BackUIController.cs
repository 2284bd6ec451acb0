/*
 * Shows one of two chip background sprites, blue or red, by activating the chosen sprite's object
 * and deactivating the other; an unlisted value leaves both unchanged.
 */
using UnityEngine;

public class BackUIController : MonoBehaviour {
	public enum CHIPBG_COLOR {
		CHIPBG_BLUE,
		CHIPBG_RED,
	}

	public UISprite chipBG_blue;
	public UISprite chipBG_red;

	public void SetChipBG_Color( CHIPBG_COLOR color ) {
		switch( color ) {
		case CHIPBG_COLOR.CHIPBG_BLUE:
			chipBG_blue.gameObject.SetActive(true);
			chipBG_red.gameObject.SetActive(false);
			break;
		case CHIPBG_COLOR.CHIPBG_RED:
			chipBG_red.gameObject.SetActive(true);
			chipBG_blue.gameObject.SetActive(false);
			break;
		}
	}
}
