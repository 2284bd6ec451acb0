using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GallerexGlobal.Data;
using GallerexGlobal;


/// <summary>
/// ヘッダー、フッター付きシーンの基底クラス
/// </summary>
public class HeaderAndFooterScene : Scene 
{
	/// <summary>
	/// Header, footer, navigation bar and touch panel are shared by the screens built on this
	/// class.
	/// </summary>
	public Header header;				//ヘッダーのゲームオブジェクト
	public Footer footer;				//フッダーのゲームオブジェクト
	public NavigationBar navigateBar;	//ニュースとかネクストクエストに使うスクロールゲームオブジェクト
	public HeaderTouchPanal panal;		//タッチパネル(2011/06/29現在HeaderTouch部分のみ機能する)
	private bool endConnect = false;

	//  Use this for initialization
	protected sealed override void Initialize ()
	{
		//ヘッダー、フッターのタッチパネルの初期化
		this.panal.initialize();
	}
	/// <summary>
	/// ロードコルーチン
	/// </summary>
	protected override IEnumerator LoadCoroutine()
	{
		// The server is called only when nothing is cached yet.
		if (GameDataCache.HFData == null) {
			// waitを入れないとサーバエラーを起こす問題が確認された。
			yield return StartCoroutine (ConnectorManager.getInstance.waitDestroyByType ((int)ConnectorManager.ConnectorType.GRAY));
			SceneManager.Instance.multiLoad ((ulong)(ModelManagerStandard.SelectModels.MODEL_USER_STATUS
			                                        | ModelManagerStandard.SelectModels.MODEL_TEAM_LIST
			                                        | ModelManagerStandard.SelectModels.MODEL_ELECTRIC_GAGE
			                                        | ModelManagerStandard.SelectModels.MODEL_ACCOUNTING)
			);
			// A second wait so that HFData is filled before the UI is updated.
			yield return StartCoroutine (ConnectorManager.getInstance.waitDestroyByType ((int)ConnectorManager.ConnectorType.GRAY));
		}

		// If HFData is still null nothing is set, no endConnect flag turns true, and waitConnect
		// does not finish.
		this.updateHeaderFooterUI ();
	}

	/// <summary>
	/// キャッシュ済みのヘッダーフッター用データをUIに反映する。
	/// </summary>
	public void updateHeaderFooterUI()
	{
		if(GameDataCache.HFData != null)
		{
			// The header and scene flags are set at once; the footer's is set later, by its
			// coroutine after the atlas loads.
			this.header.OnFinishedDownload(GameDataCache.HFData);
			this.OnFinishedDownload(GameDataCache.HFData);
			this.footer.OnFinishedDownload(GameDataCache.HFData);
			CompCampaign.OnFinishedDownload (GameDataCache.HFData);
		}
	}
	

	/// <summary>
	/// シーンの終了コルーチン
	/// </summary>
	protected sealed override IEnumerator EndCoroutine()
	{
		//何もやることなし
		return null;
	}

	/// <summary>
	/// 定期的に動かす処理達
	/// </summary>
	void Update ()
	{
		//アップデートの時必要な処理はなし
	}


	/// <summary>
	/// Only marks the scene part done for waitConnect; result is not read.
	/// </summary>
	public void OnFinishedDownload(HeaderFooterData result)
	{
		endConnect = true;
	}


	/// <summary>
	/// NavigateBar（ニュースとか表示してるやつ）を非表示にする
	/// </summary>
	public void hiddenNavigateBar()
	{
		// Hidden until setNavigateMessage shows it again.
		this.navigateBar.gameObject.SetActive(false);
	}

	/// <summary>
	/// ニュース等をヘッダーフッダー付きのシーン上で更新する
	/// </summary>
	public void setNavigateMessage(string[] messages)
	{
		this.navigateBar.gameObject.SetActive(true);
		this.navigateBar.SetScrollMessage(messages, true);
	}

	public void setNavigateMessage(string message)
	{
		setNavigateMessage(new string[] { message });
	}

	/// <summary>
	/// ヘッダーの「石」の処理を更新する
	/// </summary>
	public void setAccountingStoneNum(int num)
	{
		this.header.setStorn(num);
	}

	/// <summary>
	/// ヘッダーの「電力」の処理
	/// </summary>


	//------------------------電力に関してほしい時やバトル終了後に行う処理-------------------
	/// <summary>
	/// moveGaugeByDateで時間経過による回復を行っていますが、クライアント上でゲージを増やすなどが必要になった場合、
	/// 電力値を再取得して変更やmoveGayguByDateを再通過することは禁止です。
	/// </summary>
	//もう最大の量(マックス)まで回復している(回復時間の取得に使われてたりするので最後のほうでしか使わない)
	public void staminaGaugeMax()
	{
		header.staminaGaugeMax();
	}

	//今のゲージが何なのかを得る
	public void setStaminaGauge(int now)
	{
		this.header.setStaminaGauge(now);
	}

	//今のゲージがマックスかどうか得る
	public bool isStaminaGaugeMax()
	{
		return header.isStaminaGaugeMax();
	}

	/// <summary>
	/// ヘッダーの「お金」の処理
	/// </summary>
	public void setMoney(int num)
	{
		header.setMoney(num);
	}

	public int getMoney()
	{
		return header.getMoney();
	}

	/// <summary>
	/// 指定したボタンのアイコンをフラッシュ状態にする
	/// </summary>
	/// <returns>The footer button icon.</returns>
	/// <param name="buttonName">Button name.</param>
	public void setFooterButtonIcon(string buttonName)
	{
		// E.g. "Quest" becomes "QuestIcon", which must match a FooterIcon GameObject name.
		buttonName += "Icon";
		this.footer.iconManager.onSwitch(buttonName);
	}

	/// <summary>
	/// footerの全ボタンのEnabledを設定する
	/// </summary>
	/// <param name="enable">If set to <c>true</c> enable.</param>
	public void setFooterButtonEnable(bool enable)
	{
		this.footer.iconManager.SetEnable(enable);
	}

	/// <summary>
	/// 指定したボタンのTransformを取得する
	/// </summary>
	/// <returns>The transform by button.</returns>
	/// <param name="name">Name.</param>
	public Transform getTransformByButton(string name)
	{
		return this.footer.getTransform(name);
	}

	/// <summary>
	/// チュートリアル使用予定のオブジェクト再生のためのゲームオブジェクトへの参照を返します
	/// </summary>
	/// <returns>The tutorial object.</returns>
	public Transform getTutorialObject()
	{
		return this.footer.getTutorialObject();
	}
	
	/// <summary>
	/// footerの全ボタンの状態を入力値によって変更する
	/// </summary>
	/// <param name="isLock">入力値</param>
	public void setFooterButtonLockState(bool isLock)
	{
		// Locked icons ignore presses entirely, unlike setFooterButtonEnable, which only blocks
		// the release.
		this.footer.iconManager.Lock = isLock;
	}

	
	//--------------------------統合GUIシーン---------------------------
	// Footer icon situation types (FooterIconData.IconData.type); DEFAULT is the plain icon.
	public static class HFButtonSituation
	{
		public const int DEFAULT = 1;
		public const int SITUATION4 = 4;
	}

	// 状況によるボタンの画像の切り替え
	public void setFooterButtonChangeSituation(string name, int type = 1)
	{
		//更新ボタンの画像名を生成
		name += "Icon";
		//SceneManagerから参照してFooterIconManagerのメソッドをコール
		this.footer.iconManager.changeSituation (name, type);
	}

	/// <summary>
	/// ヘッダー、フッターの処理がすべて終わるまで待つ
	/// </summary>
	public IEnumerator waitConnect()
	{
		// Checks once per frame until the scene, footer and header have all reported.
		while (!this.endConnect || !this.footer.endConnect || !this.header.endConnect)
		{
			yield return null;
		}
	}
}
