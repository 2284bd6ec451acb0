/*
 * Plays BGM, SE and voice clips through a pool of AudioSource components that it adds to its own
 * object and reuses. Each source's own volume is held in a table, and Update writes that value
 * times the option master volume onto the source each frame. Fades move the table value and may
 * stop or pause the source when they end. BGM players are keyed by bundle path and kept across
 * scene changes by stopAudioCleanup, while SE and voice sources are reached through handles or
 * names that GetSource drops once it reuses their source.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Plays BGM, SE and voices through AudioSource components on its own object. Clips come from the
/// asset bundles "BGM/name.ast", "SE/name.ast" and "Voice/group_Voice_Group.ast" through
/// AssetBundleManager, or from Resources when no bundle holds them. Volumes are scaled by the
/// master volumes of OptionSettings.
/// </summary>
public class SoundManager : SingletonMonoBehaviour<SoundManager>
{
	public enum SoundType
	{
		BGM,
		SE,
		VOICE,
	}

	public enum SituationType
	{
		start,
		homegreet,
		btattack,
		btskill,
		btldskill,
		btboss,
		btmvp,
		evolution,
	}

	// Voice clips of one situation are numbered "_01" up to this.
	private const int VOICE_VARIATION_MAX = 5;

	/// <summary>
	/// A running volume ramp from 'from' to 'to' over 'time' seconds; at its end the source is
	/// stopped when stop is set, otherwise paused when pause is set.
	/// </summary>
	private class Fade
	{
		public float from;
		public float to;
		public float time;
		public float elapsed;
		public bool stop;
		public bool pause;
	}

	private Dictionary<string, AudioSource> bgmPlayers = new Dictionary<string, AudioSource>();
	private Dictionary<uint, AudioSource> sePlayers = new Dictionary<uint, AudioSource>();
	private Dictionary<string, AudioSource> voicePlayers = new Dictionary<string, AudioSource>();
	/// <summary>
	/// Each source's volume before the master volume is applied; Update copies every entry onto its
	/// source, and a missing entry cancels a DelayedStart.
	/// </summary>
	private Dictionary<AudioSource, float> volumes = new Dictionary<AudioSource, float>();
	/// <summary>
	/// Picks which master volume scales each source; GetSource sets it every time a source is
	/// handed out.
	/// </summary>
	private Dictionary<AudioSource, SoundType> types = new Dictionary<AudioSource, SoundType>();
	private Dictionary<AudioSource, Fade> fades = new Dictionary<AudioSource, Fade>();
	/// <summary>
	/// Clip cache keyed by the bare name or clip name, not by bundle path; a stored null is retried
	/// on the next lookup.
	/// </summary>
	private Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();
	/// <summary>
	/// Clip names found for each "resource_situation" key by the voice SoundLoad.
	/// </summary>
	private Dictionary<string, List<string>> situationVoices = new Dictionary<string, List<string>>();
	/// <summary>
	/// Every source this object has added; the ones that are busy, fading, pending or used as BGM
	/// players are skipped when a source is picked.
	/// </summary>
	private List<AudioSource> pool = new List<AudioSource>();
	private HashSet<AudioSource> pending = new HashSet<AudioSource>();
	private string currentBGM = null;
	private string suspendedBGM = null;
	private uint seHandle = 0;
	private int voiceHandle = 0;

	/// <summary>BGM players by bundle path; AssetBundleManager keeps their resources.</summary>
	public Dictionary<string, AudioSource> BgmPlayers
	{
		get { return bgmPlayers; }
	}

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	void Update()
	{
		List<AudioSource> ended = null;
		// Fading from 0 to 0.5 over 1 second gives 0.125 after 0.25 seconds; with a master volume
		// of 0.8 Update then sets the source to 0.1.
		foreach (KeyValuePair<AudioSource, Fade> kv in fades)
		{
			Fade f = kv.Value;
			f.elapsed += Time.deltaTime;
			float rate = (f.time > 0f) ? Mathf.Clamp01(f.elapsed / f.time) : 1f;
			volumes[kv.Key] = f.from + (f.to - f.from) * rate;
			if (rate >= 1f)
			{
				// Finished fades are collected and removed after the loop, because fades cannot
				// change while it is being enumerated.
				if (ended == null) ended = new List<AudioSource>();
				ended.Add(kv.Key);
			}
		}
		if (ended != null)
		{
			foreach (AudioSource source in ended)
			{
				Fade f = fades[source];
				fades.Remove(source);
				if (f.stop) source.Stop();
				else if (f.pause) source.Pause();
			}
		}
		foreach (KeyValuePair<AudioSource, float> kv in volumes)
		{
			kv.Key.volume = kv.Value * MasterVolume(types[kv.Key]);
		}
	}

	/// <summary>
	/// Without an OptionSettings instance every sound plays at full master volume; VOICE and any
	/// other type use the voice master volume.
	/// </summary>
	private static float MasterVolume(SoundType type)
	{
		OptionSettings settings = SingletonMonoBehaviour<OptionSettings>.Instance;
		if (settings == null) return 1f;
		switch (type)
		{
			case SoundType.BGM: return settings.MasterVolumeBGM;
			case SoundType.SE: return settings.MasterVolumeSE;
			default: return settings.MasterVolumeVoice;
		}
	}

	private static string BundlePath(SoundType type, string name)
	{
		// A name with a slash is taken as a full path already; "title" as BGM becomes
		// "BGM/title.ast", and any non-BGM type uses the "SE/" folder.
		if (name.Contains("/")) return name;
		return (type == SoundType.BGM ? "BGM/" : "SE/") + name + ".ast";
	}

	private static string VoiceGroupPath(string resource)
	{
		return "Voice/" + resource + "_Voice_Group.ast";
	}

	// A clip loaded before, else the bundle's, else Resources' (a missing one is a blank clip).
	private AudioClip GetClip(SoundType type, string name)
	{
		AudioClip clip;
		if (clips.TryGetValue(name, out clip) && clip != null) return clip;
		clip = AssetBundleManager.Instance.GetMainAsset(BundlePath(type, name), typeof(AudioClip)) as AudioClip;
		if (clip == null)
		{
			// The enum name forms the folder, so a BGM falls back to "Sound/BGM/name" in
			// Resources.
			clip = Resources.Load("Sound/" + type + "/" + name, typeof(AudioClip)) as AudioClip;
		}
		clips[name] = clip;
		return clip;
	}

	/// <summary>
	/// Same lookup order as GetClip, but the clip is an asset named clipName inside the resource's
	/// voice group bundle.
	/// </summary>
	private AudioClip GetVoiceClip(string resource, string clipName)
	{
		AudioClip clip;
		if (clips.TryGetValue(clipName, out clip) && clip != null) return clip;
		clip = AssetBundleManager.Instance.GetAsset(VoiceGroupPath(resource), clipName, typeof(AudioClip)) as AudioClip;
		if (clip == null)
		{
			clip = Resources.Load("Sound/" + SoundType.VOICE + "/" + clipName, typeof(AudioClip)) as AudioClip;
		}
		clips[clipName] = clip;
		return clip;
	}

	private AudioSource GetSource(SoundType type)
	{
		AudioSource source = null;
		foreach (AudioSource s in pool)
		{
			// A source is reused only when it is not playing, not fading, not waiting in
			// DelayedStart and not a BGM player.
			if (s != null && !s.isPlaying && !fades.ContainsKey(s) && !pending.Contains(s) && !bgmPlayers.ContainsValue(s))
			{
				source = s;
				break;
			}
		}
		if (source != null)
		{
			// Handles of a finished sound no longer reach its source.
			foreach (KeyValuePair<uint, AudioSource> kv in new List<KeyValuePair<uint, AudioSource>>(sePlayers))
			{
				if (kv.Value == source) sePlayers.Remove(kv.Key);
			}
			foreach (KeyValuePair<string, AudioSource> kv in new List<KeyValuePair<string, AudioSource>>(voicePlayers))
			{
				if (kv.Value == source) voicePlayers.Remove(kv.Key);
			}
		}
		if (source == null)
		{
			// With no free source, a new AudioSource is added to this object and kept in the pool
			// for later reuse.
			source = gameObject.AddComponent<AudioSource>();
			pool.Add(source);
		}
		types[source] = type;
		// Starting at 0 keeps Update from raising the volume before Begin or DelayedStart sets the
		// intended level.
		volumes[source] = 0f;
		return source;
	}

	/// <summary>
	/// Removing the volume and fade entries takes the source out of Update's control and makes a
	/// pending DelayedStart skip its Begin.
	/// </summary>
	private void Release(AudioSource source)
	{
		if (source == null) return;
		source.Stop();
		source.clip = null;
		volumes.Remove(source);
		fades.Remove(source);
	}

	private void Begin(AudioSource source, AudioClip clip, float volume, float fade, bool loop)
	{
		source.clip = clip;
		source.loop = loop;
		SetFade(source, 0f, volume, fade, false, false);
		// Applied at once so the first frame plays at the faded start level rather than at the
		// level left from an earlier sound.
		source.volume = volumes[source] * MasterVolume(types[source]);
		source.Play();
	}

	private void SetFade(AudioSource source, float from, float to, float time, bool stop, bool pause)
	{
		// A new fade replaces any running one; a time of zero or less sets the level, and stops or
		// pauses, at once.
		fades.Remove(source);
		if (time <= 0f)
		{
			volumes[source] = to;
			if (stop) source.Stop();
			else if (pause) source.Pause();
			return;
		}
		volumes[source] = from;
		Fade f = new Fade();
		f.from = from;
		f.to = to;
		f.time = time;
		f.stop = stop;
		f.pause = pause;
		fades[source] = f;
	}

	private void FadeOut(AudioSource source, float fade, bool pause)
	{
		if (source == null) return;
		float volume;
		// An untracked source starts its fade from 0.
		volumes.TryGetValue(source, out volume);
		SetFade(source, volume, 0f, fade, !pause, pause);
	}

	private AudioSource FindBGM(string name)
	{
		if (name == null) return null;
		AudioSource source;
		bgmPlayers.TryGetValue(BundlePath(SoundType.BGM, name), out source);
		return source;
	}

	// ---- loading

	public IEnumerator SoundLoad(SoundType type, string name)
	{
		string path = BundlePath(type, name);
		yield return StartCoroutine(AssetBundleManager.Instance.LoadSingle(path, typeof(AudioClip), true));
		// Drops the cached clip so GetClip reads it again from the bundle just loaded.
		clips.Remove(name);
		GetClip(type, name);
	}

	/// <summary>
	/// Loads the voices "resource_situation_NN" of each situation, from the resource's voice group
	/// bundle, or from the tutorial's local resources when isAssetBundle is false.
	/// </summary>
	public IEnumerator SoundLoad(string resource, SituationType[] situations, bool isAssetBundle)
	{
		if (string.IsNullOrEmpty(resource) || situations == null) yield break;
		foreach (SituationType situation in situations)
		{
			string key = resource + "_" + situation;
			string[] names = new string[VOICE_VARIATION_MAX];
			for (int i = 0; i < names.Length; i++)
			{
				// Names are "resource_situation_01" to "_05"; for resource "c001" and situation
				// start the first is "c001_start_01", and the list is stored under "c001_start".
				names[i] = key + "_" + (i + 1).ToString("00");
			}
			if (isAssetBundle)
			{
				yield return StartCoroutine(AssetBundleManager.Instance.LoadMultiSelect(VoiceGroupPath(resource), names, typeof(AudioClip)));
			}
			List<string> found = new List<string>();
			foreach (string n in names)
			{
				AudioClip clip = isAssetBundle
					? AssetBundleManager.Instance.GetAsset(VoiceGroupPath(resource), n, typeof(AudioClip)) as AudioClip
					: TutorialManager.loadResource(AppDefine.RESOURCE_TYPE.voice, n) as AudioClip;
				if (clip != null)
				{
					clips[n] = clip;
					found.Add(n);
				}
			}
			// Only the clips that were actually found go into the list, so PlayRandomVoice picks
			// among the loaded ones.
			situationVoices[key] = found;
		}
	}

	// ---- BGM

	public void PlayBGM(string name, float volume = 0.25f, float fade = 0f, bool loop = true, float delay = 0f)
	{
		PlayBGMOnClip(GetClip(SoundType.BGM, name), name, volume, fade, loop, delay);
	}

	/// <summary>Plays a clip the caller loaded, under the given name. The playing BGM stops.</summary>
	public void PlayBGMOnClip(AudioClip clip, string name, float volume = 0.25f, float fade = 0f, bool loop = true, float delay = 0f)
	{
		string key = BundlePath(SoundType.BGM, name);
		AudioSource source = FindBGM(name);
		// The same BGM already playing is left alone, so calling again does not restart it.
		if (key == currentBGM && source != null && source.isPlaying) return;
		AudioSource current = FindBGM(currentBGM);
		// The previous BGM fades out over the same time the new one fades in.
		if (current != null && current != source) FadeOut(current, fade, false);
		if (source == null)
		{
			source = GetSource(SoundType.BGM);
			bgmPlayers[key] = source;
		}
		currentBGM = key;
		suspendedBGM = null;
		if (delay > 0f)
		{
			StartCoroutine(DelayedStart(source, clip, volume, fade, loop, delay));
		}
		else
		{
			Begin(source, clip, volume, fade, loop);
		}
	}

	private IEnumerator DelayedStart(AudioSource source, AudioClip clip, float volume, float fade, bool loop, float delay)
	{
		volumes[source] = 0f;
		// While the source is in pending, GetSource does not hand it to another sound.
		pending.Add(source);
		yield return new WaitForSeconds(delay);
		if (source != null && volumes.ContainsKey(source)) Begin(source, clip, volume, fade, loop);
	}

	public void FadeOutBGM(string name, float fade)
	{
		FadeOut(FindBGM(name), fade, false);
	}

	public void PauseBGM(string name, float fade)
	{
		FadeOut(FindBGM(name), fade, true);
	}

	public void ResumeBGM(string name, float volume, float fade)
	{
		AudioSource source = FindBGM(name);
		if (source == null) return;
		currentBGM = BundlePath(SoundType.BGM, name);
		// The fade always starts from 0, whatever level the paused player had.
		SetFade(source, 0f, volume, fade, false, false);
		if (!source.isPlaying) source.Play();
	}

	public void SetBGMVolume(string name, float volume)
	{
		AudioSource source = FindBGM(name);
		if (source == null) return;
		// Equal from and to with zero time set the level at once and cancel any running fade.
		SetFade(source, volume, volume, 0f, false, false);
	}

	/// <summary>Pauses the playing BGM until ResumeBGM().</summary>
	public void SuspendBGM()
	{
		AudioSource source = FindBGM(currentBGM);
		if (source == null || !source.isPlaying) return;
		suspendedBGM = currentBGM;
		source.Pause();
	}

	public void ResumeBGM()
	{
		if (suspendedBGM == null) return;
		AudioSource source = FindBGM(suspendedBGM);
		currentBGM = suspendedBGM;
		suspendedBGM = null;
		if (source != null && !source.isPlaying) source.Play();
	}

	public float GetCurrentBGMVolume()
	{
		AudioSource source = FindBGM(currentBGM);
		float volume = 0f;
		if (source != null) volumes.TryGetValue(source, out volume);
		return volume;
	}

	public void FadeBGMVolume(float volume, float fade)
	{
		AudioSource source = FindBGM(currentBGM);
		if (source == null) return;
		// Starts from the current level, so a fade already running on it continues from where it
		// is.
		SetFade(source, GetCurrentBGMVolume(), volume, fade, false, false);
	}

	/// <summary>Stops the BGM player of the name and releases it and its clip.</summary>
	public void cleanBGM(string name)
	{
		string key = BundlePath(SoundType.BGM, name);
		AudioSource source;
		if (!bgmPlayers.TryGetValue(key, out source)) return;
		Release(source);
		bgmPlayers.Remove(key);
		// The clip cache is keyed by the name, while the player table and the bundle resources are
		// keyed by the path.
		clips.Remove(name);
		if (currentBGM == key) currentBGM = null;
		AssetBundleManager.Instance.deleteLoadedResourcesSingle(key, typeof(AudioClip));
	}

	/// <summary>Releases every BGM player but the current one.</summary>
	public void ClearSoundManagerBGMExcept()
	{
		// Keys are copied because the table is changed in the loop; released sources stay in the
		// pool for reuse.
		foreach (string key in new List<string>(bgmPlayers.Keys))
		{
			if (key == currentBGM) continue;
			Release(bgmPlayers[key]);
			bgmPlayers.Remove(key);
		}
	}

	// ---- SE

	/// <summary>Returns a handle for StopSE (never 0).</summary>
	public uint PlaySE(string name, float volume = 0.5f, float fade = 0f, bool loop = false)
	{
		AudioSource source = GetSource(SoundType.SE);
		// Handles start at 1; a handle stays valid until GetSource reuses its source for another
		// sound.
		seHandle++;
		sePlayers[seHandle] = source;
		Begin(source, GetClip(SoundType.SE, name), volume, fade, loop);
		return seHandle;
	}

	public IEnumerator PlaySEByAssetBundle(string name, float volume = 0.5f, float fade = 0f, bool loop = false)
	{
		yield return StartCoroutine(SoundLoad(SoundType.SE, name));
		PlaySE(name, volume, fade, loop);
	}

	public void StopSE(uint handle)
	{
		AudioSource source;
		if (!sePlayers.TryGetValue(handle, out source)) return;
		sePlayers.Remove(handle);
		Release(source);
	}

	public void StopAllSE(float fade)
	{
		foreach (AudioSource source in sePlayers.Values) FadeOut(source, fade, false);
		// The sources keep fading after their handles are dropped and can be reused once stopped.
		sePlayers.Clear();
	}

	// ---- voice

	/// <summary>Plays one of the loaded voices of the situation, chosen at random.</summary>
	public void PlayRandomVoice(string resource, SituationType situation, float volume = 0.5f, bool isStop = true, float delay = 0f)
	{
		List<string> names;
		if (resource == null || !situationVoices.TryGetValue(resource + "_" + situation, out names) || names.Count == 0) return;
		// Random.Range with ints excludes the upper bound, so each index from 0 to Count - 1 can
		// be chosen.
		PlayVoice(resource, situation, names[Random.Range(0, names.Count)], volume, isStop, delay);
	}

	/// <summary>isStop stops the voices playing before this one.</summary>
	public void PlayVoice(string resource, SituationType situation, string clipName, float volume = 0.5f, bool isStop = true, float delay = 0f)
	{
		if (isStop) StopAllVoice(0f);
		AudioClip clip = GetVoiceClip(resource, clipName);
		AudioSource source = GetSource(SoundType.VOICE);
		voiceHandle++;
		// The handle suffix lets the same clip play twice without one entry replacing the other,
		// for example "c001_start_02#7".
		voicePlayers[clipName + "#" + voiceHandle] = source;
		if (delay > 0f)
		{
			StartCoroutine(DelayedStart(source, clip, volume, 0f, false, delay));
		}
		else
		{
			Begin(source, clip, volume, 0f, false);
		}
	}

	/// <summary>Plays a story voice named "bundle path,clip name".</summary>
	public void PlayStoryVoice(string resourceName, float volume = 0.5f, float fade = 0f)
	{
		// "a,b" looks up clip b in bundle a; a name without a comma, or a lookup that fails, falls
		// back to Resources under the last part.
		string[] split = resourceName.Split(',');
		AudioClip clip = null;
		if (split.Length > 1)
		{
			clip = AssetBundleManager.Instance.GetAsset(split[0], split[1], typeof(AudioClip)) as AudioClip;
		}
		if (clip == null)
		{
			clip = Resources.Load("Sound/" + SoundType.VOICE + "/" + split[split.Length - 1], typeof(AudioClip)) as AudioClip;
		}
		PlayVoiceOnClip(clip, resourceName, volume, fade);
	}

	public void PlayVoiceOnClip(AudioClip clip, string name, float volume = 0.5f, float fade = 0f)
	{
		AudioSource source;
		// A voice already playing under this name is stopped and replaced rather than overlapped.
		if (voicePlayers.TryGetValue(name, out source)) Release(source);
		source = GetSource(SoundType.VOICE);
		voicePlayers[name] = source;
		Begin(source, clip, volume, fade, false);
	}

	public void FadeOutStoryVoice(string name, float fade)
	{
		AudioSource source;
		if (name != null && voicePlayers.TryGetValue(name, out source))
		{
			// The name is removed first, so a new voice under it gets a fresh source while the old
			// one fades.
			voicePlayers.Remove(name);
			FadeOut(source, fade, false);
		}
	}

	public void StopAllVoice(float fade)
	{
		foreach (AudioSource source in voicePlayers.Values) FadeOut(source, fade, false);
		voicePlayers.Clear();
	}

	public void StopAllSound(float fade)
	{
		// BGM players stay in their table, so FindBGM and ResumeBGM by name still reach them.
		foreach (AudioSource source in bgmPlayers.Values) FadeOut(source, fade, false);
		currentBGM = null;
		suspendedBGM = null;
		StopAllSE(fade);
		StopAllVoice(fade);
	}

	/// <summary>
	/// On a scene change: stops SE and voices, releases their sources and drops the clips that no
	/// BGM player uses. BGM players go on.
	/// </summary>
	public void stopAudioCleanup()
	{
		foreach (AudioSource source in sePlayers.Values) Release(source);
		foreach (AudioSource source in voicePlayers.Values) Release(source);
		sePlayers.Clear();
		voicePlayers.Clear();
		situationVoices.Clear();
		foreach (string name in new List<string>(clips.Keys))
		{
			// A clip is kept only when a BGM player exists for the path its name maps to.
			if (!bgmPlayers.ContainsKey(BundlePath(SoundType.BGM, name))) clips.Remove(name);
		}
		foreach (AudioSource source in new List<AudioSource>(pool))
		{
			// Every non-BGM source is destroyed and removed from all tables; BGM players keep
			// their entries.
			if (source != null && bgmPlayers.ContainsValue(source)) continue;
			pool.Remove(source);
			volumes.Remove(source);
			pending.Remove(source);
			types.Remove(source);
			if (source != null) Destroy(source);
		}
	}
}
