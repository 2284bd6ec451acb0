/*
 * Loads the scene named in nextScene when the object is clicked.
 */
using UnityEngine;

public class OnClickSceneChange : MonoBehaviour
{
	// Member
	public string nextScene = "home";
	
	// Method
	private void OnClick ()
	{
		SceneManager.Instance.SetNextSceneAdditive(nextScene, true);
	}
}
