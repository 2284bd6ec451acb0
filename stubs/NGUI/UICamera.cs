// Stand-in for NGUI's UICamera (NGUI is not in the repository): the event system's record of the touch
// being handled. The input (a test, a host) sets currentTouch before sending OnPress/OnClick.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public GameObject current;
	}

	public static MouseOrTouch currentTouch;
}
