/*
 * Loads icon atlases from asset bundles and caches them by atlas name. LoadAtlas first makes sure
 * the database asset is present, loading its bundle when it is not. It then maps each character
 * name to an atlas name through that database, loads each distinct bundle in turn and stores the
 * UIAtlas found on the bundle's GameObject. AtlasFromCardName only looks atlases up in that cache,
 * so it returns null for any atlas that has not been loaded yet. ClearAtlas destroys every cached
 * atlas and its texture.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IconAtlasLoader : MonoBehaviour {
	#region Constants
	const string Local_Atlas_Path = "Assets/Project/Atlas/iconlist/";
	const string Local_Database_Path = "Assets/Project/Textures/Card/iconlist/IconAtlasDataBase.asset";
	const string AssetBundle_Path = "Card/iconlist/";
	const string AssetBundle_Database_Path = "IconAtlasDataBase.ast";
	const string IconExtension = "_iconlist";
	#endregion

	#region MonoBehaviour members
	void OnDestroy() {
	}
	#endregion

	#region Member variables
	[SerializeField] IconAssetInner atlasDataBase;
	/// <summary>
	/// Keyed by atlas name, not by character name, so several characters can share one entry.
	/// </summary>
	Dictionary<string , UIAtlas> atlasList = new Dictionary<string, UIAtlas>();
	#endregion

	#region Public methods

	/// <summary>
	/// キャラ名からUIAtlasクラスを読み込んできてくれるメソッド
	/// ※Database.assetに、登録されていないキャラ名の場合は読み込みできません
	/// </summary>
	/// <param name="characterName">Character name.</param>
	public IEnumerator LoadAtlas( string[] characterName ) {
		// Reuses the database when the manager already holds its bundle; otherwise
		// DatabaseLoadAssetBundle loads it before any name lookup runs.
		atlasDataBase = AssetBundleManager.Instance.GetMainAsset(AssetBundle_Database_Path, typeof(IconAssetInner)) as IconAssetInner;
		if(atlasDataBase == null)
			yield return StartCoroutine(DatabaseLoadAssetBundle());

		yield return StartCoroutine( AtlasLoadAssetBundle(characterName, atlasList));
	}

	/// <summary>
	/// キャラ名からキャッシュしてある、格納済みのUIAtlasを探し出してきてくれるメソッド
	/// </summary>
	/// <returns>The from card name.</returns>
	/// <param name="characterName">Character name.</param>
	public UIAtlas AtlasFromCardName( string characterName ) {

		string atlasName = AtlasNameFromCardName(characterName);
		if( !atlasList.ContainsKey(atlasName)) {
			MBEDebug.LogWarning("AtlasFromCardName:NotFind:" + characterName );
			return null;
		}

		return atlasList[atlasName];
	}

	/// <summary>
	/// AtlasList全地を初期化してくれるメソッド
	/// </summary>
	public void ClearAtlas() {
		foreach( KeyValuePair<string, UIAtlas> atlas in atlasList ) {
			// The texture is reached through the atlas, so it is destroyed first; passing true
			// lets DestroyImmediate remove loaded assets.
			DestroyImmediate( atlas.Value.spriteMaterial.mainTexture, true );
			DestroyImmediate( atlas.Value , true );
		}
		atlasList.Clear();
	}

	string AtlasNameFromCardName( string characterName ) {
		string name = string.Empty;
		if( atlasDataBase == null ) {
			MBEDebug.LogError("IconAtlasLoader no Load");
			return name;
		}

		// Each entry is split on '.', its first part is compared with the character name plus the
		// suffix, and its last part is taken as the atlas name. For example, the entry
		// "abc_iconlist.x.atlas1" matches the name "abc" and yields "atlas1". An unmatched name
		// returns the empty string.
		foreach( string str in atlasDataBase.atlasDataBase ) {
			string[] dataString = str.Split('.');
			if( (characterName + IconExtension ) == dataString[0] ) {
				name = dataString[dataString.Length -1];
				break;
			}
		}

		return name;
	}

	IEnumerator AtlasLoadAssetBundle( string[] characterName, Dictionary<string, UIAtlas> tempList ) {
		List<string> atlasBox = new List<string>();

		foreach( string name in characterName ) {
			string atlName = AtlasNameFromCardName( name );
			// Drops duplicates and names with no database entry, so each bundle is requested only
			// once.
			if( atlasBox.Contains(atlName) == false && atlName != string.Empty ) {
				atlasBox.Add( atlName );
			}
		}

		string atlasPath = string.Empty;

		foreach( string str in atlasBox ) {
			atlasPath = AssetBundle_Path + str + ".ast";

			yield return StartCoroutine(AssetBundleManager.Instance.LoadInvoled( atlasPath, str, typeof(GameObject) ));
		}

		GetAtlasLoadAssetBundle( atlasBox.ToArray(), tempList );
	}

	void GetAtlasLoadAssetBundle( string[] atlasNames, Dictionary<string, UIAtlas> tempList ) {
		foreach( string atlasName in atlasNames ) {
			string name = atlasName;
			// Atlases already in the cache are skipped, which also keeps Dictionary.Add from
			// failing on a repeated key.
			if( tempList.ContainsKey( name ) ) {
				continue;
			}

			var atlasPath = AssetBundle_Path + name + ".ast";
			var temp = AssetBundleManager.Instance.GetAsset(atlasPath, name, typeof(GameObject)) as GameObject;
			if( temp == null ) {
				MBEDebug.Log( "GameObject:" + name + ":path:" + AssetBundle_Path + name );
				continue;
			}

			var cpm = temp.GetComponent<UIAtlas>();
			if( cpm == null ) {
				MBEDebug.Log( "GetAssetError:" + name + ":path:" + AssetBundle_Path + name );
				continue;
			}

			tempList.Add(name , cpm );
		}
	}

	IEnumerator DatabaseLoadAssetBundle() {
		yield return StartCoroutine(AssetBundleManager.Instance.LoadSingle( AssetBundle_Database_Path, typeof( IconAssetInner ), false ));
		atlasDataBase = AssetBundleManager.Instance.GetMainAsset( AssetBundle_Database_Path, typeof( IconAssetInner ) ) as IconAssetInner;

		if( atlasDataBase == null ) {
			MBEDebug.Log( "NotDatabase" );
		}
	}
	#endregion
}
