/*
 * Trade footer button. The IconData overload builds the sprite names, then selects situation 2
 * while GameDataCache reports an open shop campaign and the default situation otherwise. The
 * TradeIconData overload only sets the sprites and keeps the data.
 */
using UnityEngine;
using GallerexGlobal.Data;

public class FooterTradeIcon : FooterIcon 
{
    private FooterIconData.TradeIconData iconData;

	public void setParameter(FooterIconData.IconData data, UIAtlas atlas, FooterIconManager manager)
	{
		this.setParameter (
		    data.iconName + _ON_ICON,
		    data.iconName + _OFF_ICON,
		    atlas,
			manager);

		//ショップキャンペーンがやっていたらgamenのマイルストーンの色を変える
		if(GameDataCache.isShopCampaignOpen() == true)
		{
			// This has an effect only if MultiData was assigned; otherwise changeSituation returns
			// at once.
			this.changeSituation(2);
		}else{
			this.changeSituation();
		}

	}

	public void setParameter(FooterIconData.TradeIconData data, UIAtlas atlas, FooterIconManager manager)
	{
	    this.setParameter (
	    data.iconName + _ON_ICON,
	    data.iconName + _OFF_ICON,
	    atlas,
	    manager);
	    iconData = data;
	}
}
