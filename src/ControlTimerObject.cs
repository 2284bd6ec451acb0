using UnityEngine;

/// <summary>
/// The battle's time display: shows the time left of ControlTimeManager.
/// </summary>
public class ControlTimerObject : SingletonMonoBehaviour<ControlTimerObject>
{
	[SerializeField]
	private UILabel timeLabel;

	public void Update()
	{
		ControlTimeManager manager = ControlTimeManager.Instance;
		if (manager == null) return;
		SetLabel(manager.IsStart ? manager.GameTime : manager.GameTimeMax);
	}

	/// <summary>Shows the time with one decimal.</summary>
	public void SetLabel(float time)
	{
		if (timeLabel == null) return;
		float t = Mathf.Round(Mathf.Max(time, 0f) * 10f) / 10f;
		timeLabel.text = t.ToString("f1");
	}
}
