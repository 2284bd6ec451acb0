/*
 * Pop-up form of the options screen: its sliders and skip-skill buttons write straight into the
 * OptionSettings singleton, and the sample sounds play at the matching slider's volume. Start
 * copies the stored settings into the controls and then loads the sample voice and sound effect
 * that the play buttons use. Open and Close switch a UI guard together with the dialog's show or
 * hide tween.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OptionDialog : SingletonMonoBehaviour<OptionDialog>
{
	[SerializeField]			UISlider masterVolumeBGM = null;//master
	[SerializeField]			UISlider masterVolumeSE = null;
	[SerializeField]			UISlider masterVolumeVoice = null;
	[SerializeField]	UISprite[] buttonSkipSkillWindowList = null;
	/// <summary>
	/// Left at the enum default, the member ENABLE with value 0, while the next field holds
	/// DISABLE.
	/// </summary>
	[HideInInspector]	public OptionScene.SKIP_SKILL_WINDOW_TYPE SKIP_SKILL_WINDOW_ENABLE;
	[HideInInspector]	public OptionScene.SKIP_SKILL_WINDOW_TYPE SKIP_SKILL_WINDOW_DISABLE = OptionScene.SKIP_SKILL_WINDOW_TYPE.DISABLE;

	[SerializeField]			GameObject uiguard = null;

	// Method
	public void Open()
	{
		uiguard.SetActive(true);
		GetComponent<MultiTweenerController>().Play(true);
	}

	public void Close()
	{
		uiguard.SetActive(false);
		GetComponent<MultiTweenerController>().Play(false);
	}



	public void pushSkipSkillWindow(OptionScene.SKIP_SKILL_WINDOW_TYPE type)
	{
		// The enum value is used as the button index: ENABLE is 0 and DISABLE is 1, so the chosen
		// button lights and the other greys.
		OptionScene.setButtonState((int)type, buttonSkipSkillWindowList);
		SingletonMonoBehaviour<OptionSettings>.Instance.SkipSkillWindow = (type == OptionScene.SKIP_SKILL_WINDOW_TYPE.ENABLE);
	}

	//===SOUND

	public void onMasterVolumeBGMChange()
	{
		SingletonMonoBehaviour<OptionSettings>.Instance.MasterVolumeBGM = masterVolumeBGM.value;
	}

	public void onMasterVolumeSEChange()
	{
		SingletonMonoBehaviour<OptionSettings>.Instance.MasterVolumeSE = masterVolumeSE.value;
	}

	public void onMasterVolumeVOICEChange()
	{
		SingletonMonoBehaviour<OptionSettings>.Instance.MasterVolumeVoice = masterVolumeVoice.value;
	}


	static readonly string SAMPLE_VOICE_NAME = "navi";
	static readonly string SAMPLE_VOICE_PATH = "Voice/" + SAMPLE_VOICE_NAME + "_Voice_Group.ast";
	static readonly string SAMPLE_VOICE = SAMPLE_VOICE_NAME + "_start_01";
	static readonly string SAMPLE_SE_NAME = "SE_Common2";

	public void playSampleSE()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SAMPLE_SE_NAME, masterVolumeSE.value);
	}

	public void playSampleVoice()
	{
		// The voice is addressed as the bundle path and the clip name joined by a comma.
		SingletonMonoBehaviour<SoundManager>.Instance.PlayStoryVoice(SAMPLE_VOICE_PATH + "," + SAMPLE_VOICE, masterVolumeVoice.value);
	}


	IEnumerator Start () {
		//master-sound
		masterVolumeBGM.value     = SingletonMonoBehaviour<OptionSettings>.Instance.MasterVolumeBGM;
		masterVolumeSE.value      = SingletonMonoBehaviour<OptionSettings>.Instance.MasterVolumeSE;
		masterVolumeVoice.value   = SingletonMonoBehaviour<OptionSettings>.Instance.MasterVolumeVoice;

		//showSkill
		OptionScene.setButtonState(SingletonMonoBehaviour<OptionSettings>.Instance.SkipSkillWindow ? 0 : 1, buttonSkipSkillWindowList);

		// Loads the clips that playSampleVoice and playSampleSE need; the sliders already hold
		// their values before this waits.
		yield return StartCoroutine(AssetBundleManager.Instance.LoadSelect(SAMPLE_VOICE_PATH, SAMPLE_VOICE, typeof(AudioClip)));
		yield return StartCoroutine(SingletonMonoBehaviour<SoundManager>.Instance.SoundLoad(SoundManager.SoundType.SE, SAMPLE_SE_NAME));
	}

	void Update () {
	}
}
