/*
 * Drives one row of the achievement list. SetData fills the title, description, reward text,
 * cleared marker, progress colour, background sprite and reward image from an AchievementInfo, and
 * keeps the item and atlas. On a click, OnClick uses them to claim the reward through
 * AchievementAquireConnector or to open the scene that fits the achievement's type.
 */
using System;
using System.Collections;
using UnityEngine;

public class AchievementItem : MonoBehaviour
{
	private IEnumerator setItemImage(RewardDescription[] rewards, UIAtlas itemAtlas)
	{
		// Waits until an earlier image load on this row has ended, since the list can call SetData
		// again on a reused row while one runs.
		while (this.isLoading)
		{
			yield return null;
		}
		this.isLoading = true;
		yield return base.StartCoroutine(this.itemImage.setData(rewards, itemAtlas));
		this.isLoading = false;
		yield break;
	}

	public void SetData(AchievementInfo item, UIAtlas itemAtlas)
	{
		this.itemAtlas = itemAtlas;
		this.item = item;
		this.title.text = item.title;
		this.description.text = item.description;
		// Only the first reward is shown; its category and resource must be non-null. A card shows
		// its name; resource item01 shows count and unit, so count 50 with unit U gives 50U.
		// Anything else shows name, ×, count and unit.
		if (item.rewardList[0].category.Equals("card"))
		{
			this.itemName.text = item.rewardList[0].name;
		}
		else if (item.rewardList[0].resource.Equals("item01"))
		{
			this.itemName.text = item.rewardList[0].count + item.rewardList[0].item_unit;
		}
		else
		{
			this.itemName.text = string.Concat(new object[]
			{
				item.rewardList[0].name,
				"×",
				item.rewardList[0].count,
				item.rewardList[0].item_unit
			});
		}
		this.clearImage.SetActive(item.status == AchievementInfo.STATUS.CLEARED);
		this.progressText.text = item.progressText;
		// clearImage was just made active only for CLEARED, so cleared rows get clearedColor and
		// all others progressingColor.
		this.progressText.color = ((!this.clearImage.activeSelf) ? AchievementItem.progressingColor : AchievementItem.clearedColor);
		if (this.listImage != null)
		{
			if (item.status == AchievementInfo.STATUS.CLEARED)
			{
				this.listImage.spriteName = "ninmu_table01";
			}
			else
			{
				this.listImage.spriteName = "ninmu_table02";
			}
		}
		base.StartCoroutine(this.setItemImage(item.rewardList, itemAtlas));
	}

	/// <summary>
	/// Any status other than CLEARED, RECEIVED included, opens a scene chosen by achievementType
	/// instead of claiming.
	/// </summary>
	private void OnClick()
	{
		if (this.item.status == AchievementInfo.STATUS.CLEARED)
		{
			SingletonMonoBehaviour<AchievementAquireConnector>.Instance.acquireRewards(this.item, this.itemAtlas);
		}
		else
		{
			MonoBehaviour.print(this.item.achievementType);
			switch (this.item.achievementType)
			{
			case AchievementInfo.TYPE.DECK:
			case AchievementInfo.TYPE.COMPOSITION:
			case AchievementInfo.TYPE.EVOLUTION:
			case AchievementInfo.TYPE.SELL:
				SceneManager.Instance.SetNextSceneAdditive("CharacterMenu", true);
				break;
			case AchievementInfo.TYPE.GACHA:
				SceneManager.Instance.SetNextSceneAdditive("GachaShop", true);
				break;
			case AchievementInfo.TYPE.BATTLE:
			case AchievementInfo.TYPE.RANK:
				SceneManager.Instance.multiLoad(671UL, 0UL, null, false, true, string.Empty, true);
				SceneManager.Instance.SetNextSceneAdditive("PreQuest", true);
				break;
			case AchievementInfo.TYPE.AUTOMISSION:
				SceneManager.Instance.SetNextSceneAdditive("AutoMission", true);
				break;
			}
		}
	}

	private static Color clearedColor = new Color(1f, 0.32156864f, 0.654902f);

	private static Color progressingColor = new Color(1f, 1f, 0f);

	private const string LIST_IMAGE_DEFAULT_NAME = "ninmu_table02";

	private const string LIST_IMAGE_CLEAR_NAME = "ninmu_table01";

	private UIAtlas itemAtlas;

	[SerializeField]
	private AchievementInfo item;

	[SerializeField]
	private UILabel title;

	[SerializeField]
	private UILabel description;

	[SerializeField]
	private UILabel itemName;

	[SerializeField]
	private GameObject clearImage;

	[SerializeField]
	private UILabel progressText;

	[SerializeField]
	private LoginBonusItem itemImage;

	[SerializeField]
	private UISprite listImage;

	private bool isLoading;
}
