/*
 * Lays out one page of a paged item grid for a PageManager, reusing a fixed set of item objects.
 * Initialize sets up the grid from the owner's sizes, creates the items on first use or reuses
 * existing children afterwards, and then fills the page. updatePage moves the page into position
 * and hands each item and its list index to a data setter.
 */
using UnityEngine;
using System.Collections;
using System;

public class Page : MonoBehaviour {
	#region member variables
	private UIGrid grid;
	private int maxPage;
	private int listSize;
	private GameObject[] items;
	private int currentPage = 0;
	private PageManager owner;
	#endregion

	#region MonoBehaviour methods
	void Awake() {
		grid = GetComponent<UIGrid>();
	}
	#endregion

	public void resize(int listSize) {
		this.listSize = listSize;
	}

	public void refresh(Action<GameObject, int> dataSetter) {
		updatePage(currentPage, dataSetter);
	}

	public void updatePage(int pageNo, Action<GameObject, int> dataSetter) {
		if (pageNo < this.maxPage) {
			this.transform.localPosition = new Vector3(owner.PAGE_ITEM_XOFFSET + (owner.CELL_WIDTH * owner.PAGE_ITEM_COLUMN  * pageNo), owner.PAGE_ITEM_YOFFSET - (owner.CELL_HEIGHT * owner.PAGE_ITEM_ROW * pageNo), 0);
			this.gameObject.SetActive(true);

			// Page n starts at list index n*PAGE_ITEM_SIZE. With 6 items per page, page 2 and a
			// list of 14, slots 0 and 1 show indices 12 and 13, and the other four are hidden but
			// still passed to dataSetter.
			int itemOffset = (pageNo * owner.PAGE_ITEM_SIZE);
			for (int i=0; i<owner.PAGE_ITEM_SIZE; i++) {
				items[i].SetActive(itemOffset + i < this.listSize);
				dataSetter(items[i], i + itemOffset);
			}
		}
		else {
			this.gameObject.SetActive(false);
		}
		// Kept even when the page is hidden, so refresh redraws the same page number.
		this.currentPage = pageNo;
	}

	public IEnumerator Initialize(PageManager pageManager, GameObject itemPrefab, int page, int maxPage,
		int listSize, Action<GameObject, int> dataSetter) {
		this.owner = pageManager;
		// Without a column count, the row count sets the line width: 12 items over 3 rows gives 4
		// per line.
		this.grid.maxPerLine = (owner.PAGE_ITEM_COLUMN > 0 ? owner.PAGE_ITEM_COLUMN : owner.PAGE_ITEM_SIZE / owner.PAGE_ITEM_ROW);
		this.grid.cellHeight = owner.CELL_HEIGHT;
		this.grid.cellWidth = owner.CELL_WIDTH;

		this.maxPage = maxPage;
		this.listSize = listSize;

		// A second Initialize reuses the first PAGE_ITEM_SIZE children instead of adding new ones.
		bool isInitialized = items != null;

		items = items ?? new GameObject[owner.PAGE_ITEM_SIZE];

		for (int i=0; i<owner.PAGE_ITEM_SIZE; i++) {
			if (!isInitialized) {
				items[i] = NGUITools.AddChild(this.gameObject, itemPrefab);
			} else {
				items[i] = this.gameObject.transform.GetChild( i ).gameObject;
			}
		}

		updatePage(page, dataSetter);
		this.grid.Reposition();

		yield break;
	}
}
