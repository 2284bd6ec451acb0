using UnityEngine;
using System.Collections;

/// <summary>
/// One story row of an area: the stage's opening story on the row that carries the stage header,
/// its ending story otherwise. A tap plays the story and marks it read.
/// </summary>
public class OfficeKitchenetteStoryItem : MonoBehaviour
{
	// Answer of MainStory/update_main_story, stored by DataCacheConnector.
	public static ConnectResultNotice resultReject;

	[SerializeField] private GameObject headerObject;
	[SerializeField] private UILabel headerLabel;
	[SerializeField] private UILabel storyLabel;
	[SerializeField] private GameObject newIcon;

	private string storyName;

	public void UpdateContents(QuestStageParams stage, bool isHeaderActive)
	{
		bool isStart = isHeaderActive || stage.endStory == string.Empty;
		storyName = isStart ? stage.startStory : stage.endStory;
		headerObject.SetActive(isHeaderActive);
		headerLabel.text = stage.name;
		storyLabel.text = isStart ? "オープニング" : "エンディング";
		MainStoryData data = findStory();
		newIcon.SetActive(data == null || data.status == 0);
	}

	private MainStoryData findStory()
	{
		return GameDataCache.mainStoryList.Find(s => s.story_id == storyName);
	}

	public void OnClick()
	{
		if (!Scene.fButtonEnable)
		{
			return;
		}
		Scene.fButtonEnable = false;
		StartCoroutine(playStory());
	}

	private IEnumerator playStory()
	{
		MainStoryData data = findStory();
		if (data == null || data.status == 0)
		{
			resultReject = null;
			yield return StartCoroutine(GameDataCache.getCacheConnector.updateMainStoryProgress(storyName, "1"));
			if (data != null && resultReject != null && resultReject.result)
			{
				data.localStatus = 1;
			}
		}
		ADVScene.officeKitchenetteStoryName = storyName;
		OverlayUIController.FadeOut(0.15f);
		yield return StartCoroutine(OverlayUIController.Instance.waitFade());
		SceneManager.Instance.SetNextSceneOnCache("ADVStory", true);
	}
}
