/*
 * Shows a card's level, cost, HP, attack and recovery with its icon and limit-break marks, either
 * from loose values or from a MenuCardParam. Both setParameter overloads point the icon's touch
 * handlers at the empty shortTouchEvent and longTouchEvent.
 */
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// 
/// </summary>
public class EvolutionParameterWindow : MonoBehaviour
{
	#region Inspector method
	public IconAtlasLoader iconAtlasLoader;
	public UIAtlas defaultAtlas;
	
	public IconBase iconSprite;
	public UILabel lvLabel;
	public UILabel costLabel;
	public UILabel hpLabel;
	public UILabel attackLabel;
	public UILabel recoveryLabel;
	public List<UISprite> limitList;
	#endregion
	MenuCardParam menuCardParam = null;
	
	public void setParameter( string resource, uint lv, int cost, int hp, int attack, int recovery, int limit, int attribute, bool isDisplay )
	{
		menuCardParam = null;
		lvLabel.text = lv.ToString();
		costLabel.text = cost.ToString();
		hpLabel.text = hp.ToString();
		attackLabel.text = attack.ToString();
		recoveryLabel.text = recovery.ToString();
		// When isDisplay is false, the icon uses a default-atlas sprite chosen by attribute; for
		// example, attribute 3 gives iconlist_003.
		if( isDisplay ) {
			iconSprite.setAtlas( iconAtlasLoader.AtlasFromCardName( resource ), resource + "_iconlist" );
		}
		else {
			iconSprite.setAtlas( defaultAtlas, "iconlist_00" + attribute );
		}
		iconSprite.setTouchEvent( "shortTouchEvent", "longTouchEvent", gameObject );

		// The first limit marks get img_genkai_01 and the rest get img_genkai_02. For example,
		// limit 2 over four marks gives 01, 01, 02, 02, and a limit of zero or less sets every
		// mark to 02.
		if( limitList != null ) {
			for( int i = 0; i < limitList.Count; i ++ )
			{
				if( i < limit ) {
					limitList[i].spriteName = "img_genkai_01";
				}
				else {
					limitList[i].spriteName = "img_genkai_02";
				}
			}
		}
	}

	/// <summary>
	/// 
	/// </summary>
	/// <param name="menuCardParam"></param>
	public void setParameter( MenuCardParam menuCardParam )
	{
		lvLabel.text = menuCardParam.level.ToString();
		costLabel.text = menuCardParam.cost.ToString();
		hpLabel.text = menuCardParam.hitpoint.ToString();
		attackLabel.text = menuCardParam.attack.ToString();
		recoveryLabel.text = menuCardParam.recovery.ToString();
		iconSprite.setAtlas( iconAtlasLoader.AtlasFromCardName( menuCardParam.resource ), menuCardParam.resource + "_iconlist" );
		iconSprite.setTouchEvent( "shortTouchEvent", "longTouchEvent", gameObject );

		if( limitList != null ) {
			for( int i = 0; i < limitList.Count; i ++ )
			{
				// Same marking as the other overload, driven by limitBreakCount.
				if( i < menuCardParam.limitBreakCount ) {
					limitList[i].spriteName = "img_genkai_01";
				}
				else {
					limitList[i].spriteName = "img_genkai_02";
				}
			}
		}
	}

	/// <summary>
	/// 
	/// </summary>
	public void shortTouchEvent()
	{
	}
	
	/// <summary>
	/// 
	/// </summary>
	public void longTouchEvent()
	{
	}
}
