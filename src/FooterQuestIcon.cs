/*
 * Quest footer button. Both overloads only build the on and off sprite names from iconName for the
 * base setParameter; the QuestIconData overload also keeps the data.
 */
using UnityEngine;
using GallerexGlobal.Data;

public class FooterQuestIcon : FooterIcon
{
    private FooterIconData.QuestIconData iconData;

    public void setParameter(FooterIconData.IconData data, UIAtlas atlas, FooterIconManager manager)
    {
        this.setParameter(
            data.iconName + _ON_ICON
            , data.iconName + _OFF_ICON
            , atlas
            , manager);
    }

    public void setParameter(FooterIconData.QuestIconData data, UIAtlas atlas, FooterIconManager manager)
    {
        this.setParameter(
            data.iconName + _ON_ICON
            , data.iconName + _OFF_ICON
            , atlas
            , manager);
        iconData = data;
    }
}
