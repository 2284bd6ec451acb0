using UnityEngine;
using System.Collections;

/// <summary>
/// A finger sliding again and again from one point to another (the swap the player must make),
/// until stop().
/// </summary>
public class TutorialSlideGuide : MonoBehaviour
{
	private const float SLIDE_TIME = 0.8f;
	private const float INTERVAL = 0.4f;

	[SerializeField]
	private GameObject finger;

	private Coroutine slideCoroutine;

	public void play(Transform from, Transform to, bool isForward)
	{
		play(from.position, to.position, isForward);
	}

	/// <summary>
	/// World positions; isForward false slides from to back to from.
	/// </summary>
	public void play(Vector3 from, Vector3 to, bool isForward)
	{
		stop();
		if (finger == null)
		{
			finger = new GameObject("Finger");
			finger.transform.parent = transform;
			finger.transform.localScale = Vector3.one;
			finger.AddComponent<UISprite>();
		}
		finger.SetActive(true);
		slideCoroutine = StartCoroutine(isForward ? slide(from, to) : slide(to, from));
	}

	public void stop()
	{
		if (slideCoroutine != null)
		{
			StopCoroutine(slideCoroutine);
			slideCoroutine = null;
		}
		if (finger != null)
		{
			finger.SetActive(false);
		}
	}

	private IEnumerator slide(Vector3 from, Vector3 to)
	{
		for (;;)
		{
			for (float t = 0f; t < SLIDE_TIME; t += Time.deltaTime)
			{
				float rate = t / SLIDE_TIME;
				finger.transform.position = new Vector3(from.x + (to.x - from.x) * rate, from.y + (to.y - from.y) * rate, from.z + (to.z - from.z) * rate);
				yield return null;
			}
			finger.transform.position = to;
			yield return new WaitForSeconds(INTERVAL);
		}
	}
}
