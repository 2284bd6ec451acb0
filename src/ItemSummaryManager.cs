/*
 * Parents item entries under an NGUI grid, lays them out when asked, and moves the scroll view
 * back to its start.
 */
using UnityEngine;

/// <summary>
/// Scrolled grid of item entries.
/// </summary>
public class ItemSummaryManager : MonoBehaviour
{
	[SerializeField] private UIGrid grid;
	[SerializeField] private UIScrollView scrollView;

	public void add(GameObject item)
	{
		item.transform.parent = grid.transform;
		item.transform.localScale = Vector3.one;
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
