/*
 * Swaps the texture shown by a sibling UITexture for one loaded at runtime, either from an asset
 * bundle through AssetBundleManager or by download with a LocalCache copy. Awake must run first:
 * it caches the UITexture and its starting texture, which Load and WWWPNGTexture put back before
 * loading so that a failed load leaves the default showing. The loaders are coroutines and must be
 * run with StartCoroutine.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("Volt/Texture/TextureLoader")]
public class TextureLoader : MonoBehaviour
{
	Texture defaultTexture = null;
	UITexture myTexture = null;

	public UITexture Texture
	{
		get
		{
			return myTexture;
		}
	}
	
	/// <summary>
	/// エディター用
	/// </summary>
	void Awake()
	{
		myTexture = GetComponent<UITexture>();
		if(myTexture != null)
		{
			defaultTexture = myTexture.mainTexture;
		}
	}
	
	/// <summary>
	/// リソースロード
	/// </summary>
	public IEnumerator Load(string texturePath,bool isResize = false)
	{
		// Resetting first means a failed or missing asset leaves the default image rather than the
		// previous one.
		myTexture.mainTexture = defaultTexture;

		Texture2D loadTexture = null;
		
		string path = texturePath + ".ast";
		
		AssetBundleManager assetMgr = AssetBundleManager.Instance;
		
		// Waits for the bundle to finish loading before the asset is read from the manager.
		yield return StartCoroutine( assetMgr.LoadSingle( path, typeof(Texture2D), true) );
		
		loadTexture = assetMgr.GetMainAsset(path, typeof(Texture2D)) as Texture2D;

		if(loadTexture != null)
		{
			myTexture.mainTexture  = loadTexture;
			if(isResize)
			{
				myTexture.MakePixelPerfect();
			}
		}
		
	}
	/// <summary>
	/// リソースロード複数アトラス対応
	/// </summary>
	public IEnumerator LoadByMultiPack(string texturePath, string resName, bool isResize = false)
	{
		// This variant does not reset to the default, so on failure the current texture stays.
		Texture2D loadTexture = null;
		
		string path = texturePath + ".ast";
		
		yield return StartCoroutine( AssetBundleManager.Instance.LoadAll(path) );
		
		// resName picks one texture out of a bundle that holds several.
		loadTexture = AssetBundleManager.Instance.GetAsset(path, resName, typeof(Texture2D)) as Texture2D;
		
		if(loadTexture != null)
		{
			myTexture.mainTexture  = loadTexture;
			if(isResize)
			{
				myTexture.MakePixelPerfect();
			}
		}
	}
	
	
	/// <summary>
	/// テクスチャダウンロードロード
	/// </summary>
	public IEnumerator WWWPNGTexture(string resourcePath,bool isResize = false)
	{
		myTexture.mainTexture = defaultTexture;
		
		// A 1024x1024 ARGB32 copy cached under resourcePath is used when present, skipping the
		// download.
		Texture2D tex = LocalCache.getInstance.getTemporaryTexture(resourcePath,1024, 1024, false, TextureFormat.ARGB32, false);
		if ( tex == null )
		{
			string version_path = string.Empty;
			// When a resource version is set, it becomes a folder level in the download path.
			if(!string.IsNullOrEmpty(GameDataCache.AppInfo.resourceVersion))
			{
				version_path = GameDataCache.AppInfo.resourceVersion + "/";
			}

			//同じものがなければWWWを使って取得する
			string url = "http://res.game.example/" + version_path + "img/" + resourcePath + ".png";
			
			WWW w = new WWW(url);
			
			yield return w;

			if (w.error != null)
			{
				RENTEVANDebug.LogError("△△△WWWPNGTexture error = "+w.error);
			}
			else if( w != null && w.bytes != null)
			{
				// The downloaded bytes are stored in LocalCache and the texture it returns is
				// shown, so the next call for the same path finds it in the cache.
				tex = LocalCache.getInstance.setTemporaryTexture(resourcePath, w.bytes, 1024, 1024, false, TextureFormat.ARGB32, false);
			}
			
			// メモリーリーク対策
			w.Dispose();
			w = null;
		}
		
		if(tex != null)
		{
			myTexture.mainTexture  = tex;
			if(isResize)
			{
				myTexture.MakePixelPerfect();
			}
		}
	}
	
	/// <summary>
	/// サイズ変更
	/// </summary>
	public void resizeTexture(int width, int height)
	{
		if ( myTexture != null )
		{
			myTexture.width = width;
			myTexture.height = height;
		}
	}
	/// <summary>
	/// サイズ変更
	/// </summary>
	public void MakePixelPerfect()
	{
		if ( myTexture != null )
		{
			myTexture.MakePixelPerfect();
		}
	}

	/// <summary>
	/// Textureの横幅を取得する
	/// </summary>
	public float getTextureWidth()
	{
		if ( myTexture != null )
		{
			return myTexture.width;
		}
		
		// とりあえずエラーにならないように1
		return 1f;
	}
	
	/// <summary>
	/// Textureの縦幅を取得する
	/// </summary>
	public float getTextureHeight()
	{
		if ( myTexture != null )
		{
			return myTexture.height;
		}
		
		// とりあえずエラーにならないように1
		return 1f;
	}
}
