using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A paged list: a few Page objects (children with a UIGrid) are refilled through DataSetter as
/// the position moves, so a long list needs only PAGE_COUNT pages of items. The position is in
/// pages; setPage moves to it over time, setPageImmediate at once. A list in a scroll view (on
/// its object or above) follows the scroll view's drag instead.
/// </summary>
public class PageManager : MonoBehaviour
{
	private const int PAGE_COUNT = 3;
	private const float PAGE_MOVE_TIME = 0.25f;

	public int PAGE_ITEM_SIZE = 1;
	public int PAGE_ITEM_ROW = 1;
	public int PAGE_ITEM_COLUMN = 1;
	public float CELL_WIDTH = 100f;
	public float CELL_HEIGHT = 100f;
	public float PAGE_ITEM_XOFFSET = 0f;
	public float PAGE_ITEM_YOFFSET = 0f;

	public Action<GameObject, int> DataSetter;

	private List<Page> pages = new List<Page>();
	private Action<int, int> pageChanged;
	private bool isPaging = true;
	private int listSize = 0;
	private int maxPage = 0;
	private int firstPage = -1;
	private float currentPos = 0f;
	private float moveFrom = 0f;
	private float targetPos = 0f;
	private float moveElapsed = 0f;
	private bool isMoving = false;
	private int notifiedPage = -1;
	private UIScrollView scrollView;

	/// <summary>
	/// Builds the pages for listSize items. pageChanged gets (page, page count) when the current
	/// page changes. isPaging keeps the position on whole pages.
	/// </summary>
	public IEnumerator Initialize(int listSize, GameObject itemPrefab, Action<int, int> pageChanged = null, bool isPaging = true)
	{
		this.pageChanged = pageChanged;
		this.isPaging = isPaging;
		SetSize(listSize);
		int count = Mathf.Min(PAGE_COUNT, Mathf.Max(maxPage, 1));
		while (pages.Count < count)
		{
			GameObject obj = new GameObject("Page" + pages.Count);
			obj.transform.parent = transform;
			obj.transform.localScale = Vector3.one;
			obj.layer = gameObject.layer;
			obj.AddComponent<UIGrid>();
			pages.Add(obj.AddComponent<Page>());
		}
		Action<GameObject, int> setter = DataSetter ?? ((o, i) => { });
		for (int i = 0; i < pages.Count; i++)
		{
			yield return StartCoroutine(pages[i].Initialize(this, itemPrefab, i, maxPage, listSize, setter));
		}
		firstPage = 0;
		notifiedPage = -1;
		scrollView = GetComponentInParent<UIScrollView>();
		if (scrollView != null) scrollView.panel.onClipMove = OnClipMove;
		setPageImmediate(0f);
	}

	private void SetSize(int listSize)
	{
		this.listSize = listSize;
		int size = Mathf.Max(PAGE_ITEM_SIZE, 1);
		maxPage = (listSize + size - 1) / size;
	}

	public void resize(int listSize)
	{
		SetSize(listSize);
		foreach (Page page in pages) page.resize(listSize);
	}

	public void refresh()
	{
		if (DataSetter == null) return;
		foreach (Page page in pages) page.refresh(DataSetter);
	}

	/// <summary>Refills every page for the current position.</summary>
	public void reposition()
	{
		firstPage = -1;
		ApplyPosition();
	}

	public float getCurrentPos()
	{
		return currentPos;
	}

	public void nextPage()
	{
		setPage(Mathf.Round(targetPos) + 1f);
	}

	public void prevPage()
	{
		setPage(Mathf.Round(targetPos) - 1f);
	}

	public void setPage(float page)
	{
		moveFrom = currentPos;
		targetPos = ClampPage(page);
		moveElapsed = 0f;
		isMoving = true;
	}

	public void setPageImmediate(float page)
	{
		isMoving = false;
		targetPos = ClampPage(page);
		currentPos = targetPos;
		ApplyPosition();
	}

	private float ClampPage(float page)
	{
		if (isPaging) page = Mathf.Round(page);
		return Mathf.Clamp(page, 0f, Mathf.Max(maxPage - 1, 0));
	}

	void Update()
	{
		if (!isMoving) return;
		moveElapsed += Time.deltaTime;
		float rate = Mathf.Clamp01(moveElapsed / PAGE_MOVE_TIME);
		currentPos = moveFrom + (targetPos - moveFrom) * rate;
		if (rate >= 1f) isMoving = false;
		ApplyPosition();
	}

	// The scroll view has moved: the position is the page at the centre of its view, as Page.updatePage places pages.
	private void OnClipMove(UIPanel panel)
	{
		Vector4 clip = panel.finalClipRegion;
		Vector3 centre = transform.InverseTransformPoint(panel.transform.TransformPoint(new Vector3(clip.x, clip.y, 0f)));
		float pageWidth = CELL_WIDTH * PAGE_ITEM_COLUMN, pageHeight = CELL_HEIGHT * PAGE_ITEM_ROW;
		float pos = scrollView.canMoveVertically && pageHeight > 0f ? (PAGE_ITEM_YOFFSET - centre.y) / pageHeight : pageWidth > 0f ? (centre.x - PAGE_ITEM_XOFFSET) / pageWidth : 0f;
		currentPos = targetPos = Mathf.Clamp(pos, 0f, Mathf.Max(maxPage - 1, 0));
		ApplyPosition();
	}

	// Moves the list to the position (a scroll view moves it itself) and gives the pages around it their page numbers.
	private void ApplyPosition()
	{
		int column = PAGE_ITEM_COLUMN > 0 ? PAGE_ITEM_COLUMN : Mathf.Max(PAGE_ITEM_SIZE / Mathf.Max(PAGE_ITEM_ROW, 1), 1);
		if (scrollView == null) transform.localPosition = new Vector3(-CELL_WIDTH * column * currentPos, CELL_HEIGHT * PAGE_ITEM_ROW * currentPos, transform.localPosition.z);
		int current = Mathf.FloorToInt(currentPos + 0.5f);
		int first = Mathf.Clamp(current - pages.Count / 2, 0, Mathf.Max(maxPage - pages.Count, 0));
		if (first != firstPage && DataSetter != null)
		{
			firstPage = first;
			for (int i = 0; i < pages.Count; i++) pages[i].updatePage(first + i, DataSetter);
		}
		if (current != notifiedPage)
		{
			notifiedPage = current;
			if (pageChanged != null) pageChanged(current, maxPage);
		}
	}
}
