using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Scrolled grid of item entries.
/// </summary>
public class ItemSummaryManager : MonoBehaviour
{
	[SerializeField] private UIGrid grid;
	[SerializeField] private UIScrollView scrollView;

	private List<GameObject> items = new List<GameObject>();

	public void add(GameObject item)
	{
		item.transform.parent = grid.transform;
		item.transform.localScale = Vector3.one;
		items.Add(item);
	}

	public void gridReposition()
	{
		grid.Reposition();
	}

	public void scrollReset()
	{
		scrollView.ResetPosition();
	}
}
