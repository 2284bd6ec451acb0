/*
 * Stores the sound volumes, the skill-window skip, the battle-effect switch and three
 * push-notification switches in PlayerPrefs under fixed keys. Each get reads PlayerPrefs, and each
 * set writes and saves. Nothing is cached in fields, so a value set anywhere is seen at once by
 * every reader. Unset keys default to full volume, the skip and effect switches off, and push
 * notifications on.
 */
using UnityEngine;

/// <summary>
/// The player's sound and display options, kept in PlayerPrefs. Each setter saves at once.
/// </summary>
public class OptionSettings : SingletonMonoBehaviour<OptionSettings>
{
	private const string KEY_VOLUME_BGM = "OPTION_MASTER_VOLUME_BGM";
	private const string KEY_VOLUME_SE = "OPTION_MASTER_VOLUME_SE";
	private const string KEY_VOLUME_VOICE = "OPTION_MASTER_VOLUME_VOICE";
	private const string KEY_SKIP_SKILL_WINDOW = "OPTION_SKIP_SKILL_WINDOW";
	private const string KEY_DISABLE_BATTLE_EFFECT = "OPTION_DISABLE_BATTLE_EFFECT";
	private const string KEY_PUSH_CAMPAIGN = "OPTION_PUSH_CAMPAIGN";
	private const string KEY_PUSH_EVENT = "OPTION_PUSH_TIME_LIMITED_EVENT";
	private const string KEY_PUSH_STAMINA = "OPTION_PUSH_STAMINA";

	void Awake()
	{
		// The object is kept across scene loads.
		DontDestroyOnLoad(gameObject);
	}

	private static void SetFlag(string key, bool value)
	{
		// Flags are stored as 1 or 0; the getters treat any nonzero value as true.
		PlayerPrefs.SetInt(key, value ? 1 : 0);
		PlayerPrefs.Save();
	}

	private static void SetVolume(string key, float value)
	{
		// Volumes are clamped before saving: 1.5 is stored as 1 and -0.2 as 0.
		PlayerPrefs.SetFloat(key, Mathf.Clamp01(value));
		PlayerPrefs.Save();
	}

	public float MasterVolumeBGM
	{
		get { return PlayerPrefs.GetFloat(KEY_VOLUME_BGM, 1f); }
		set { SetVolume(KEY_VOLUME_BGM, value); }
	}

	public float MasterVolumeSE
	{
		get { return PlayerPrefs.GetFloat(KEY_VOLUME_SE, 1f); }
		set { SetVolume(KEY_VOLUME_SE, value); }
	}

	public float MasterVolumeVoice
	{
		get { return PlayerPrefs.GetFloat(KEY_VOLUME_VOICE, 1f); }
		set { SetVolume(KEY_VOLUME_VOICE, value); }
	}

	/// <summary>A skill is used at once, without its confirmation window.</summary>
	public bool SkipSkillWindow
	{
		get { return PlayerPrefs.GetInt(KEY_SKIP_SKILL_WINDOW, 0) != 0; }
		set { SetFlag(KEY_SKIP_SKILL_WINDOW, value); }
	}

	/// <summary>The lite display mode: battle effects are left out.</summary>
	public bool DisableBattleEffect
	{
		get { return PlayerPrefs.GetInt(KEY_DISABLE_BATTLE_EFFECT, 0) != 0; }
		set { SetFlag(KEY_DISABLE_BATTLE_EFFECT, value); }
	}

	/// <summary>
	/// The three effect switches have no key of their own and follow DisableBattleEffect.
	/// </summary>
	public bool DisableAttackEffect
	{
		get { return DisableBattleEffect; }
	}

	public bool DisableBlockDeleteEffect
	{
		get { return DisableBattleEffect; }
	}

	public bool DisableBlockLineDeleteEffect
	{
		get { return DisableBattleEffect; }
	}

	public bool EnablePushNotificationCampaign
	{
		get { return PlayerPrefs.GetInt(KEY_PUSH_CAMPAIGN, 1) != 0; }
		set { SetFlag(KEY_PUSH_CAMPAIGN, value); }
	}

	public bool EnablePushNotificationTimeLimitedEvent
	{
		get { return PlayerPrefs.GetInt(KEY_PUSH_EVENT, 1) != 0; }
		set { SetFlag(KEY_PUSH_EVENT, value); }
	}

	public bool EnablePushNotificationStamina
	{
		get { return PlayerPrefs.GetInt(KEY_PUSH_STAMINA, 1) != 0; }
		set { SetFlag(KEY_PUSH_STAMINA, value); }
	}

	public bool CheckSkipSkillWindow()
	{
		return SkipSkillWindow;
	}
}
