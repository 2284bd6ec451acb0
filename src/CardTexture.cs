/*
 * Shows a card image on a sibling UITexture by loading a Texture2D from an asset bundle whose path
 * is built from the card name and the image type. Awake caches the UITexture and keeps its initial
 * texture as the default. Load waits for any earlier load on this component, optionally shows the
 * default, fetches through AssetBundleManager and swaps the result in when one comes back. The
 * isLoading flag is the state shared by the Load overloads and OnDisable.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// カード画像表示用スクリプト。
/// </summary>

[RequireComponent (typeof (UITexture))]
[AddComponentMenu("Volt/Texture/Card Texture")]
public class CardTexture : MonoBehaviour
{

	/// <summary>
	/// 画像の種類
	/// </summary>
	public enum CardType
	{
		Full = 0,
		Bust = 1,
		Battle = 2,
		Deck = 3,
		Failure = 4,
		Iconskill = 5,
		Eyeline = 6,
		Enemy = 7,
	}

	/// <summary>
	/// フラグ：Loadで対象をデフォルト画像へと変更します。
	/// </summary>
	public bool defaultOnLoad = true;

	/// <summary>
	/// カードのタイプ
	/// </summary>
	public CardType cardType;

	/// <summary>
	/// カードの名前
	/// </summary>
	public string cardName;
	
	/// <summary>
	/// 表示対象のUITextureを取得します
	/// </summary>
	public UITexture Texture {
		get {
			return texture;
		}
	}


	/// <summary>
	/// タイプ名
	/// </summary>
	public string CardTypeName {
		get {
			return CardTypeToName( cardType );
		}
	}

	/// <summary>
	/// Inverse of CardTypeToName for the seven named types. Any other string logs an error and
	/// returns Full.
	/// </summary>
	public static CardTexture.CardType CardTypeNameToEnum( string name ) {
		CardTexture.CardType res = CardType.Full;
		switch ( name ) {
		case "full":
			{
				res = CardTexture.CardType.Full;
				break;
			}
		case "bust":
			{
				res = CardTexture.CardType.Bust;
				break;
			}
		case "iconbattle":
			{
				res = CardTexture.CardType.Battle;
				break;
			}
		case "deck":
			{
				res = CardTexture.CardType.Deck;
				break;
			}
		case "failure":
			{
				res = CardTexture.CardType.Failure;
				break;
			}
        case "iconskill":
            {
                res = CardTexture.CardType.Iconskill;
                break;
            }
        case "eyeline":
            {
                res = CardTexture.CardType.Eyeline;
                break;
            }
		default:
			{
				MBEDebug.LogError( "invalid card type name " + name );
				break;
			}
		}
		return res;
	}

	/// <summary>
	/// Enemy has no case here, so it maps to string.Empty.
	/// </summary>
	public static string CardTypeToName( CardTexture.CardType type ) {
		string res = string.Empty;
		switch ( type ) {
		case CardTexture.CardType.Full:
			{
				res = "full";
				break;
			}
		case CardTexture.CardType.Bust:
			{
				res = "bust";
				break;
			}
		case CardTexture.CardType.Battle:
			{
				res = "iconbattle";
				break;
			}
		case CardTexture.CardType.Deck:
			{
				res = "deck";
				break;
			}
		case CardTexture.CardType.Failure:
			{
				res = "failure";
				break;
			}
        case CardTexture.CardType.Iconskill:
            {
                res = "iconskill";
                break;
            }
        case CardTexture.CardType.Eyeline:
            {
                res = "eyeline";
                break;
            }
		}
		return res;
	}

    /// <summary>
    /// This overload is not an iterator, so the three fields are set at call time. The returned
    /// enumerator does the loading only once it is run, for example through StartCoroutine.
    /// </summary>
    public IEnumerator Load(string name, CardType type, bool useDefault = true)
    {
        cardName = name;
        cardType = type;
		defaultOnLoad = useDefault;
		return Load();
    }

    /// <summary>
    /// Waits for a bundle load in progress so this target is applied after it, but does not set
    /// isLoading itself. A null target is logged and still assigned.
    /// </summary>
    public IEnumerator Load( Texture target ) {
        while ( isLoading ) yield return null;
		if ( target == null ) {
			MBEDebug.LogError( "target is null" + this.gameObject.name );
		}
        texture.mainTexture = target;
	}

	/// <summary>
	/// 画像のロードを行います。
	/// defaultOnLoad == true の場合、ロード前処理としてデフォルト画像に戻します。
	/// </summary>
	public IEnumerator Load()
	{
		while ( isLoading ) yield return null;
		// Set before the first yield, so a second Load started meanwhile waits in the loop above.
		// Each exit path below clears the flag.
		isLoading = true;
		if(defaultOnLoad == true)
		{
			texture.mainTexture = defaultTexture;
		}
		Texture2D loadTexture = null;	
		
		// A null name ends the load here, leaving the default or current texture.
		if ( cardName == null ) {
			isLoading = false;
			yield break;
		}
		
		// For name abc and type Bust the path is Card/bust/abc_bust.ast, the same string
		// getAssetBundlePath builds.
		string path = "Card/" + CardTypeName + "/" + cardName + "_" + CardTypeName+ ".ast";

		AssetBundleManager assetMgr = AssetBundleManager.Instance;
		yield return StartCoroutine(assetMgr.LoadSingle(path, typeof(Texture2D), true));
		loadTexture = assetMgr.GetMainAsset(path, typeof(Texture2D)) as Texture2D;

		// When nothing comes back, the texture stays as it was before the fetch, which is the
		// default if defaultOnLoad was true.
		if (loadTexture != null)
		{
			texture.mainTexture = (Texture)loadTexture;
		}
		isLoading = false;
	}

	/// <summary>
	/// カードデータをアンロード。
	/// </summary>
	/// <param name="isDestory">フラグ：アンロードと同時に、カードデータを参照するテクスチャを削除する。</param>
	public void UnLoadCardTexture(bool isDestory = true)
	{
		// The path is rebuilt from cardName and cardType, so both must still hold the values of
		// the matching load for the right entry to be released.
		MBEDebug.Log("[CardTexture] unloadCardTexture");

		//  リソースのパスを作成
		string resourcePath = "Card/" + CardTypeName + "/" + cardName + "_" + CardTypeName + ".ast";
		
		//  リソースのアンロード
		AssetBundleManager.Instance.deleteLoadedResourcesSingle(resourcePath, typeof(Texture2D));
		
		if(texture != null && isDestory == true)
		{
			// Destroys whatever texture is currently assigned, with asset destruction allowed, not
			// necessarily the one that was loaded. The shared default texture is never destroyed.
			if (texture.mainTexture != defaultTexture)
			{
				DestroyImmediate(texture.mainTexture, true);
			}
			texture.mainTexture = null;
		}
	}

	public void changeDefaultTexture()
	{
		if (texture != null)
		{
			//  デフォルトテクスチャに更新し直し
			texture.mainTexture = defaultTexture;
		}
	}

	void Awake()
	{
		// The texture present at Awake becomes the default that Load, changeDefaultTexture and
		// UnLoadCardTexture fall back to.
		texture = GetComponent<UITexture>();
		if (texture != null)
		{
			//  デフォルトテクスチャを保存
			defaultTexture = texture.mainTexture;
		}
	}
	
	void OnDisable()
	{
		// Deactivating the object stops the bundle load that Load runs on this component, so the
		// flag is cleared for the next Load.
		isLoading = false;
	}

	void Start()
	{
		// With loadOnStart set, the serialized cardName and cardType are loaded once at startup.
		if( loadOnStart )
		{
			StartCoroutine(Load());
		}
	}
	public static string getAssetBundlePath(string resource, CardType type)
	{
		return "Card/" + CardTypeToName( type ) + "/" + resource + "_" + CardTypeToName( type ) + ".ast";
	}

    private bool isLoading;
    public bool loadOnStart;
    private Texture defaultTexture;

	/// <summary>
	/// 対象のGameObject用変数を定義しておきます
	/// 初期化に使用するのでGetComponentしない
	/// </summary>
	private UITexture texture;
	private static Dictionary<string, int> arp;	//mastertexture を管理する
}
