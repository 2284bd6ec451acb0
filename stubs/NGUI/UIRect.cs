// Stand-in for NGUI's UIRect (NGUI is not in the repository): the base of widgets and panels. Each side
// may follow a target: the side sits at `relative` (0 = left/bottom, 1 = right/top) of the target's
// rectangle plus `absolute` units (a target without a rectangle counts as a point). Scale and
// rotation between the two are not taken into account.
using System;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	[Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;

		[NonSerialized] internal UIRect rect;
		[NonSerialized] internal bool cached;

		public AnchorPoint() { }
		public AnchorPoint(float relative) { this.relative = relative; }
	}

	public AnchorPoint leftAnchor = new AnchorPoint(0f);
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint(0f);
	public AnchorPoint topAnchor = new AnchorPoint(1f);

	public abstract float alpha { get; set; }

	public bool isAnchored { get { return leftAnchor.target || rightAnchor.target || bottomAnchor.target || topAnchor.target; } }

	// The rectangle in its own transform's space: left, bottom, right, top.
	protected abstract Vector4 localSides { get; }

	// Places the rectangle at the given sides, in the space of the transform's parent.
	protected abstract void SetSides(float left, float bottom, float right, float top);

	// Anchors every side to the target where the rectangle is now.
	public void SetAnchor(Transform t)
	{
		leftAnchor.target = rightAnchor.target = bottomAnchor.target = topAnchor.target = t;
		leftAnchor.relative = bottomAnchor.relative = 0f;
		rightAnchor.relative = topAnchor.relative = 1f;
		ResetAnchors();
		Vector4 s = ParentSides();
		leftAnchor.absolute = Mathf.RoundToInt(s.x - TargetSide(leftAnchor, true));
		rightAnchor.absolute = Mathf.RoundToInt(s.z - TargetSide(rightAnchor, true));
		bottomAnchor.absolute = Mathf.RoundToInt(s.y - TargetSide(bottomAnchor, false));
		topAnchor.absolute = Mathf.RoundToInt(s.w - TargetSide(topAnchor, false));
	}

	// Forgets the targets' rectangles, so that they are looked up again on the next update.
	public void ResetAnchors()
	{
		leftAnchor.cached = rightAnchor.cached = bottomAnchor.cached = topAnchor.cached = false;
	}

	public void UpdateAnchors()
	{
		if (!isAnchored) return;
		Vector4 s = ParentSides();
		SetSides(leftAnchor.target ? TargetSide(leftAnchor, true) + leftAnchor.absolute : s.x,
			bottomAnchor.target ? TargetSide(bottomAnchor, false) + bottomAnchor.absolute : s.y,
			rightAnchor.target ? TargetSide(rightAnchor, true) + rightAnchor.absolute : s.z,
			topAnchor.target ? TargetSide(topAnchor, false) + topAnchor.absolute : s.w);
	}

	protected virtual void Update()
	{
		UpdateAnchors();
	}

	Vector4 ParentSides()
	{
		Vector4 s = localSides;
		Vector3 p = transform.localPosition;
		return new Vector4(s.x + p.x, s.y + p.y, s.z + p.x, s.w + p.y);
	}

	float TargetSide(AnchorPoint a, bool horizontal)
	{
		if (!a.cached)
		{
			a.rect = a.target.GetComponent<UIRect>();
			a.cached = true;
		}
		Transform parent = transform.parent;
		Vector4 r = a.rect != null ? a.rect.localSides : Vector4.zero;
		Vector3 min = a.target.TransformPoint(new Vector3(r.x, r.y, 0f));
		Vector3 max = a.target.TransformPoint(new Vector3(r.z, r.w, 0f));
		if (parent != null)
		{
			min = parent.InverseTransformPoint(min);
			max = parent.InverseTransformPoint(max);
		}
		return horizontal ? Mathf.Lerp(min.x, max.x, a.relative) : Mathf.Lerp(min.y, max.y, a.relative);
	}
}
