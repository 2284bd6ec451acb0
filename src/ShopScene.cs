/*
 * Runs the in-game shop screen: the top page, the age-gated real-money stone sale list, and
 * stone-priced stamina recovery and inventory extension. LoadCoroutine restores the monthly
 * purchase total and age bracket from PlayerPrefs, reloads shop data and assets, then opens either
 * the top page or, when staticPhase is SHOP_SALE, the age check. Screen changes run as coroutines
 * that reverse the "title" and section tweeners, swap the visible panel, and play them forward
 * again; isChangeAnimation keeps two transitions from overlapping, and backFunc is repointed at
 * each step so the back button undoes the current screen. Real-money purchases start in
 * saleItemBuy, are polled each frame in MovePlay, and are finished by buyPayItem.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;



public class ShopScene : Scene
{
	/// <summary>
	/// Phases for shopPhasse and nextShopPhase; staticPhase uses SHOP_SALE to make LoadCoroutine
	/// skip the top page.
	/// </summary>
	public enum SHOP_PHASE
	{
		SHOP_NONE = -1,
		SHOP_TOP = 0,
		SHOP_SALE,
		SHOP_PAY_WARNING,
		SHOP_PAY_RESULT,
		SHOP_PAY_CANCEL,
		SHOP_SALE_INFO,
	}

	public const int PAYMENT_STATUS_CANCEL = 3;
	public const int PAYMENT_STATUS_RESTORE = 8;
	public const int PAYMENT_STATUS_BUY_SUCCESS = 10;

	/// <summary>
	/// Asset bundle path and asset name that LoadCoroutine uses once to fetch the shop UIAtlas
	/// passed to shopSaleList.createShopList.
	/// </summary>
	public const string SHOP_ASSETBUNDLE_PATH = "Shop/ShopUIAtlas.ast";
	public const string SHOP_ASSETBUNDLE_NAME = "ShopUIAtlas";

	/// <summary>
	/// Return code written by checkpId from the shop/check_status call; saleItemBuy resets it to 0
	/// and starts a payment only when it becomes 1.
	/// </summary>
	public int isPruductCheckResult = 0;
	/// <summary>
	/// Static so the caller can set it before the scene loads; when true the shop runs as an
	/// overlay on a battle, so the header bar is left alone and back returns to the battle.
	/// </summary>
	public static bool isBattle;

	private VoltConnect connector;
	/// <summary>
	/// Current phase; MovePlay calls onChangeShopPhase whenever nextShopPhase differs from it.
	/// </summary>
	private SHOP_PHASE shopPhasse;
	private SHOP_PHASE nextShopPhase;

	/// <summary>
	/// Age bracket codes kept in pushAge and in the "payment_age" pref; 0 means no bracket chosen
	/// this month, 1 caps the month at 5000, 2 at 20000, and 3 has no cap in onRealPayWarnning.
	/// </summary>
	private int PUSH_AGE_UNDER_16 = 1;
	private int PUSH_AGE_FROM_16_TO_19 = 2;
	private int PUSH_AGE_OVER_20 = 3;

	/// <summary>
	/// Product id, receipt and signature of the last successful store payment, copied from
	/// PaymentPlugin in MovePlay and sent to the server by buyPayItem.
	/// </summary>
	public string currentProductId = string.Empty;
	public string currentReceipt = string.Empty;
	public string currentSign = string.Empty;

	[SerializeField]
	private UISprite titleImg;
	[SerializeField]
	private ItemAtlasLoader itemAtlasLoader;
	[SerializeField]
	private UILabel topInventoryCount;
	[SerializeField]
	private CardTexture cardTexture;
	[SerializeField]
	private PopupSimple payCancel;
	[SerializeField]
	private ShopSaleInfo shopSaleInfo;
	[SerializeField]
	private ShopResult shopResult;
	[SerializeField]
	private ShopSaleList shopSaleList;
	[SerializeField]
	private ShopTop shopTop;
	[SerializeField]
	private PopupSimple shopWarning;
	[SerializeField]
	private PopupSimple ageWarningPopup;
	[SerializeField]
	private StaminaRecoverConfirm staminaRecoverConfirm;
	[SerializeField]
	private PopupSimple staminaMaxPopup;
	[SerializeField]
	private PopupSimple staminaResultPopup;
	[SerializeField]
	private ExtensionConfirm extensionConfirm;
	[SerializeField]
	private PopupSimple extensionWarning;
	[SerializeField]
	private PopupSimple extensionMoneyShortage;
	[SerializeField]
	private ExtensionResult extensionResult;
	[SerializeField]
	private GameObject paymentwall;
	[SerializeField]
	private ColliderPanelController battleCollider;
	[SerializeField]
	private UIButton stoneButton;
	[SerializeField]
	private UISprite stoneText;
	[SerializeField]
	private UISprite stoneSprite;
	[SerializeField]
	private GameObject stoneShopEndObject;
	private MenuCardParam naviCard;

	/// <summary>
	/// Signature of a back-button handler; onPushBackButton calls whichever one is stored in bfunc.
	/// </summary>
	public delegate void backButtonFunction();
	private backButtonFunction bfunc;
	public float fadeTime = 0.5f;
	/// <summary>
	/// Back-button handler for the screen now shown; null makes onPushBackButton leave the shop
	/// instead.
	/// </summary>
	public ShopScene.backButtonFunction backFunc
	{
		get
		{
			return bfunc;
		}
		set
		{
			bfunc = value;
		}
	}

	/// <summary>
	/// Guard for screen transitions: each public entry point sets it and starts a coroutine only
	/// when it is false, and the coroutine clears it at its end, so double taps during a tween are
	/// ignored.
	/// </summary>
	private bool isChangeAnimation;
	private SaleItemInfo currentSaleItem;
	private ShopInfo currentShopInfo;

	private UIAtlas shopAtlas;
	public static string backSceneName = string.Empty;
	/// <summary>
	/// Static start phase set by the caller before loading; clearShopStatus resets it to SHOP_NONE.
	/// </summary>
	public static SHOP_PHASE staticPhase = SHOP_PHASE.SHOP_NONE;
	/// <summary>
	/// Gate for polling PaymentPlugin in MovePlay; cleared when a status arrives and set again once
	/// that status has been handled.
	/// </summary>
	private bool isGetPluginStatus = true;
	/// <summary>
	/// When false, playNaviVoiceCore stays silent; screens away from the top page clear it and
	/// returns to the top page set it again.
	/// </summary>
	private bool isVoiceEnable = true;

	/// <summary>
	/// Age bracket for this month (see PUSH_AGE_*), loaded from "payment_age"; also sent to the
	/// server in buyPayItem.
	/// </summary>
	private int pushAge = 0;

	/// <summary>
	/// Month of the age choice as "yyyy-MM-01 00:00:00"; the year-2000 default is always older than
	/// the current month, so it counts as no stored month.
	/// </summary>
	private string lastBuyMonth = "2000-01-01 00:00:00";

	/// <summary>
	/// Sum of buy_price from verified purchases this month, stored as "buy_payment_count" and
	/// compared with the age caps.
	/// </summary>
	private int payment_buy_count = 0;

	/// <summary>
	/// Runs before loading: blocks sub-scene input, hides every panel and clears the last payment's
	/// data.
	/// </summary>
	protected sealed override void Initialize ()
	{
		isWaitSubSceneLoad = true;
		isChangeAnimation = false;

		clearWindow();

		currentProductId = string.Empty;
		currentReceipt = string.Empty;
		currentSign = string.Empty;


	}

	/// <summary>
	/// Hides every panel and popup, resets the title to the top-page sprite, and hides the payment
	/// blocker; shared by Initialize and clearShopStatus.
	/// </summary>
	private void clearWindow()
	{
		shopTop.gameObject.SetActive(false);
		titleImg.spriteName = "title_shop05";
		titleImg.MakePixelPerfect();
		shopSaleList.gameObject.SetActive(false);
		shopResult.gameObject.SetActive(false);
		payCancel.gameObject.SetActive(false);
		shopSaleInfo.gameObject.SetActive(false);
		shopResult.gameObject.SetActive(false);
		shopWarning.gameObject.SetActive(false);
		ageWarningPopup.gameObject.SetActive(false);
		extensionWarning.gameObject.SetActive(false);
		extensionConfirm.gameObject.SetActive(false);
		extensionMoneyShortage.gameObject.SetActive(false);
		staminaRecoverConfirm.gameObject.SetActive(false);
		staminaMaxPopup.gameObject.SetActive(false);
		staminaResultPopup.gameObject.SetActive(false);
		extensionResult.gameObject.SetActive(false);

		paymentwall.SetActive(false);
	}

	/// <summary>
	/// Restores the purchase counters, reloads shop data, loads the atlas and missing card masters,
	/// picks a navigator card, fades in, then opens the start phase; fButtonEnable is set only
	/// after all of this, so buttons stay locked while loading.
	/// </summary>
	protected override IEnumerator LoadCoroutine()
	{
		MBEDebug.Log("@++@ ShopScene : LoadCoroutine");
		payment_buy_count = PlayerPrefs.GetInt("buy_payment_count");

		pushAge = PlayerPrefs.GetInt("payment_age");

		lastBuyMonth = PlayerPrefs.GetString("payment_month");


		// An unset pref reads back as the empty string; the default month keeps the date parse
		// below working.
		if (lastBuyMonth == string.Empty) {
			lastBuyMonth = "2000-01-01 00:00:00";
		}

		// Both dates are cut to the first of their month, so the check below is a month
		// comparison: a choice stored in March and a load in April gives lastday < nowday, which
		// resets the total and the age bracket and asks for the age again.
		long lastday = UnixTime.getUnixTimeByFormatString(lastBuyMonth, "yyyy-MM-01 00:00:00");
		long nowday = UnixTime.getUnixTimeByFormat (DateTime.Now, "yyyy-MM-01 00:00:00");

		MBEDebug.Log("@ lastday : "+lastday);
		MBEDebug.Log("@ nowday : "+nowday);
		if(lastday < nowday)
		{
			payment_buy_count = 0;
			pushAge = 0;
			lastBuyMonth = "2000-01-01 00:00:00";
			PlayerPrefs.SetInt("buy_payment_count", payment_buy_count);
			PlayerPrefs.SetInt("payment_age", pushAge);
		}

		MBEDebug.Log("@ buy_payment_count : "+payment_buy_count);
		MBEDebug.Log("@ pushAge : "+pushAge);
		MBEDebug.Log("@ lastBuyMonth : "+lastBuyMonth);

		MBEDebug.Log("@ lastBuyMonth : "+DateTime.Now.ToString("yyyy-MM-01 00:00:00") );

		isWaitSubSceneLoad = true;
		// Waits for any running multi connection to finish before starting the reload, then waits
		// again for the reload itself to finish.
		yield return StartCoroutine(ConnectorManager.getInstance.waitDestroyByType(ConnectorManager.CONNECT_MULTI));
		SceneManager.Instance.multiLoad(67371161ul, 67108880ul, null, false, true, string.Empty, true);
		yield return StartCoroutine(ConnectorManager.getInstance.waitDestroyByType(ConnectorManager.CONNECT_MULTI));

		// A non-NONE value means some shop data failed to load; the error popup calls
		// onCashIsError, which sends the player back to the Start scene, and the load stops here.
		if(GameDataCache.getShortageShopInfo() != (ulong)ParamPack.CategoryShop.NONE)
		{
			MBEDebug.LogError("GameDataCache is Shortage Info");
			string error_message = "\r\nデータ取得に失敗しました。\r\n回線の状況を確認してください。\r\n";
			OverlayUIController.OpenPopup("通信エラー", error_message, this.gameObject, "onCashIsError");

			yield break;
		}
		// Greys out the stone button and shows the end marker when the category 1 shop list is
		// empty.
		if (stoneButton != null)
		{
			List<ShopInfo> slist = GameDataCache.getShopByCategoryArray(1);
			payShopTopSetting(slist.Count <= 0);
		}

		// The atlas is kept in a field, so a later load of this same scene object skips the bundle
		// fetch.
		if(shopAtlas == null)
		{
			yield return StartCoroutine(AssetBundleManager.Instance.LoadInvoled(SHOP_ASSETBUNDLE_PATH, SHOP_ASSETBUNDLE_NAME, typeof(GameObject)));
			GameObject o = AssetBundleManager.Instance.GetAsset(SHOP_ASSETBUNDLE_PATH, SHOP_ASSETBUNDLE_NAME, typeof(GameObject)) as GameObject;
			if(o != null)
			{
				shopAtlas = o.GetComponent<UIAtlas>();
			}
		}

		yield return StartCoroutine(LoadMasterCardData());

		List<MenuCardParam> leaderlist= GameDataCache.getLeaderCardList();

		setInventoryCount();

		shopTop.gameObject.SetActive(true);
		cardTexture.gameObject.SetActive(true);

		// The int overload of Random.Range excludes the upper bound, so the value is already below
		// Count and the clamp on the next line leaves it unchanged.
		int randValue = UnityEngine.Random.Range(0, leaderlist.Count);
		randValue = randValue > leaderlist.Count - 1 ? leaderlist.Count - 1 : randValue;
		naviCard = leaderlist[randValue];

		// The battle collider is enabled only in battle mode; the navigator card art and the
		// fade-in are skipped there too.
		battleCollider.SetColliderEnabled(isBattle);

		if(!isBattle)
		{
			yield return StartCoroutine(cardTexture.Load(naviCard.resource, CardTexture.CardType.Full, true));
		}

		isWaitSubSceneLoad = false;
		if(!isBattle)
		{
			OverlayUIController.FadeIn (0.15f);
			yield return StartCoroutine(SingletonMonoBehaviour<OverlayUIController>.Instance.waitFade());
		}

		// Any phase other than SHOP_SALE shows the top page with the current campaign and plays
		// its tweeners forward; SHOP_SALE goes straight to the age check.
		switch (staticPhase) {

		default:
			yield return StartCoroutine(setCampaignInfoByGachaTop());
			shopTop.gameObject.SetActive(true);
			MultiTweenerController tween = MultiTweenerController.GetTweener(this.gameObject, "title");
			if(tween != null)
			{
				tween.Play(true);
			}
			MultiTweenerController saletween = MultiTweenerController.GetTweener(this.gameObject, "shop_top");
			if(saletween != null)
			{
				saletween.Play(true);
			}

			isVoiceEnable = true;
			break;

		case SHOP_PHASE.SHOP_SALE:
			yield return StartCoroutine( openAgeCheckAnimation() );
			break;
		}

		// The item atlas is loaded last, so the shop screen appears before the item icons are
		// ready.
		yield return StartCoroutine(itemAtlasLoader.LoadAtlas("ItemAtlas"));

		Scene.fButtonEnable = true;
	}

	/// <summary>
	/// Walks every product of every trade shop and, for each displayId with no local master data,
	/// requests it from the server one at a time with an empty callback, so the data ends up in
	/// GameDataCache; returns at once when TradeShopList is null.
	/// </summary>
	public IEnumerator LoadMasterCardData()
	{
		if(GameDataCache.TradeShopList == null)
		{
			yield break;
		}
		foreach(Dictionary<ulong, TradeShop> shops in  GameDataCache.TradeShopList.Values)
		{
			foreach(TradeShop shop in shops.Values)
			{
				for(int i = 0; i < shop.info.Length; i++)
				{
					for(int j = 0; j < shop.info[i].productList.Length; j++)
					{
						if(GameDataCache.getLocalMasterDataByManageId(shop.info[i].productList[j].displayId) == null)
						{
							yield return StartCoroutine( GameDataCache.getMasterDataByManageId(shop.info[i].productList[j].displayId, (CardMasterParams damy)=>{}));
						}
					}
				}
			}	
		} 
		yield break;
	}

	public void playNaviVoice()
	{
		StartCoroutine(playNaviVoiceCore());
	}

	public void onCashIsError()
	{
		SceneManager.Instance.SetNextScene("Start");
	}

	/// <summary>
	/// Plays the navigator card's voice only while the top page is showing and the card has voice
	/// resources; it first loads the sound and waits for both the "title" and "shop_top" tweeners
	/// so the voice starts after the page settles.
	/// </summary>
	protected IEnumerator playNaviVoiceCore()
	{
		if(isVoiceEnable)
		{
			if(naviCard != null && naviCard.master != null)
			{
				if(naviCard.master.resource_voice.Length > 0)
				{
					MultiTweenerController tween = MultiTweenerController.GetTweener(this.gameObject, "title");
					MultiTweenerController saletween = MultiTweenerController.GetTweener(this.gameObject, "shop_top");
					yield return StartCoroutine(SingletonMonoBehaviour<SoundManager>.Instance.SoundLoad(naviCard.master.resource_voice, new SoundManager.SituationType[] { SoundManager.SituationType.btattack }, true));
					yield return StartCoroutine(tween.WaitTween());
					yield return StartCoroutine(saletween.WaitTween());
					SingletonMonoBehaviour<SoundManager>.Instance.PlayRandomVoice(naviCard.master.resource_voice, SoundManager.SituationType.btattack, 0.5f, true, 0.0f);
				}
			}
		}
		yield return null;
	}

	protected void setInventoryCount()
	{
		// Label shows inventoryMaxSlot over extensionMaxSlot; called again after an extension
		// purchase.
		topInventoryCount.text = "現在：" + GameDataCache.GUserStatus.inventoryMaxSlot + "人/" + GameDataCache.GUserStatus.extensionMaxSlot + "人";
	}

	/// <summary>
	/// Per-frame update: applies a pending phase change, then polls the payment plugin while the
	/// gate is open.
	/// </summary>
	protected override void MovePlay()
	{
		if (shopPhasse != nextShopPhase) {
			onChangeShopPhase();
		}

		// A status of 0 means nothing to report; any other value closes the gate so the same
		// result is not handled twice on the next frames.
		if (isGetPluginStatus) {
			int payStatus = PaymentPlugin.status();
			if (payStatus != 0) {
				isGetPluginStatus = false;

				MBEDebug.Log("[mb]::paymentStatus : " + payStatus);
				// On success the gate stays closed until buyPayItem has verified the receipt with
				// the server and reopened it.
				if (payStatus == (int)PaymentPlugin.Status.SUCCESS)
				{
					MBEDebug.Log("[mb]-success receipt call");
					currentProductId = PaymentPlugin.resultProduct();
					currentReceipt = PaymentPlugin.resultReceipt();
					currentSign = PaymentPlugin.resultSignature();

					MBEDebug.Log("[mb]-productId = " + currentProductId);
					MBEDebug.Log("[mb]-receipt received");

					StartCoroutine(buyPayItem(currentProductId, currentReceipt, currentSign));
				}
				else if(payStatus == (int)PaymentPlugin.Status.FAILURE)
				{
					paymentwall.SetActive(false);
					isGetPluginStatus = true;
					PaymentPlugin.shift();
				}
				else if (payStatus == 3)
				{
					payCancel.gameObject.SetActive(true);
					payCancel.Open();
					isGetPluginStatus = true;
					PaymentPlugin.shift();
				}
				else if(payStatus == 4)
				{
					paymentwall.SetActive(false);
					isGetPluginStatus = true;
					PaymentPlugin.shift();
				}
			}
		}
	}

	/// <summary>
	/// Closes the cancel popup and, outside battle, puts the purchase hint back in the header bar.
	/// </summary>
	public void closeShopCancel()
	{
		payCancel.Close();

		if(!isBattle)
		{
			HeaderAndFooterScene hfScene = SceneManager.Instance.getHeaderFooterScene();
			string[] tmpMessages = new string[]{"Google Playで購入できます。"};
			hfScene.setNavigateMessage(tmpMessages);
		}
	}

	/// <summary>
	/// Copies the requested phase into the current one; neither case runs anything else.
	/// </summary>
	protected void onChangeShopPhase()
	{
		shopPhasse = nextShopPhase;

		switch (this.shopPhasse) {
		case SHOP_PHASE.SHOP_TOP:
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Plays the "all" tweener backwards and waits for it before the scene is swapped out.
	/// </summary>
	public sealed override IEnumerator closeAnimation()
	{
		MultiTweenerController tween = MultiTweenerController.GetTweener(this.gameObject, "all");
		if(tween != null)
		{
			tween.Play(false);
		}
		yield return StartCoroutine(tween.WaitTween());
	}
	
	/// <summary>
	/// Resets the static caller state and the guards when the scene ends, so the next visit starts
	/// clean.
	/// </summary>
	protected sealed override IEnumerator EndCoroutine()
	{
		MBEDebug.Log("ShopScene : EndCoroutine^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^");
		clearShopStatus();
		isChangeAnimation = false;
		isWaitSubSceneLoad = true;
		yield return null;
	}

	/// <summary>
	/// Also resets the statics that callers set before opening the shop (backSceneName, isBattle,
	/// staticPhase).
	/// </summary>
	public void clearShopStatus()
	{
		MBEDebug.Log("clearShopStatus^^^^^^^^^^^^^^^^^");
		clearWindow();
		backFunc = null;
		backSceneName = string.Empty;
		isBattle = false;
		staticPhase = SHOP_PHASE.SHOP_NONE;
		fadeTime = 0.5f;
	}

	/// <summary>
	/// The current screen's handler wins; with none set, battle mode tweens out and hides the shop,
	/// otherwise the stored caller scene, or "home" when none is stored, is loaded additively.
	/// </summary>
	public void onPushBackButton()
	{
		if(backFunc != null)
		{
			backFunc();
		}
		else
		{
			if(isBattle)
			{
				StartCoroutine(changeBattleScene());
			}
			else
			{
				if(backSceneName != string.Empty)
				{
					// The name is cleared before the scene change so a later back press cannot
					// return to the same caller again.
					string callerName = backSceneName;
					backSceneName = string.Empty;
					SceneManager.Instance.SetNextSceneAdditive(callerName, true);
				}
				else
				{
					SceneManager.Instance.SetNextSceneAdditive("home", true);
				}
			}
		}
	}

	/// <summary>
	/// Reverses the title and sale-list tweeners, tells the quest manager the shop has ended, and
	/// hides the "Shop" scene instead of loading another scene.
	/// </summary>
	private IEnumerator changeBattleScene()
	{
		MultiTweenerController tween = MultiTweenerController.GetTweener(this.gameObject, "title");
		if(tween != null)
		{
			tween.Play(false);
		}
		MultiTweenerController saletween = MultiTweenerController.GetTweener(this.gameObject, "shop_sale");
		if(saletween != null)
		{
			saletween.Play(false);
		}
		yield return StartCoroutine(tween.WaitTween());
		yield return StartCoroutine(saletween.WaitTween());


		QuestManager.Instance.changeQuestPhase(QuestManager.QUEST_PHASE.SHOP_END);


		StartCoroutine(SceneManager.Instance.hiddenScene("Shop"));
	}

	/// <summary>
	/// Entry to the real-money list from the top page; does nothing while the category 1 list is
	/// empty or another transition runs.
	/// </summary>
	public void onChangeRealMoney()
	{
		List<ShopInfo> slist = GameDataCache.getShopByCategoryArray(1);
		if(slist.Count <= 0)
		{
			return;
		}

		if(!isChangeAnimation)
		{
			isChangeAnimation = true;
			StartCoroutine( openAgeCheckAnimation() );
		}
	}

	/// <summary>
	/// Hides the top page, then shows the age selection if no bracket is stored this month, or goes
	/// straight to the sale list; back closes this screen outside battle.
	/// </summary>
	private IEnumerator openAgeCheckAnimation()
	{

		if(isBattle)
		{
			backFunc = null;
		}
		else
		{
			backFunc = onCloseRealPayWarning;
		}
		isVoiceEnable = false;
		MultiTweenerController tween = MultiTweenerController.GetTweener(this.gameObject, "title");
		if(tween != null)
		{
			tween.Play(false);
		}
		MultiTweenerController saletween = MultiTweenerController.GetTweener(this.gameObject, "shop_top");
		if(saletween != null)
		{
			saletween.Play(false);
		}
		yield return StartCoroutine(tween.WaitTween());
		yield return StartCoroutine(saletween.WaitTween());
		
		shopTop.gameObject.SetActive(false);

		if(tween != null)
		{
			tween.Play(true);
		}

		if( pushAge == 0 )//(年齢登録をしていない場合)
		{
			titleImg.spriteName = "title_shop03";
			titleImg.MakePixelPerfect();
			shopWarning.gameObject.SetActive(true);
			shopWarning.Open();
		}
		else //(登録した日から数え,1ヵ月が経過していない)
		{
			titleImg.spriteName = "title_shop01";
			titleImg.MakePixelPerfect();
			isChangeAnimation = false;
			AgeWarningYes();
		}

		if(!isBattle)
		{
			yield return StartCoroutine(SceneManager.Instance.waitLoadHeaderFooter());
			HeaderAndFooterScene hfScene = SceneManager.Instance.getHeaderFooterScene();
			hfScene.hiddenNavigateBar();
		}
		isChangeAnimation = false;
	}

	/// <summary>
	/// Back handler for the sale list; starts the return to the top page when no transition is
	/// running.
	/// </summary>
	public void onBackShopTop()
	{
		if(!isChangeAnimation)
		{
			isChangeAnimation = true;
			StartCoroutine( backShopTopAnimation() );
		}
	}

	/// <summary>
	/// Reverses the title and sale tweeners, empties and hides the list, restores the top page, its
	/// campaign and the stone button state, then resets the header hint; the guard is cleared only
	/// after both forward tweens finish.
	/// </summary>
	private IEnumerator backShopTopAnimation()
	{
		backFunc = null;
		
		MultiTweenerController tween = MultiTweenerController.GetTweener(this.gameObject, "title");
		if(tween != null)
		{
			tween.Play(false);
		}
		MultiTweenerController saletween = MultiTweenerController.GetTweener(this.gameObject, "shop_sale");
		if(saletween != null)
		{
			saletween.Play(false);
		}
		
		yield return StartCoroutine(tween.WaitTween());
		shopSaleList.cleanup();
		yield return StartCoroutine(saletween.WaitTween());
		shopSaleList.gameObject.SetActive(false);

		titleImg.spriteName = "title_shop05";
		titleImg.MakePixelPerfect();

		if(tween != null)
		{
			tween.Play(true);
		}

		shopTop.gameObject.SetActive(true);
		MultiTweenerController shoptitletween = MultiTweenerController.GetTweener(this.gameObject, "shop_top");

		yield return StartCoroutine(setCampaignInfoByGachaTop());

		List<ShopInfo> slist = GameDataCache.getShopByCategoryArray(1);
		payShopTopSetting(slist.Count <= 0);


		if(shoptitletween != null)
		{
			shoptitletween.Play(true);
		}
		isVoiceEnable = true;

		if(!isBattle)
		{
			yield return StartCoroutine(SceneManager.Instance.waitLoadHeaderFooter());
			HeaderAndFooterScene hfScene = SceneManager.Instance.getHeaderFooterScene();
			string[] tmpMessages = new string[]{"家電石の購入、体力回復などができます。"};
			hfScene.setNavigateMessage(tmpMessages);
		}

		yield return StartCoroutine(tween.WaitTween());
		yield return StartCoroutine(shoptitletween.WaitTween());
		isChangeAnimation = false;
	}

	/// <summary>
	/// Callback given to createShopList for a tapped sale item; stores the shop and item, then
	/// checks the monthly age cap before buying.
	/// </summary>
	public void onRealPayWarnning(ShopInfo shopinfo, SaleItemInfo info)
	{
		currentShopInfo = shopinfo;
		currentSaleItem = info;

		MBEDebug.Log("@ buy_payment_count : "+payment_buy_count);
		MBEDebug.Log("@ pushAge : "+pushAge);
		MBEDebug.Log("@ lastBuyMonth : "+lastBuyMonth);

		string pushMessage = string.Empty;
		bool isBuyOk = true;

		// The price is added to the month's total and compared with the cap: with pushAge 1, a
		// total of 4000 and a price of 1200 give 5200 > 5000, so the buy is blocked and the popup
		// shows the current total of 4000.
		if(pushAge == PUSH_AGE_UNDER_16)
		{
			if(info.price + payment_buy_count > 5000)
			{
				isBuyOk = false;
				pushMessage = "１６歳未満の１ヶ月の上限金額(5000円)を超えています\n" +
					"現在の月内の購入額は"+payment_buy_count+"円です";
			}
		}
		else if(pushAge == PUSH_AGE_FROM_16_TO_19)
		{
			if(info.price + payment_buy_count > 20000)
			{
				pushMessage = "１６歳から１９歳の１ヶ月の上限金額(20000円)を超えています\n" +
					"現在の月内の購入額は"+payment_buy_count+"円です";
				isBuyOk = false;
			}
		}


		// Bracket 3 and any other value skip both checks, so the purchase always goes ahead.
		if(isBuyOk)
		{
			StartCoroutine(saleItemBuy());
		}
		else
		{
			StartCoroutine(OpenPopupCommon("上限を超えています", pushMessage, string.Empty));
		}
	}

	public void onCloseRealPayWarning()
	{
		if(!isChangeAnimation)
		{
			isChangeAnimation = true;
			StartCoroutine( closeRealPayWarningAnimation() );
		}
	}

	/// <summary>
	/// Closes the age warning and brings the top page back with its tweeners; the navigator voice
	/// is enabled again.
	/// </summary>
	private IEnumerator closeRealPayWarningAnimation()
	{
		backFunc = null;

		MultiTweenerController tween = MultiTweenerController.GetTweener(this.gameObject, "title");
		if(tween != null)
		{
			tween.Play(false);
		}
		
		shopWarning.Close();
		yield return StartCoroutine(tween.WaitTween());
		titleImg.spriteName = "title_shop05";
		titleImg.MakePixelPerfect();
		if(tween != null)
		{
			tween.Play(true);
		}

		shopTop.gameObject.SetActive(true);
		MultiTweenerController saletween = MultiTweenerController.GetTweener(this.gameObject, "shop_top");
		if(saletween != null)
		{
			saletween.Play(true);
		}

		isVoiceEnable = true;

		yield return StartCoroutine(tween.WaitTween());
		yield return StartCoroutine(saletween.WaitTween());

		isChangeAnimation = false;
	}

	/// <summary>
	/// Each age button stores its bracket and the current month so LoadCoroutine can reset it next
	/// month; the two capped brackets show a confirmation popup first, while 20 and over goes
	/// straight to the sale list.
	/// </summary>
	public void onPushAge_16()
	{
		pushAge = PUSH_AGE_UNDER_16;
		PlayerPrefs.SetInt("payment_age", pushAge);
		PlayerPrefs.SetString("payment_month", DateTime.Now.ToString("yyyy-MM-01 00:00:00"));
		onAgeWarning();
	}

	public void onPushAge_19_16()
	{
		pushAge = PUSH_AGE_FROM_16_TO_19;
		PlayerPrefs.SetInt("payment_age", pushAge);
		PlayerPrefs.SetString("payment_month", DateTime.Now.ToString("yyyy-MM-01 00:00:00"));
		onAgeWarning();
	}

	public void onPushAge_20()
	{
		pushAge = PUSH_AGE_OVER_20;
		PlayerPrefs.SetInt("payment_age", pushAge);
		PlayerPrefs.SetString("payment_month", DateTime.Now.ToString("yyyy-MM-01 00:00:00"));
		AgeWarningYes();
	}

	/// <summary>
	/// Swaps the age selection for the confirmation popup; back from it returns to the age
	/// selection.
	/// </summary>
	public void onAgeWarning()
	{
		backFunc = AgeWarningNo;
		shopWarning.Close();
		ageWarningPopup.gameObject.SetActive(true);
		ageWarningPopup.Open();
	}

	public void AgeWarningYes()
	{
		if(!isChangeAnimation)
		{
			isChangeAnimation = true;
			StartCoroutine(AgeWarningYesAnimation());
		}
	}

	/// <summary>
	/// Closes both age popups, switches the title, shows the sale list, and rebuilds it after the
	/// tweens finish; each entry's tap calls onRealPayWarnning, and the guard is cleared only once
	/// the list exists.
	/// </summary>
	private IEnumerator AgeWarningYesAnimation()
	{
		if(isBattle)
		{
			backFunc = null;
		}
		else
		{
			backFunc = onBackShopTop;
		}
		shopWarning.Close();
		ageWarningPopup.Close();
		MultiTweenerController tween = MultiTweenerController.GetTweener(this.gameObject, "title");
		if(tween != null)
		{
			tween.Play(false);
		}
		
		yield return StartCoroutine(tween.WaitTween());
		titleImg.spriteName = "title_shop01";
		titleImg.MakePixelPerfect();
		if(tween != null)
		{
			tween.Play(true);
		}
		
		
		shopSaleList.gameObject.SetActive(true);
		MultiTweenerController saletween = MultiTweenerController.GetTweener(this.gameObject, "shop_sale");
		if(saletween != null)
		{
			saletween.Play(true);
		}

		if(!isBattle)
		{
			yield return StartCoroutine(SceneManager.Instance.waitLoadHeaderFooter());
			HeaderAndFooterScene hfScene = SceneManager.Instance.getHeaderFooterScene();
			string[] tmpMessages = new string[]{"Google Playで購入できます。"};
			hfScene.setNavigateMessage(tmpMessages);
		}

		yield return StartCoroutine(saletween.WaitTween());
		yield return StartCoroutine(tween.WaitTween());

		shopSaleList.cleanup();

		yield return null;
		yield return StartCoroutine(shopSaleList.createShopList(onRealPayWarnning,itemAtlasLoader,shopAtlas));
		isChangeAnimation = false;
	}

	public void AgeWarningNo()
	{
		StartCoroutine(AgeWarningNoAnimation());
	}

	/// <summary>
	/// Reopens the age selection half a second after the confirmation closes so the two popups do
	/// not overlap.
	/// </summary>
	private IEnumerator AgeWarningNoAnimation()
	{
		if(isBattle)
		{
			backFunc = null;
		}
		else
		{
			backFunc = onCloseRealPayWarning;
		}

		ageWarningPopup.Close();
		yield return new WaitForSeconds(0.5f);
		shopWarning.Open();
	}

	public void openShopSaleInfo()
	{
		openShopInfoCommon(2);
	}

	public void openShopPaymentInfo()
	{
		openShopInfoCommon(1);
	}

	/// <summary>
	/// Type 1 is used by the payment info button and 2 by the sale info button; ShopSaleInfo reads
	/// the value, and back closes the info panel.
	/// </summary>
	private void openShopInfoCommon(int type)
	{
		shopWarning.Close();
		shopSaleInfo.gameObject.SetActive( true );
		shopSaleInfo.initialzeShopSaleInfo(type);
		backFunc = closeShopInfo;
	}

	/// <summary>
	/// Reopens the age warning if it was open or if the sale list is not showing, then points back
	/// at the screen now visible.
	/// </summary>
	public void closeShopInfo()
	{
		shopSaleInfo.gameObject.SetActive( false );
		if(shopWarning.IsOpen || shopSaleList.gameObject.activeSelf == false)
		{
			shopWarning.gameObject.SetActive(true);
			shopWarning.Open();
		}

		if(isBattle)
		{
			backFunc = null;
		}
		else if(!shopWarning.IsOpen)
		{
			backFunc = onBackShopTop;
		}
		else
		{
			backFunc = onCloseRealPayWarning;
		}

	}

	/// <summary>
	/// Asks the server whether the product id can still be sold, using connection type 140, and
	/// stores the last non-null return code; every finished connection of that type is deleted
	/// afterwards.
	/// </summary>
	public IEnumerator checkpId(string pId)
	{
		ConnectorManager.getInstance.createConnectInstance<ConnectReturnCode>(140, "shop/check_status", new List<P_GET>{new P_GET(0, "pid", pId)}, true);
		yield return StartCoroutine( ConnectorManager.getInstance.waitConnectionByType(140) );

		List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(140);
		if(clist.Count > 0)
		{
			foreach(CONNECTION_DATA c in clist)
			{
				ConnectReturnCode res = c.c.getResult<ConnectReturnCode>();
				if(res != null)
				{
					isPruductCheckResult = res.returnCode;
				}
				ConnectorManager.getInstance.deleteConnection(c);
			}
		}
		yield return null;
	}

	/// <summary>
	/// Starts a real-money purchase for currentSaleItem after the server confirms the product is
	/// still on sale; otherwise tells the player the sale has ended and rebuilds the list.
	/// </summary>
	public IEnumerator saleItemBuy()
	{
		if(!isBattle)
		{
			HeaderAndFooterScene hfScene = SceneManager.Instance.getHeaderFooterScene();
			hfScene.hiddenNavigateBar();
		}
		if(currentSaleItem != null)
		{
			isPruductCheckResult = 0;
			yield return StartCoroutine(checkpId(currentSaleItem.product));
			if(isPruductCheckResult == 1)
			{
				currentProductId = string.Empty;
				currentReceipt = string.Empty;

				// The payment blocker stays up until MovePlay or buyPayItem drops it.
				paymentwall.SetActive(true);
				String productId = currentSaleItem.product;//商品IDを渡す
				MBEDebug.Log("[mb]productId = " + productId);
				
				int initializePaymentStatus = PaymentPlugin.init();
				MBEDebug.Log("[mb]initialize Payment = " + initializePaymentStatus);
				// As the inline note says, 0 means the store call failed to start and 1 that it
				// started; the result itself arrives later through MovePlay.
				int callPayStartResult = PaymentPlugin.buy(productId);//status 0:課金API開始時エラー 1:開始成功
				MBEDebug.Log("[mb]call payment status = " + callPayStartResult);
			}
			else
			{
				OverlayUIController.OpenPopup("家電石購入", "購入期限が切れました", null, null);


				yield return null;
				// Waits one frame so the popup is registered, then until it is closed, before
				// reloading the shop data.
				while(OverlayUIController.checkPopupOpen())
				{
					yield return null;
				}

				SceneManager.Instance.multiLoad(16ul, 16ul, null, false, true, string.Empty, true);
				yield return StartCoroutine(ConnectorManager.getInstance.waitDestroyByType(ConnectorManager.CONNECT_MULTI));
				shopSaleList.cleanup();
				yield return null;
				yield return StartCoroutine(shopSaleList.createShopList(onRealPayWarnning,itemAtlasLoader,shopAtlas));
				List<ShopInfo> slist = GameDataCache.getShopByCategoryArray(1);
				// Outside battle, an empty category 1 list after the reload sends the player to
				// the Start scene.
				if(!isBattle)
				{
					if(slist.Count <= 0)
					{
						SceneManager.Instance.SetNextScene("Start");
					}
				}
			}
		}
	}

	/// <summary>
	/// Sends the age bracket, product id, receipt and signature to the server and applies the
	/// result stored in GameDataCache.s_buyPayItemResult; the blocker is dropped and polling
	/// reopened on every path.
	/// </summary>
	private IEnumerator buyPayItem(string productId, string receipt, string sign = "none")
	{
		yield return StartCoroutine(VoltAPI.getInstance.buyPayItem(pushAge.ToString(), productId, receipt, sign));
		if (GameDataCache.s_buyPayItemResult != null) 
		{
			// A count above 0 marks a granted purchase: buy_price is added to the monthly total,
			// and the result shows count plus freecount, so 100 paid and 20 free show 120.
			if( GameDataCache.s_buyPayItemResult.count > 0)
			{
				payment_buy_count = payment_buy_count + GameDataCache.s_buyPayItemResult.buy_price;
				PlayerPrefs.SetInt("buy_payment_count", payment_buy_count);
				openShopResult (GameDataCache.s_buyPayItemResult.count + GameDataCache.s_buyPayItemResult.freecount);
				
				GameDataCache.ServerStatus = (ulong)ParamPack.General.ReturnHashList.REFRESH_SHOP_LIST;
				
				if(GameDataCache.s_buyPayItemResult.updateShopList != null &&  
				   GameDataCache.s_buyPayItemResult.updateShopList != null )
				{
					// The cached shop list is replaced by the server's updated list and hash, and
					// the sale list is rebuilt from it.
					GameDataCache.shopDataClear();
					GameDataCache.ShopHash = GameDataCache.s_buyPayItemResult.shopHash;
					
					foreach(ShopInfo param in GameDataCache.s_buyPayItemResult.updateShopList )
					{
						GameDataCache.setShopParam(param);
					}
					shopSaleList.cleanup();
					yield return null;
					yield return StartCoroutine(shopSaleList.createShopList(onRealPayWarnning,itemAtlasLoader,shopAtlas));
					
				}
			}
		}
		paymentwall.SetActive(false);
		isGetPluginStatus = true;
	}

	/// <summary>
	/// Buys the current stone-priced item from currentShopInfo through a one-off VoltConnect
	/// component, which is destroyed afterwards whatever the result.
	/// </summary>
	private IEnumerator buyItem()
	{
		connector = gameObject.AddComponent<VoltConnect>();
		connector.setURL("https://api.game.example/app/api/shop/buy");
		connector.setParam(0, "shop", currentShopInfo.shop_id.ToString());
		connector.setParam(0, "si", currentSaleItem.itemId.ToString());
		connector.setJsonPost(false);
		connector.start<buyItemResult>();
		yield return StartCoroutine(connector.waitResult());
		
		buyItemResult res = connector.getResult<buyItemResult>();
		if(res != null)
		{



			HeaderAndFooterScene hfScene = SceneManager.Instance.getHeaderFooterScene();

			MBEDebug.Log("@ count : "+res.count);
			MBEDebug.Log("@ price : "+res.price);
			// The stone count is reduced locally by the price the server returned and shown in the
			// header.
			GameDataCache.subStoneNum(res.price);
			hfScene.setAccountingStoneNum(GameDataCache.getStoneNum());
			// Stamina flags a client status refresh and fills the gauge; extension adds res.count
			// slots and refreshes the inventory label.
			if(currentShopInfo.category == (int)ParamPack.CategoryShop.PAY_STAMINA)
			{
				VoltAPI.getInstance.ServerStatus = (ulong)ParamPack.General.ReturnHashList.REFRESH_CLIENT_STATUS;
				hfScene.staminaGaugeMax();
				openStaminaResultPopup();
			}
			else if(currentShopInfo.category == (int)ParamPack.CategoryShop.PAY_EXTENTION)
			{
				GameDataCache.extensionInventory(res.count);
				setInventoryCount();
				
				openExtentionResult(res.count);
			}
		}
		
		
		Destroy(connector);
		connector = null;
		yield return null;
	}

	/// <summary>
	/// Shows the purchase result with the given count; back closes it.
	/// </summary>
	public void openShopResult(int count)
	{

		backFunc = closeShopResult;
		shopResult.gameObject.SetActive(true);
		shopResult.Open();
		shopResult.setShopResultParam(count);
	}

	/// <summary>
	/// Outside battle, back then returns to the top page and the header gets the purchase hint
	/// again.
	/// </summary>
	public void closeShopResult()
	{

		if(isBattle)
		{
			backFunc = null;
		}
		else
		{
			backFunc = onBackShopTop;
		}
		if(!isBattle)
		{
			HeaderAndFooterScene hfScene = SceneManager.Instance.getHeaderFooterScene();
			string[] tmpMessages = new string[]{"Google Playで購入できます。"};
			hfScene.setNavigateMessage(tmpMessages);
		}
		shopResult.Close();

	}

	/// <summary>
	/// Uses the first sale item of the stamina shop; with no such shop or no items nothing opens.
	/// </summary>
	public void openStaminaPopup()
	{
		MBEDebug.Log("openStaminaPopup");

		bool isExist = false;
		ShopInfo shopInfo = GameDataCache.getShopByCategory((int)ParamPack.CategoryShop.PAY_STAMINA);
		if(shopInfo != null)
		{
			currentShopInfo = shopInfo;
			
			foreach(SaleItemInfo info in shopInfo.saleItemList)
			{
				currentSaleItem = info;
				isExist = true;
				break;
			}
		}
		if(isExist)
		{
			openStaminaConfirm();
		}
		
	}


	/// <summary>
	/// Shows the stamina result; back or OK returns to the top page.
	/// </summary>
	public void openStaminaResultPopup()
	{

		backFunc = closeStaminaResultPopup;
		staminaResultPopup.gameObject.SetActive(true);
		staminaResultPopup.Open();

	}

	public void closeStaminaResultPopup()
	{
		if(!isChangeAnimation)
		{
			isChangeAnimation = true;
			StartCoroutine( closeStaminaResultPopupAnimation() );
		}
	}

	private IEnumerator closeStaminaResultPopupAnimation()
	{
		staminaResultPopup.Close();
		yield return StartCoroutine(changeTopCommon());
		isChangeAnimation = false;
	}

	/// <summary>
	/// Shown instead of buying when the header's gauge is already full.
	/// </summary>
	public void openStaminaMaxPopup()
	{
		backFunc = closeStaminaMaxPopup;
		staminaMaxPopup.gameObject.SetActive(true);
		staminaMaxPopup.Open();
	}

	public void closeStaminaMaxPopup()
	{
		if(!isChangeAnimation)
		{
			isChangeAnimation = true;
			StartCoroutine( closeStaminaMaxPopupAnimation() );
		}
	}
	
	private IEnumerator closeStaminaMaxPopupAnimation()
	{
		staminaMaxPopup.Close();
		yield return StartCoroutine(changeTopCommon());
		isChangeAnimation = false;
	}

	public void openStaminaConfirm()
	{
		if(!isChangeAnimation)
		{
			isChangeAnimation = true;
			StartCoroutine( openStaminaConfirmAnimation() );
		}
	}

	/// <summary>
	/// Hides the top page, switches the title and opens the stamina confirmation for
	/// currentSaleItem; back cancels it.
	/// </summary>
	private IEnumerator openStaminaConfirmAnimation()
	{
		backFunc = staminaConfirmNo;

		MultiTweenerController tween = MultiTweenerController.GetTweener(this.gameObject, "title");
		if(tween != null)
		{
			tween.Play(false);
		}
		MultiTweenerController saletween = MultiTweenerController.GetTweener(this.gameObject, "shop_top");
		if(saletween != null)
		{
			saletween.Play(false);
		}
		isVoiceEnable = false;
		yield return StartCoroutine(tween.WaitTween());
		yield return StartCoroutine(saletween.WaitTween());
		
		titleImg.spriteName = "title_shop02";
		titleImg.MakePixelPerfect();
		
		if(tween != null)
		{
			tween.Play(true);
		}
		
		staminaRecoverConfirm.gameObject.SetActive(true);
		staminaRecoverConfirm.Open();
		staminaRecoverConfirm.setParameter(currentSaleItem);

		HeaderAndFooterScene hfScene = SceneManager.Instance.getHeaderFooterScene();
		string[] tmpMessages = new string[]{"家電石を消費して体力を回復することができます。"};
		hfScene.setNavigateMessage(tmpMessages);
		yield return StartCoroutine(tween.WaitTween());
		isChangeAnimation = false;
	}

	/// <summary>
	/// Checks in order: full gauge opens the max popup, too few stones opens the shortage popup,
	/// otherwise buyItem runs; the confirmation closes in every case.
	/// </summary>
	public void staminaConfirmYes()
	{
		HeaderAndFooterScene hfScene = SceneManager.Instance.getHeaderFooterScene();
		if(hfScene != null && hfScene.isStaminaGaugeMax())
		{
			openStaminaMaxPopup();
		}
		else
		{
			if(GameDataCache.getStoneNum() < currentSaleItem.price)
			{
				openStaminaMoneyShortage();
			}
			else
			{
				StartCoroutine(buyItem());
			}
		}

		staminaRecoverConfirm.Close();

	}

	public void staminaConfirmNo()
	{
		if(!isChangeAnimation)
		{
			isChangeAnimation = true;
			StartCoroutine( staminaConfirmNoAnimation() );
		}
	}

	private IEnumerator staminaConfirmNoAnimation()
	{
		staminaRecoverConfirm.Close();		
		yield return StartCoroutine(changeTopCommon());
		isChangeAnimation = false;
	}

	/// <summary>
	/// Shared return to the top page after stamina or extension popups: refreshes the campaign, the
	/// end marker and the header hint, re-enables the voice, and plays both tweeners forward; it
	/// clears backFunc but leaves isChangeAnimation to the caller.
	/// </summary>
	private IEnumerator changeTopCommon()
	{
		backFunc = null;

		MultiTweenerController tween = MultiTweenerController.GetTweener(this.gameObject, "title");
		if(tween != null)
		{
			tween.Play(false);
		}
		yield return StartCoroutine(tween.WaitTween());
		titleImg.spriteName = "title_shop05";
		titleImg.MakePixelPerfect();


		yield return StartCoroutine(setCampaignInfoByGachaTop());

		List<ShopInfo> slist = GameDataCache.getShopByCategoryArray(1);
		stoneShopEndObject.SetActive(slist.Count <= 0);

		if(tween != null)
		{
			tween.Play(true);
		}

		MultiTweenerController saletween = MultiTweenerController.GetTweener(this.gameObject, "shop_top");
		if(saletween != null)
		{
			saletween.Play(true);
		}

		isVoiceEnable = true;

		HeaderAndFooterScene hfScene = SceneManager.Instance.getHeaderFooterScene();
		string[] tmpMessages = new string[]{"家電石の購入、体力回復などができます。"};
		hfScene.setNavigateMessage(tmpMessages);

		yield return StartCoroutine(tween.WaitTween());
		yield return StartCoroutine(saletween.WaitTween());
	}

	/// <summary>
	/// Uses the first item of the extension shop; without one the guard is released at once and
	/// nothing opens.
	/// </summary>
	public void openExtensionPopup()
	{
		if(!isChangeAnimation)
		{
			isChangeAnimation = true;
			bool isExist = false;
			ShopInfo shopInfo = GameDataCache.getShopByCategory((int)ParamPack.CategoryShop.PAY_EXTENTION);
			if(shopInfo != null)
			{
				currentShopInfo = shopInfo;
				foreach(SaleItemInfo info in shopInfo.saleItemList)
				{
					currentSaleItem = info;
					isExist = true;
					break;
				}
			}
			
			if(isExist)
			{
				StartCoroutine(openExtensionConfirm());
			}
			else
			{
				isChangeAnimation = false;
			}

		}
	}

	/// <summary>
	/// Both shortage paths reuse the extension shortage popup, passing this GameObject and a method
	/// name as a string, so the string must match a method below.
	/// </summary>
	public void openExtensionMoneyShortage()
	{
		extensionMoneyShortage.gameObject.SetActive(true);
		extensionMoneyShortage.Open(string.Empty, string.Empty, this.gameObject, "stoneShopYesByExtension");
	}
	
	public void openStaminaMoneyShortage()
	{
		extensionMoneyShortage.gameObject.SetActive(true);
		extensionMoneyShortage.Open(string.Empty, string.Empty, this.gameObject, "stoneShopYesByStamina");
	}

	/// <summary>
	/// Goes to the stone sale list through the age check, or, when no stones are on sale, shows a
	/// notice whose close returns to the top page.
	/// </summary>
	public void stoneShopYesByExtension()
	{
		List<ShopInfo> slist = GameDataCache.getShopByCategoryArray(1);
		if(slist.Count <= 0)
		{
			OverlayUIController.OpenPopup("お知らせ", "現在、家電石は販売しておりません。",  this.gameObject, "changeTopByNotSealPop");
			return;
		}
		backFunc = closeExtensionMoneyShortage;
		if(!isChangeAnimation)
		{
			isChangeAnimation = true;
			StartCoroutine( openAgeCheckAnimation() );
		}
	}

	public void stoneShopYesByStamina()
	{
		List<ShopInfo> slist = GameDataCache.getShopByCategoryArray(1);
		if(slist.Count <= 0)
		{
			OverlayUIController.OpenPopup("お知らせ", "現在、家電石は販売しておりません。",  this.gameObject, "changeTopByNotSealPop");
			return;
		}
		backFunc = closeExtensionMoneyShortage;
		if(!isChangeAnimation)
		{
			isChangeAnimation = true;
			StartCoroutine( openAgeCheckAnimation() );
		}
	}

	public void staminaRecaverPopOpen()
	{
		staminaRecoverConfirm.Open();
	}

	public void extensionPopOpen()
	{
		extensionConfirm.Open();
	}

	public void changeTopByNotSealPop()
	{
		StartCoroutine(changeTopCommon());
	}

	public void closeExtensionMoneyShortage()
	{
		if(!isChangeAnimation)
		{
			isChangeAnimation = true;
			StartCoroutine( closeExtensionMoneyShortageAnimation() );
		}
	}

	private IEnumerator closeExtensionMoneyShortageAnimation()
	{
		extensionMoneyShortage.Close();
		yield return StartCoroutine(changeTopCommon());
		isChangeAnimation = false;
	}

	public void extensionMoneyShortageOk()
	{
		extensionMoneyShortage.Close();

		List<ShopInfo> slist = GameDataCache.getShopByCategoryArray(1);
		if(slist.Count <= 0)
		{
			OverlayUIController.OpenPopup("お知らせ", "現在、家電石は販売しておりません。", null, null);
			return;
		}

	}

	/// <summary>
	/// Hides the top page, switches the title and opens the extension confirmation for
	/// currentSaleItem, then sets the header hint; the guard set by openExtensionPopup is cleared
	/// at the end.
	/// </summary>
	public IEnumerator openExtensionConfirm()
	{
		MultiTweenerController tween = MultiTweenerController.GetTweener(this.gameObject, "title");
		if(tween != null)
		{
			tween.Play(false);
		}

		MultiTweenerController saletween = MultiTweenerController.GetTweener(this.gameObject, "shop_top");
		if(saletween != null)
		{
			saletween.Play(false);
		}
		isVoiceEnable = false;
		yield return StartCoroutine(tween.WaitTween());
		yield return StartCoroutine(saletween.WaitTween());
		backFunc = extensionConfiemNo;
		titleImg.spriteName = "title_shop04";
		titleImg.MakePixelPerfect();
		if(tween != null)
		{
			tween.Play(true);
		}		
		extensionConfirm.gameObject.SetActive(true);
		extensionConfirm.Open();
		extensionConfirm.setParameter(currentSaleItem);

		HeaderAndFooterScene hfScene = SceneManager.Instance.getHeaderFooterScene();
		string[] tmpMessages = new string[]{"家電石を消費して家電少女の部屋を拡張し、所持人数を増やせます。"};
		hfScene.setNavigateMessage(tmpMessages);
		yield return StartCoroutine(tween.WaitTween());
		isChangeAnimation = false;
	}

	/// <summary>
	/// Checks that the extra slots fit under extensionMaxSlot: 100 current plus 10 is 110, above a
	/// limit of 105, so the warning opens instead of the buy; then checks the stone count as
	/// stamina does.
	/// </summary>
	public void extensionConfiemYes()
	{
		if(GameDataCache.GUserStatus.inventoryMaxSlot + currentSaleItem.count > GameDataCache.GUserStatus.extensionMaxSlot)
		{
			openExtentionWarning();
		}
		else
		{
			if(GameDataCache.getStoneNum() < currentSaleItem.price)
			{
				openExtensionMoneyShortage();
			}
			else
			{
				StartCoroutine(buyItem());
			}
		}
		extensionConfirm.Close();

	}

	public void extensionConfiemNo()
	{
		if(!isChangeAnimation)
		{
			isChangeAnimation = true;
			StartCoroutine( extensionConfiemNoAnimation() );
		}
	}

	private IEnumerator extensionConfiemNoAnimation()
	{
		extensionConfirm.Close();		
		yield return StartCoroutine(changeTopCommon());
		isChangeAnimation = false;
	}

	/// <summary>
	/// Shows the extension limit warning; back or OK returns to the top page.
	/// </summary>
	public void openExtentionWarning()
	{
		backFunc = closeExtentionWarning;
		extensionWarning.gameObject.SetActive(true);
		extensionWarning.Open();
	}

	public void closeExtentionWarning()
	{
		if(!isChangeAnimation)
		{
			isChangeAnimation = true;
			StartCoroutine(closeExtentionWarningAnimation());
		}
	}

	private IEnumerator closeExtentionWarningAnimation()
	{
		extensionWarning.Close();
		yield return StartCoroutine(changeTopCommon());
		isChangeAnimation = false;
	}

	/// <summary>
	/// Shows how many slots were added; back or OK returns to the top page.
	/// </summary>
	public void openExtentionResult(int count)
	{
		backFunc = pushExtensionButtonOK;
		extensionResult.gameObject.SetActive(true);
		extensionResult.Open();
		extensionResult.setParameter(count);
	}

	public void pushExtensionButtonOK()
	{
		if(!isChangeAnimation)
		{
			isChangeAnimation = true;
			StartCoroutine(pushExtensionButtonOKAnimation());
		}
	}

	private IEnumerator pushExtensionButtonOKAnimation()
	{
		extensionResult.Close();

		yield return StartCoroutine(changeTopCommon());
		isChangeAnimation = false;
	}
	
	public void pushRecoverWarning()
	{
		
	}

	/// <summary>
	/// Fills the top page with the campaign chosen below, which may be null.
	/// </summary>
	public IEnumerator setCampaignInfoByGachaTop()
	{
		ShopInfo current = getCurrentCampaignInfoByGachaTop();
		yield return StartCoroutine(shopTop.initialize(current));
	}

	/// <summary>
	/// Despite its name, picks the open category 1 shop that closes first, skipping PAY_20 types:
	/// close times 300, 200 and 500 give the one with 200; returns null if no shop qualifies.
	/// </summary>
	public ShopInfo getCurrentCampaignInfoByGachaTop()
	{
		List<ShopInfo> shopsGachaTop = GameDataCache.getShopByCategoryArray(1);
		ShopInfo maxTime = null;
		
		foreach (ShopInfo info in shopsGachaTop) {
			
			if(info.IsOpen == false || info.type == (int)ParamPack.TypeSealShop.PAY_20)
			{
				continue;
			}
			if(maxTime == null)
			{
				maxTime = info;
				continue;
			}
			
			if(maxTime.CloseTime > info.CloseTime)
			{
				maxTime = info;
			}
			
		}  

		return maxTime;
	}

	public void openTradeScene()
	{
		StartCoroutine(TradeFromShopAnim());
	}

	/// <summary>
	/// Reverses the top page tweeners and loads the Trade scene additively only if it is not
	/// already loaded.
	/// </summary>
	public IEnumerator TradeFromShopAnim()
	{
		MultiTweenerController tween = MultiTweenerController.GetTweener(this.gameObject, "title");
		if(tween != null)
		{
			tween.Play(false);
		}

		MultiTweenerController saletween = MultiTweenerController.GetTweener(this.gameObject, "shop_top");
		if(saletween != null)
		{
			saletween.Play(false);
		}
		
		yield return StartCoroutine(tween.WaitTween());

		Scene scene = SceneManager.Instance.getScene("Trade");
		

		if(scene == null)
		{
			
			SceneManager.Instance.SetNextSceneAdditive("Trade", true);		
			yield break;
		}
	}

	/// <summary>
	/// A true argument means there are no stones to sell: the button is disabled and greyed and the
	/// end marker is shown; false restores the normal look.
	/// </summary>
	private void payShopTopSetting(bool isOpen)
	{
		if(isOpen)
		{
			stoneButton.enabled = false;
			stoneButton.state = UIButtonColor.State.Disabled;
			stoneSprite.color = Color.gray;
			stoneText.color = Color.gray;
			stoneShopEndObject.SetActive(true);
		}
		else
		{
			stoneButton.enabled = true;
			stoneButton.state = UIButtonColor.State.Normal;
			stoneSprite.color = Color.white;
			stoneText.color = Color.white;
			stoneShopEndObject.SetActive(false);
		}
	}
}
