// Stand-in for the maker's SerializeSaveData (the maker's library is not in the repository): one object saved
// as JSON under a name in persistentDataPath, with the key and version it was saved with; Load gives the
// object only when both match.
using System;
using System.IO;
using System.Text.Json;
using UnityEngine;

public static class SerializeSaveData
{
	private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

	private class Entry<T>
	{
		public string key;

		public string version;

		public T data;
	}

	public static void Save<T>(string name, T data, string key, string version)
	{
		Entry<T> entry = new Entry<T> { key = key, version = version, data = data };
		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllText(SerializeSaveData.getPath(name), JsonSerializer.Serialize(entry, options));
	}

	/// <summary>
	/// default when nothing is saved under name, the key or version differs, or the file is unreadable.
	/// </summary>
	public static T Load<T>(string name, string key, string version)
	{
		string path = SerializeSaveData.getPath(name);
		if (!File.Exists(path))
		{
			return default(T);
		}
		try
		{
			Entry<T> entry = JsonSerializer.Deserialize<Entry<T>>(File.ReadAllText(path), options);
			if (entry == null || entry.key != key || entry.version != version)
			{
				return default(T);
			}
			return entry.data;
		}
		catch (Exception e)
		{
			Debug.LogWarning("SerializeSaveData.Load " + name + ": " + e.Message);
			return default(T);
		}
	}

	public static void Delete(string name)
	{
		string path = SerializeSaveData.getPath(name);
		if (File.Exists(path))
		{
			File.Delete(path);
		}
	}

	private static string getPath(string name)
	{
		return Path.Combine(Application.persistentDataPath, name + ".sav");
	}
}
