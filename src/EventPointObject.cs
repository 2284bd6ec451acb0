/*
 * Wraps a CountMotion counter and named tween groups on this object so callers can start, skip and
 * await an animated point count. motionWait plays a sound every frame until the count ends.
 * tweenerWait either waits for a tween or, when skipping, jumps it to its end.
 */
using UnityEngine;
using System.Collections;

public class EventPointObject : MonoBehaviour
{
	[SerializeField]
	private CountMotion countMotion;

	public string Text
	{
		get { return countMotion.Text;}
		set { countMotion.Text = value;}
	}

	public void countMotionStart(float _from, float _to, float t, CountMotion.Motion motion)
	{
		countMotion.start(_from, _to, t, motion);
	}

	public void skip()
	{
		countMotion.skip();
	}

	public IEnumerator motionWait()
	{
		while(!countMotion.IsEnd)
		{
			// The sound is requested on every frame while counting.
			SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("SE_PreQuest2", 0.5f);
			yield return null;
		}
	}

	public void tweenerPlay(string tweenerName, bool isForward = true, float duration = 0.05f)
	{
		MultiTweenerController tweener = MultiTweenerController.GetTweener(gameObject, tweenerName);
		if (tweener != null)
		{
			// Rewound first so each call plays the full motion at the given duration.
			tweener.ResetToBeginning();
			tweener.setDuration(duration);
			tweener.Play(isForward);
		}
	}

	public IEnumerator tweenerWait(string tweenerName, bool isSkip = false)
	{
		MultiTweenerController tweener = MultiTweenerController.GetTweener(gameObject, tweenerName);
		if (tweener != null)
		{
			if (isSkip)
			{
				tweener.setFactor(1f);
			}
			else
			{
				yield return StartCoroutine(tweener.WaitTween());
			}
		}
	}
}
