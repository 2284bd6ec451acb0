// Stand-in for NGUI's UITweener (NGUI is not in the repository): the base of the tweens. While enabled,
// a tween moves its factor from 0 to 1 (or back) over `duration` seconds after `delay`, in engine time,
// and applies the eased value to its target; at the end of a one-way run it disables itself and runs
// its onFinished delegates, with `current` set to it.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut }

	public enum Style { Once, Loop, PingPong }

	public static UITweener current;

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public bool ignoreTimeScale = true;
	public float delay;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	[SerializeField] float mFactor;
	[SerializeField] float mAmountPerDelta = 1000f;
	bool mStarted;
	float mWaited;

	public float amountPerDelta
	{
		get
		{
			float a = duration > 0f ? 1f / duration : 1000f;
			if (Mathf.Abs(mAmountPerDelta) != a) mAmountPerDelta = mAmountPerDelta < 0f ? -a : a;
			return mAmountPerDelta;
		}
	}

	// Setting the factor applies its value at once.
	public float tweenFactor
	{
		get { return mFactor; }
		set
		{
			mFactor = Mathf.Clamp01(value);
			Sample(mFactor, false);
		}
	}

	public AnimationOrTween.Direction direction { get { return amountPerDelta < 0f ? AnimationOrTween.Direction.Reverse : AnimationOrTween.Direction.Forward; } }

	void Start()
	{
		Update();
	}

	void Update()
	{
		float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		if (!mStarted)
		{
			mStarted = true;
			mWaited = 0f;
			delta = 0f;
		}
		// The delay is read each frame, so that setting it to 0 ends the wait.
		if (mWaited < delay)
		{
			mWaited += delta;
			if (mWaited < delay) return;
			delta = mWaited - delay;
		}
		float apd = amountPerDelta;
		mFactor += apd * delta;
		if (style == Style.Loop)
		{
			if (mFactor > 1f || mFactor < 0f) mFactor -= Mathf.Floor(mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f)
			{
				mFactor = 1f - (mFactor - Mathf.Floor(mFactor));
				mAmountPerDelta = -apd;
			}
			else if (mFactor < 0f)
			{
				mFactor = -mFactor;
				mFactor -= Mathf.Floor(mFactor);
				mAmountPerDelta = -apd;
			}
		}
		if (style == Style.Once && (duration == 0f || mFactor > 1f || mFactor < 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			enabled = false;
			Finish();
		}
		else
		{
			Sample(mFactor, false);
		}
	}

	// Runs the delegates present at the end; ones added meanwhile wait for the next end, and ones
	// removed or replaced meanwhile do not run.
	void Finish()
	{
		if (current == this) return;
		UITweener before = current;
		current = this;
		try
		{
			foreach (EventDelegate d in new List<EventDelegate>(onFinished))
			{
				if (d == null || !onFinished.Contains(d)) continue;
				d.Execute();
				if (d.oneShot) onFinished.Remove(d);
			}
		}
		finally
		{
			current = before;
		}
	}

	public void SetOnFinished(EventDelegate.Callback del) { EventDelegate.Set(onFinished, del); }

	public void SetOnFinished(EventDelegate del) { EventDelegate.Set(onFinished, del); }

	public void AddOnFinished(EventDelegate.Callback del) { EventDelegate.Add(onFinished, del); }

	public void AddOnFinished(EventDelegate del) { EventDelegate.Add(onFinished, del); }

	public void RemoveOnFinished(EventDelegate del) { EventDelegate.Remove(onFinished, del); }

	public void Sample(float factor, bool isFinished)
	{
		float val = Mathf.Clamp01(factor);
		switch (method)
		{
			case Method.EaseIn:
				val = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - val));
				break;
			case Method.EaseOut:
				val = Mathf.Sin(0.5f * Mathf.PI * val);
				break;
			case Method.EaseInOut:
				val = val - Mathf.Sin(2f * Mathf.PI * val) / (2f * Mathf.PI);
				break;
			case Method.BounceIn:
				val = 1f - Bounce(1f - val);
				break;
			case Method.BounceOut:
				val = Bounce(val);
				break;
		}
		OnUpdate(val, isFinished);
	}

	static float Bounce(float t)
	{
		if (t < 1f / 2.75f) return 7.5625f * t * t;
		if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
		if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
		t -= 2.625f / 2.75f;
		return 7.5625f * t * t + 0.984375f;
	}

	public void Play() { Play(true); }

	public void PlayForward() { Play(true); }

	public void PlayReverse() { Play(false); }

	public void Play(bool forward)
	{
		mAmountPerDelta = Mathf.Abs(amountPerDelta);
		if (!forward) mAmountPerDelta = -mAmountPerDelta;
		enabled = true;
	}

	public void Toggle()
	{
		mAmountPerDelta = -amountPerDelta;
		enabled = true;
	}

	// Back to the start of the current direction; the delay is waited again.
	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = amountPerDelta < 0f ? 1f : 0f;
		Sample(mFactor, false);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);
}
