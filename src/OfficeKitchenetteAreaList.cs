using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Area list of the office kitchenette: the normal quests, in sortNo order, that hold a cleared
/// stage with a story. A tap opens the area's stories.
/// </summary>
public class OfficeKitchenetteAreaList : MonoBehaviour
{
	[SerializeField] private OfficeKitchenetteTopScene scene;
	[SerializeField] private PageManager pageManager;
	[SerializeField] private GameObject areaPrefab;

	private List<QuestParams> areaList = new List<QuestParams>();

	public IEnumerator CreateListItems()
	{
		areaList.Clear();
		foreach (QuestParams quest in GameDataCache.normalQuestParamList.Values)
		{
			foreach (QuestStageParams stage in GameDataCache.getQusetStageList(quest.questId, false))
			{
				// Accomplished (4) or conquered (10) stages with a story, as the story list counts them.
				if ((stage.status == 4 || stage.status == 10) && (stage.startStory != string.Empty || stage.endStory != string.Empty))
				{
					areaList.Add(quest);
					break;
				}
			}
		}
		areaList.Sort((a, b) => a.sortNo - b.sortNo);
		pageManager.DataSetter = new Action<GameObject, int>(dataSetter);
		yield return StartCoroutine(pageManager.Initialize(areaList.Count, areaPrefab, null, false));
	}

	private void dataSetter(GameObject obj, int pos)
	{
		obj.SetActive(pos < areaList.Count);
		if (!obj.activeSelf)
		{
			return;
		}
		QuestParams quest = areaList[pos];
		obj.GetComponentInChildren<UILabel>().text = quest.name;
		UIButton button = obj.GetComponentInChildren<UIButton>();
		button.onClick.Clear();
		button.onClick.Add(new EventDelegate(() => scene.pushAreaItem(quest)));
	}
}
