// Stand-in for NGUI's NGUITools (NGUI is not in the repository): helpers on the object hierarchy.
using UnityEngine;

public static class NGUITools
{
	// A new child (a copy of the prefab, or a blank object) at the parent's origin, in its layer, at unit scale.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = prefab != null ? (GameObject)Object.Instantiate(prefab) : new GameObject();
		if (prefab != null) go.name = prefab.name;
		if (parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	public static GameObject AddChild(GameObject parent) { return AddChild(parent, null); }
}
