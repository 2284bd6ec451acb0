/*
 * Turns an AutoMissionResult into popup rows, one per mission result. setParameter builds each
 * row's text from the returned mission's result explanation, EXP, gold, every dropped item with
 * its count and the number of dropped cards, and tints GREAT results yellow. Each new row goes
 * under the grid and into the rows list, so deleteObject can later destroy exactly those rows.
 * Because setParameter only appends, call deleteObject before filling the popup again, or the old
 * rows stay. Open only shows the popup with a title and an empty message.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Result popup of the auto mission: one row per returned mission with what it brought back.
/// </summary>
public class AutoMissionResultPopup : MonoBehaviour
{
	[SerializeField] private PopupSimple popup;
	[SerializeField] private UIGrid grid;
	[SerializeField] private GameObject rowPrefab;

	private List<GameObject> rows = new List<GameObject>();

	public string addColorAttributeString(Color color, string text)
	{
		return AppDefine.addColorAttributeString(color, text);
	}

	public void deleteObject()
	{
		foreach (GameObject row in rows)
		{
			// Destroy removes the object only at the end of the frame, so the row is detached
			// first so that a grid layout in the same frame no longer counts it.
			row.transform.parent = null;
			Destroy(row);
		}
		rows.Clear();
	}

	public void setParameter(AutoMissionResult result)
	{
		if (result == null || result.MissionResultDataList == null)
		{
			return;
		}
		foreach (AutoMissionReslutData data in result.MissionResultDataList)
		{
			string text = (data.UpdateMissionData != null ? data.UpdateMissionData.ExplanationReslut + "\n" : string.Empty)
				+ "EXP+" + data.DropExp + " ゴールド+" + data.DropGold;
			if (data.DropItemList != null)
			{
				foreach (ItemInfo item in data.DropItemList)
				{
					text += "\n" + (item.master != null ? item.master.display_name : string.Empty) + " x" + item.count;
				}
			}
			if (data.DropMenuCardParamList != null && data.DropMenuCardParamList.Length > 0)
			{
				text += "\n家電少女 x" + data.DropMenuCardParamList.Length;
			}
			GameObject row = (GameObject)Instantiate(rowPrefab);
			row.transform.parent = grid.transform;
			row.transform.localScale = Vector3.one;
			row.SetActive(true);
			(row.GetComponentInChildren<UILabel>() ?? row.AddComponent<UILabel>()).text = data.Result == AutoMissionReslutData.ResultType.GREAT ? addColorAttributeString(Color.yellow, text) : text;
			rows.Add(row);
		}
		// Layout runs once, after all rows are under the grid.
		grid.Reposition();
	}

	public void Open(string title)
	{
		popup.Open(title, string.Empty);
	}
}
