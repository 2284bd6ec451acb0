/*
 * Keeps the labs in a list and hands it to a PageManager, which calls dataSetter with a row object
 * and its index to fill each row. initialize has to run first so the PageManager has the setter.
 * createSummary then builds the rows, and refresh resizes and redraws them after DataList changes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// List of labs on the MultipleTrade screen, in sortNo order. A tap on a lab's banner opens its
/// products.
/// </summary>
public class TradeShopList : MonoBehaviour
{
	[SerializeField] private PageManager pageManager;
	[SerializeField] private GameObject summaryItem;

	private MultipleTradeScene scene;
	private List<LaboData> dataList = new List<LaboData>();

	public List<LaboData> DataList
	{
		set
		{
			dataList = value;
			// Sorts the caller's list itself, not a copy. For example, sortNo 3 against 1 gives 2,
			// a positive result, so the lab with sortNo 1 comes first.
			dataList.Sort((a, b) => a.sortNo - b.sortNo);
		}
	}

	public void initialize(MultipleTradeScene scene)
	{
		this.scene = scene;
		pageManager.DataSetter = new Action<GameObject, int>(dataSetter);
	}

	public IEnumerator createSummary(List<LaboData> list)
	{
		DataList = list;
		yield return StartCoroutine(pageManager.Initialize(dataList.Count, summaryItem, null, false));
	}

	/// <summary>
	/// Redraws the rows from DataList.
	/// </summary>
	public void refresh(bool isReposition)
	{
		pageManager.resize(dataList.Count);
		pageManager.refresh();
		if (isReposition)
		{
			pageManager.reposition();
		}
	}

	private void dataSetter(GameObject obj, int index)
	{
		// The PageManager can pass indexes past the data count; those rows are hidden.
		obj.SetActive(index < dataList.Count);
		if (!obj.activeSelf)
		{
			return;
		}
		LaboData data = dataList[index];
		StartCoroutine(obj.GetComponentInChildren<TextureLoader>().WWWPNGTexture("bn/" + data.resource, false));
		UIButton button = obj.GetComponentInChildren<UIButton>();
		// Row objects are reused, so the old handler is cleared; otherwise a tap would also fire
		// for labs shown earlier in this row.
		button.onClick.Clear();
		// The lambda captures this call's data, so each row's tap sends its own lab.
		button.onClick.Add(new EventDelegate(() => scene.pushTradeShopSelect(data)));
	}
}
