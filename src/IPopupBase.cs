using UnityEngine;
using System;
using System.Collections;
using System.Reflection;

/// <summary>
/// Base of the popup windows (a class despite the I). Open shows the window and plays the open
/// tween of its MultiTweenerController, if it has one; Close plays it back, then OnClosed hides
/// the window. Subclasses hook OnAwake and OnClosed and call the base.
/// </summary>
public class IPopupBase : MonoBehaviour
{
	[SerializeField]
	protected UILabel titleLabel;
	[SerializeField]
	protected UILabel messageLabel;

	private bool opened = false;
	private bool closing = false;

	public bool isOpen
	{
		get { return opened; }
	}

	void Awake()
	{
		OnAwake();
	}

	/// <summary>A window not opened yet starts hidden.</summary>
	protected virtual void OnAwake()
	{
		if (!opened)
		{
			gameObject.SetActive(false);
		}
	}

	protected virtual void OnClosed()
	{
		gameObject.SetActive(false);
	}

	public virtual void Open()
	{
		opened = true;
		closing = false;
		gameObject.SetActive(true);
		MultiTweenerController tween = GetComponent<MultiTweenerController>();
		if (tween != null)
		{
			tween.ResetToBeginning();
			tween.Play(true);
		}
	}

	public virtual void Open(string title, string message)
	{
		if (titleLabel != null) titleLabel.text = title;
		if (messageLabel != null) messageLabel.text = message;
		Open();
	}

	public virtual void Close()
	{
		if (!opened || closing) return;
		closing = true;
		MultiTweenerController tween = GetComponent<MultiTweenerController>();
		if (tween != null && gameObject.activeInHierarchy)
		{
			tween.Play(false);
			StartCoroutine(WaitClose(tween));
		}
		else
		{
			closing = false;
			Closed();
		}
	}

	private IEnumerator WaitClose(MultiTweenerController tween)
	{
		yield return StartCoroutine(tween.WaitTween());
		closing = false;
		Closed();
	}

	// The end of Close is found by name, as a tween's finish event reaches it, so a subclass's own
	// OnClosed runs even where it does not override (src/SkillWindow.cs). The window reads as open
	// until then, so a caller that waits for it to close finds what OnClosed sent.
	private void Closed()
	{
		opened = false;
		GetType().GetMethod("OnClosed", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null).Invoke(this, null);
	}

	/// <summary>Waits for the open or close tween.</summary>
	public IEnumerator WaitTween()
	{
		MultiTweenerController tween = GetComponent<MultiTweenerController>();
		if (tween != null) yield return StartCoroutine(tween.WaitTween());
		while (closing) yield return null;
	}
}
