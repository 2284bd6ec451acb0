/*
 * Loads the footer button atlas from an asset bundle, then applies downloaded header and footer
 * data to the six footer icons and raises a completion flag. OnFinishedDownload starts
 * setPamarameter, which first waits for loadAtlas (and so atlasLoadAssetBundle) to finish, so each
 * icon is configured with whatever atlas reference was resolved by then. Per-situation data is
 * handed to each icon before its setParameter call, because the base setParameter immediately
 * calls changeSituation, which reads that data. Lookups of icon transforms and of the tutorial tap
 * object go to the shared FooterIconManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GallerexGlobal.Data;

public class Footer : MonoBehaviour 
{

	/// <summary>
	/// These values are used as indexes into DLdata.iconData, HOME = 0 through GACHA = 5, so
	/// iconData needs at least six entries in this order.
	/// </summary>
	private enum IconType
	{
		HOME = 0,
		QUEST,
		UNIT,
		TRADE,
		OTHER,
		GACHA,
	}

	private const string	ATLAS_NAME	= "FooterButtonAtlas";			// ロードするアトラス名
	private const string	LOCAL_ATLAS_PATH = "Assets/Project/Atlas/Home/Footer/FooterButtonAtlas/";	// 取得アトラスのプレハブのパス
	private const string	ASSETBUNDLE_ATLAS_PATH = "Home/";	// AssetBundle 取得アトラスのプレハブのパス

	public FooterIconManager iconManager;	//フッダーを管理するやつ
	public FooterHomeIcon home;				//ホームボタン
	public FooterQuestIcon quest;			//くえすとのボタン
	public FooterGachaIcon gacha;			//ガチャのボタン
	public FooterTradeIcon trade;			//あきんどのボタン
	public FooterOtherIcon other;			//そのほかのボタン
	public FooterUnitIcon unit;				//ユニットのボタン

	UIAtlas atlas;							//アトラスへの参照
	public bool isFinished = false;			//ぜんぶ処理が終わったかどうか

	//外部に公開するプロパティ
	public bool endConnect
	{
		private set
		{
			this.isFinished = value;
		}
		get
		{
			return isFinished;
		}
	}

	/// <summary>
	/// 通信終了を待ち受けるメソッド
	/// </summary>
	public void OnFinishedDownload (HeaderFooterData DLdata)
	{
		StartCoroutine(this.setPamarameter(DLdata));
	}

	/// <summary>
	/// アトラスを読み込むコルーチン
	/// </summary>
	public IEnumerator loadAtlas()
	{
		yield return StartCoroutine(atlasLoadAssetBundle());
	}


	/// <summary>
	/// パラメーターをセットするコルーチン
	/// </summary>
	public IEnumerator setPamarameter(HeaderFooterData DLdata)
	{
		yield return StartCoroutine(this.loadAtlas());

		if (DLdata != null && DLdata.iconData != null)
		{
            // This must run before the setParameter calls below, since changeSituation returns
            // early while an icon's multiData is still null.
            if (DLdata.multiIconData != null) {
                home.MultiData = DLdata.multiIconData.home;
                quest.MultiData = DLdata.multiIconData.quest;
                unit.MultiData = DLdata.multiIconData.unit;
                trade.MultiData = DLdata.multiIconData.trade;
                other.MultiData = DLdata.multiIconData.other;
                gacha.MultiData = DLdata.multiIconData.gacha;
            }

            home.setParameter(DLdata.iconData[(int)IconType.HOME], atlas, iconManager);
			quest.setParameter(DLdata.iconData[(int)IconType.QUEST], atlas, iconManager);
			unit.setParameter(DLdata.iconData[(int)IconType.UNIT], atlas, iconManager);
			trade.setParameter(DLdata.iconData[(int)IconType.TRADE], atlas, iconManager);
			other.setParameter(DLdata.iconData[(int)IconType.OTHER], atlas, iconManager);
			gacha.setParameter(DLdata.iconData[(int)IconType.GACHA], atlas, iconManager);
			StartCoroutine(other.UpdateAutoMissionCount()); //パラメータの設定が終わったあとに状況の更新が入ってしまうため、ここでUpdateを挟む。
		}
		// The flag is set even when DLdata or its iconData is null, so
		// HeaderAndFooterScene.waitConnect does not keep waiting on the footer.
		this.endConnect = true;
	}

	/// <summary>
	/// アトラスをアセットから取得するコルーチン
	/// </summary>
	public IEnumerator atlasLoadLocal()
	{
		MBEDebug.Log (LOCAL_ATLAS_PATH + ATLAS_NAME + ".prefab");
		// The path is LOCAL_ATLAS_PATH + ATLAS_NAME + ".prefab"; the as-cast leaves atlas null if
		// the loaded asset is not a UIAtlas.
		this.atlas = Resources.LoadAssetAtPath (LOCAL_ATLAS_PATH + ATLAS_NAME + ".prefab", typeof(UIAtlas)) as UIAtlas;
		yield return null;
	}

	/// <summary>
	/// アトラスをアセットから取得するコルーチン
	/// </summary>
	public IEnumerator atlasLoadAssetBundle()
	{
		yield return StartCoroutine (AssetBundleManager.Instance.LoadInvoled( ASSETBUNDLE_ATLAS_PATH + ATLAS_NAME + ".ast", ATLAS_NAME, typeof(GameObject)));
		GameObject g = AssetBundleManager.Instance.GetAsset( ASSETBUNDLE_ATLAS_PATH + ATLAS_NAME + ".ast", ATLAS_NAME, typeof(GameObject)) as GameObject;
		// When the bundle has no such asset, atlas keeps its previous value (null on first load)
		// and setPamarameter still goes on to configure the icons.
		if (g == null) {
			yield break;
		}

		this.atlas = g.GetComponent<UIAtlas>();
	}



	/// <summary>
	/// 指定したアイコンへの参照を返してくれます
	/// </summary>
	/// <returns>The transform.</returns>
	/// <param name="name">goの名前</param>
	public Transform getTransform(string name)
	{
		// Returns null when no icon's GameObject name matches.
		return this.iconManager.getTransform(name);
	}

	/// <summary>
	/// チュートリアルのタップ用のゲームオブジェクトを返してくれます
	/// </summary>
	/// <returns>The tutorial object.</returns>
	public Transform getTutorialObject()
	{
		return this.iconManager.getTutorialObject();
	}
}
