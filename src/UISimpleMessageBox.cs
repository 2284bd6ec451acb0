/// <summary>
/// Settings of the tutorial's message box: how its pages advance, and when its callback fires.
/// </summary>
public class UISimpleMessageBox
{
	public enum PageFeedType
	{
		Auto,
		Manual,
	}

	public enum CallBackTiming
	{
		WriteEnd,
		TapEnd,
	}
}
