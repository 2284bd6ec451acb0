/*
 * Builds the paged list of story quests, four per page, and drives a PageManager with it.
 * initialize fills questList from GameDataCache and picks the starting page. It then waits for
 * pageMager.Initialize before setting the arrows and the page. After that, the page manager calls
 * dataSetter to fill each page and OnPageChanged to keep the arrows and lastPage current.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AreaList : MonoBehaviour
{

	[SerializeField]
	private PageManager pageMager;

	[SerializeField]
	private GameObject areaPrefab;

	[SerializeField]
	private PreQestScene preQuestScene;

	[SerializeField]
	private UIButton leftArrow;

	[SerializeField]
	private UIButton rightArrow;

	//最終ページ値
	[SerializeField]
	private int lastPage = -1;


	private List<QuestParams> questList = new List<QuestParams>();

	public IEnumerator initialize ()
	{
		//リストを空に
		questList.Clear ();
		pageMager.DataSetter = dataSetter;

		//クエストリストを取得
		List<QuestParams> newQuestList = QuestManager.Instance.getNewQuestList();
		//ストーリークエストを取得
		foreach (var entry in GameDataCache.normalQuestParamList) {
			if (entry.Value.status == 1) continue; //非表示のクエストは除外
			QuestParams newquest = newQuestList.Find(data=>data.questId==entry.Value.questId );
			entry.Value.isNewOpened = newquest!=null && newquest.status == 3;
			// A newly opened quest's page is its index divided by four, e.g. index 9 gives page 2;
			// if several quests are new, the last one in iteration order wins.
			if( entry.Value.isNewOpened ) lastPage = questList.Count / 4;
			questList.Add(entry.Value);
		}
		// The default start is the last page; (Count + 3) / 4 below is the page count rounded up,
		// e.g. 9 quests give 3 pages.
		int page = (questList.Count -1) / 4;
		if (lastPage >= 0) {
			page = lastPage;
		}
		yield return StartCoroutine (pageMager.Initialize ((questList.Count + 3) / 4, areaPrefab, OnPageChanged));

		// Arrows are set here directly, because OnPageChanged ignores a page equal to lastPage.
		InitArrows (page, (questList.Count + 3) / 4);
		pageMager.setPageImmediate (page);
	}
	private void InitArrows(int page, int max)
	{
		bool bLeftEnable = page > 0 && max > 0;
		bool bRightEnable = (page + 1 < max) && max > 0;
		leftArrow.isEnabled = bLeftEnable;
		rightArrow.isEnabled = bRightEnable;
		leftArrow.GetComponent<UISprite>().enabled = bLeftEnable;
		rightArrow.GetComponent<UISprite>().enabled = bRightEnable;
	}

	public void OnPageChanged (int page, int max)
	{
		if (lastPage == page) {
			return;
		}
		InitArrows(page, max);
		lastPage = page;
	}

	public void pushNext ()
	{
		pageMager.nextPage ();
	}

	public void pushPrevious ()
	{
		pageMager.prevPage ();
	}


	public void dataSetter (GameObject obj, int pos)
	{
		AreaManager manager = obj.GetComponent<AreaManager> ();
		// pos is a page index, so page 2 starts at quest 8; lastPage is passed on because it
		// decides whether icons are loaded.
		manager.UpdateData (questList, pos * 4, preQuestScene, lastPage);
	}
}
