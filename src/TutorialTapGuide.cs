using UnityEngine;

/// <summary>
/// A pointing guide over the object the player must tap next. The guide hides itself when that
/// object is clicked (or on ReleaseTarget), so callers wait while touchGuide is active.
/// </summary>
public class TutorialTapGuide : MonoBehaviour
{
	public GameObject touchGuide;

	private GameObject target;
	private Vector3 offset;

	/// <summary>
	/// Added to the target; its OnClick (sent to the tapped object) releases the guide.
	/// </summary>
	private class TapReceiver : MonoBehaviour
	{
		public TutorialTapGuide guide;

		private void OnClick()
		{
			if (guide != null)
			{
				guide.ReleaseTarget();
			}
		}
	}

	private GameObject guide
	{
		get
		{
			if (touchGuide == null)
			{
				touchGuide = new GameObject("TouchGuide");
				touchGuide.transform.parent = transform;
				touchGuide.transform.localScale = Vector3.one;
				touchGuide.AddComponent<UISprite>();
				touchGuide.SetActive(false);
			}
			return touchGuide;
		}
	}

	public void SetTarget(GameObject target)
	{
		SetTarget(target, Vector3.zero);
	}

	public void SetTarget(GameObject target, Vector3 offset)
	{
		ReleaseTarget();
		this.target = target;
		this.offset = offset;
		TapReceiver receiver = target.GetComponent<TapReceiver>();
		if (receiver == null)
		{
			receiver = target.AddComponent<TapReceiver>();
		}
		receiver.guide = this;
		follow();
		guide.SetActive(true);
	}

	public void ReleaseTarget()
	{
		if (target != null)
		{
			TapReceiver receiver = target.GetComponent<TapReceiver>();
			if (receiver != null)
			{
				Destroy(receiver);
			}
		}
		target = null;
		guide.SetActive(false);
	}

	private void LateUpdate()
	{
		if (target != null)
		{
			follow();
		}
	}

	private void follow()
	{
		guide.transform.position = target.transform.position;
		Vector3 p = guide.transform.localPosition;
		guide.transform.localPosition = new Vector3(p.x + offset.x, p.y + offset.y, p.z + offset.z);
	}
}
