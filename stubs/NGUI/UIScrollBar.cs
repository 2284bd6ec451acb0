// Stand-in for NGUI's UIScrollBar (NGUI is not in the repository): a progress bar whose value is the
// position of a scroll view (0 start, 1 end) and whose barSize is the part of the content seen.
using UnityEngine;

public class UIScrollBar : UIProgressBar
{
	[SerializeField] float mSize = 1f;

	public float barSize { get { return mSize; } set { mSize = Mathf.Clamp01(value); } }
}
