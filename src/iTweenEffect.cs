using UnityEngine;
using System.Collections;

/// <summary>
/// An effect moved by iTween: the move set by SetMoveTo starts when the effect starts to play,
/// and the effect ends after the act time.
/// </summary>
public class iTweenEffect : EffectObject
{
	private Hashtable moveArgs = null;

	public void SetActTime(float time)
	{
		actionTime = time;
	}

	public void SetMoveTo(Hashtable args)
	{
		moveArgs = args;
	}

	protected override void actionReset()
	{
		iTween.Stop(gameObject);
		moveArgs = null;
	}

	protected override void actionInitialize()
	{
		if (moveArgs != null)
		{
			iTween.MoveTo(gameObject, moveArgs);
		}
	}
}
