// Stand-in for UnityEngine.Object (the engine is not in the repository).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		int instanceId = ++nextId;
		internal bool destroyed;
		string objectName = string.Empty;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		public int GetInstanceID()
		{
			return instanceId;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public override bool Equals(object other)
		{
			return other is Object ? this == (Object)other : other == null && this == null;
		}

		public override int GetHashCode()
		{
			return instanceId;
		}

		static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn)
			{
				return an && bn;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		// Destroyed at the end of the frame (after t seconds of game time).
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj))
			{
				return;
			}
			EngineHost.QueueDestroy(obj, Time.time + t);
		}

		public static void DestroyImmediate(Object obj)
		{
			DestroyImmediate(obj, false);
		}

		/// <summary>
		/// The allowDestroyingAssets flag is ignored here and the object is destroyed at once;
		/// Unity refuses to destroy an asset unless the flag is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if (!IsNull(obj))
			{
				EngineHost.DestroyNow(obj);
			}
		}

		public static void DontDestroyOnLoad(Object target)
		{
			// Any object is marked here, whether it is a root or a child; Unity applies
			// DontDestroyOnLoad only to root objects and warns otherwise.
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null)
			{
				go.keepOnLoad = true;
			}
		}

		public static Object FindObjectOfType(Type type)
		{
			return FindObjectsOfType(type).FirstOrDefault();
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in EngineHost.SceneObjects())
			{
				if (typeof(GameObject).IsAssignableFrom(type))
				{
					if (go.activeInHierarchy) found.Add(go);
					continue;
				}
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components)
				{
					if (type.IsInstanceOfType(c) && !c.destroyed)
					{
						found.Add(c);
					}
				}
			}
			return found.ToArray();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
		}

		public static Object Instantiate(Object original)
		{
			return Clone(original, null, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Clone(original, position, rotation);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Clone(original, null, null);
		}

		static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (IsNull(original))
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject go = original as GameObject ?? (original as Component)?.gameObject;
			if (go == null)
			{
				// An object outside a GameObject gets a shallow copy of every field, so its
				// arrays, lists and other references are shared with the original; Unity's
				// Instantiate copies serialized data instead.
				Object copy = (Object)original.MemberwiseClone();
				copy.instanceId = ++nextId;
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject clone = CloneHierarchy(go, map);
			clone.name = go.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map.ToList())
			{
				if (pair.Key is Component && !(pair.Key is Transform))
				{
					CopyFields(pair.Key, pair.Value, map);
				}
			}
			// Without a position the clone takes the original's place in the world.
			clone.transform.position = position ?? go.transform.position;
			clone.transform.rotation = rotation ?? go.transform.rotation;
			foreach (Object o in map.Values)
			{
				GameObject g = o as GameObject;
				if (g != null)
				{
					g.inScene = true;
					EngineHost.Register(g);
				}
			}
			clone.Activate(true);
			return original is GameObject ? clone : map[original];
		}

		static GameObject CloneHierarchy(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name, false);
			go.tag = source.tag;
			go.layer = source.layer;
			go.activeSelfValue = source.activeSelf;
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component copy = go.CreateComponent(c.GetType());
				if (c is Behaviour)
				{
					((Behaviour)copy).enabledValue = ((Behaviour)c).enabledValue;
				}
				map[c] = copy;
			}
			foreach (Transform child in source.transform.children)
			{
				if (child.gameObject.destroyed) continue;
				GameObject childCopy = CloneHierarchy(child.gameObject, map);
				childCopy.transform.parentValue = go.transform;
				go.transform.children.Add(childCopy.transform);
			}
			return go;
		}

		// As Unity: public and [SerializeField] fields are copied; references into the cloned hierarchy are remapped.
		static void CopyFields(object source, object target, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in SerializedFields(source.GetType()))
			{
				if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
				f.SetValue(target, CopyValue(f.GetValue(source), map, 0));
			}
		}

		internal static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (f.IsPublic || f.IsDefined(typeof(SerializeField), true))
					{
						yield return f;
					}
				}
			}
		}

		// As Unity's serializer: serialized strings, arrays, lists and [Serializable] classes are never null.
		internal static void InitSerialized(object target, int depth)
		{
			IEnumerable<FieldInfo> fields = target is Component ? SerializedFields(target.GetType())
				: target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField), true));
			foreach (FieldInfo f in fields)
			{
				Type t = f.FieldType;
				if (f.IsInitOnly || f.DeclaringType.Namespace == "UnityEngine" || f.GetValue(target) != null) continue;
				if (t == typeof(string))
				{
					f.SetValue(target, string.Empty);
				}
				else if (t.IsArray && t.GetArrayRank() == 1)
				{
					f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
				}
				else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				{
					f.SetValue(target, Activator.CreateInstance(t));
				}
				else if (depth < 7 && t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false)
					&& !typeof(IEnumerable).IsAssignableFrom(t) && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				{
					object value = Activator.CreateInstance(t, true);
					InitSerialized(value, depth + 1);
					f.SetValue(target, value);
				}
			}
		}

		static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
		{
			if (value == null || value is string || value.GetType().IsValueType || value is Delegate)
			{
				return value;
			}
			if (value is Object)
			{
				Object mapped;
				return map.TryGetValue((Object)value, out mapped) ? mapped : value;
			}
			if (depth > 8)
			{
				return value;
			}
			Type type = value.GetType();
			if (type.IsArray)
			{
				Array src = (Array)value;
				Array dst = Array.CreateInstance(type.GetElementType(), src.Length);
				for (int i = 0; i < src.Length; i++) dst.SetValue(CopyValue(src.GetValue(i), map, depth + 1), i);
				return dst;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList dst = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value) dst.Add(CopyValue(item, map, depth + 1));
				return dst;
			}
			if (type.IsDefined(typeof(SerializableAttribute), false) && !(value is IEnumerable) && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
			{
				object dst = Activator.CreateInstance(type, true);
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						f.SetValue(dst, CopyValue(f.GetValue(value), map, depth + 1));
					}
				}
				return dst;
			}
			// A reference that is not an array, a List or a [Serializable] class with a
			// parameterless constructor ends up shared between original and clone here; Unity does
			// not serialize such a field, so the clone keeps what its own constructor gives it.
			return value;
		}
	}

	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			// Only the constructor runs here; Unity's CreateInstance also calls Awake and OnEnable
			// on the new object.
			return (ScriptableObject)Activator.CreateInstance(type, true);
		}

		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}
	}
}
