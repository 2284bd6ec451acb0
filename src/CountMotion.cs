using UnityEngine;

/// <summary>
/// Counts a label's number from one value to another over a time. With COUNT_DISTANCE the count
/// moves at an even rate over the distance.
/// </summary>
public class CountMotion : MonoBehaviour
{
	public enum Motion
	{
		COUNT_DISTANCE,
	}

	[SerializeField]
	private UILabel label;

	private float from;
	private float to;
	private float time;
	private float elapsed;
	private bool isEnd = true;

	public bool IsEnd
	{
		get { return isEnd; }
	}

	private UILabel Label
	{
		get
		{
			return label;
		}
	}

	public string Text
	{
		get { return Label.text; }
		set { Label.text = value; }
	}

	public void start(float from, float to, float time, Motion motion)
	{
		this.from = from;
		this.to = to;
		this.time = time;
		elapsed = 0f;
		isEnd = false;
		Show(from);
	}

	/// <summary>Jumps to the end value.</summary>
	public void skip()
	{
		elapsed = time;
		Show(to);
		isEnd = true;
	}

	private void Show(float value)
	{
		Text = ((int)value).ToString();
	}

	void Update()
	{
		if (isEnd) return;
		elapsed += Time.deltaTime;
		float rate = (time > 0f) ? Mathf.Clamp01(elapsed / time) : 1f;
		Show(from + (to - from) * rate);
		if (rate >= 1f) isEnd = true;
	}
}
