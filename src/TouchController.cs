/*
 * Turns raw touches into three callbacks. A tap fires when a press is clicked within tapTime
 * seconds, and a pinch reports the per-frame change in finger distance while two fingers touch. A
 * long touch fires each frame once one finger has stayed within TouchScopeLength pixels for longer
 * than tapTime. OnPress starts the shared stopwatch and records the start point that Update
 * measures drift from.
 */
using UnityEngine;

public class TouchController : MonoBehaviour {

	public delegate void TouchEvent(float interval);
	private TouchEvent pinchEvent;
	private TouchEvent longTouchEvent;

	public delegate void TapEvent();
	private TapEvent tapEvent;

	public TouchEvent PinchEventFunc { set { pinchEvent = value; } }
	public TapEvent TapEventFunc { set { tapEvent = value; } }
	public TouchEvent LongTouchEventFunc { set { longTouchEvent = value; } }

	private bool isPinch = false;
	public bool IsPinch {
		get { return isPinch; }
	}

	private float beginInterval = 0;

	[SerializeField]
	private float tapTime = 0.5f;
	public float TapTime {
		get { return tapTime; }
		set { tapTime = value; }
	}
	public const float TouchScopeLength = 10.0f;
	private Vector2 beginTapPosition = new Vector2();
	private StopWatch touchStopWatch = new StopWatch();

	void Awake() {
		// 初期化
		beginInterval = 0;
		isPinch = false;
	}

	void OnPress(bool isDown) {
		if (isDown) {
			touchStopWatch.Start();
			if (Input.touchCount == 1) {
				beginTapPosition = Input.touches [0].position;
			}
		}
	}

	void OnClick() {
		// A tap needs at most one touch and a press no longer than tapTime, 0.5 s by default.
		if (Input.touchCount <= 1 && tapTime >= touchStopWatch.ElapsedTime) {
			tap ();
		}
	}

	void Update() {

		int touchCount = Input.touchCount;
		// 二本指によるタッチ
		if (touchCount == 2) {
			pinch();

		// 二本指以外
		} else {
			isPinch = false;
			// 誤検知防止のため、tapTime時間以下の場合は以降の処理を行わない
			if (touchStopWatch.ElapsedTime <= tapTime) {
				return;
			}
			if (touchCount == 1) {
				// Moving 10 pixels or more restarts the stopwatch from the new point, so the
				// finger must hold still for tapTime again.
				if ( Vector2.Distance(beginTapPosition, Input.touches[0].position) >= TouchScopeLength) {
					beginTapPosition = Input.touches[0].position;
					touchStopWatch.Start();
				} else {
					// Fires every frame the finger stays put, passing the elapsed hold time.
					longTouch();
				}
			}
		}
	}

	private void pinch() {
		// A new finger resets the baseline, so the first change reported for it is zero.
		if (Input.touches[0].phase == TouchPhase.Began || Input.touches [1].phase == TouchPhase.Began) {
			beginInterval = Vector2.Distance (Input.touches [0].position, Input.touches [1].position);
		}

		// 現時点
		float place = Vector2.Distance (Input.touches [0].position, Input.touches [1].position);
	
		if (pinchEvent != null) {
			// Reports the change since the last frame; e.g. distances 100 then 120 report +20,
			// positive when the fingers spread.
			pinchEvent (place - beginInterval);
		}

		beginInterval = place;
	
		isPinch = true;

	}

	private void tap() {
		if (tapEvent != null) {
			tapEvent ();
		}
	}

	private void longTouch() {
		if (longTouchEvent != null) {
			longTouchEvent (touchStopWatch.ElapsedTime);
		}
	}


}
