// Stand-in for NGUI's UISpriteAnimation (NGUI is not in the repository): shows in turn, framesPerSecond
// a second of engine time, the sprites of its UISprite's atlas whose names start with namePrefix (in
// name order); it loops or stops on the last frame.
using System.Collections.Generic;
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
	[SerializeField] protected int mFPS = 30;
	[SerializeField] protected string mPrefix = "";
	[SerializeField] protected bool mLoop = true;

	UISprite mSprite;
	List<string> mSpriteNames = new List<string>();
	float mDelta;
	int mIndex;
	bool mActive = true;

	public int framesPerSecond { get { return mFPS; } set { mFPS = value; } }

	public string namePrefix
	{
		get { return mPrefix; }
		set
		{
			if (mPrefix == value) return;
			mPrefix = value;
			RebuildSpriteList();
		}
	}

	public bool loop { get { return mLoop; } set { mLoop = value; } }

	public bool isPlaying { get { return mActive; } }

	public int frames { get { return mSpriteNames.Count; } }

	void Start()
	{
		RebuildSpriteList();
	}

	void Update()
	{
		if (!mActive || mSpriteNames.Count < 2 || mFPS <= 0) return;
		mDelta += Time.deltaTime;
		float rate = 1f / mFPS;
		while (rate < mDelta)
		{
			mDelta -= rate;
			if (++mIndex >= mSpriteNames.Count)
			{
				if (!mLoop)
				{
					mIndex = mSpriteNames.Count - 1;
					mActive = false;
					break;
				}
				mIndex = 0;
			}
		}
		mSprite.spriteName = mSpriteNames[mIndex];
	}

	public void RebuildSpriteList()
	{
		if (mSprite == null) mSprite = GetComponent<UISprite>();
		mSpriteNames.Clear();
		if (mSprite == null || mSprite.atlas == null) return;
		foreach (UISpriteData sp in mSprite.atlas.spriteList)
		{
			if (string.IsNullOrEmpty(mPrefix) || sp.name.StartsWith(mPrefix)) mSpriteNames.Add(sp.name);
		}
		mSpriteNames.Sort(string.CompareOrdinal);
	}

	public void Play() { mActive = true; }

	public void Pause() { mActive = false; }

	public void ResetToBeginning()
	{
		mActive = true;
		mIndex = 0;
		mDelta = 0f;
		if (mSprite != null && mSpriteNames.Count > 0) mSprite.spriteName = mSpriteNames[0];
	}
}
