using UnityEngine;

/// <summary>
/// The icon atlas database asset: entries "cardname_iconlist.….atlasname" that tell which atlas
/// holds a card's icon (read by IconAtlasLoader).
/// </summary>
public class IconAssetInner : ScriptableObject
{
	public string[] atlasDataBase = new string[0];
}
