// Stand-in for UnityEngine.GameObject (the engine is not in the repository).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		internal bool inScene;
		internal bool keepOnLoad;
		Transform transformValue;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, true)
		{
		}

		public GameObject(string name, params Type[] components) : this(name, true)
		{
			foreach (Type t in components)
			{
				AddComponent(t);
			}
		}

		// inScene false: a template (a prefab) that is neither updated nor found.
		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			tag = "Untagged";
			transformValue = new Transform();
			transformValue.gameObjectValue = this;
			components.Add(transformValue);
			this.inScene = inScene;
			if (inScene)
			{
				EngineHost.Register(this);
			}
		}

		public Transform transform { get { return transformValue; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any string is stored here, while Unity throws a UnityException when the tag is not
		/// defined in the project's tag list.
		/// </summary>
		public string tag { get; set; }
		/// <summary>
		/// Any int is stored in this stub, while Unity accepts only layers 0 to 31 and logs an
		/// error for any other value.
		/// </summary>
		public int layer { get; set; }
		public bool activeSelf { get { return activeSelfValue; } }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transformValue; t != null; t = t.parentValue)
				{
					if (!t.gameObjectValue.activeSelfValue) return false;
				}
				return true;
			}
		}

		public bool isStatic { get; set; }

		public void SetActive(bool value)
		{
			if (activeSelfValue == value) return;
			activeSelfValue = value;
			Activate(true);
		}

		public bool CompareTag(string tag)
		{
			return this.tag == tag;
		}

		// Runs Awake/OnEnable or OnDisable on the hierarchy after its active state may have changed.
		internal void Activate(bool recurse)
		{
			bool active = inScene && !destroyed && activeInHierarchy;
			foreach (Component c in components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.destroyed) mb.RefreshState(active);
			}
			if (!recurse) return;
			foreach (Transform child in transformValue.children.ToArray())
			{
				child.gameObjectValue.Activate(true);
			}
		}

		internal Component CreateComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObjectValue = this;
			InitSerialized(c, 0);
			components.Add(c);
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
				{
					if (t != null && !t.IsAbstract && GetComponent(t) == null) AddComponent(t);
				}
			}
			Component c = CreateComponent(componentType);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null) mb.RefreshState(inScene && activeInHierarchy);
			return c;
		}

		public Component AddComponent(string className)
		{
			return AddComponent(EngineHost.FindType(className));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			}
			return null;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in components)
			{
				if (!c.destroyed && c.GetType().Name == type) return c;
			}
			return null;
		}

		public Component[] GetComponents(Type type)
		{
			return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
		}

		public T[] GetComponents<T>()
		{
			return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();
		}

		public Component GetComponentInChildren(Type type)
		{
			return GetComponentsInChildren(type, false).FirstOrDefault();
		}

		public T GetComponentInChildren<T>()
		{
			return (T)(object)GetComponentInChildren(typeof(T));
		}

		public Component[] GetComponentsInChildren(Type type)
		{
			return GetComponentsInChildren(type, false);
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> found = new List<Component>();
			Collect(transformValue, type, includeInactive, found);
			return found.ToArray();
		}

		static void Collect(Transform t, Type type, bool includeInactive, List<Component> found)
		{
			if (t.gameObjectValue.destroyed || (!includeInactive && !t.gameObjectValue.activeInHierarchy)) return;
			foreach (Component c in t.gameObjectValue.components)
			{
				if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
			}
			foreach (Transform child in t.children.ToArray())
			{
				Collect(child, type, includeInactive, found);
			}
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
		}

		/// <summary>
		/// This stub walks up through inactive objects too, while Unity's GetComponentInParent
		/// without an includeInactive flag skips components on inactive game objects.
		/// </summary>
		public Component GetComponentInParent(Type type)
		{
			for (Transform t = transformValue; t != null; t = t.parentValue)
			{
				Component c = t.gameObjectValue.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}

		public T GetComponentInParent<T>()
		{
			return (T)(object)GetComponentInParent(typeof(T));
		}

		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			List<T> found = new List<T>();
			for (Transform t = transformValue; t != null; t = t.parentValue)
			{
				if (includeInactive || t.gameObjectValue.activeInHierarchy) found.AddRange(t.gameObjectValue.GetComponents<T>());
			}
			return found.ToArray();
		}

		public Camera camera { get { return GetComponent<Camera>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = activeInHierarchy && Deliver(methodName, value, true);
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			for (Transform t = transformValue; t != null; t = t.parentValue)
			{
				if (t.gameObjectValue.activeInHierarchy) received |= t.gameObjectValue.Deliver(methodName, value, true);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		public void BroadcastMessage(string methodName)
		{
			BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void BroadcastMessage(string methodName, object parameter)
		{
			BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			BroadcastMessage(methodName, null, options);
		}

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in GetComponentsInChildren(typeof(Transform), false))
			{
				received |= c.gameObject.Deliver(methodName, parameter, true);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
			}
		}

		// Calls the method on every MonoBehaviour of this object that has it; true if one had it.
		internal bool Deliver(string methodName, object value, bool withValue)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed) continue;
				MethodInfo m = EngineHost.FindMessage(mb.GetType(), methodName, value);
				if (m == null) continue;
				received = true;
				ParameterInfo[] ps = m.GetParameters();
				object[] args = ps.Length == 0 ? null : new object[] { ps[0].HasDefaultValue && value == null ? ps[0].DefaultValue : value };
				EngineHost.Invoke(mb, m, args);
			}
			return received;
		}

		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			string path = name.TrimStart('/');
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			// The shallowest match first, so that a level's root wins over a deeper object of the same name
			// (the footer's "home" icon against the level "home").
			foreach (GameObject go in EngineHost.SceneObjects().Where(go => go.name == first).OrderBy(Depth))
			{
				if (go.name != first || !go.activeInHierarchy) continue;
				if (name.StartsWith("/") && go.transform.parentValue != null) continue;
				if (slash < 0) return go;
				Transform t = go.transform.Find(path.Substring(slash + 1));
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}

		static int Depth(GameObject go)
		{
			int depth = 0;
			for (Transform t = go.transform.parentValue; t != null; t = t.parentValue) depth++;
			return depth;
		}

		public static GameObject FindWithTag(string tag)
		{
			return FindGameObjectsWithTag(tag).FirstOrDefault();
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return FindWithTag(tag);
		}

		/// <summary>
		/// A tag that is not defined gives an empty array here, so FindWithTag gives null, while
		/// Unity throws a UnityException for a tag that does not exist.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return EngineHost.SceneObjects().Where(go => go.tag == tag && go.activeInHierarchy).ToArray();
		}
	}
}
