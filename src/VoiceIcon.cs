/*
 * Plays one random clip from voiceList on this object's AudioSource, after asking the preload
 * scene to stop every icon's voice.
 */
using UnityEngine;
using System.Collections.Generic;

public class VoiceIcon : MonoBehaviour {

	public string				fileName;
	public List<AudioClip>		voiceList;
	public PreLoadScene			preLoadScene;

	//--------------------------------------------------------------------------------
	// キャラクターボイス再生
	//--------------------------------------------------------------------------------
	public void playVoice(){
		if (preLoadScene == null) {
			return;
		}
		//再生中のボイスを停止
		preLoadScene.SendMessage("StopCharacterVoice");
		if (voiceList.Count <= 0) {
			return;
		}
		// Integer Random.Range excludes the upper bound, so index runs from 0 to Count - 1.
		int index = Random.Range(0, voiceList.Count);
		Debug.Log(index);
		AudioSource source = GetComponent<AudioSource>();
		source.clip = voiceList[index];
		source.Play();
	}
}
