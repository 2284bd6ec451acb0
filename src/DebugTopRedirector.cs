/*
 * Loads the DebugTop scene when no "AccountObject" exists in the scene, then removes itself.
 */
using UnityEngine;

public class DebugTopRedirector : MonoBehaviour {
	public DebugTopRedirector(){
	}
	
	void Start () {

		GameObject am_obj = GameObject.Find ("AccountObject");
		if (am_obj == null) {
			// debugTopへリダイレクト
			Application.LoadLevel("DebugTop");
		}
		// Destroyed whether or not a redirect happened, so the check runs once.
		Destroy (this.gameObject);

	}
}
