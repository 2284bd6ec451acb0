using UnityEngine;

/// <summary>
/// Shows a number with one sprite a digit ("spritePrefix" + digit). digits[0] is the ones place;
/// places above the number's highest digit are hidden.
/// </summary>
public class SpriteNumber : MonoBehaviour
{
	public string spritePrefix = "num_";
	public UISprite[] digits = new UISprite[0];

	public void setParameter(int value)
	{
		int rest = Mathf.Max(value, 0);
		for (int i = 0; i < digits.Length; i++)
		{
			if (digits[i] == null) continue;
			bool visible = (i == 0) || rest > 0;
			digits[i].gameObject.SetActive(visible);
			if (visible) digits[i].spriteName = spritePrefix + (rest % 10);
			rest /= 10;
		}
	}
}
