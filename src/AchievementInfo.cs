/*
 * Holds one achievement as the client receives it: id, display status, kind, title, description,
 * progress text and rewards.
 */
using System;

[Serializable]
public class AchievementInfo
{
	public AchievementInfo()
	{
		this.achievementId = 0UL;
		this.status = AchievementInfo.STATUS.DISPLAY;
		this.achievementType = AchievementInfo.TYPE.BATTLE;
		this.title = string.Empty;
		this.description = string.Empty;
		this.progressText = string.Empty;
		// Defaults to one placeholder reward with non-null strings, so code reading rewardList[0],
		// such as AchievementItem.SetData, finds an entry.
		this.rewardList = new RewardDescription[1];
		this.rewardList[0] = new RewardDescription();
		this.rewardList[0].resource = "item01";
		this.rewardList[0].name = string.Empty;
		this.rewardList[0].category = string.Empty;
	}

	public ulong achievementId;

	public AchievementInfo.STATUS status;

	public AchievementInfo.TYPE achievementType;

	public string title;

	public string description;

	public string progressText;

	public RewardDescription[] rewardList;

	/// <summary>
	/// Only CLEARED makes a click in AchievementItem claim the reward.
	/// </summary>
	public enum STATUS
	{
		HIDE,
		DISPLAY,
		CLEARED,
		RECEIVED
	}

	public enum TYPE
	{
		/// <summary>
		/// TYPE starts at 1, so 0 is not a named value.
		/// </summary>
		DECK = 1,
		BATTLE,
		COMPOSITION,
		EVOLUTION,
		SELL,
		GACHA,
		RANK,
		AUTOMISSION
	}
}
