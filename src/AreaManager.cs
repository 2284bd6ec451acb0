/*
 * Fills one page of four AreaSelect slots from the shared quest list at a given offset. It also
 * sets the connecting arrow tweens and shows the arrows at the page edges.
 */
using UnityEngine;
using System.Collections.Generic;

public class AreaManager : MonoBehaviour
{
	[SerializeField]
	private List<AreaSelect> areaList;
	[SerializeField]
	private List<UITweener> arrowList;
	[SerializeField]
	private GameObject startArrow;
	[SerializeField]
	private GameObject endArrow;

	public void UpdateData (List<QuestParams> param, int offset, PreQestScene owner, int lastPage = -1)
	{
		// A page whose offset is past the end, e.g. offset 8 with 8 quests, is hidden entirely.
		gameObject.SetActive (offset < param.Count);
		if (!gameObject.activeSelf) {
			return;
		}

		bool loadTexture = false;
		// Icons are loaded only once a page has been chosen (lastPage >= 0) or when all quests fit
		// on one page.
		if( lastPage >= 0 || param.Count < 5 ) { loadTexture = true; }

		for (int i = 0; i < 4; i++) {
			QuestParams data = (offset + i) < param.Count ? param [offset + i] : null;
			areaList [i].setData (data, owner, loadTexture);
			arrowList [i].gameObject.SetActive (data != null && data.status != 1);
			if (arrowList [i].gameObject.activeSelf) {
				// Newly opened quests start their tween from the beginning; the others jump
				// straight to the end state.
				arrowList [i].tweenFactor = data.isNewOpened ? 0.0f : 1.0f;
				arrowList [i].PlayForward ();
			}
		}
		startArrow.SetActive( offset != 0 );

		// The fifth arrow leads to the first quest of the next page, e.g. offset 4 with 10 quests
		// uses param[8].
		endArrow.SetActive ((offset + 4) < param.Count);
		if (endArrow.activeSelf) {
			QuestParams data = param[offset + 4];
			arrowList[4].gameObject.SetActive(data.status != 1);
			arrowList[4].tweenFactor = data.isNewOpened ? 0.0f : 1.0f;
			arrowList[4].PlayForward();
		}
	}
}
