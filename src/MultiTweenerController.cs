using UnityEngine;
using System.Collections;

/// <summary>
/// Drives the NGUI tweeners of its object as one animation: plays them forward or back, and
/// waits until every one has finished (a tweener disables itself at its end). An object may carry
/// several, told apart by tweenerName.
/// </summary>
public class MultiTweenerController : MonoBehaviour
{
	public string tweenerName = string.Empty;
	public UITweener[] tweeners = new UITweener[0];

	/// <summary>
	/// The controller of the given name on the object. The scene's prefabs are not in the
	/// repository, so a missing one is added without tweeners, and plays as finished at once.
	/// </summary>
	public static MultiTweenerController GetTweener(GameObject obj, string name)
	{
		if (obj == null) return null;
		foreach (MultiTweenerController tweener in obj.GetComponents<MultiTweenerController>())
		{
			if (tweener.tweenerName == name) return tweener;
		}
		MultiTweenerController added = obj.AddComponent<MultiTweenerController>();
		added.tweenerName = name;
		return added;
	}

	public void Play(bool playing = true)
	{
		foreach (UITweener tweener in tweeners)
		{
			if (tweener != null) tweener.Play(playing);
		}
	}

	public void ResetToBeginning()
	{
		foreach (UITweener tweener in tweeners)
		{
			if (tweener != null) tweener.ResetToBeginning();
		}
	}

	/// <summary>Stops the tweeners at their start, forward.</summary>
	public void Reset()
	{
		foreach (UITweener tweener in tweeners)
		{
			if (tweener == null) continue;
			tweener.enabled = false;
			tweener.tweenFactor = 0f;
		}
	}

	/// <summary>Stops the tweeners where they are, or at their end with toEnd.</summary>
	public void Stop(bool toEnd = false)
	{
		foreach (UITweener tweener in tweeners)
		{
			if (tweener == null) continue;
			tweener.enabled = false;
			if (toEnd) tweener.tweenFactor = 1f;
		}
	}

	/// <summary>True while a tweener still runs.</summary>
	public bool animationCheck()
	{
		foreach (UITweener tweener in tweeners)
		{
			if (tweener != null && tweener.enabled && tweener.gameObject.activeInHierarchy) return true;
		}
		return false;
	}

	public IEnumerator WaitTween()
	{
		// A tweener started this frame is enabled already; one frame lets a zero delay begin.
		yield return null;
		while (animationCheck())
		{
			yield return null;
		}
	}

	public void setDelay(float delay)
	{
		foreach (UITweener tweener in tweeners)
		{
			if (tweener != null) tweener.delay = delay;
		}
	}

	public void setDuration(float duration)
	{
		foreach (UITweener tweener in tweeners)
		{
			if (tweener != null) tweener.duration = duration;
		}
	}

	public void setFactor(float factor)
	{
		foreach (UITweener tweener in tweeners)
		{
			if (tweener != null) tweener.tweenFactor = factor;
		}
	}
}
