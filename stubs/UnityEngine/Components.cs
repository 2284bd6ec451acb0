// Stand-in for UnityEngine's built-in components: Camera, Renderer, Collider, AudioSource, Animator and
// ParticleSystem (the engine is not in the repository). Nothing is drawn or heard; each keeps its state over engine time.
using System.Linq;

namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4
	}

	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				Camera[] all = allCameras;
				// When no camera is tagged MainCamera, this falls back to the first camera found;
				// Unity gives null then. current is this same camera, not the one rendering as in
				// Unity.
				return all.FirstOrDefault(c => c.tag == "MainCamera") ?? all.FirstOrDefault();
			}
		}

		public static Camera current { get { return main; } }
		public static Camera[] allCameras { get { return FindObjectsOfType<Camera>(); } }

		/// <summary>
		/// A new camera starts orthographic here; Unity's starts in perspective.
		/// </summary>
		[field: SerializeField] public bool orthographic { get; set; } = true;
		[field: SerializeField] public float orthographicSize { get; set; } = 1f;
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		[field: SerializeField] public float depth { get; set; }
		[field: SerializeField] public int cullingMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; }
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public int pixelWidth { get { return (int)(Screen.width * rect.width); } }
		public int pixelHeight { get { return (int)(Screen.height * rect.height); } }
		public Rect pixelRect { get { return new Rect(Screen.width * rect.x, Screen.height * rect.y, pixelWidth, pixelHeight); } }
		public float aspect { get { return pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight; } }

		// Half the view's height in world units at distance z (orthographic: orthographicSize).
		float HalfHeight(float z)
		{
			return orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float half = HalfHeight(p.z), unit = pixelHeight == 0 ? 0f : half / (pixelHeight * 0.5f);
			Vector3 local = new Vector3((p.x - pixelRect.center.x) * unit, (p.y - pixelRect.center.y) * unit, p.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float half = HalfHeight(local.z), unit = half == 0f ? 0f : pixelHeight * 0.5f / half;
			return new Vector3(pixelRect.center.x + local.x * unit, pixelRect.center.y + local.y * unit, local.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 p)
		{
			return new Vector3((p.x - pixelRect.x) / pixelWidth, (p.y - pixelRect.y) / pixelHeight, p.z);
		}

		public Vector3 ViewportToScreenPoint(Vector3 p)
		{
			return new Vector3(pixelRect.x + p.x * pixelWidth, pixelRect.y + p.y * pixelHeight, p.z);
		}

		public Vector3 WorldToViewportPoint(Vector3 p) { return ScreenToViewportPoint(WorldToScreenPoint(p)); }
		public Vector3 ViewportToWorldPoint(Vector3 p) { return ScreenToWorldPoint(ViewportToScreenPoint(p)); }

		public Ray ScreenPointToRay(Vector3 p)
		{
			Vector3 origin = ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane));
			return new Ray(origin, orthographic ? transform.forward : origin - transform.position);
		}

		public void Render() { }
	}

	public class Renderer : Component
	{
		Material material0;

		[field: SerializeField] public bool enabled { get; set; } = true;
		/// <summary>
		/// True for any enabled renderer on an active object; Unity also needs some camera to see
		/// it.
		/// </summary>
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		[field: SerializeField] public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		[field: SerializeField] public Material sharedMaterial { get; set; }

		// As Unity: reading material gives this renderer its own copy.
		public Material material
		{
			get
			{
				if (material0 == null || !ReferenceEquals(material0, sharedMaterial))
				{
					material0 = sharedMaterial == null ? new Material((Shader)null) : new Material(sharedMaterial);
					sharedMaterial = material0;
				}
				return material0;
			}
			set { sharedMaterial = material0 = value; }
		}

		public Material[] sharedMaterials
		{
			// Only one material is kept here. Setting an array keeps its first entry and drops the
			// rest, where Unity keeps them all.
			get { return sharedMaterial == null ? new Material[0] : new[] { sharedMaterial }; }
			set { sharedMaterial = value != null && value.Length > 0 ? value[0] : null; }
		}

		public Material[] materials
		{
			get { return new[] { material }; }
			set { sharedMaterials = value; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public class ParticleSystemRenderer : Renderer
	{
	}

	public class Collider : Component
	{
		[field: SerializeField] public bool enabled { get; set; } = true;
		[field: SerializeField] public bool isTrigger { get; set; }
	}

	public class BoxCollider : Collider
	{
		[field: SerializeField] public Vector3 size { get; set; } = Vector3.one;
		public Vector3 center { get; set; }
	}

	public class SphereCollider : Collider
	{
		public float radius { get; set; } = 0.5f;
		public Vector3 center { get; set; }
	}

	public class AudioSource : Behaviour
	{
		bool playing, paused;
		float startTime;

		[field: SerializeField] public AudioClip clip { get; set; }
		[field: SerializeField] public float volume { get; set; } = 1f;
		[field: SerializeField] public float pitch { get; set; } = 1f;
		[field: SerializeField] public bool loop { get; set; }
		[field: SerializeField] public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;

		// Playing until Stop, or until the clip's length has passed in game time.
		public bool isPlaying
		{
			get { return playing && !paused && clip != null && (loop || Time.time - startTime < clip.length); }
		}

		public float time
		{
			get { return playing && clip != null && clip.length > 0f ? (Time.time - startTime) % clip.length : 0f; }
			set { startTime = Time.time - value; }
		}

		public void Play()
		{
			playing = true;
			paused = false;
			startTime = Time.time;
		}

		/// <summary>
		/// The delay is ignored here, and play starts at once; Unity starts after the delay.
		/// </summary>
		public void Play(ulong delay)
		{
			Play();
		}

		public void PlayOneShot(AudioClip clip)
		{
			PlayOneShot(clip, 1f);
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip != null) Debug.Log("PlayOneShot " + clip.name);
		}

		public void Stop()
		{
			playing = paused = false;
		}

		public void Pause()
		{
			paused = true;
		}

		public void UnPause()
		{
			paused = false;
		}
	}

	public struct AnimatorStateInfo
	{
		internal string stateName;
		public float normalizedTime { get; internal set; }
		public float length { get; internal set; }
		public bool loop { get { return false; } }
		public int nameHash { get { return stateName == null ? 0 : stateName.GetHashCode(); } }

		public bool IsName(string name)
		{
			if (stateName == null) return false;
			return stateName == name || stateName.EndsWith("." + name) || name.EndsWith("." + stateName);
		}

		public bool IsTag(string tag) { return false; }
	}

	public class Animator : Behaviour
	{
		// Each state lasts StateLength seconds of game time at speed 1.
		const float StateLength = 1f;
		readonly System.Collections.Generic.Dictionary<string, object> parameters = new System.Collections.Generic.Dictionary<string, object>();
		string state;
		float stateTime, lastTime;
		float speedValue = 1f;

		void Catch()
		{
			if (enabled && gameObject.activeInHierarchy) stateTime += (Time.time - lastTime) * speedValue;
			lastTime = Time.time;
		}

		public float speed
		{
			get { return speedValue; }
			set { Catch(); speedValue = value; }
		}

		public void Play(string stateName) { Play(stateName, -1, 0f); }
		public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }

		public void Play(string stateName, int layer, float normalizedTime)
		{
			Catch();
			state = stateName;
			stateTime = normalizedTime * StateLength;
		}

		public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			Catch();
			return new AnimatorStateInfo { stateName = state, normalizedTime = stateTime / StateLength, length = StateLength };
		}

		public void SetBool(string name, bool value) { parameters[name] = value; }
		public bool GetBool(string name) { object v; return parameters.TryGetValue(name, out v) && v is bool && (bool)v; }
		public void SetInteger(string name, int value) { parameters[name] = value; }
		public int GetInteger(string name) { object v; return parameters.TryGetValue(name, out v) && v is int ? (int)v : 0; }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public float GetFloat(string name) { object v; return parameters.TryGetValue(name, out v) && v is float ? (float)v : 0f; }
		/// <summary>
		/// A trigger stays set until ResetTrigger, since no transition here consumes it as Unity's
		/// state machine does.
		/// </summary>
		public void SetTrigger(string name) { parameters[name] = true; }
		public void ResetTrigger(string name) { parameters.Remove(name); }
	}

	[RequireComponent(typeof(ParticleSystemRenderer))]
	public class ParticleSystem : Component
	{
		bool playing;
		float startTime;

		[field: SerializeField] public float emissionRate { get; set; } = 10f;
		[field: SerializeField] public float startSize { get; set; } = 1f;
		[field: SerializeField] public float startSpeed { get; set; } = 5f;
		public float startLifetime { get; set; } = 5f;
		public Color startColor { get; set; } = Color.white;
		public float duration { get; set; } = 5f;
		public bool loop { get; set; } = true;
		public bool playOnAwake { get; set; } = true;
		/// <summary>
		/// This is 1 while playing and 0 otherwise, as no particles are simulated.
		/// </summary>
		public int particleCount { get { return isPlaying ? 1 : 0; } }
		public bool isPlaying { get { return playing && (loop || Time.time - startTime < duration); } }
		public bool isStopped { get { return !isPlaying; } }
		public float time { get { return playing ? Time.time - startTime : 0f; } }

		public void Play() { Play(true); }

		public void Play(bool withChildren)
		{
			playing = true;
			startTime = Time.time;
			if (withChildren) foreach (ParticleSystem p in Children()) p.Play(false);
		}

		public void Stop() { Stop(true); }

		public void Stop(bool withChildren)
		{
			playing = false;
			if (withChildren) foreach (ParticleSystem p in Children()) p.Stop(false);
		}

		public void Pause() { playing = false; }
		public void Clear() { }
		public void Clear(bool withChildren) { }
		public void Simulate(float t) { }

		ParticleSystem[] Children()
		{
			return GetComponentsInChildren<ParticleSystem>(true).Where(p => p != this).ToArray();
		}
	}
}
