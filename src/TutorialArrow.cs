using UnityEngine;

/// <summary>
/// An arrow pointing at a part of the tutorial battle screen.
/// </summary>
public class TutorialArrow : MonoBehaviour
{
	public void move(GameObject target)
	{
		transform.position = target.transform.position;
	}

	public void active(bool isActive)
	{
		gameObject.SetActive(isActive);
	}
}
