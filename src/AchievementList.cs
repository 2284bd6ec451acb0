/*
 * Shows achievements through a PageManager that creates and reuses row objects. initialize stores
 * the list and atlas and rebuilds the pages. refresh does the same with the stored atlas, then
 * shows the empty popup when there is nothing to list. dataSetter, registered in Awake, fills each
 * row by its index.
 */
using System;
using System.Collections;
using UnityEngine;

public class AchievementList : MonoBehaviour
{
	private void dataSetter(GameObject obj, int pos)
	{
		// Rows past the end of the list are hidden; with 3 entries, positions 3 and above stay
		// inactive.
		obj.SetActive(pos < this.listAchievement.Length);
		if (!obj.activeSelf)
		{
			return;
		}
		AchievementItem achievementItem = obj.GetComponent<AchievementItem>();
		// Adds the row component when the prefab lacks it, so every shown row can be filled.
		if (achievementItem == null) achievementItem = obj.AddComponent<AchievementItem>();
		achievementItem.SetData(this.listAchievement[pos], this.itemAtlas);
	}

	public IEnumerator refresh(AchievementInfo[] tempList)
	{
		// Passes the atlas from the last initialize, so initialize must have run before refresh.
		yield return base.StartCoroutine(this.initialize(tempList, this.itemAtlas));
		this.pageManager.refresh();
		if (tempList == null || tempList.Length == 0)
		{
			this.popEmptyMission.PlayForward();
		}
		yield break;
	}

	public IEnumerator initialize(AchievementInfo[] selectedList, UIAtlas itemAtlas)
	{
		this.itemAtlas = itemAtlas;
		this.listAchievement = selectedList;
		if (this.listAchievement == null)
		{
			this.listAchievement = new AchievementInfo[0];
		}
		yield return base.StartCoroutine(this.pageManager.Initialize(this.listAchievement.Length, this.itemPrefab, null, false));
		this.pageManager.reposition();
		yield break;
	}

	private void Awake()
	{
		this.pageManager.DataSetter = new Action<GameObject, int>(this.dataSetter);
	}

	private UIAtlas itemAtlas;

	[SerializeField]
	private PageManager pageManager;

	private AchievementInfo[] listAchievement;

	[SerializeField]
	private GameObject itemPrefab;

	[SerializeField]
	private TweenScale popEmptyMission;
}
