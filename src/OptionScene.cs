/*
 * Runs the options screen: the volume sliders, display mode and skip-skill buttons write to the
 * OptionSettings singleton at once, but push notification checkboxes go to the server only when
 * the screen ends. LoadCoroutine fetches push permissions once per run, mirrors all stored
 * settings into the controls and loads the sample sounds. It then sets the navigation message, and
 * only after that marks the screen initialized and enables buttons. EndCoroutine first sends any
 * changed push flags, then plays the close tween and fades out. The static setButtonState is
 * shared with OptionDialog to light one button in a row.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OptionScene : Scene
{
	public enum DISPLAY_MODE_TYPE
	{
		LITE = 0,
		FULL = 1
	}

	public enum PUSH_NOTIFICATION_TYPE
	{
		TIMELIMITED_EVENT = 0,
		CAMPAIGN,
		STAMINA
	}

	/// <summary>
	/// The first field of each group is left at the enum default, the member whose value is 0.
	/// </summary>
	[HideInInspector]	public PUSH_NOTIFICATION_TYPE TIMELIMITED;
	[HideInInspector]	public PUSH_NOTIFICATION_TYPE CAMPAIGN = PUSH_NOTIFICATION_TYPE.CAMPAIGN;
	[HideInInspector]	public PUSH_NOTIFICATION_TYPE STAMINA = PUSH_NOTIFICATION_TYPE.STAMINA;
	[HideInInspector]	public DISPLAY_MODE_TYPE DISPLAY_MODE_LITE;
	[HideInInspector]	public DISPLAY_MODE_TYPE DISPLAY_MODE_FULL = DISPLAY_MODE_TYPE.FULL;

	public enum SKIP_SKILL_WINDOW_TYPE
	{
		ENABLE = 0,
		DISABLE
	}
	[HideInInspector]	public SKIP_SKILL_WINDOW_TYPE SKIP_SKILL_WINDOW_ENABLE;
	[HideInInspector]	public SKIP_SKILL_WINDOW_TYPE SKIP_SKILL_WINDOW_DISABLE = SKIP_SKILL_WINDOW_TYPE.DISABLE;


	/// <summary>
	/// Taken from this object in Initialize and used for both the open and close animations.
	/// </summary>
	MultiTweenerController tweener = null;

	[SerializeField]			UISlider masterVolumeBGM = null;//master
	[SerializeField]			UISlider masterVolumeSE = null;
	[SerializeField]			UISlider masterVolumeVoice = null;
	/// <summary>
	/// Indexed by PUSH_NOTIFICATION_TYPE, so the order must be TIMELIMITED_EVENT, CAMPAIGN,
	/// STAMINA; a checkbox counts as on when its object is active.
	/// </summary>
	[SerializeField]			GameObject[] checkboxPushNotificationList = null;
	[SerializeField]			UISprite[] buttonDisplayModeList = null;
	[SerializeField]			UISprite[] buttonSkipSkillWindowList = null;

	static readonly string SAMPLE_VOICE_NAME = "navi";
	static readonly string SAMPLE_VOICE_PATH = "Voice/" + SAMPLE_VOICE_NAME + "_Voice_Group.ast";
	static readonly string SAMPLE_VOICE = SAMPLE_VOICE_NAME + "_start_01";
	static readonly string SAMPLE_SE_NAME = "SE_Common2";

	/// <summary>
	/// Stays false until LoadCoroutine has copied the stored volumes into the sliders, so slider
	/// callbacks raised during that setup do not write back to settings.
	/// </summary>
	bool isInitialized = false;

	public void pushCheckbox(PUSH_NOTIFICATION_TYPE type)
	{
		// Flips the checkbox object without saving anything; setPush compares these states with
		// the stored flags when the scene ends.
		checkboxPushNotificationList[(int)type].SetActive(!checkboxPushNotificationList[(int)type].activeSelf);

		bool activeFlag = checkboxPushNotificationList[(int)type].activeSelf;
		if (activeFlag)
		{
			SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("SE_Common2", 0.5f);
		}
		else
		{
			SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("SE_Common1", 0.5f);
		}

	}

	/// <summary>
	/// Static, so the server fetch in getPush runs once across visits to this scene and is skipped
	/// afterwards.
	/// </summary>
	private static bool isLoadPush = false;
	public static Color BUTTON_COLOR_ACTIVE = Color.white;
	public static Color BUTTON_COLOR_INACTIVE = Color.gray;
	
	/// <summary>
	/// Colors the button at pos as active and all others as inactive; for example, pos 1 in a list
	/// of two greys index 0 and whitens index 1, and a pos outside the list greys every button.
	/// </summary>
	public static void setButtonState(int pos, UISprite[] buttonList)
	{
		for (int i = 0; i < buttonList.Length; i++)
		{
			buttonList[i].color = i == pos ? BUTTON_COLOR_ACTIVE : BUTTON_COLOR_INACTIVE;
		}
	}
	
	public void pushDisplayMode(DISPLAY_MODE_TYPE type)
	{
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("SE_Common2", 0.5f);
		setButtonState((int)type, buttonDisplayModeList);
		// LITE disables battle effects and FULL enables them.
		SingletonMonoBehaviour<OptionSettings>.Instance.DisableBattleEffect = DISPLAY_MODE_LITE == type;
	}
	
	public void pushSkipSkillWindow(SKIP_SKILL_WINDOW_TYPE type)
	{
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("SE_Common2", 0.5f);
		setButtonState((int)type, buttonSkipSkillWindowList);
		SingletonMonoBehaviour<OptionSettings>.Instance.SkipSkillWindow = (type == SKIP_SKILL_WINDOW_TYPE.ENABLE);
	}

	//===SOUND

	public void onMasterVolumeBGMChange()
	{
		if (!isInitialized) return;
		SingletonMonoBehaviour<OptionSettings>.Instance.MasterVolumeBGM = masterVolumeBGM.value;
	}
	
	public void onMasterVolumeSEChange()
	{
		if (!isInitialized) return;
		SingletonMonoBehaviour<OptionSettings>.Instance.MasterVolumeSE = masterVolumeSE.value;
	}
	
	public void onMasterVolumeVOICEChange()
	{
		if (!isInitialized) return;
		SingletonMonoBehaviour<OptionSettings>.Instance.MasterVolumeVoice = masterVolumeVoice.value;
	}

	
	public void playSampleSE()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SAMPLE_SE_NAME, masterVolumeSE.value);
	}
	
	public void playSampleVoice()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.PlayStoryVoice(SAMPLE_VOICE_PATH + "," + SAMPLE_VOICE, masterVolumeVoice.value);
	}
	
	
	protected override void Initialize()
	{
		SceneManager.Instance.SetAdditiveScene("headerandfooter");
		SceneManager.Instance.SetBackGroundScene("homeBG");
		
		//cache-tween
		tweener = GetComponent<MultiTweenerController>();
		
	}
	
	protected override IEnumerator ResetCoroutine()
	{
		yield return null;
	}
	
	protected override IEnumerator EndCoroutine()
	{
		// Changed push flags are sent and awaited before the panel starts to close.
		yield return StartCoroutine(setPush());
		tweener.Play(false);
		yield return StartCoroutine(tweener.WaitTween());
		OverlayUIController.FadeOut(0.15f, 0, 0, 0, 1f, true);
		yield return StartCoroutine(OverlayUIController.Instance.waitFade());
	}

	protected override IEnumerator LoadCoroutine()
	{
		//master-sound
		masterVolumeBGM.value = SingletonMonoBehaviour<OptionSettings>.Instance.MasterVolumeBGM;
		masterVolumeSE.value = SingletonMonoBehaviour<OptionSettings>.Instance.MasterVolumeSE;
		masterVolumeVoice.value = SingletonMonoBehaviour<OptionSettings>.Instance.MasterVolumeVoice;
		
		
		//push
		yield return StartCoroutine(getPush());
		// The checkboxes are set from OptionSettings after getPush, so a failed fetch leaves them
		// at the values already stored.
		bool ckCampaignFlag = SingletonMonoBehaviour<OptionSettings>.Instance.EnablePushNotificationCampaign;
		checkboxPushNotificationList[(int)PUSH_NOTIFICATION_TYPE.CAMPAIGN].SetActive(ckCampaignFlag);
		bool ckTimeLimitedEventFlag = SingletonMonoBehaviour<OptionSettings>.Instance.EnablePushNotificationTimeLimitedEvent;
		checkboxPushNotificationList[(int)PUSH_NOTIFICATION_TYPE.TIMELIMITED_EVENT].SetActive(ckTimeLimitedEventFlag);
		bool ckStaminaFlag = SingletonMonoBehaviour<OptionSettings>.Instance.EnablePushNotificationStamina;
		checkboxPushNotificationList[(int)PUSH_NOTIFICATION_TYPE.STAMINA].SetActive(ckStaminaFlag);


		OptionScene.setButtonState(SingletonMonoBehaviour<OptionSettings>.Instance.SkipSkillWindow ? 0 : 1, buttonSkipSkillWindowList);
		// Index 0 is LITE, so when the disable-effect flag is on, the LITE button lights.
		OptionScene.setButtonState(SingletonMonoBehaviour<OptionSettings>.Instance.DisableBattleEffect ? 0 : 1, buttonDisplayModeList);
		yield return StartCoroutine(AssetBundleManager.Instance.LoadSelect(SAMPLE_VOICE_PATH, SAMPLE_VOICE, typeof(AudioClip)));
		yield return StartCoroutine(SingletonMonoBehaviour<SoundManager>.Instance.SoundLoad(SoundManager.SoundType.SE, SAMPLE_SE_NAME));
		
		
		// Waits for the header and footer scene before giving it the navigation message.
		yield return StartCoroutine(SceneManager.Instance.waitLoadHeaderFooter(5f));
		HeaderAndFooterScene hfScene = SceneManager.Instance.getHeaderFooterScene();
		string[] tmpMessages = new string[] {
			"ゲームのオプションを変更できます。" //RENTEVAN_MESSAGE
		};
		hfScene.setNavigateMessage(tmpMessages);
		//VIEW
		isInitialized = true;
		OverlayUIController.FadeIn(0.15f);
		tweener.Play(true);
		yield return StartCoroutine(OverlayUIController.Instance.waitFade());
		// Buttons come on only after the fade-in has finished.
		fButtonEnable = true;
	}

	private IEnumerator getPush()
	{
		//ALREADY
		if (isLoadPush) yield break;
		ConnectorManager.getInstance.createConnectInstance<getPushPermission>((int)CONNECTION_TYPE.OPTION_GET_PUSH, "auth/get_push_permission", new List<P_GET>(), true);
		yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType((int)CONNECTION_TYPE.OPTION_GET_PUSH));
		List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection((int)CONNECTION_TYPE.OPTION_GET_PUSH);
		getPushPermission per = null;
		if (clist.Count > 0)
		{
			// Every finished connection is deleted; if several finished, the last result is the
			// one applied.
			foreach (CONNECTION_DATA c in clist)
			{
				per = c.c.getResult<getPushPermission>();
				ConnectorManager.getInstance.deleteConnection(c);
			}
		}
		RENTEVANDebug.Log("getPush");

		// isLoadPush is set only when a result came back, so a failed fetch runs again on the next
		// visit.
		if (per != null)
		{
			SingletonMonoBehaviour<OptionSettings>.Instance.EnablePushNotificationCampaign = per.campaignFlag;
			SingletonMonoBehaviour<OptionSettings>.Instance.EnablePushNotificationTimeLimitedEvent = per.eventFlag;
			SingletonMonoBehaviour<OptionSettings>.Instance.EnablePushNotificationStamina = per.staminaFlag;
			isLoadPush = true;
		}
	}

	private IEnumerator setPush()
	{
		// Builds a request holding only the flags whose checkbox differs from the stored setting,
		// each as 1 or 0; for example, switching only stamina on sends a single stamina entry with
		// 1.
		List<P_GET> request = new List<P_GET>();
		bool flag = checkboxPushNotificationList[(int)PUSH_NOTIFICATION_TYPE.CAMPAIGN].activeSelf;
		if (flag != SingletonMonoBehaviour<OptionSettings>.Instance.EnablePushNotificationCampaign)
		{
			request.Add(new P_GET(0, "campaign", flag ? "1":"0"));
		}
		flag = checkboxPushNotificationList[(int)PUSH_NOTIFICATION_TYPE.TIMELIMITED_EVENT].activeSelf;
		if (flag != SingletonMonoBehaviour<OptionSettings>.Instance.EnablePushNotificationTimeLimitedEvent)
		{
			request.Add(new P_GET(0, "event", flag ? "1":"0"));
		}
		flag = checkboxPushNotificationList[(int)PUSH_NOTIFICATION_TYPE.STAMINA].activeSelf;
		if (flag != SingletonMonoBehaviour<OptionSettings>.Instance.EnablePushNotificationStamina)
		{
			request.Add(new P_GET(0, "stamina", flag ? "1":"0"));
		}
		// Nothing changed, so no connection is made.
		if (request.Count <= 0) yield break;
		ConnectorManager.getInstance.createConnectInstance<setPushPermission>((int)CONNECTION_TYPE.OPTION_SET_PUSH, "auth/push_permission", request, true);
		yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType((int)CONNECTION_TYPE.OPTION_SET_PUSH));
		List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection((int)CONNECTION_TYPE.OPTION_SET_PUSH);
		setPushPermission per = null;
		if (clist.Count > 0)
		{
			foreach (CONNECTION_DATA c in clist)
			{
				per = c.c.getResult<setPushPermission>();
				ConnectorManager.getInstance.deleteConnection(c);
			}
		}
		
		// Settings take the checkbox states only when the server reports success; otherwise the
		// stored flags stay as they were.
		if (per != null && per.result)
		{
			SingletonMonoBehaviour<OptionSettings>.Instance.EnablePushNotificationCampaign = checkboxPushNotificationList[(int)PUSH_NOTIFICATION_TYPE.CAMPAIGN].activeSelf;
			SingletonMonoBehaviour<OptionSettings>.Instance.EnablePushNotificationTimeLimitedEvent = checkboxPushNotificationList[(int)PUSH_NOTIFICATION_TYPE.TIMELIMITED_EVENT].activeSelf;
			SingletonMonoBehaviour<OptionSettings>.Instance.EnablePushNotificationStamina = checkboxPushNotificationList[(int)PUSH_NOTIFICATION_TYPE.STAMINA].activeSelf;
		}
	}
	
	protected override IEnumerator UnloadCoroutine()
	{
		yield return null;
	}
	
	protected override void MoveStart()
	{
		GetComponent<MultiTweenerController>().Play(true);
	}
	
	protected override void MoveReset()
	{
	}
	
	protected override void MoveLoad()
	{
	}
	
	protected override void MovePlay()
	{
	}
	
	protected override void MoveEnd()
	{
	}
	
	protected override void MoveUnload()
	{
	}
	
	protected override void MoveStop()
	{
	}


	public	void pushBackButton()
	{
		SceneManager.Instance.SetNextSceneAdditive("OtherMenu", true);
	}
}
