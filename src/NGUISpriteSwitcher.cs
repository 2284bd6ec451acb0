using UnityEngine;

/// <summary>
/// Switches the sprite of the UISprite on its object by name.
/// </summary>
public class NGUISpriteSwitcher : MonoBehaviour
{
	[SerializeField]
	private UISprite sprite;

	public void SetSprite(string spriteName)
	{
		sprite.spriteName = spriteName;
	}
}
