// Stand-in for NGUI's UIScrollView (NGUI is not in the repository): scrolls its children inside the clip
// region of its panel by moving the panel's transform and the opposite way its clipOffset. The content
// is the rectangles of the widgets below it; its scroll bars show and set the position.
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted }

	public Movement movement = Movement.Horizontal;
	public bool restrictWithinPanel = true;
	public UIProgressBar horizontalScrollBar;
	public UIProgressBar verticalScrollBar;

	UIPanel mPanel;
	bool mPressed;
	bool mDragging;
	bool mIgnoreBars;

	public UIPanel panel { get { if (mPanel == null) mPanel = GetComponent<UIPanel>(); return mPanel; } }

	public bool isDragging { get { return mPressed && mDragging; } }

	public bool canMoveHorizontally { get { return movement != Movement.Vertical; } }

	public bool canMoveVertically { get { return movement != Movement.Horizontal; } }

	public bool shouldMoveHorizontally
	{
		get
		{
			Vector2 min, max;
			return canMoveHorizontally && GetBounds(out min, out max) && max.x - min.x > panel.finalClipRegion.z + 0.001f;
		}
	}

	public bool shouldMoveVertically
	{
		get
		{
			Vector2 min, max;
			return canMoveVertically && GetBounds(out min, out max) && max.y - min.y > panel.finalClipRegion.w + 0.001f;
		}
	}

	void Start()
	{
		if (horizontalScrollBar != null) EventDelegate.Add(horizontalScrollBar.onChange, OnScrollBar);
		if (verticalScrollBar != null) EventDelegate.Add(verticalScrollBar.onChange, OnScrollBar);
		UpdateScrollbars();
	}

	// The content's rectangle in the panel's space; false when there is no widget below.
	bool GetBounds(out Vector2 min, out Vector2 max)
	{
		min = new Vector2(float.MaxValue, float.MaxValue);
		max = new Vector2(float.MinValue, float.MinValue);
		bool any = false;
		foreach (UIWidget w in GetComponentsInChildren<UIWidget>())
		{
			Vector2 po = w.pivotOffset;
			for (int i = 0; i < 4; ++i)
			{
				Vector3 corner = new Vector3(((i & 1) - po.x) * w.width, ((i >> 1) - po.y) * w.height, 0f);
				Vector3 p = transform.InverseTransformPoint(w.transform.TransformPoint(corner));
				min = new Vector2(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y));
				max = new Vector2(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y));
			}
			any = true;
		}
		return any;
	}

	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		Vector2 co = panel.clipOffset;
		panel.clipOffset = new Vector2(co.x - relative.x, co.y - relative.y);
		UpdateScrollbars();
	}

	// Moves the content so that the view is at x (0 left, 1 right) and y (0 top, 1 bottom) of it.
	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		Vector2 min, max;
		if (!GetBounds(out min, out max)) return;
		Vector4 clip = panel.finalClipRegion;
		float hx = clip.z * 0.5f, hy = clip.w * 0.5f;
		float left = min.x + hx, right = Mathf.Max(max.x - hx, left);
		float top = max.y - hy, bottom = Mathf.Min(min.y + hy, top);
		Vector3 delta = Vector3.zero;
		if (canMoveHorizontally) delta.x = clip.x - Mathf.Lerp(left, right, x);
		if (canMoveVertically) delta.y = clip.y - Mathf.Lerp(top, bottom, y);
		mIgnoreBars = !updateScrollbars;
		MoveRelative(delta);
		mIgnoreBars = false;
	}

	public void ResetPosition()
	{
		SetDragAmount(0f, 0f, true);
	}

	// Places the content where the scroll bars say.
	public void UpdatePosition()
	{
		SetDragAmount(horizontalScrollBar != null ? horizontalScrollBar.value : 0f, verticalScrollBar != null ? verticalScrollBar.value : 0f, false);
	}

	// Shows the position in the scroll bars.
	public void UpdateScrollbars()
	{
		if (mIgnoreBars) return;
		Vector2 min, max;
		if (!GetBounds(out min, out max)) return;
		Vector4 clip = panel.finalClipRegion;
		mIgnoreBars = true;
		if (horizontalScrollBar != null)
		{
			float range = max.x - min.x - clip.z;
			horizontalScrollBar.value = range > 0f ? (clip.x - clip.z * 0.5f - min.x) / range : 0f;
			UIScrollBar sb = horizontalScrollBar as UIScrollBar;
			if (sb != null) sb.barSize = max.x > min.x ? clip.z / (max.x - min.x) : 1f;
		}
		if (verticalScrollBar != null)
		{
			float range = max.y - min.y - clip.w;
			verticalScrollBar.value = range > 0f ? (max.y - clip.y - clip.w * 0.5f) / range : 0f;
			UIScrollBar sb = verticalScrollBar as UIScrollBar;
			if (sb != null) sb.barSize = max.y > min.y ? clip.w / (max.y - min.y) : 1f;
		}
		mIgnoreBars = false;
	}

	void OnScrollBar()
	{
		if (!mIgnoreBars) UpdatePosition();
	}

	// Moves the content back inside the view where it has left it; a short content stays at its start.
	public bool RestrictWithinBounds(bool instant)
	{
		Vector2 min, max;
		if (!GetBounds(out min, out max)) return false;
		Vector4 clip = panel.finalClipRegion;
		Vector3 delta = Vector3.zero;
		if (canMoveHorizontally)
		{
			float viewLeft = clip.x - clip.z * 0.5f, viewRight = clip.x + clip.z * 0.5f;
			if (max.x - min.x <= clip.z || min.x > viewLeft) delta.x = viewLeft - min.x;
			else if (max.x < viewRight) delta.x = viewRight - max.x;
		}
		if (canMoveVertically)
		{
			float viewBottom = clip.y - clip.w * 0.5f, viewTop = clip.y + clip.w * 0.5f;
			if (max.y - min.y <= clip.w || max.y < viewTop) delta.y = viewTop - max.y;
			else if (min.y > viewBottom) delta.y = viewBottom - min.y;
		}
		if (delta.sqrMagnitude < 0.0001f) return false;
		if (instant) MoveRelative(delta);
		else SpringPanel.Begin(gameObject, transform.localPosition + delta, 13f);
		return true;
	}

	// Called by UIDragScrollView when a touch goes down or up on the content.
	public void Press(bool pressed)
	{
		mPressed = pressed;
		mDragging = false;
		if (pressed)
		{
			SpringPanel sp = GetComponent<SpringPanel>();
			if (sp != null) sp.enabled = false;
		}
		else if (restrictWithinPanel)
		{
			RestrictWithinBounds(false);
		}
	}

	// Called by UIDragScrollView as the touch moves, by its movement in the panel's units.
	public void Drag(Vector2 delta)
	{
		if (!mPressed) return;
		mDragging = true;
		MoveRelative(new Vector3(canMoveHorizontally ? delta.x : 0f, canMoveVertically ? delta.y : 0f, 0f));
	}
}
