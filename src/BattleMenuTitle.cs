/*
 * Swaps the battle menu's title sprite according to the eBattleMenu value passed to SetTitle; any
 * value outside the five listed cases leaves the current sprite unchanged.
 */
using UnityEngine;

public class BattleMenuTitle : MonoBehaviour {

	public enum eBattleMenu {
		Menu			= 0,
		Option			= 1,
		AcquireInfo		= 2,
		StarInfo		= 3,
		Escape			= 4,
	}

	[SerializeField] public UISprite titleTexture;

	void Awake()
	{
	}

	public void SetTitle( eBattleMenu eState )
	{

		switch( eState ) {
			case eBattleMenu.Menu:					this.titleTexture.spriteName = "text_menu";			break;
			case eBattleMenu.Option:				this.titleTexture.spriteName = "title_option";		break;
			case eBattleMenu.StarInfo:				this.titleTexture.spriteName = "title_starinfo";	break;
			case eBattleMenu.AcquireInfo:			this.titleTexture.spriteName = "text_kakutokuinfo";	break;
			case eBattleMenu.Escape:				this.titleTexture.spriteName = "text_tettaisuru";	break;
			default: break;
		}
	}
}
