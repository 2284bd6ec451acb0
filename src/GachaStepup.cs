/*
 * Drives one step-up gacha panel. A map from shop ID to GachaShopInfo is filled by initialize and
 * setUp, and changeInfo switches which entry is shown. changeDrawInformation rewrites the banner,
 * count sprite, price, the step text (for example set 2, now 3, max 5 gives "2週目 3/5") and the
 * beginner period, then textDrawAreaChange turns on one table/background pair. Height reads
 * whichever pair is active. Button handlers act only while a current shop is set, and they hand
 * off to delegates held by GachaUIBase or to the web-view callback.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GachaStepup : GachaUIBase 
{
	/// <summary>
	/// buy_count is appended to this prefix, so a buy_count of 3 selects sprite "btn_raretext_3".
	/// </summary>
	private const string TURN_COUNT_SPRITE_NAME = "btn_raretext_";

	private System.Action webViewClose; //! webViewを閉じる際に呼ばれる関数

	/// <summary>
	/// Invoked directly by onPushWebView, so it must be assigned through WebViewOpenFunction before
	/// that button can be pressed.
	/// </summary>
	private System.Action<string> webViewOpen; //! webViewを開く際に呼ばれる関数

	[SerializeField]
	private TextureLoader topTexture; //! ガチャ上部の画像

	[SerializeField]
	private UISprite gachaTurnCount; //! ガチャの現在排出画像

	[SerializeField]
	private UILabel priceLabel; //! ガチャに消費するお金。宝石以外の場合に書き換える

	[SerializeField]
	private UILabel stepInfoLabel; //! ステップガチャのインフォメーション

	[SerializeField]
	private UILabel textLabel; //! ガチャの文章

	[SerializeField]
	private UILabel limitTimeLabel; //! ガチャの提供期間

	[SerializeField]
	private UnityEngine.GameObject shortTable; //! ガチャの下に資源などがあるときのテーブル

	[SerializeField]
	private UIWidget shortBackGround; //! ガチャの文章の背景グラフィック

	[SerializeField]
	private UnityEngine.GameObject longTable; //! ガチャの下に資源などがないときのテーブル

	[SerializeField]
	private UIWidget longBackGround; //! ガチャの文章の背景グラフィック

	[SerializeField]
	private UnityEngine.GameObject shortLimitTable; //! ガチャの下に資源などがあるときのテーブル

	[SerializeField]
	private UIWidget shortLimitBackGround; //! ガチャの文章の背景グラフィック

	[SerializeField]
	private UnityEngine.GameObject longLimitTable; //! ガチャの下に資源などがないときのテーブル

	[SerializeField]
	private UIWidget longLimitBackGround; //! ガチャの文章の背景グラフィック

	[SerializeField]
	private UnityEngine.GameObject bottom; //! ガチャの文章などを配置しているアンカー

	[SerializeField]
	private UnityEngine.GameObject middle; //! ガチャの文章などを配置しているアンカー

	[SerializeField]
	private UnityEngine.GameObject limit; //! ガチャの文章などを配置しているアンカー

	/// <summary>
	/// The current shop entry. Each onPush handler does nothing while this is null.
	/// </summary>
	[SerializeField]
	private GachaShopInfo nowInfo;
	public GachaShopInfo NowShopInfo
	{
		get
		{
			return this.nowInfo;
		}
		set
		{
			this.nowInfo = value;
		}
	}

	/// <summary>
	/// Local positions for the bottom anchor, and for the limit anchor in the TIME variants, chosen
	/// in textDrawAreaChange. With explanation text the anchor sits lower (-82, or -130 for
	/// beginner) than without text (60, or 6 for beginner).
	/// </summary>
	private readonly Vector3 TEXT_NON_AREA_POS = new Vector3(0.0f, 60.0f); //! 文字の大きさが小さいとき

	private readonly Vector3 TEXT_AREA_POS = new Vector3(0.0f, -82.0f); //! 文字の大きさが大きい時

	private readonly Vector3 TEXT_BEGINNER_NON_AREA_POS = new Vector3(0.0f, 6.0f); //! 文字の大きさが小さいとき

	private readonly Vector3 TEXT_BEGINNER_AREA_POS = new Vector3(0.0f, -130.0f); //! 文字の大きさが大きい時

	private readonly Vector3 TEXT_TIME_BEGINNER_POS = new Vector3(0.0f, 14.0f); //! 文字の大きさが大きい時

	private readonly Vector3 TEXT_TIME_BEGINNER_AREA_POS = new Vector3(0.0f, -125.0f); //! 文字の大きさが大きい時

	/// <summary>
	/// ステップガチャのIDに紐付いた対応するガチャ情報をマップする。
	/// </summary>
	private Dictionary<uint, GachaShopInfo> stepupGroup = new Dictionary<uint, GachaShopInfo>();
	/// <summary>
	/// Checks the backgrounds in a fixed order (long, short, shortLimit) and falls back to
	/// longLimit without testing it, then adds 20. For example, an active longBackGround of height
	/// 300 yields 320.
	/// </summary>
	public override int Height
	{
		get
		{
			int height = 0;
			if(this.longBackGround.gameObject.activeSelf)
			{
				height = this.longBackGround.height+20;
			}
			else if(this.shortBackGround.gameObject.activeSelf)
			{
				height = this.shortBackGround.height+20;
			}
			else if(this.shortLimitBackGround.gameObject.activeSelf)
			{
				height = this.shortLimitBackGround.height+20;
			}
			else
			{
				height = this.longLimitBackGround.height+20;
			}
			return height;
		}
	}

	public System.Action WebViewCloseFunction
	{
		set{ this.webViewClose = value; }
	}
	
	public System.Action<string> WebViewOpenFunction
	{
		set { this.webViewOpen = value; }
	}
	/// <summary>
	/// ガチャ情報を初期化し、表示を取得する。
	/// </summary>
	public void initialize(GachaShopInfo info, int now, int max, int set)
	{
		// Dictionary.Add throws on a duplicate lotteryshop_id, so each shop ID can be registered
		// only once across initialize and setUp.
		this.stepupGroup.Add(info.lotteryshop_id, info);

		this.NowShopInfo = info;

		// Passing false skips the banner texture load on this first draw.
		this.changeDrawInformation( this.NowShopInfo, now, max, set, false );
	}

	/// <summary>
	/// Registers another step's shop info without redrawing; changeInfo can switch only to IDs
	/// added here or in initialize.
	/// </summary>
	public void setUp(GachaShopInfo info)
	{
		this.stepupGroup.Add(info.lotteryshop_id, info);
	}

	/// <summary>
	/// 表示されているガチャの情報を変更する。
	/// </summary>
	public void changeInfo(uint shopId, int now, int max, int set)
	{
		if(!this.stepupGroup.ContainsKey(shopId))
		{
			// An unknown ID logs an error and leaves the current shop and display unchanged.
			MBEDebug.LogError( "not shopId:" +shopId );
			return;
		}

		this.NowShopInfo = this.stepupGroup[shopId];

		// Passing true reloads the banner texture for the newly selected step.
		this.changeDrawInformation( this.NowShopInfo, now, max, set, true );
	}
	
	public void onPushGachaOffer()
	{
		if(this.NowShopInfo != null)
		{
			this.pushGachaOffer(this.NowShopInfo);
		}
	}
	
	public void onPushGachaInfo()
	{
		if(this.NowShopInfo != null)
		{
			this.pushGachaInfo(this.NowShopInfo);            
		}
	}

	/// <summary>
	/// The stone count is compared with the current price. A shortage goes to the shortage
	/// callback; otherwise the confirm delegate is called with isMulti false, so GachaConfirmFunc
	/// must already be set.
	/// </summary>
	public void onPushGachaDraw()
	{
		if(this.NowShopInfo != null)
		{
			//石が足りないか
			if(GameDataCache.getStoneNum() < this.NowShopInfo.price)
			{
				this.onShortageInfo(this.NowShopInfo);
			}
			else
			{
				this.gachaConfirmFunc(this.NowShopInfo, false);
			}
		}
	}

	public void onPushWebView()
	{
		//情報表示ボタンが押されました
		if(this.NowShopInfo != null)
		{
			// Opens the web view at the current shop's step_res_url.
			this.webViewOpen(this.NowShopInfo.step_res_url);
		}
	}

	//! ガチャ情報を更新する関数
	private void changeDrawInformation(GachaShopInfo info, int nowStep, int maxStep, int set, bool isTextureLoad = true)
	{
		//! 画像 --
		if(isTextureLoad)
		{
			// The texture is requested as a coroutine under "bn/" and arrives after this method
			// returns.
			StartCoroutine(this.topTexture.WWWPNGTexture("bn/"+info.resource));
		}

		//! ガチャ情報的なやつ
		this.gachaTurnCount.spriteName = TURN_COUNT_SPRITE_NAME + info.buy_count.ToString();
		// MakePixelPerfect resizes the sprite to match the newly chosen sprite.
		this.gachaTurnCount.MakePixelPerfect();

		//! 消費金額変更
		this.priceLabel.text =info.price+"個";

		//! ステップ情報変更
		this.stepInfoLabel.text = "現在のステップ：" + (set > 0 ? (set + "週目 ") : string.Empty) + nowStep + "/" + maxStep;

		//! 期間抽選かチェック
		bool isBegginer = false;

		//! ビギナーかどうかのチェックを行う
		if(info.beginner_start_time > 0 && info.beginner_end_time > 0)
		{
			// Counts as beginner only when both period times are nonzero. Otherwise limitTimeLabel
			// keeps its old text, but textDrawAreaChange hides the limit anchor.
			isBegginer = true;
			this.limitTimeLabel.text = this.beginnerTimeValueForString(info.beginner_start_time, info.beginner_end_time);
		}

		//! 文章なんで
		this.textDrawAreaChange(info.explanation, isBegginer);
	}

	//! ガチャ説明文のエリアを文字の長さによって書き換える
	private void textDrawAreaChange(string text, bool isBegginer)
	{
		// explanation must not be null, because its Length is read here.
		if(text.Length > 0)
		{
			// With text present, the middle anchor is shown, and the long layout (the limit
			// variant for beginners) is used.
			this.middle.SetActive(true);
			this.textLabel.text = text;

			if(isBegginer)
			{
				//! 基底テーブルオン
				this.shortTable.SetActive(false);
				this.shortBackGround.gameObject.SetActive(false);
				this.longTable.SetActive(false);
				this.longBackGround.gameObject.SetActive(false);
				this.shortLimitTable.SetActive(false);
				this.shortLimitBackGround.gameObject.SetActive(false);				
				// In every branch exactly one of the four table/background pairs ends up active;
				// Height depends on this.
				this.longLimitTable.SetActive(true);
				this.longLimitBackGround.gameObject.SetActive(true);
				this.bottom.transform.localPosition = this.TEXT_BEGINNER_AREA_POS;
				// The period anchor is shown only for beginners: at -125 when there is text, and
				// at 14 when there is none.
				this.limit.SetActive(true);
				this.limit.transform.localPosition = this.TEXT_TIME_BEGINNER_AREA_POS;
			}
			else
			{
				//! 基底テーブルオン
				this.shortTable.SetActive(false);
				this.shortBackGround.gameObject.SetActive(false);
				this.longTable.SetActive(true);
				this.longBackGround.gameObject.SetActive(true);
				this.shortLimitTable.SetActive(false);
				this.shortLimitBackGround.gameObject.SetActive(false);				
				this.longLimitTable.SetActive(false);
				this.longLimitBackGround.gameObject.SetActive(false);
				this.bottom.transform.localPosition = this.TEXT_AREA_POS;
				this.limit.SetActive(false);
			}
		}
		else
		{
			this.middle.SetActive(false);
			// Writing the empty string clears any explanation left over from the previous step.
			this.textLabel.text = text;

			if(isBegginer)
			{
				//! 基底テーブルオン
				this.shortTable.SetActive(false);
				this.shortBackGround.gameObject.SetActive(false);
				this.longTable.SetActive(false);
				this.longBackGround.gameObject.SetActive(false);
				this.shortLimitTable.SetActive(true);
				this.shortLimitBackGround.gameObject.SetActive(true);
				this.longLimitTable.SetActive(false);
				this.longLimitBackGround.gameObject.SetActive(false);
				this.bottom.transform.localPosition = this.TEXT_BEGINNER_NON_AREA_POS;
				this.limit.SetActive(true);
				this.limit.transform.localPosition = this.TEXT_TIME_BEGINNER_POS;
			}
			else
			{
				//! 基底テーブルオン
				this.shortTable.SetActive(true);
				// No text and not a beginner selects the short pair and moves the bottom anchor up
				// to y 60.
				this.shortBackGround.gameObject.SetActive(true);
				this.longTable.SetActive(false);
				this.longBackGround.gameObject.SetActive(false);
				this.shortLimitTable.SetActive(false);
				this.shortLimitBackGround.gameObject.SetActive(false);				
				this.longLimitTable.SetActive(false);
				this.longLimitBackGround.gameObject.SetActive(false);				
				this.bottom.transform.localPosition = this.TEXT_NON_AREA_POS;
				this.limit.SetActive(false);
			}
		}

	}
}
