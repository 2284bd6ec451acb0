using UnityEngine;

/// <summary>
/// A frame highlighting target; it stays over the target while that moves.
/// </summary>
public class TutorialFrameGuide : MonoBehaviour
{
	protected GameObject target;

	protected virtual void LateUpdate()
	{
		if (target != null && transform.parent != target.transform)
		{
			transform.position = target.transform.position;
		}
	}
}
