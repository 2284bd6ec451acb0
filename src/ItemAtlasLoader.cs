using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Loads the item atlases by name from their bundles ("Item/name.ast", a prefab with a UIAtlas)
/// and keeps them until Clear.
/// </summary>
public class ItemAtlasLoader : MonoBehaviour
{
	const string AssetBundle_Path = "Item/";

	private Dictionary<string, UIAtlas> atlasList = new Dictionary<string, UIAtlas>();

	public IEnumerator LoadAtlas(string atlasName)
	{
		if (atlasList.ContainsKey(atlasName)) yield break;
		string path = AssetBundle_Path + atlasName + ".ast";
		yield return StartCoroutine(AssetBundleManager.Instance.LoadInvoled(path, atlasName, typeof(GameObject)));
		GameObject obj = AssetBundleManager.Instance.GetAsset(path, atlasName, typeof(GameObject)) as GameObject;
		UIAtlas atlas = (obj != null) ? obj.GetComponent<UIAtlas>() : null;
		if (atlas == null)
		{
			MBEDebug.LogWarning("ItemAtlasLoader:NotFind:" + path);
			yield break;
		}
		atlasList[atlasName] = atlas;
	}

	/// <summary>The loaded atlas, or null.</summary>
	public UIAtlas getAtlas(string atlasName)
	{
		UIAtlas atlas;
		atlasList.TryGetValue(atlasName, out atlas);
		return atlas;
	}

	public void Clear()
	{
		atlasList.Clear();
	}
}
