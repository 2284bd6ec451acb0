// Stand-in for NGUI's UISpriteData (NGUI is not in the repository): one sprite of an atlas.
using System;

[Serializable]
public class UISpriteData
{
	public string name = "Sprite";
	public int x, y, width, height;
	public int borderLeft, borderRight, borderTop, borderBottom;
	public int paddingLeft, paddingRight, paddingTop, paddingBottom;
}
