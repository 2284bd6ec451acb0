/*
 * Plays the point-event section of the quest result. When the result carries point-event data, it
 * zeroes the breakdown rows and loads the rank texture. It then runs one coroutine chain: opening
 * tween, counted breakdown rows, final total, rank tween, a tap wait, one popup per present,
 * closing tween, then NotifyEnd. touchNotify is the input entry point: it releases any pending tap
 * wait and, only during score or rank drawing, sets isSkip, which the running steps poll to snap
 * counters and tweens to their end. state records the running step so touchNotify and touchWait
 * can tell which it is.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ポイントEventの演出を置く.
/// </summary>
public class PointEventParts : ResultParts {
	/// <summary>ステータス.</summary>
	private enum STATE {
		/// <summary>開始演出.</summary>
		START_ANIMATION,
		/// <summary>スコア内訳を増やしていく.</summary>
		SCORE_DRAW,
		/// <summary>ランク.</summary>
		RANK_DRAW,
		/// <summary>プレゼントの内容.</summary>
		PRESENT_DRAW,
		/// <summary>終了演出.</summary>
		END_ANIMATION
	}

	/// <summary>ランク.</summary>
	private enum RANK {
		/// <summary>ｓ.</summary>
		s = 1,
		/// <summary>ａ.</summary>
		a,
		/// <summary>ｂ.</summary>
		b,
		/// <summary>ｃ.</summary>
		c,
		/// <summary>ｄ.</summary>
		d,
		/// <summary>ｅ.</summary>
		e
	}

	/// <summary>増やしていく時間.</summary>
	private const float COUNT_TIME = 0.01f;

	/// <summary>全体のアニメーション.</summary>
	[SerializeField]
	private MultiTweenerController mainTweener = null;

	/// <summary>敵倒した.</summary>
	[SerializeField]
	private EventPointObject enemyEventPoint = null;

	/// <summary>ユニットボーナス.</summary>
	[SerializeField]
	private EventPointObject unitBonusPoint = null;

	/// <summary>ターン数.</summary>
	[SerializeField]
	private EventPointObject turn = null;

	/// <summary>ターンボーナス.</summary>
	[SerializeField]
	private EventPointObject turnBonusPoint = null;

	/// <summary>コンボ数.</summary>
	[SerializeField]
	private EventPointObject combo = null;

	/// <summary>コンボボーナス.</summary>
	[SerializeField]
	private EventPointObject comboBonusPoint = null;

	/// <summary>獲得強化支援値.</summary>
	[SerializeField]
	private EventPointObject getEventPoint = null;

	/// <summary>結果の強化支援値.</summary>
	[SerializeField]
	private EventPointObject newEventPoint = null;

	/// <summary>ランク.</summary>
	[SerializeField]
	private UITexture rankTexture = null;

	/// <summary>5000pt割るのランク.</summary>
	[SerializeField]
	private UITexture rankSubTexture = null;

	/// <summary>プレゼントの内容.</summary>
	[SerializeField]
	private UILabel presentText = null;

	/// <summary>プレゼントのアニメーション.</summary>
	[SerializeField]
	private MultiTweenerController presentWindow = null;

	/// <summary>ステータス.</summary>
	private STATE state = STATE.START_ANIMATION;

	/// <summary>データ.</summary>
	private PointEventResultData reslutData = null;

	/// <summary>プレゼント時出すビル代わりゲームオブジェ.</summary>
	[SerializeField]
	private GameObject blank = null;

	/// <summary>ランク.</summary>
	[SerializeField]
	private MultiTweenerController rankTweener = null;

	/// <summary>タッチされたか.</summary>
	[SerializeField]
	private bool isTouch = false;

	/// <summary>スキップするか.</summary>
	[SerializeField]
	private bool isSkip = false;

	/// <summary>アクティブなやつ.</summary>
	[SerializeField]
	private EventPointObject activePoint = null;

	#region パーツ初期化部

	/// <summary>初期化.</summary>
	/// <param name="data">リザルトData.</param>
	protected override void InitializeCore(QuestResultData data) {
		//強化支援値データが無いならignore
		if(data.pointEventResult == null) {
			// Without point-event data the part ends at once and reslutData stays null, so the
			// sequence must not be started on this path.
			NotifyEnd();
			return;
		}

		//強化支援値データを持ってくる
		reslutData = data.pointEventResult;

		//各表示を０
		enemyEventPoint.Text	= "" + 0;
		unitBonusPoint.Text		= "" + 0;
		turn.Text				= "" + 0;
		turnBonusPoint.Text		= "" + 0;
		combo.Text				= "" + 0;
		comboBonusPoint.Text	= "" + 0;
		getEventPoint.Text		= "" + 0;
		// The total row starts at the old point value because scoreDraw later counts it from
		// OldEventPoint up to NowEventPoint.
		newEventPoint.Text		= "" + reslutData.pointInfo.OldEventPoint;

		// Clears a skip left from an earlier run so the rows animate again.
		isSkip = false;

		//ランクのテクスチャ読みこみ
		Texture texture = Resources.Load("Textures/" + rankSpriteNameByNumber(reslutData.pointInfo.RankType)) as Texture;

		//ランク表示
		rankTexture.mainTexture		= texture;
		// Both rank textures share one loaded texture; the rank number is turned into a name by
		// rankSpriteNameByNumber and looked up under Textures/.
		rankSubTexture.mainTexture	= texture;

		// Everything after this runs inside the coroutine, which ends by calling NotifyEnd.
		StartCoroutine(run());
	}

	//全部のルーチン
	private IEnumerator run() {
		//スタートアニメーション
		yield return StartCoroutine(startAnimation());
		//スコア描画
		yield return StartCoroutine(scoreDraw());
		//ランク
		yield return StartCoroutine(rankAnimation());
		//タップ待ち
		yield return StartCoroutine(touchWait());
		//プレゼント描画
		yield return StartCoroutine(presentDraw());
		//終わりアニメーション
		yield return StartCoroutine(endAnimation());

		// Reached only after the closing tween finishes, so the caller hears of the end last.
		NotifyEnd();
	}

	/// <summary>スタートアニメ.</summary>
	private IEnumerator startAnimation() {
		state = STATE.START_ANIMATION;

		// Rewinding before playing forward makes a reused object start from its first frame.
		mainTweener.ResetToBeginning();
		mainTweener.Play(true);

		yield return StartCoroutine(mainTweener.WaitTween());
	}

	/// <summary>獲得ポイント描画.</summary>
	private IEnumerator scoreDraw() {
		state = STATE.SCORE_DRAW;

		//スクロールしていくオブジェのリスト
		List<EventPointObject> list = new List<EventPointObject>(){
			enemyEventPoint,
			unitBonusPoint,
			turn,
			turnBonusPoint,
			combo,
			comboBonusPoint,
			getEventPoint
		};

		// plist must keep the same order and length as list, because index i pairs a row with its
		// value.
		int[] plist = new int[]{
			reslutData.pointInfo.EnemyEventPoint,
			reslutData.pointInfo.UnitBonusPoint,
			reslutData.pointInfo.Turn,
			reslutData.pointInfo.TurnBonusPoint,
			reslutData.pointInfo.Combo,
			reslutData.pointInfo.ComboBonusPoint,
			reslutData.pointInfo.TotalAddEventPoint
		};

		//描画
		for(int i = 0; i < list.Count; i ++) {
			// activePoint tracks the row being counted so touchWait can jump that row to its end.
			activePoint = list[i];
			// isSkip is checked before each row and again after its fade; a tap at either point
			// hands over to skipScoreDraw, which fills every row and the total at once and ends
			// this step.
			if(isSkip) {
				skipScoreDraw(list, plist);
				yield break;
			}

			//裏側フレーム再生
			list[i].tweenerPlay("alpha", true, 0.05f);
			yield return StartCoroutine(list[i].tweenerWait("alpha", isSkip));
			//カウント開始
			list[i].countMotionStart(0.0f, plist[i], COUNT_TIME, CountMotion.Motion.COUNT_DISTANCE);

			// A tap during the fade is caught here, after the count has started, so skipScoreDraw
			// restarts this row and jumps it to its final value.
			if(isSkip) {
				skipScoreDraw(list, plist);
				yield break;
			}

			yield return StartCoroutine(list[i].motionWait());
			if(!isSkip) {
				// The 0.3 second pause between rows is left out once a skip is set.
				yield return new WaitForSeconds(0.3f);
			}
		}

		//最終結果を描画
		if(isSkip) {
			// After a skip the total row fades in with zero duration instead of 0.05.
			newEventPoint.tweenerPlay("alpha", true, 0.0f);
		} else {
			newEventPoint.tweenerPlay("alpha", true, 0.05f);
		}

		yield return StartCoroutine(newEventPoint.tweenerWait("alpha", isSkip));

		// Counts from the old to the new total, so going from 1200 to 1500 shows the 300 points
		// gained.
		newEventPoint.countMotionStart(reslutData.pointInfo.OldEventPoint, reslutData.pointInfo.NowEventPoint, COUNT_TIME, CountMotion.Motion.COUNT_DISTANCE);

		if(isSkip) {
			// skip jumps the counter to its end value instead of waiting for the count.
			newEventPoint.skip();
		} else {
			yield return StartCoroutine(newEventPoint.motionWait());
		}
	}

	/// <summary>ランク表示.</summary>
	private IEnumerator rankAnimation() {
		state = STATE.RANK_DRAW;

		if(isSkip) {
			// After a skip, delay and factor are set before playing so the rank appears without
			// the usual lead-in.
			rankTweener.setDelay(0.0f);
			rankTweener.setFactor(1.0f);
		}

		rankTweener.Play(true);

		if(isSkip) {
			// Only awaited when skipping; otherwise the tap wait starts while the rank still
			// animates.
			yield return StartCoroutine(rankTweener.WaitTween());
		}
	}

	/// <summary>スコア描画をスキップする.</summary>
	private void skipScoreDraw(List<EventPointObject> list, int[] plist) {
		//全部描画して終わらせる
		for(int i = 0; i < list.Count; i++) {
			// Each row fades in with zero duration.
			list[i].tweenerPlay("alpha", true, 0.0f);
			//even順で動かすためだけのWait
			StartCoroutine(list[i].tweenerWait("alpha", isSkip));
			//カウント開始
			list[i].countMotionStart(0.0f, plist[i], COUNT_TIME, CountMotion.Motion.COUNT_DISTANCE);
			// skip right after countMotionStart leaves every row on its final value at once.
			list[i].skip();
		}

		// The total row is filled here too, because scoreDraw yields break before reaching its own
		// total code.
		newEventPoint.tweenerPlay("alpha", true, 0.0f);
		StartCoroutine(newEventPoint.tweenerWait("alpha", isSkip));
		newEventPoint.countMotionStart(reslutData.pointInfo.OldEventPoint, reslutData.pointInfo.NowEventPoint, COUNT_TIME, CountMotion.Motion.COUNT_DISTANCE);
		newEventPoint.skip();
	}

	/// <summary>プレゼントの描画.</summary>
	private IEnumerator presentDraw() {
		state = STATE.PRESENT_DRAW;

		// A null or empty present list skips the popups, and blank is never shown.
		if(reslutData.presentList != null && reslutData.presentList.Length > 0) {
			// blank stays active across all popups and is hidden after the last.
			blank.SetActive(true);

			//プレゼントを回す
			foreach(PresentData present in reslutData.presentList) {
				//メッセージを入れる
				presentText.text = present.message;

				//プレゼントされるものを描画
				foreach(ItemInfo info in present.rewards) {
					// Rewards with no master are left out of the text.
					if(info.master != null) {
						// One line per reward: display name, "×", count, then the unit string.
						presentText.text += info.master.display_name + "×" + info.count + info.master.countstr + "\n";
					}
				}

				//お知らせの文章
				presentText.text += "をお送り致します。\nメールをご確認ください。";

				//ウィンドウを再生させる
				presentWindow.Play(true);
				// Each popup opens, waits for a tap, and closes before the next present's text is
				// built.
				yield return StartCoroutine(presentWindow.WaitTween());
				//タッチで閉じる
				yield return StartCoroutine(touchWait());

				//閉じる作業
				presentWindow.Play(false);
				yield return StartCoroutine(presentWindow.WaitTween());
			}

			blank.SetActive(false);
		}
	}

	/// <summary>終わりアニメ.</summary>
	private IEnumerator endAnimation() {
		state = STATE.END_ANIMATION;

		// Playing backward reverses the opening animation.
		mainTweener.Play(false);

		yield return StartCoroutine(mainTweener.WaitTween());
	}

	/// <summary>タッチ待ち.</summary>
	private IEnumerator touchWait() {
		// Cleared first so a tap made before this wait does not end it.
		isTouch = false;

		//スキップはEvent描画だけ
		if(state == STATE.SCORE_DRAW) {
			// Only while state is SCORE_DRAW does the row being counted jump to its end.
			if(activePoint != null) {
				activePoint.skip();
			}
		}

		// Polls once per frame until touchNotify sets isTouch.
		while(!isTouch) {
			yield return null;
		}
	}

	#endregion

	#region アウトプット

	/// <summary>タッチされた時通知.</summary>
	public void touchNotify() {
		// Every tap releases touchWait, whatever the state.
		isTouch = true;

		if(state == STATE.SCORE_DRAW || state == STATE.RANK_DRAW) {
			// Skip is set only while scores or the rank draw; taps during presents only close the
			// popup.
			isSkip = true;
		}
	}

	/// <summary>番号からスプライト名を返す.</summary>
	public string rankSpriteNameByNumber(int number) {
		// The number is cast to RANK and its name is used, so 1 gives "text_result_s" and 6 gives
		// "text_result_e"; a number outside 1 to 6 gives its digits instead.
		return "text_result_" + (RANK)number;
	}

	#endregion
}
