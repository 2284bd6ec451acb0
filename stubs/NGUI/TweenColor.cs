// Stand-in for NGUI's TweenColor (NGUI is not in the repository): tweens the colour of the widget on its object.
using UnityEngine;

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	UIWidget mWidget;
	bool mCached;

	public Color value
	{
		get { Cache(); return mWidget != null ? mWidget.color : Color.white; }
		set { Cache(); if (mWidget != null) mWidget.color = value; }
	}

	void Cache()
	{
		if (mCached) return;
		mCached = true;
		mWidget = GetComponent<UIWidget>();
	}

	protected override void OnUpdate(float factor, bool isFinished) { value = Color.Lerp(from, to, factor); }
}
