// Stand-in for NGUI's UIRoot (NGUI is not in the repository): the top of the interface and the height
// of the screen in its units. The stand-in does not rescale its transform.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public enum Scaling { PixelPerfect, FixedSize, FixedSizeOnMobiles }

	public Scaling scalingStyle = Scaling.PixelPerfect;
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;

	public int activeHeight
	{
		get
		{
			if (scalingStyle != Scaling.PixelPerfect) return manualHeight;
			return Mathf.Clamp(Screen.height, minimumHeight, maximumHeight);
		}
	}

	public float pixelSizeAdjustment { get { return (float)activeHeight / Mathf.Max(Screen.height, 1); } }
}
