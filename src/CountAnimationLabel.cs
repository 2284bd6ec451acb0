using UnityEngine;

/// <summary>
/// A damage or recovery number over a unit: start counts the label up from one value to another,
/// shows it a moment, then fades it out. Each start moves it randomly by up to WidthRand and
/// HeightRand from its place.
/// </summary>
public class CountAnimationLabel : MonoBehaviour
{
	private const float COUNT_TIME = 0.3f;
	private const float DISP_TIME = 0.5f;
	private const float FADE_TIME = 0.2f;

	public int WidthRand = 20;
	public int HeightRand = 20;

	private UILabel label;
	private Vector3 basePosition;
	private int from;
	private int to;
	private float elapsed;
	private bool isAnimation = false;

	public bool IsAnimation
	{
		get { return isAnimation; }
	}

	void Awake()
	{
		label = GetComponent<UILabel>();
		basePosition = transform.localPosition;
		label.alpha = 0f;
	}

	public void start(int from, int to, Color color)
	{
		this.from = from;
		this.to = to;
		elapsed = 0f;
		isAnimation = true;
		transform.localPosition = basePosition + new Vector3(Random.Range(-WidthRand, WidthRand + 1), Random.Range(-HeightRand, HeightRand + 1), 0f);
		label.color = color;
		label.alpha = 1f;
		label.text = from.ToString();
	}

	void Update()
	{
		if (!isAnimation) return;
		elapsed += Time.deltaTime;
		float rate = Mathf.Clamp01(elapsed / COUNT_TIME);
		label.text = ((int)(from + (to - from) * rate)).ToString();
		float fade = elapsed - COUNT_TIME - DISP_TIME;
		if (fade > 0f)
		{
			label.alpha = 1f - Mathf.Clamp01(fade / FADE_TIME);
			if (fade >= FADE_TIME) isAnimation = false;
		}
	}
}
