// Stand-in for NGUI's UIWidget (NGUI is not in the repository): a rectangle of the interface with a
// colour, an alpha, a size, a depth and a pivot. Nothing is drawn.
using UnityEngine;

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth;

	public Color color { get { return mColor; } set { mColor = value; } }

	public override float alpha { get { return mColor.a; } set { mColor.a = value; } }

	public int width { get { return mWidth; } set { mWidth = Mathf.Max(value, 2); } }

	public int height { get { return mHeight; } set { mHeight = Mathf.Max(value, 2); } }

	public int depth { get { return mDepth; } set { mDepth = value; } }

	public Pivot pivot { get { return mPivot; } set { mPivot = value; } }

	// Where the pivot sits in the rectangle: (0, 0) bottom left, (1, 1) top right.
	public Vector2 pivotOffset
	{
		get
		{
			int p = (int)mPivot;
			return new Vector2((p % 3) * 0.5f, 1f - (p / 3) * 0.5f);
		}
	}

	public void SetDimensions(int w, int h)
	{
		width = w;
		height = h;
	}

	// Snaps the position to whole units; widgets with a native size take it in the subclasses.
	public virtual void MakePixelPerfect()
	{
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), Mathf.Round(p.z));
	}

	protected override Vector4 localSides
	{
		get
		{
			Vector2 po = pivotOffset;
			float left = -po.x * mWidth;
			float bottom = -po.y * mHeight;
			return new Vector4(left, bottom, left + mWidth, bottom + mHeight);
		}
	}

	protected override void SetSides(float left, float bottom, float right, float top)
	{
		Vector2 po = pivotOffset;
		width = Mathf.RoundToInt(right - left);
		height = Mathf.RoundToInt(top - bottom);
		transform.localPosition = new Vector3(left + po.x * mWidth, bottom + po.y * mHeight, transform.localPosition.z);
	}
}
