// Stand-in for NGUI's TweenHeight (NGUI is not in the repository): tweens the height of the widget on its object.
using UnityEngine;

public class TweenHeight : UITweener
{
	public int from = 100;
	public int to = 100;

	UIWidget mWidget;
	bool mCached;

	public int value
	{
		get { Cache(); return mWidget != null ? mWidget.height : 0; }
		set { Cache(); if (mWidget != null) mWidget.height = value; }
	}

	void Cache()
	{
		if (mCached) return;
		mCached = true;
		mWidget = GetComponent<UIWidget>();
	}

	protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.RoundToInt(from * (1f - factor) + to * factor); }
}
