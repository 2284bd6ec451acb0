using UnityEngine;

/// <summary>
/// The poison effect that flies from a poison chip to its unit; the sprite tells the side.
/// </summary>
public class PoisonEffect : EffectObject
{
	[SerializeField]
	private UISprite sprite;

	public void SetSpriteName(string spriteName)
	{
		if( sprite == null )
		{
			sprite = GetComponentInChildren<UISprite>();
		}
		if( sprite != null )
		{
			sprite.spriteName = spriteName;
		}
	}
}
