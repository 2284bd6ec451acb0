// Stand-in for NGUI's UIDragScrollView (NGUI is not in the repository): passes the presses and drags
// its object receives to a scroll view (the one above it when none is set).
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;

	void Start()
	{
		if (scrollView == null) scrollView = GetComponentInParent<UIScrollView>();
	}

	void OnPress(bool pressed)
	{
		if (scrollView != null && enabled) scrollView.Press(pressed);
	}

	void OnDrag(Vector2 delta)
	{
		if (scrollView != null && enabled) scrollView.Drag(delta);
	}
}
