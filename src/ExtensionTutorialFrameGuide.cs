/*
 * Tutorial frame guide that can be reparented under a given object and that resizes all of its
 * listed sprites to one size.
 */
using UnityEngine;
using System.Collections.Generic;

public class ExtensionTutorialFrameGuide : TutorialFrameGuide
{
	[SerializeField]
	private List<UISprite> spriteList;

    /// <summary>
    /// 親Objを設定する
    /// </summary>
    public void setParent(GameObject parent)
    {
        target = parent;
        gameObject.transform.parent = parent.transform;
    }


    public void resize(int w, int h)
    {
        foreach (var x in spriteList)
        {
            x.SetDimensions(w, h);
        }
    }
}
