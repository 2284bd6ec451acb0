// The engine stand-in's host part: the frame loop, level loading and settings (for start/ and the tests).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal class Invocation
		{
			public string methodName;
			public float at;
			public float repeat;
			public int frame;
		}

		class PendingLoad
		{
			public string name;
			public bool additive;
			public AsyncOperation op;
		}

		static string dataPath = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
		public static string DataPath
		{
			get { return string.IsNullOrEmpty(dataPath) ? Path.Combine(Directory.GetCurrentDirectory(), ".data") : dataPath; }
			set { dataPath = value; PlayerPrefs.Reset(); }
		}
		public static string HostRedirect { get; set; } = Environment.GetEnvironmentVariable("GAME_HOST");
		public static string LevelsFile { get; set; } = AppContext.BaseDirectory + "Levels.txt";
		public static event Action<string> LevelLoaded;
		public static event Action<string> RequestSent;
		public static List<Exception> Exceptions = new List<Exception>();
		public static List<string> OpenedURLs = new List<string>();
		public static bool QuitRequested;
		public static int Frame { get { return Time.frameCount; } }
		public static string CurrentLevel { get; private set; }

		static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly List<PendingLoad> loads = new List<PendingLoad>();
		static readonly List<KeyValuePair<AsyncOperation, int>> pendingOps = new List<KeyValuePair<AsyncOperation, int>>();
		static readonly Dictionary<(Type, string, Type), MethodInfo> messages = new Dictionary<(Type, string, Type), MethodInfo>();
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		static readonly Dictionary<string, GameObject> templates = new Dictionary<string, GameObject>();
		static Dictionary<string, string> levels, prefabs;
		// Levels-file scene data: "<Class>.<field>" -> element count, and -> components its objects carry.
		static Dictionary<string, int> arrays;
		static Dictionary<string, List<string>> carried;
		// "<Class>.<field>" -> the named children ({ name, component }) its objects have.
		static Dictionary<string, List<string[]>> named;
		// "<Class>.<field>" -> the "<TargetClass>.<Method>" that a tween of its object calls when it finishes.
		static Dictionary<string, List<string>> finishes;
		// "<Class>.<field>" -> "<State>:<Method>", the events at the end of its Animator's states.
		static Dictionary<string, List<string>> animEvents;
		// "<Class>.<field>" -> "<Parent>/.../<Name>", where its object sits under the object being filled ("at" lines).
		static Dictionary<string, string> placed;
		// "<Class>.<field>" -> "<Class2>[.<field2>[.<field3>...]]", the object another component (or its field) holds
		// ("ref" lines); several, for the elements of an array or List.
		static Dictionary<string, string[]> refs;
		// "<Class>.<field>" -> the value of a string, number, bool or enum field ("value" lines). A key of any kind may be
		// "<level>/<path>/<Class>.<field>", for the object at that path only.
		static Dictionary<string, string> values;
		// Ref fields of the fill under way, set once the whole level or prefab is filled (a field may refer to an
		// object that is filled after it): { component, field, key, parent, read, chain }.
		static readonly List<object[]> pendingRefs = new List<object[]>();
		// "<prefab path>" -> the names of the sprites its atlas (NGUI's UIAtlas at its root) holds ("sprite" lines).
		static Dictionary<string, List<string>> sprites;
		// "<Class>.<field>" whose object starts inactive in the scene ("inactive" lines).
		static HashSet<string> inactive;
		static string levelsRead;
		internal static bool inEndOfFrame;

		public static void Boot(string firstLevel)
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (go.transform.parentValue == null) DestroyNow(go);
			}
			objects.Clear();
			coroutines.Clear();
			destroyQueue.Clear();
			loads.Clear();
			pendingOps.Clear();
			Exceptions.Clear();
			Time.Reset();
			DoLoad(firstLevel, false);
		}

		public static int RunFrames(int count)
		{
			for (int i = 0; i < count; i++) Step();
			return count;
		}

		public static bool RunUntil(Func<bool> done, int maxFrames)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				Step();
				if (done()) return true;
			}
			return false;
		}

		public static void Step()
		{
			while (loads.Count > 0)
			{
				PendingLoad load = loads[0];
				loads.RemoveAt(0);
				DoLoad(load.name, load.additive);
				if (load.op != null) load.op.done = true;
			}
			foreach (KeyValuePair<AsyncOperation, int> op in pendingOps.ToArray())
			{
				if (op.Value < Time.frameCount)
				{
					op.Key.done = true;
					pendingOps.Remove(op);
				}
			}
			for (int pass = 0; pass < 10; pass++)
			{
				bool any = false;
				foreach (MonoBehaviour mb in Behaviours())
				{
					if (!mb.started && mb.onEnableCalled && !mb.destroyed)
					{
						mb.started = any = true;
						Call(mb, "Start");
					}
				}
				if (!any) break;
			}
			foreach (MonoBehaviour mb in Behaviours())
			{
				if (mb.started && mb.onEnableCalled && !mb.destroyed) Call(mb, "Update");
			}
			RunInvokes();
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.Ready(false)) co.Advance();
			}
			foreach (MonoBehaviour mb in Behaviours())
			{
				if (mb.started && mb.onEnableCalled && !mb.destroyed) Call(mb, "LateUpdate");
			}
			DestroyDue();
			inEndOfFrame = true;
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.Ready(true)) co.Advance();
			}
			inEndOfFrame = false;
			coroutines.RemoveAll(c => c.done);
			DestroyDue();
			WWW.WaitForAny(Time.frameDuration);
			Time.Advance();
		}

		static void DestroyDue()
		{
			foreach (KeyValuePair<Object, float> d in destroyQueue.ToArray())
			{
				if (d.Value <= Time.time)
				{
					destroyQueue.Remove(d);
					DestroyNow(d.Key);
				}
			}
		}

		static void RunInvokes()
		{
			foreach (MonoBehaviour mb in Behaviours())
			{
				if (mb.invokes.Count == 0 || mb.destroyed) continue;
				foreach (Invocation inv in mb.invokes.ToArray())
				{
					if (inv.at > Time.time || inv.frame >= Time.frameCount || !mb.invokes.Contains(inv)) continue;
					if (inv.repeat > 0f) inv.at += inv.repeat;
					else mb.invokes.Remove(inv);
					MethodInfo m = FindMessage(mb.GetType(), inv.methodName, null);
					if (m != null) Invoke(mb, m, null);
				}
			}
		}

		internal static GameObject[] SceneObjects()
		{
			return objects.ToArray();
		}

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray())
			{
				foreach (Component c in go.components)
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null) list.Add(mb);
				}
			}
			return list;
		}

		internal static void Register(GameObject go)
		{
			objects.Add(go);
		}

		internal static void QueueDestroy(Object obj, float at)
		{
			destroyQueue.Add(new KeyValuePair<Object, float>(obj, at));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if (go != null)
			{
				Transform parent = go.transform.parentValue;
				if (parent != null) parent.children.Remove(go.transform);
				DestroyTree(go);
			}
			else if (comp is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			}
			else if (comp != null)
			{
				DestroyComponent(comp);
				comp.gameObjectValue.components.Remove(comp);
			}
			else
			{
				obj.destroyed = true;
			}
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Component c in go.components.ToArray()) DestroyComponent(c);
			foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObjectValue);
			go.destroyed = true;
			objects.Remove(go);
		}

		static void DestroyComponent(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && !mb.destroyed)
			{
				if (mb.onEnableCalled)
				{
					mb.onEnableCalled = false;
					Call(mb, "OnDisable");
				}
				mb.StopAllCoroutines();
				mb.invokes.Clear();
				if (mb.awoken) Call(mb, "OnDestroy");
			}
			c.destroyed = true;
		}

		// A message method by name, on any access level; with a value, a one-parameter method that takes it is preferred.
		internal static MethodInfo FindMessage(Type type, string name, object value)
		{
			(Type, string, Type) key = (type, name, value == null ? null : value.GetType());
			MethodInfo found;
			if (messages.TryGetValue(key, out found)) return found;
			List<MethodInfo> candidates = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				candidates.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1));
			}
			// A value fits its parameter's type; a number also fits an enum of that underlying type.
			Func<Type, bool> fits = p => p.IsInstanceOfType(value) || p.IsEnum && Enum.GetUnderlyingType(p) == value.GetType();
			Func<MethodInfo, bool> takesValue = m => m.GetParameters().Length == 1 && (value == null ? !m.GetParameters()[0].ParameterType.IsValueType || m.GetParameters()[0].HasDefaultValue : fits(m.GetParameters()[0].ParameterType));
			found = value != null
				? candidates.FirstOrDefault(takesValue) ?? candidates.FirstOrDefault(m => m.GetParameters().Length == 0)
				: candidates.FirstOrDefault(m => m.GetParameters().Length == 0) ?? candidates.FirstOrDefault(takesValue);
			messages[key] = found;
			return found;
		}

		internal static void Call(MonoBehaviour mb, string name)
		{
			MethodInfo m = FindMessage(mb.GetType(), name, null);
			if (m != null && m.GetParameters().Length == 0) Invoke(mb, m, null);
		}

		internal static void Invoke(MonoBehaviour target, MethodInfo m, object[] args)
		{
			object result;
			try
			{
				result = m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				HandleException(e.InnerException ?? e);
				return;
			}
			catch (Exception e)
			{
				HandleException(e);
				return;
			}
			IEnumerator routine = result as IEnumerator;
			if (routine != null) target.StartCoroutine(routine);
		}

		internal static void HandleException(Exception e)
		{
			Exceptions.Add(e);
			Debug.LogException(e);
		}

		internal static void RaiseRequestSent(string url)
		{
			Action<string> handler = RequestSent;
			if (handler != null) handler(url);
		}

		internal static void OpenURL(string url)
		{
			OpenedURLs.Add(url);
			Debug.Log("OpenURL: " + url);
		}

		internal static Type FindType(string name)
		{
			Type found;
			if (types.TryGetValue(name, out found)) return found;
			for (int attempt = 0; attempt < 2 && found == null; attempt++)
			{
				if (attempt == 1)
				{
					try { Assembly.Load("Game"); } catch (Exception) { }
				}
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type[] all;
					try { all = a.GetTypes(); } catch (ReflectionTypeLoadException e) { all = e.Types.Where(t => t != null).ToArray(); }
					found = all.FirstOrDefault(t => (t.FullName == name || t.Name == name) && !t.IsNested && typeof(Component).IsAssignableFrom(t));
					if (found != null) break;
				}
			}
			if (found != null) types[name] = found;
			return found;
		}

		internal static bool LoadPending { get { return loads.Count > 0; } }

		internal static AsyncOperation QueueLoad(string name, bool additive)
		{
			AsyncOperation op = new AsyncOperation();
			loads.Add(new PendingLoad { name = name, additive = additive, op = op });
			return op;
		}

		// Done at the next frame.
		internal static void CompleteNextFrame(AsyncOperation op)
		{
			pendingOps.Add(new KeyValuePair<AsyncOperation, int>(op, Time.frameCount));
		}

		static void ReadLevels()
		{
			if (levels != null && levelsRead == LevelsFile) return;
			levels = new Dictionary<string, string>();
			prefabs = new Dictionary<string, string>();
			arrays = new Dictionary<string, int>();
			carried = new Dictionary<string, List<string>>();
			named = new Dictionary<string, List<string[]>>();
			finishes = new Dictionary<string, List<string>>();
			animEvents = new Dictionary<string, List<string>>();
			placed = new Dictionary<string, string>();
			refs = new Dictionary<string, string[]>();
			values = new Dictionary<string, string>();
			inactive = new HashSet<string>();
			sprites = new Dictionary<string, List<string>>();
			templates.Clear();
			levelsRead = LevelsFile;
			if (!File.Exists(LevelsFile))
			{
				Debug.LogWarning("Levels file not found: " + LevelsFile);
				return;
			}
			foreach (string raw in File.ReadAllLines(LevelsFile))
			{
				int hash = raw.IndexOf('#');
				string[] f = (hash >= 0 ? raw.Substring(0, hash) : raw).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
				int count;
				if (f.Length == 3 && f[0] == "prefab") prefabs[f[1]] = f[2];
				else if (f.Length == 3 && f[0] == "array" && int.TryParse(f[2], out count)) arrays[f[1]] = count;
				else if (f.Length == 3 && f[0] == "object")
				{
					if (!carried.ContainsKey(f[1])) carried[f[1]] = new List<string>();
					carried[f[1]].Add(f[2]);
				}
				else if (f.Length == 3 && f[0] == "finish")
				{
					if (!finishes.ContainsKey(f[1])) finishes[f[1]] = new List<string>();
					finishes[f[1]].Add(f[2]);
				}
				else if ((f.Length == 4 || f.Length == 5) && f[0] == "event" || f.Length == 3 && f[0] == "play")
				{
					// "<State>:<Method>[:<time>]" an event; "<State>" (a "play" line) the default state.
					if (!animEvents.ContainsKey(f[1])) animEvents[f[1]] = new List<string>();
					animEvents[f[1]].Add(f[0] == "play" ? f[2] : f[2] + ":" + f[3] + (f.Length == 5 ? ":" + f[4] : ""));
				}
				else if (f.Length == 3 && f[0] == "at") placed[f[1]] = f[2];
				else if (f.Length == 2 && f[0] == "inactive") inactive.Add(f[1]);
				else if (f.Length >= 3 && f[0] == "ref") refs[f[1]] = f.Skip(2).ToArray();
				else if (f.Length >= 3 && f[0] == "value") values[f[1]] = string.Join(" ", f.Skip(2));
				else if (f.Length == 3 && f[0] == "sprite")
				{
					if (!sprites.ContainsKey(f[1])) sprites[f[1]] = new List<string>();
					sprites[f[1]].Add(f[2]);
				}
				else if (f.Length == 4 && f[0] == "child")
				{
					if (!named.ContainsKey(f[1])) named[f[1]] = new List<string[]>();
					named[f[1]].Add(new[] { f[2], f[3] });
				}
				else if (f.Length >= 2) levels[f[0]] = f[1];
			}
		}

		static void DoLoad(string name, bool additive)
		{
			ReadLevels();
			if (!additive)
			{
				foreach (GameObject go in objects.ToArray())
				{
					if (go.transform.parentValue == null && !go.keepOnLoad) DestroyNow(go);
				}
				CurrentLevel = name;
				Time.levelLoadTime = Time.time;
			}
			GameObject uiRoot = new GameObject("UI Root");
			uiRoot.activeSelfValue = false;
			Type uiRootType = FindType("UIRoot");
			if (uiRootType != null) uiRoot.AddComponent(uiRootType);
			GameObject root = new GameObject(name);
			root.transform.SetParent(uiRoot.transform, false);
			string className;
			if (levels.TryGetValue(name, out className))
			{
				Type type = FindType(className);
				if (type == null) Debug.LogError("Level " + name + ": class " + className + " not found");
				else Fill(root.AddComponent(type), root.transform);
				// "child <level> <Name> <Class2>": objects of the level that no field refers to (its buttons).
				List<string[]> kids;
				if (named.TryGetValue(name, out kids))
				{
					foreach (string[] kid in kids)
					{
						Type kidType = FindType(kid[1]);
						if (kidType == null) Debug.LogError("Levels file: " + name + ": class " + kid[1] + " not found");
						else
						{
							Transform sub = Under(root.transform, kid[0]);
							Fill(sub.gameObject.AddComponent(kidType), sub);
						}
					}
				}
			}
			else
			{
				Debug.LogWarning("Level " + name + " is not in the levels file; loaded blank.");
			}
			uiRoot.SetActive(true);
			Action<string> handler = LevelLoaded;
			if (handler != null) handler(name);
		}

		// A level's or prefab's root filled, then the objects that its ref fields refer to (or blank ones where none is).
		static void Fill(Component c, Transform parent)
		{
			FillFields(c, parent, new HashSet<Type>());
			while (pendingRefs.Count > 0)
			{
				object[] p = pendingRefs[0];
				pendingRefs.RemoveAt(0);
				Component owner = (Component)p[0];
				FieldInfo f = (FieldInfo)p[1];
				if (!Unset(f.GetValue(owner))) continue;
				object item = Referred(owner.transform, (string)p[2], f.FieldType) ?? Blank(f.Name, f.FieldType, f.Name, (string)p[2], (Transform)p[3], (Dictionary<string, HashSet<Type>>)p[4], (HashSet<Type>)p[5]);
				if (item != null) f.SetValue(owner, item);
			}
		}

		// A field as a scene leaves it when nothing is set: null, or an empty array or List.
		static bool Unset(object value)
		{
			return value == null || value is ICollection && ((ICollection)value).Count == 0;
		}

		// Serialized reference fields get blank objects under parent, as in a scene whose references are all set;
		// an object also carries the components that the scripts read from it with GetComponent<T>().
		static void FillFields(Component c, Transform parent, HashSet<Type> chain)
		{
			chain = new HashSet<Type>(chain) { c.GetType() };
			Dictionary<string, HashSet<Type>> read = Reads(c.GetType());
			AddRead(c.gameObject, read, "", chain);
			// The object's path from its level's root (or prefab's), for the lines of that object only.
			string at = "";
			for (Transform t = c.transform; t != null && t.gameObject.name != "UI Root"; t = t.parent) at = t.gameObject.name + "/" + at;
			foreach (FieldInfo f in Object.SerializedFields(c.GetType()))
			{
				Type ft = f.FieldType;
				if (f.DeclaringType.Namespace == "UnityEngine") continue;
				// The object's own lines first ("<level>/<path>/<Class>.<field>"), then its class's.
				string key = null;
				for (Type t = c.GetType(); key == null && t != null && t != f.DeclaringType.BaseType; t = t.BaseType)
				{
					foreach (string k in new[] { at + t.Name + "." + f.Name, t.Name + "." + f.Name })
					{
						if (key == null && (arrays.ContainsKey(k) || carried.ContainsKey(k) || named.ContainsKey(k) || finishes.ContainsKey(k) || animEvents.ContainsKey(k) || placed.ContainsKey(k) || refs.ContainsKey(k) || inactive.Contains(k) || values.ContainsKey(k))) key = k;
					}
				}
				Type et = ft.IsArray ? ft.GetElementType() : ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) ? ft.GetGenericArguments()[0] : null;
				int count;
				string value;
				if (key != null && values.TryGetValue(key, out value))
				{
					f.SetValue(c, ft.IsEnum ? Enum.Parse(ft, value) : Convert.ChangeType(value, ft, System.Globalization.CultureInfo.InvariantCulture));
				}
				else if (key != null && refs.ContainsKey(key) && Unset(f.GetValue(c)))
				{
					pendingRefs.Add(new object[] { c, f, key, parent, read, chain });
				}
				else if (et != null && key != null && arrays.TryGetValue(key, out count))
				{
					IList list = ft.IsArray ? Array.CreateInstance(et, count) : (IList)Activator.CreateInstance(ft);
					for (int i = 0; i < count; i++)
					{
						object item = IsPlain(et) ? Plain(et) : Blank(f.Name + i, et, f.Name, key, parent, read, chain);
						if (ft.IsArray) list[i] = item;
						else list.Add(item);
					}
					f.SetValue(c, list);
				}
				else if (f.GetValue(c) == null)
				{
					object item = Blank(f.Name, ft, f.Name, key, parent, read, chain);
					if (item != null) f.SetValue(c, item);
				}
			}
		}

		// A "ref" line's object: from the nearest <Class2> on the object or above it, the chain of its fields; null if unset.
		// An array or List field gets the objects of the line's several paths.
		static object Referred(Transform at, string key, Type ft)
		{
			string[] paths;
			if (key == null || !refs.TryGetValue(key, out paths)) return null;
			Type et = ft.IsArray ? ft.GetElementType() : ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) ? ft.GetGenericArguments()[0] : null;
			if (et == null) return ReferredOne(at, paths[0], ft);
			IList list = ft.IsArray ? Array.CreateInstance(et, paths.Length) : (IList)Activator.CreateInstance(ft);
			for (int i = 0; i < paths.Length; i++)
			{
				object item = ReferredOne(at, paths[i], et);
				if (item == null) return null;
				if (ft.IsArray) list[i] = item;
				else list.Add(item);
			}
			return list;
		}

		static object ReferredOne(Transform at, string path, Type ft)
		{
			string[] parts = path.Split('.');
			Type owner = FindType(parts[0]);
			Component o = path.Contains('/') && Prefab(path) != null ? Prefab(path).transform : null;
			for (Transform p = at; p != null && o == null && owner != null; p = p.parent) o = p.gameObject.GetComponent(owner);
			for (int i = 1; i < parts.Length && o != null; i++)
			{
				FieldInfo fi = null;
				for (Type t = o.GetType(); fi == null && t != null; t = t.BaseType) fi = t.GetField(parts[i], BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
				object v = fi != null ? fi.GetValue(o) : null;
				o = v is GameObject ? ((GameObject)v).transform : v as Component;
			}
			if (o == null) return null;
			return ft == typeof(GameObject) ? o.gameObject : ft == typeof(Transform) ? (object)o.transform : ft.IsInstanceOfType(o) ? o : o.GetComponent(ft);
		}

		// The first tween (UITweener) in the object calls each "<TargetClass>.<Method>" on the nearest such component
		// of the object or its parents when it finishes, as an onFinished delegate set in a scene.
		static void OnFinish(Transform obj, List<string> targets)
		{
			Type tweener = FindType("UITweener");
			Component tween = tweener != null ? obj.GetComponentsInChildren(tweener, true).FirstOrDefault() : null;
			if (tween == null)
			{
				Debug.LogError("Levels file: finish: no tween in " + obj.name);
				return;
			}
			foreach (string target in targets)
			{
				int dot = target.LastIndexOf('.');
				Type owner = FindType(target.Substring(0, dot));
				Component on = null;
				for (Transform p = obj; p != null && on == null && owner != null; p = p.parent) on = p.gameObject.GetComponent(owner);
				if (on == null) Debug.LogError("Levels file: finish: no " + target + " above " + obj.name);
				else
				{
					FieldInfo list = tweener.GetField("onFinished");
					((IList)list.GetValue(tween)).Add(Activator.CreateInstance(list.FieldType.GetGenericArguments()[0], on, target.Substring(dot + 1)));
				}
			}
		}

		static bool IsPlain(Type t)
		{
			return !typeof(Object).IsAssignableFrom(t) && !t.IsPrimitive && !t.IsEnum && (t.IsValueType || t.IsSerializable);
		}

		// Plain scene data (an element of a [Serializable] struct or class): default values; its own array fields
		// get the levels file's counts ("array <Type>.<field> <count>").
		static object Plain(Type t)
		{
			object o = t.IsValueType || t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t) : null;
			if (o == null) return null;
			foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				int count;
				if (!f.FieldType.IsArray || !arrays.TryGetValue(t.Name + "." + f.Name, out count)) continue;
				Array a = Array.CreateInstance(f.FieldType.GetElementType(), count);
				for (int i = 0; i < count; i++) a.SetValue(Plain(f.FieldType.GetElementType()), i);
				f.SetValue(o, a);
			}
			return o;
		}

		// A blank GameObject, Transform or component for a field (or an element of it), with the components the
		// levels file says it carries; null for a type that cannot be made.
		static object Blank(string name, Type ft, string field, string key, Transform parent, Dictionary<string, HashSet<Type>> read, HashSet<Type> chain)
		{
			bool component = typeof(Component).IsAssignableFrom(ft) && ft != typeof(Transform);
			if (component && chain.Contains(ft))
			{
				// A reference back to an object being filled points at that object, as in a scene.
				for (Transform t = parent; t != null; t = t.parent)
				{
					Component up = t.gameObject.GetComponent(ft);
					if (up != null) return up;
				}
				return null;
			}
			// An abstract field gets an object only when the levels file names a concrete subclass for it.
			bool concrete = !ft.IsAbstract || (key != null && carried.ContainsKey(key) && carried[key].Any(c => { Type t = FindType(c); return t != null && ft.IsAssignableFrom(t) && !t.IsAbstract; }));
			if (component && (!concrete || ft.ContainsGenericParameters || chain.Contains(ft))) return null;
			if (!component && ft != typeof(GameObject) && ft != typeof(Transform)) return null;
			string at;
			if (key != null && placed.TryGetValue(key, out at))
			{
				int slash = at.LastIndexOf('/');
				if (slash >= 0) parent = Under(parent, at.Substring(0, slash));
				name = at.Substring(slash + 1);
			}
			Transform child = NewChild(name, parent);
			List<string> extra = null;
			bool carries = key != null && carried.TryGetValue(key, out extra);
			// A carried subclass of the field's type is the field's component (a scene's SupportPageWebView in a UIWebView field).
			Type own = ft;
			if (component && carries) foreach (string className in extra) { Type t = FindType(className); if (t != null && ft.IsAssignableFrom(t) && !t.IsAbstract) own = t; }
			Component added = component ? child.gameObject.AddComponent(own) : null;
			if (carries)
			{
				foreach (string className in extra)
				{
					Type type = FindType(className);
					if (type == null) Debug.LogError("Levels file: " + key + ": class " + className + " not found");
					else if (child.gameObject.GetComponent(type) == null) FillFields(child.gameObject.AddComponent(type), child, chain);
				}
			}
			List<string[]> kids;
			if (key != null && named.TryGetValue(key, out kids))
			{
				foreach (string[] kid in kids)
				{
					Type type = FindType(kid[1]);
					Transform sub = Under(child, kid[0]);
					if (type == null) Debug.LogError("Levels file: " + key + ": class " + kid[1] + " not found");
					else if (sub.gameObject.GetComponent(type) == null) FillFields(sub.gameObject.AddComponent(type), sub, chain);
				}
			}
			AddRead(child.gameObject, read, field, chain);
			if (added != null) FillFields(added, child, chain);
			if (key != null && inactive.Contains(key)) child.gameObject.SetActive(false);
			List<string> ends;
			if (key != null && finishes.TryGetValue(key, out ends)) OnFinish(child, ends);
			if (key != null && animEvents.TryGetValue(key, out ends))
			{
				AnimatorEvents events = child.gameObject.AddComponent<AnimatorEvents>();
				events.events = ends.Where(e => e.Contains(':')).ToArray();
				events.defaultState = ends.FirstOrDefault(e => !e.Contains(':'));
				// Enabled already (the scene is live): the default state starts now.
				if (events.defaultState != null && events.onEnableCalled) child.GetComponent<Animator>().Play(events.defaultState);
			}
			return ft == typeof(GameObject) ? (object)child.gameObject : ft == typeof(Transform) ? child : added;
		}

		static void AddRead(GameObject go, Dictionary<string, HashSet<Type>> read, string key, HashSet<Type> chain)
		{
			HashSet<Type> types;
			if (!read.TryGetValue(key, out types)) return;
			foreach (Type t in types)
			{
				if (typeof(Component).IsAssignableFrom(t) && t != typeof(Transform) && !t.IsAbstract && !t.ContainsGenericParameters && !chain.Contains(t) && go.GetComponent(t) == null)
				{
					FillFields(go.AddComponent(t), go.transform, chain);
				}
			}
		}

		static readonly Dictionary<Type, Dictionary<string, HashSet<Type>>> reads = new Dictionary<Type, Dictionary<string, HashSet<Type>>>();
		static readonly Dictionary<short, OperandType> operands = typeof(OpCodes).GetFields(BindingFlags.Public | BindingFlags.Static)
			.Select(f => (OpCode)f.GetValue(null)).ToDictionary(o => o.Value, o => o.OperandType);

		// The components a script reads with GetComponent<T>() from its own object (key "") or from a field (key: its name),
		// found in the IL of its methods, coroutines and lambdas.
		static Dictionary<string, HashSet<Type>> Reads(Type type)
		{
			Dictionary<string, HashSet<Type>> found;
			if (reads.TryGetValue(type, out found)) return found;
			found = new Dictionary<string, HashSet<Type>>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
			{
				Scan(t, type, found, 0);
			}
			reads[type] = found;
			return found;
		}

		static void Scan(Type scanned, Type owner, Dictionary<string, HashSet<Type>> found, int depth)
		{
			const BindingFlags all = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			foreach (MethodBase m in scanned.GetMethods(all).Cast<MethodBase>().Concat(scanned.GetConstructors(all)))
			{
				byte[] il;
				try { il = m.GetMethodBody()?.GetILAsByteArray(); } catch (Exception) { il = null; }
				if (il == null) continue;
				Type[] typeArgs = scanned.IsGenericType ? scanned.GetGenericArguments() : null;
				Type[] methodArgs = m.IsGenericMethod ? m.GetGenericArguments() : null;
				bool self = false;
				string field = null;
				// Locals holding a clone of a field's object: Instantiate(field) as GameObject.
				Dictionary<int, string> locals = new Dictionary<int, string>();
				for (int i = 0; i < il.Length;)
				{
					short code = il[i] == 0xFE && i + 1 < il.Length ? (short)(0xFE00 | il[i + 1]) : il[i];
					i += code > 0xFF || code < 0 ? 2 : 1;
					OperandType ot;
					if (!operands.TryGetValue(code, out ot)) break;
					int size = ot == OperandType.InlineNone ? 0 : ot == OperandType.ShortInlineBrTarget || ot == OperandType.ShortInlineI || ot == OperandType.ShortInlineVar ? 1
						: ot == OperandType.InlineVar ? 2 : ot == OperandType.InlineI8 || ot == OperandType.InlineR ? 8 : 4;
					int token = size == 1 ? il[i] : size == 2 ? BitConverter.ToUInt16(il, i) : i + 4 <= il.Length ? BitConverter.ToInt32(il, i) : 0;
					i += ot == OperandType.InlineSwitch ? 4 + 4 * token : size;
					bool wasSelf = self;
					string wasField = field;
					self = code == 0x02;
					field = null;
					int stloc = code >= 0x0A && code <= 0x0D ? code - 0x0A : code == 0x13 || code == unchecked((short)0xFE0E) ? token : -1;
					int ldloc = code >= 0x06 && code <= 0x09 ? code - 0x06 : code == 0x11 || code == unchecked((short)0xFE0C) ? token : -1;
					if (stloc >= 0 && wasField != null) locals[stloc] = wasField;
					else if (stloc >= 0) locals.Remove(stloc);
					if (ldloc >= 0 && locals.ContainsKey(ldloc)) field = locals[ldloc];
					if ((code == 0x75 || code == 0x74) && wasField != null) field = wasField;
					try
					{
						if (code == 0x7B)
						{
							FieldInfo f = m.Module.ResolveField(token, typeArgs, methodArgs);
							if (wasSelf && f.FieldType.IsAssignableFrom(owner) && typeof(Component).IsAssignableFrom(f.FieldType)) self = true;
							else if (wasSelf && f.DeclaringType.IsAssignableFrom(owner)) field = f.Name;
						}
						else if ((code == 0x28 || code == 0x6F) && (wasSelf || wasField != null))
						{
							MethodInfo called = m.Module.ResolveMethod(token, typeArgs, methodArgs) as MethodInfo;
							if (called == null) continue;
							if (called.Name == "get_gameObject" || called.Name == "Instantiate" && wasField != null)
							{
								self = wasSelf;
								field = wasField;
							}
							else if (called.Name == "GetComponent" && called.IsGenericMethod)
							{
								string key = wasSelf ? "" : wasField;
								if (!found.ContainsKey(key)) found[key] = new HashSet<Type>();
								found[key].Add(called.GetGenericArguments()[0]);
							}
						}
					}
					catch (Exception)
					{
					}
				}
			}
			if (depth < 3)
			{
				foreach (Type nested in scanned.GetNestedTypes(BindingFlags.Public | BindingFlags.NonPublic)) Scan(nested, owner, found, depth + 1);
			}
		}

		// The object at a path of names below parent, found or made.
		static Transform Under(Transform parent, string path)
		{
			foreach (string part in path.Split('/')) parent = parent.Find(part) ?? NewChild(part, parent);
			return parent;
		}

		static Transform NewChild(string name, Transform parent)
		{
			GameObject go = new GameObject(name, parent.gameObject.inScene);
			go.transform.SetParent(parent, false);
			return go.transform;
		}

		// A prefab of the levels file: a template outside the scene.
		internal static GameObject Prefab(string path)
		{
			ReadLevels();
			GameObject template;
			if (templates.TryGetValue(path, out template) && template) return template;
			string className;
			if (!prefabs.TryGetValue(path, out className)) return null;
			template = new GameObject(path.Substring(path.LastIndexOf('/') + 1), false);
			Type type = FindType(className);
			if (type == null) Debug.LogError("Prefab " + path + ": class " + className + " not found");
			else Fill(template.AddComponent(type), template.transform);
			// "play"/"event" lines naming the prefab's path: the Animator at its root, its default state and its events.
			List<string> ends;
			if (animEvents.TryGetValue(path, out ends))
			{
				if (template.GetComponent<Animator>() == null) template.AddComponent<Animator>();
				AnimatorEvents events = template.AddComponent<AnimatorEvents>();
				events.events = ends.Where(e => e.Contains(':')).ToArray();
				events.defaultState = ends.FirstOrDefault(e => !e.Contains(':'));
			}
			List<string> names;
			Type atlas = FindType("UIAtlas");
			if (sprites.TryGetValue(path, out names) && atlas != null && template.GetComponent(atlas) != null)
			{
				// Sprites of blank art: a name and zero sizes.
				IList list = (IList)atlas.GetProperty("spriteList").GetValue(template.GetComponent(atlas));
				foreach (string n in names)
				{
					object sprite = Activator.CreateInstance(list.GetType().GetGenericArguments()[0]);
					sprite.GetType().GetField("name").SetValue(sprite, n);
					list.Add(sprite);
				}
			}
			templates[path] = template;
			return template;
		}

		// The assets of a bundle: the prefabs whose path is under the bundle's path.
		internal static Object[] BundleAssets(string bundle)
		{
			ReadLevels();
			return prefabs.Keys.Where(p => bundle != null && p.StartsWith(bundle + "/", StringComparison.Ordinal)).Select(p => (Object)Prefab(p)).ToArray();
		}
	}

	// Animation events of the clips (levels file "event" lines): when the Animator of this object has played a state
	// to its end (or to the event's time in it, 0 to 1), the state's method is sent to this object and its parents,
	// once each time the state is played. The default state (a "play" line) plays whenever the object is enabled.
	internal sealed class AnimatorEvents : MonoBehaviour
	{
		public string[] events = new string[0];
		public string defaultState;
		float last = -1f;

		void OnEnable()
		{
			last = -1f;
			if (defaultState != null) GetComponent<Animator>().Play(defaultState);
		}

		void Update()
		{
			Animator animator = GetComponent<Animator>();
			if (animator == null) return;
			AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);
			float before = info.normalizedTime < last ? -1f : last;	// played again from its start
			last = info.normalizedTime;
			foreach (string e in events)
			{
				string[] stateMethod = e.Split(':');
				float at = stateMethod.Length > 2 ? float.Parse(stateMethod[2], System.Globalization.CultureInfo.InvariantCulture) : 1f;
				if (info.IsName(stateMethod[0]) && before < at && info.normalizedTime >= at && (before >= 0f || at < 1f)) SendMessageUpwards(stateMethod[1], SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
