using UnityEngine;

/// <summary>
/// The header's navigation bar: its messages scroll through the label from right to left, one
/// after another, and start over when isLoop is set.
/// </summary>
public class NavigationBar : MonoBehaviour
{
	public float scrollSpeed = 100f;
	public float scrollWidth = 640f;

	[SerializeField]
	private UILabel label;

	private string[] messages = new string[0];
	private bool isLoop;
	private int index;
	private float x;

	public void SetScrollMessage(string[] messages, bool isLoop)
	{
		if (label == null) label = GetComponentInChildren<UILabel>();
		this.messages = messages ?? new string[0];
		this.isLoop = isLoop;
		index = -1;
		Next();
	}

	private void Next()
	{
		index++;
		if (index >= messages.Length)
		{
			if (!isLoop || messages.Length == 0)
			{
				if (label != null) label.text = string.Empty;
				index = messages.Length;
				return;
			}
			index = 0;
		}
		x = scrollWidth * 0.5f;
		if (label != null) label.text = messages[index];
	}

	void Update()
	{
		if (label == null || index < 0 || index >= messages.Length) return;
		x -= scrollSpeed * Time.deltaTime;
		// A message has gone when it has moved its own length past the left edge.
		float length = messages[index].Length * label.fontSize;
		if (x < -scrollWidth * 0.5f - length) Next();
		Vector3 pos = label.transform.localPosition;
		label.transform.localPosition = new Vector3(x, pos.y, pos.z);
	}
}
