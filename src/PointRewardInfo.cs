/*
 * Serializable record of one point reward tier: event, points needed, cleared status with its
 * display text, and rewards. The constructor sets status NONE with the matching not-achieved text
 * and one reward entry using resource item01 with empty name and category, and leaves point_value
 * at 0.
 */
using UnityEngine;
using System;

[Serializable]
public class PointRewardInfo
{
	public const string PROGRESS_TEXT_NONE = "未達成";
	public const string PROGRESS_TEXT_CLEARD = "達成済み";
	public enum STATUS
	{
		NONE = 0,
		CLEARED = 1,
	}
	
	public ulong eventId;		//イベントID
	public int point_value;		//報酬を獲得できるpt
	public STATUS status;		//達成状況フラグ
	public string progressText;	//達成状況テキスト
	public RewardDescription[] rewardList;	//アイテム
	
	public PointRewardInfo(){
		eventId = 0;
		status = PointRewardInfo.STATUS.NONE;
		progressText = PROGRESS_TEXT_NONE;
		rewardList = new RewardDescription[1];
		rewardList[0] = new RewardDescription();
		rewardList[0].resource = "item01";
		rewardList[0].name = String.Empty;
		rewardList[0].category = String.Empty;
	}
}
