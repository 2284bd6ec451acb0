/*
 * Forwards animation events on its object to the linked WinScene's touch panel and voice methods.
 */
using UnityEngine;

public class WinEventObject : MonoBehaviour
{
	public WinScene win;

	public void activeTouchPanal()
	{
		win.activeTouchPanal();
	}

	public void playVoice()
	{
		win.playVoice();
	}
}
