/*
 * Plays the sound effect named by fileName on press-down, not on release.
 */
using UnityEngine;

public class TutorialPlaySE:MonoBehaviour {
	public string fileName = "SE_Common2";

	public void OnPress(bool isDown) {
		if(isDown) {
			SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(fileName, 0.5f,0f,false);
		}
	}
}
