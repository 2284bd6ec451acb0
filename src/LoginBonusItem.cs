using UnityEngine;
using System.Collections;

/// <summary>
/// Picture of a reward: a card shows its battle icon, anything else its sprite in the item atlas.
/// Only the first reward of the list is drawn.
/// </summary>
public class LoginBonusItem : MonoBehaviour
{
	[SerializeField] private UISprite itemSprite;
	[SerializeField] private CardTexture cardTexture;

	public IEnumerator setData(RewardDescription[] rewards, UIAtlas itemAtlas)
	{
		bool hasReward = rewards != null && rewards.Length > 0;
		bool isCard = hasReward && rewards[0].category == "card";
		itemSprite.gameObject.SetActive(hasReward && !isCard);
		cardTexture.gameObject.SetActive(isCard);
		if (isCard)
		{
			yield return StartCoroutine(cardTexture.Load(rewards[0].resource, CardTexture.CardType.Battle, true));
		}
		else if (hasReward)
		{
			itemSprite.atlas = itemAtlas;
			itemSprite.spriteName = rewards[0].resource;
		}
	}
}
