/*
 * Home footer button. Both overloads only build the on and off sprite names from iconName and pass
 * them to the base setParameter; the HomeIconData overload also keeps the data.
 */
using UnityEngine;
using GallerexGlobal.Data;

public class FooterHomeIcon : FooterIcon 
{
    private FooterIconData.HomeIconData iconData;

	public void setParameter(FooterIconData.IconData data, UIAtlas atlas, FooterIconManager manager)
	{
		this.setParameter (
			data.iconName + _ON_ICON,
			data.iconName + _OFF_ICON,
			atlas,
			manager);
	}

    public void setParameter(FooterIconData.HomeIconData data, UIAtlas atlas, FooterIconManager manager)
    {
        this.setParameter(
            data.iconName + _ON_ICON,
            data.iconName + _OFF_ICON,
            atlas,
            manager);
        iconData = data;
    }
}
