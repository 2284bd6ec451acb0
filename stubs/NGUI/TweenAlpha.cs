// Stand-in for NGUI's TweenAlpha (NGUI is not in the repository): tweens the alpha of the widget or
// panel on its object.
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	UIRect mRect;
	bool mCached;

	public float value
	{
		get { Cache(); return mRect != null ? mRect.alpha : 1f; }
		set { Cache(); if (mRect != null) mRect.alpha = value; }
	}

	void Cache()
	{
		if (mCached) return;
		mCached = true;
		mRect = GetComponent<UIRect>();
	}

	protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.Lerp(from, to, factor); }
}
