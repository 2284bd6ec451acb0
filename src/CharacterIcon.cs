using UnityEngine;

/// <summary>
/// A character's icon sprite. A null atlas clears it (an empty slot).
/// </summary>
public class CharacterIcon : MonoBehaviour
{
	[SerializeField]
	private UISprite icon;

	public void setAtlas(UIAtlas atlas, string spriteName)
	{
		if (icon == null) icon = GetComponent<UISprite>();
		if (icon == null) return;
		icon.atlas = atlas;
		icon.spriteName = (atlas != null) ? spriteName : string.Empty;
		icon.gameObject.SetActive(atlas != null);
	}
}
