using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Plays a character's voice from a production's animation. resource is either a voice resource
/// ("v0001", whose evolution voices are used) or one clip ("v0001_homegreet_01"). Load loads it;
/// the animation's event calls Emit.
/// </summary>
public class VoiceEmitter : MonoBehaviour
{
	public string resource = string.Empty;
	public float volume = 0.5f;

	private string voiceResource;
	private SoundManager.SituationType situation;
	private bool isClip;

	private void Parse()
	{
		string[] parts = resource.Split('_');
		voiceResource = parts[0];
		situation = SoundManager.SituationType.evolution;
		isClip = parts.Length >= 3 && Enum.TryParse<SoundManager.SituationType>(parts[1], out situation);
		if (!isClip) situation = SoundManager.SituationType.evolution;
	}

	public IEnumerator Load()
	{
		if (string.IsNullOrEmpty(resource)) yield break;
		Parse();
		yield return StartCoroutine(SingletonMonoBehaviour<SoundManager>.Instance.SoundLoad(
			voiceResource, new SoundManager.SituationType[] { situation }, !TutorialManager.IsTutorial));
	}

	public void Emit()
	{
		if (string.IsNullOrEmpty(resource)) return;
		Parse();
		if (isClip)
		{
			SingletonMonoBehaviour<SoundManager>.Instance.PlayVoice(voiceResource, situation, resource, volume, true, 0f);
		}
		else
		{
			SingletonMonoBehaviour<SoundManager>.Instance.PlayRandomVoice(voiceResource, situation, volume, true, 0f);
		}
	}
}
