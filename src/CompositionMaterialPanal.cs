/*
 * Resets every material slot to the default sprite, then shows the icon of each selected material
 * card in its position.
 */
using System.Collections.Generic;
using UnityEngine;

public class CompositionMaterialPanal : MonoBehaviour
{
	public UIAtlas defaultAtlas;
	public string defaultName;

	public IconAtlasLoader atlasLoader;
	public List<UISprite> iconList;

	public void initialize() {
		foreach (UISprite sprite in iconList) {
			sprite.atlas = defaultAtlas;
			sprite.spriteName = defaultName;
		}

		for (int i = 0; i < (int)CompositionData.s_SelectMaterialsList.Count; i++) {
			MenuCardParam param = CompositionData.s_SelectMaterialsList[i];
			// A null entry keeps the default image in its slot. iconList must be at least as long
			// as the material list.
			if (param == null) continue;
            iconList[i].atlas = atlasLoader.AtlasFromCardName(param.resource);
			iconList[i].spriteName = param.resource + "_iconlist";
		}
	}
}
