/*
 * Builds the story list for one quest: completed stages are collected with one entry per start or
 * end story, sorted by sortNo, and handed to the PageManager. The PageManager then calls
 * dataSetter for each row it shows, and beforeStageId carries the header state from one row to the
 * next.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OfficeKitchenetteStoryList : MonoBehaviour
{
	//cache
	[SerializeField]			PageManager pageMager = null;
	[SerializeField]			GameObject stagePrefab = null;

	//work
	private uint beforeStageId = 0;
	
	private	List<QuestStageParams> stageList = new List<QuestStageParams>();
	
	public IEnumerator CreateListStory ( uint questId )
	{
		//start-end-story
		//get data
		stageList.Clear();
		List<QuestStageParams> tmpStageList = GameDataCache.getQusetStageList(questId, false);
		if(tmpStageList.Count > 0){
			foreach (QuestStageParams stage in tmpStageList) {
				//skip
				if(stage.status != 4 && stage.status != 10){ //accomplished , conquered
					continue;
				}
				// A stage that has both stories is added twice, once for each, so the count equals
				// the number of story rows.
				if (stage.startStory != string.Empty)
				{
					stageList.Add(stage);
				}
				if (stage.endStory != string.Empty)
				{
					stageList.Add(stage);
				}
			}
		}

		//sort
		if(stageList.Count > 0){
			stageList.Sort((QuestStageParams a, QuestStageParams b) => {
				return a.sortNo - b.sortNo;
			});
		}

		//main
		pageMager.DataSetter = dataSetter;
		yield return StartCoroutine(pageMager.Initialize(stageList.Count, stagePrefab, null, false));
	}
	
	public void dataSetter ( GameObject obj, int pos )
	{
		if (obj.activeSelf)
		{
			bool isHeaderActive = false;
			if( stageList[pos] == null ) return;
			// The header shows only on a start-story row whose stage differs from the last
			// header's stage.
			if ( stageList[pos].stageId != beforeStageId && stageList[pos].startStory.Length > 0 )
			{
				isHeaderActive = true;
				beforeStageId = stageList[pos].stageId;
			}
			OfficeKitchenetteStoryItem item = obj.GetComponent<OfficeKitchenetteStoryItem>();
			item.UpdateContents( stageList[pos], isHeaderActive );
		}
	}
}
