using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Helper list of the quest screen: one row per active user offered for the chosen stage.
/// </summary>
public class FriendList : MonoBehaviour
{
	[SerializeField] private UIGrid grid;
	[SerializeField] private GameObject itemPrefab;

	private MultiTweenerController tweener;

	void Awake()
	{
		tweener = gameObject.GetComponent<MultiTweenerController>();
	}

	public void Play(bool forward)
	{
		tweener.Play(forward);
	}

	public IEnumerator weightTween()
	{
		yield return StartCoroutine(tweener.WaitTween());
	}

	public void resetSceneObjects()
	{
		// Unparented at once, so a new list can be built in the same frame.
		for (int i = grid.transform.childCount - 1; i >= 0; i--)
		{
			Transform child = grid.transform.GetChild(i);
			child.parent = null;
			Destroy(child.gameObject);
		}
	}

	/// <summary>
	/// Rows come from the active users cached under the stage's tie key; a tap passes the user's
	/// characterId to onPush.
	/// </summary>
	public void initializeItem(Action<ulong> onPush, QuestStageParams stage)
	{
		List<ActiveUserStatus> users;
		if (!GameDataCache.activeUserList.TryGetValue(stage.TiedConditionsType + "_" + stage.TiedConditionsValue, out users))
		{
			return;
		}
		foreach (ActiveUserStatus user in users)
		{
			GameObject obj = (GameObject)Instantiate(itemPrefab);
			obj.transform.parent = grid.transform;
			obj.transform.localScale = Vector3.one;
			obj.SetActive(true);
			obj.GetComponentInChildren<UILabel>().text = user.name + " Lv." + user.level;
			ulong characterId = user.characterId;
			UIButton button = obj.GetComponentInChildren<UIButton>();
			button.onClick.Clear();
			button.onClick.Add(new EventDelegate(() => onPush(characterId)));
		}
		grid.Reposition();
	}
}
