// Stand-in for NGUI's UI2DSprite (NGUI is not in the repository): a widget showing a Unity sprite.
using UnityEngine;

public class UI2DSprite : UIWidget
{
	[SerializeField] Sprite mSprite;

	public Sprite sprite2D { get { return mSprite; } set { mSprite = value; } }
}
