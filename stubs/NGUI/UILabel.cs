// Stand-in for NGUI's UILabel (NGUI is not in the repository): a text widget. Without a font, a
// character is taken as fontSize wide (half of it for ASCII) and a line as fontSize high.
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

	[SerializeField] string mText = "";
	[SerializeField] int mFontSize = 16;
	[SerializeField] Overflow mOverflow = Overflow.ShrinkContent;

	public string text
	{
		get { return mText; }
		set
		{
			mText = value ?? "";
			ResizeToText();
		}
	}

	public int fontSize { get { return mFontSize; } set { mFontSize = Mathf.Max(value, 0); } }

	public Overflow overflowMethod { get { return mOverflow; } set { mOverflow = value; } }

	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		ResizeToText();
	}

	// Resizes the label to its text where the overflow lets the text set the size.
	void ResizeToText()
	{
		if (mOverflow != Overflow.ResizeFreely && mOverflow != Overflow.ResizeHeight) return;
		float wrap = mOverflow == Overflow.ResizeHeight ? mWidth : float.MaxValue;
		float lineWidth = 0f, widest = 0f;
		int lines = 1;
		foreach (char c in mText)
		{
			float w = c < 128 ? mFontSize * 0.5f : mFontSize;
			if (c == '\n' || lineWidth + w > wrap)
			{
				++lines;
				lineWidth = 0f;
				if (c == '\n') continue;
			}
			lineWidth += w;
			widest = Mathf.Max(widest, lineWidth);
		}
		if (mOverflow == Overflow.ResizeFreely) width = Mathf.CeilToInt(widest);
		height = lines * mFontSize;
	}
}
