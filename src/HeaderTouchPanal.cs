/*
 * Opens a popup window near the touch while pressed and closes it on release. initialize must run
 * first to find the camera and the UI root. Until both are found, a press does nothing, but a
 * release still closes the window.
 */
using UnityEngine;

public class HeaderTouchPanal : MonoBehaviour {
	public HeaderDatalispPopWindow window;
	public Camera camera;
	public GameObject panal;

	public void initialize()
	{
		GameObject obj = GameObject.Find("Camera");
		if(obj == null)
		{
			MBEDebug.Log("Notcamera"); 
		}else {
			camera = obj.GetComponent<Camera>();
		}

		panal = GameObject.Find( "UI Root" );

		if(camera == null)
		{
			MBEDebug.Log("NotCameraComponent");
		}
	}

	private void OnPress(bool isDown)
	{
		if(isDown)
		{
			if((camera == null) || (panal == null))
			{
				return;
			}

			// The window goes a third of its width right of the touch, or left of it when that
			// point lands past world x 0.3.
			Vector3 offset = new Vector3(window.Width() / 3, 0f );
			Vector3 pos = camera.ScreenToWorldPoint(Input.mousePosition + offset);

			if(pos.x > 0.3f)
			{
				pos = camera.ScreenToWorldPoint(Input.mousePosition - offset);
			}

			window.Open(panal.transform.InverseTransformDirection(pos));
		}
		else
		{
			window.Cloce();
		}
	}
}
