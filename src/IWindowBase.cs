using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Base of the in-screen windows (a class despite the I): open shows the window with the open
/// tween of its MultiTweenerController, close plays it back and hides the window.
/// </summary>
public class IWindowBase : MonoBehaviour
{
	private bool opened = false;

	public bool IsOpen
	{
		get { return opened; }
	}

	public void open()
	{
		opened = true;
		gameObject.SetActive(true);
		MultiTweenerController tween = GetComponent<MultiTweenerController>();
		if (tween != null)
		{
			tween.ResetToBeginning();
			tween.Play(true);
		}
	}

	public void close()
	{
		closeAndEvent(null);
	}

	/// <summary>Closes, then runs onClosed once the window is hidden.</summary>
	public void closeAndEvent(Action onClosed)
	{
		opened = false;
		MultiTweenerController tween = GetComponent<MultiTweenerController>();
		if (tween != null && gameObject.activeInHierarchy)
		{
			tween.Play(false);
			StartCoroutine(WaitClose(tween, onClosed));
			return;
		}
		gameObject.SetActive(false);
		if (onClosed != null) onClosed();
	}

	private IEnumerator WaitClose(MultiTweenerController tween, Action onClosed)
	{
		yield return StartCoroutine(tween.WaitTween());
		gameObject.SetActive(false);
		if (onClosed != null) onClosed();
	}
}
