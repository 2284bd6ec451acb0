/*
 * Gacha footer button with a numeric badge. Both overloads build the on and off sprite names from
 * iconName through the base setParameter. They then push the count into numObj with a display
 * limit of 99 and show the badge only when the count is above zero. Footer calls the IconData
 * overload; the GachaIconData overload also keeps the data in iconData.
 */
using UnityEngine;
using GallerexGlobal.Data;
using GallerexGlobal;

public class FooterGachaIcon : FooterIcon
{
    private FooterIconData.GachaIconData iconData;
    public NumAndAdjustBG numObj; //補正つきの数値管理クラス

    public void setParameter(FooterIconData.IconData data, UIAtlas atlas, FooterIconManager manager)
    {
        this.setParameter(
            data.iconName + _ON_ICON
            , data.iconName + _OFF_ICON
            , atlas
            , manager);
        //数値は代入たけ表示は非同期　ここでいうと4に設定しているが1は表示されていない　数字を背景基準で中央に持ってくるためにはこの処理が必要
        this.numObj.SetLimit(99); //上限値を設定
        this.numObj.SetNumber(data.count); //数値
        bool bActive = (0 < data.count);
        // SetActive is called only when the state actually changes; a count of 0 or less hides the
        // badge.
        if (this.numObj.gameObject.activeSelf != bActive) {
            this.numObj.gameObject.SetActive(bActive);
        }
    }

    //積んであるガチャアイテムの数にだけ数字を表示する
    public void setParameter(FooterIconData.GachaIconData data, UIAtlas atlas, FooterIconManager manager)
    {
        this.setParameter(
            data.iconName + _ON_ICON
            , data.iconName + _OFF_ICON
            , atlas
            , manager);
        //数値は代入たけ表示は非同期　ここでいうと4に設定しているが1は表示されていない　数字を背景基準で中央に持ってくるためにはこの処理が必要
        iconData = data;
        this.numObj.SetLimit(99); //上限値を設定
        this.numObj.SetNumber(iconData.count); //数値
        // Same rule as the other overload: for example, a count of 3 shows the badge and a count
        // of 0 hides it.
        bool bActive = (0 < iconData.count);
        if (this.numObj.gameObject.activeSelf != bActive) {
            this.numObj.gameObject.SetActive(bActive);
        }
    }
}
