// Stand-in for UnityEngine's assets: Texture, Texture2D, Sprite, AudioClip, Material, Shader, TextAsset,
// AssetBundle and Resources (the engine is not in the repository). Missing art is a blank placeholder.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public enum TextureFormat
	{
		Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, ETC_RGB4 = 34
	}

	public enum TextureWrapMode
	{
		Repeat, Clamp
	}

	public enum FilterMode
	{
		Point, Bilinear, Trilinear
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public TextureWrapMode wrapMode { get; set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public int anisoLevel { get; set; } = 1;
	}

	public class Texture2D : Texture
	{
		byte[] image;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
		{
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			this.format = format;
		}

		internal Texture2D() : this(2, 2)
		{
		}

		public TextureFormat format { get; private set; }
		public int mipmapCount { get { return 1; } }

		public static Texture2D whiteTexture { get { return new Texture2D(4, 4) { name = "white" }; } }
		public static Texture2D blackTexture { get { return new Texture2D(4, 4) { name = "black" }; } }

		// Takes the size from a PNG or JPEG header, as the engine sizes the texture to the image.
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24) return false;
			if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				width = BigEndian(data, 16);
				height = BigEndian(data, 20);
			}
			else if (data[0] == 0xFF && data[1] == 0xD8)
			{
				int i = 2;
				while (i + 9 < data.Length && data[i] == 0xFF)
				{
					byte marker = data[i + 1];
					int length = (data[i + 2] << 8) | data[i + 3];
					if (marker >= 0xC0 && marker <= 0xC3)
					{
						height = (data[i + 5] << 8) | data[i + 6];
						width = (data[i + 7] << 8) | data[i + 8];
						break;
					}
					i += 2 + length;
				}
			}
			else
			{
				return false;
			}
			image = data;
			return true;
		}

		static int BigEndian(byte[] d, int i)
		{
			return (d[i] << 24) | (d[i + 1] << 16) | (d[i + 2] << 8) | d[i + 3];
		}

		public byte[] EncodeToPNG()
		{
			return image;
		}

		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
		public bool Resize(int width, int height) { this.width = width; this.height = height; return true; }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; internal set; } = new Texture2D();
		public Rect rect { get { return new Rect(0f, 0f, texture.width, texture.height); } }
	}

	public class AudioClip : Object
	{
		public float length { get; internal set; }
		public int channels { get { return 2; } }
		public int frequency { get { return 44100; } }
	}

	public class Shader : Object
	{
		public static Shader Find(string name)
		{
			return new Shader { name = name };
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> properties = new Dictionary<string, object>();

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			shader = source.shader;
			properties = new Dictionary<string, object>(source.properties);
			renderQueue = source.renderQueue;
		}

		internal Material() : this((Shader)null)
		{
		}

		public Shader shader { get; set; }
		public int renderQueue { get; set; } = -1;
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

		public void SetTexture(string propertyName, Texture texture) { properties[propertyName] = texture; }
		public Texture GetTexture(string propertyName) { object v; return properties.TryGetValue(propertyName, out v) ? v as Texture : null; }
		public void SetColor(string propertyName, Color color) { properties[propertyName] = color; }
		public Color GetColor(string propertyName) { object v; return properties.TryGetValue(propertyName, out v) && v is Color ? (Color)v : Color.white; }
		public void SetFloat(string propertyName, float value) { properties[propertyName] = value; }
		public float GetFloat(string propertyName) { object v; return properties.TryGetValue(propertyName, out v) && v is float ? (float)v : 0f; }
		public bool HasProperty(string propertyName) { return properties.ContainsKey(propertyName); }
	}

	public class TextAsset : Object
	{
		internal byte[] data = new byte[0];
		public string text { get { return Encoding.UTF8.GetString(data); } }
		public byte[] bytes { get { return data; } }
	}

	public class AssetBundle : Object
	{
		// The serialized object that the bundle holds (a story script): its fields as JSON; null for a bundle of blanks.
		string serialized;

		internal static AssetBundle Blank(string name)
		{
			return new AssetBundle { name = name ?? "AssetBundle" };
		}

		// A stand-in bundle file holds "assetbundle:<bundle path>" (as the server stand-in serves it), then, for a bundle
		// of one serialized object, a line break and that object's fields; other bytes make a nameless bundle.
		static AssetBundle FromFile(byte[] binary)
		{
			string text = binary == null ? "" : Encoding.UTF8.GetString(binary);
			if (!text.StartsWith("assetbundle:", StringComparison.Ordinal)) return Blank(null);
			int end = text.IndexOf('\n');
			AssetBundle bundle = Blank(end < 0 ? text.Substring(12) : text.Substring(12, end - 12));
			if (end >= 0) bundle.serialized = text.Substring(end + 1);
			return bundle;
		}

		public static AssetBundleCreateRequest CreateFromMemory(byte[] binary)
		{
			AssetBundleCreateRequest request = new AssetBundleCreateRequest { bundle = FromFile(binary) };
			EngineHost.CompleteNextFrame(request);
			return request;
		}

		public static AssetBundle CreateFromMemoryImmediate(byte[] binary)
		{
			return Blank(null);
		}

		// Art cannot be read here: every name it is asked for is a blank asset of the type asked, but a ScriptableObject
		// of a bundle that holds one, which is read from its fields.
		public Object mainAsset { get { return Resources.BlankAsset(typeof(Object), name); } }
		public bool Contains(string name) { return true; }
		public Object Load(string name) { return Load(name, typeof(Object)); }

		public Object Load(string name, Type type)
		{
			if (serialized == null || !typeof(ScriptableObject).IsAssignableFrom(type)) return Resources.BlankAsset(type, name);
			Object asset = (Object)LitJson.JsonMapper.ToObject(serialized, type);
			asset.name = name;
			return asset;
		}
		// The bundle's assets: the levels file's prefabs under the bundle's path ("prefab <bundle path>/<asset> <Class>").
		public Object[] LoadAll() { return EngineHost.BundleAssets(name); }
		public Object[] LoadAll(Type type) { return new Object[0]; }

		public AssetBundleRequest LoadAsync(string name, Type type)
		{
			AssetBundleRequest request = new AssetBundleRequest { result = Load(name, type) };
			EngineHost.CompleteNextFrame(request);
			return request;
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			destroyed = true;
		}
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> blanks = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		// A prefab of the levels file, or a blank asset of the type asked; an unknown GameObject is null.
		public static Object Load(string path, Type systemTypeInstance)
		{
			GameObject prefab = EngineHost.Prefab(path);
			if (systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(GameObject))
			{
				return prefab;
			}
			if (typeof(Component).IsAssignableFrom(systemTypeInstance))
			{
				return prefab == null ? null : prefab.GetComponent(systemTypeInstance);
			}
			return BlankAsset(systemTypeInstance, path);
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			return new T[0];
		}

		// Editor only in Unity: a player gets null.
		public static Object LoadAssetAtPath(string assetPath, Type type)
		{
			return null;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation op = new AsyncOperation();
			EngineHost.CompleteNextFrame(op);
			return op;
		}

		public static void UnloadAsset(Object assetToUnload) { }

		internal static Object BlankAsset(Type type, string path)
		{
			string name = path == null ? type.Name : path.Substring(path.LastIndexOf('/') + 1);
			string key = type.FullName + ":" + path;
			Object asset;
			if (blanks.TryGetValue(key, out asset) && asset) return asset;
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				GameObject go = new GameObject(name, false);
				asset = type == typeof(GameObject) ? (Object)go : go.AddComponent(type);
			}
			else
			{
				asset = type.IsAbstract ? new Object() : (Object)Activator.CreateInstance(type, true);
				asset.name = name;
			}
			blanks[key] = asset;
			return asset;
		}
	}
}
