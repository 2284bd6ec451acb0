// Stand-in for NGUI's UIButtonColor (NGUI is not in the repository): colours the target widget after the
// button's state (normal, hover, pressed, disabled). The colour is set at once.
using UnityEngine;

/// <summary>
/// Colours the target widget after presses as NGUI's does, but a release here always returns to
/// Normal, while NGUI's can go to Hover when the touch is still over the object.
/// </summary>
public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Hover, Pressed, Disabled }

	public GameObject tweenTarget;
	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public Color disabledColor = Color.grey;

	protected Color mDefaultColor = Color.white;
	protected State mState = State.Normal;
	protected UIWidget mWidget;

	public State state { get { return mState; } set { SetState(value, false); } }

	public Color defaultColor
	{
		get { Init(); return mDefaultColor; }
		set
		{
			Init();
			mDefaultColor = value;
			if (mState == State.Normal && mWidget != null) mWidget.color = value;
		}
	}

	protected void Init()
	{
		if (mWidget != null) return;
		if (tweenTarget == null) tweenTarget = gameObject;
		mWidget = tweenTarget.GetComponent<UIWidget>();
		if (mWidget != null) mDefaultColor = mWidget.color;
	}

	void Awake()
	{
		Init();
	}

	public virtual void SetState(State state, bool instant)
	{
		Init();
		mState = state;
		if (mWidget == null) return;
		switch (state)
		{
			case State.Hover: mWidget.color = hover; break;
			case State.Pressed: mWidget.color = pressed; break;
			case State.Disabled: mWidget.color = disabledColor; break;
			default: mWidget.color = mDefaultColor; break;
		}
	}

	protected virtual void OnPress(bool isPressed)
	{
		if (enabled && mState != State.Disabled) SetState(isPressed ? State.Pressed : State.Normal, false);
	}
}
