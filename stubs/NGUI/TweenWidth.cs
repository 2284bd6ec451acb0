// Stand-in for NGUI's TweenWidth (NGUI is not in the repository): tweens the width of the widget on its object.
using UnityEngine;

public class TweenWidth : UITweener
{
	public int from = 100;
	public int to = 100;

	UIWidget mWidget;
	bool mCached;

	public int value
	{
		get { Cache(); return mWidget != null ? mWidget.width : 0; }
		set { Cache(); if (mWidget != null) mWidget.width = value; }
	}

	void Cache()
	{
		if (mCached) return;
		mCached = true;
		mWidget = GetComponent<UIWidget>();
	}

	protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.RoundToInt(from * (1f - factor) + to * factor); }
}
