/*
 * Turns on one limit-break mark sprite per limit break.
 */
using System.Collections.Generic;
using UnityEngine;

public class CompositionLimitDisplay : MonoBehaviour
{
	public List<UISprite> limitList;

	public void setParameter(int limit) {
		if (limitList == null) return;

		// The first four entries are hidden unconditionally, so limitList needs at least four.
		for (int i = 0; i < 4; i++) {
			limitList[i].gameObject.SetActive( false );
		}

		// A limit of 0, a negative limit, or one larger than the list shows no marks. A limit of 2
		// shows entries 0 and 1.
		if (limit > (int)limitList.Count || 0 >= limit) return;

		for (int i = 0; i < (int)limitList.Count; i++) {
			if (i < limit) {
				limitList[i].gameObject.SetActive( true );
			} else {
				limitList[i].gameObject.SetActive( false );
			}
		}
	}
}
