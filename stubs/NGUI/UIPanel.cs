// Stand-in for NGUI's UIPanel (NGUI is not in the repository): a group of widgets with an alpha, a
// depth and a clip region (centre and size, moved by clipOffset). An unclipped panel covers the screen.
using UnityEngine;

public class UIPanel : UIRect
{
	public enum Clipping { None, TextureMask, SoftClip, ConstrainButDontClip }

	public delegate void OnClippingMoved(UIPanel panel);

	// Called when the clip offset moves (a scroll view's drag or spring).
	public OnClippingMoved onClipMove;

	[SerializeField] float mAlpha = 1f;
	[SerializeField] int mDepth;
	[SerializeField] Clipping mClipping = Clipping.None;
	[SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
	[SerializeField] Vector2 mClipOffset = Vector2.zero;

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }

	public int depth { get { return mDepth; } set { mDepth = value; } }

	public Clipping clipping { get { return mClipping; } set { mClipping = value; } }

	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set
		{
			if (mClipOffset == value) return;
			mClipOffset = value;
			if (onClipMove != null) onClipMove(this);
		}
	}

	public Vector4 baseClipRegion { get { return mClipRange; } set { mClipRange = value; } }

	// The region seen, in the panel's space: centre x, y and size z, w.
	public Vector4 finalClipRegion
	{
		get
		{
			if (mClipping == Clipping.None) return new Vector4(mClipOffset.x, mClipOffset.y, Screen.width, Screen.height);
			return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z, mClipRange.w);
		}
	}

	protected override Vector4 localSides
	{
		get
		{
			Vector4 c = finalClipRegion;
			return new Vector4(c.x - c.z * 0.5f, c.y - c.w * 0.5f, c.x + c.z * 0.5f, c.y + c.w * 0.5f);
		}
	}

	// An anchored panel keeps its position and moves its clip region.
	protected override void SetSides(float left, float bottom, float right, float top)
	{
		Vector3 p = transform.localPosition;
		mClipRange = new Vector4((left + right) * 0.5f - p.x - mClipOffset.x, (bottom + top) * 0.5f - p.y - mClipOffset.y, right - left, top - bottom);
	}
}
