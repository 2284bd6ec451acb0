/*
 * Reports two-finger pinches: each frame with exactly two touches, it passes the callback given to
 * initialize the change in finger distance since the previous frame. IsPinch stays true until the
 * touch count changes.
 */
using UnityEngine;

public class PinchUtility : MonoBehaviour {
    public delegate void PinchEvent(float interval);
    
    private bool isPinch = false;
    private float beginInterval = 0.0f;

    private PinchEvent pinchEvent;

    public bool IsPinch {
        get { return isPinch; }
    }

    public void initialize(PinchEvent pinchEvent) {
        this.pinchEvent = pinchEvent;
        beginInterval = 0.0f;
    }

    void Update() {
        if (Input.touchCount == 2) {
            pinch();
        } else {
            isPinch = false;
        }
    }

    private void pinch() {
        // When either finger has just landed, the baseline is reset, so that frame reports 0.
        if(Input.touches[0].phase == TouchPhase.Began ||
            Input.touches[1].phase == TouchPhase.Began) {
            beginInterval = Vector2.Distance(Input.touches[0].position, Input.touches[1].position);
        }

        float interval = Vector2.Distance(Input.touches[0].position, Input.touches[1].position);
        if(pinchEvent != null) {
            pinchEvent.Invoke(interval - beginInterval);
        }
        beginInterval = interval;
        isPinch = true;
    }
}
