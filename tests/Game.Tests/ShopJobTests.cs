using System;
using System.Collections.Generic;
using System.Net.Http;
using LitJson;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static GameRun;

public class ShopJobTests
{
	// The player's finger on the screen for one frame.
	static void TouchScreen()
	{
		Input.touches = new[] { new Touch { phase = TouchPhase.Began } };
		EngineHost.RunFrames(1);
		Input.touches = new Touch[0];
	}

	[Fact]
	public void GachaDrawSpendsStonesAddsTheCardsTheServerDrewAndPlaysTheNewOnes()
	{
		using GameRun run = new GameRun();
		// A player who holds no gacha ticket: the pay panel offers the stone draws.
		run.Server.SetItemCount(7101, 0);
		Assert.True(run.PlayTo("home"));
		int stones = GameDataCache.getStoneNum();
		int cards = GameDataCache.cardInventorySlots.Count;
		// The footer's gacha button.
		TapFooter(f => f.gacha);
		Assert.True(run.PlayTo("GachaShop"));
		GachaShopScene scene = GameObject.Find("GachaShop").GetComponent<GachaShopScene>();
		GachaPay pay = Field<GachaPay>(scene, "gachaPay");
		Assert.True(pay.gameObject.activeSelf);
		GachaShopInfo five = GameDataCache.getShopInfoByType((int)GachaShopInfo.TYPE.PAY_MULTI);
		Assert.Equal("100個", Field<UILabel>(pay, "payItemCountLabelRight").text);

		pay.pushPayMulti();
		Assert.True(Field<PayGachaConfirm>(scene, "payGachaConfirm").IsOpen);
		scene.pushPayYes();
		Assert.True(run.PlayTo("GachaPayNormal"));

		Assert.Equal(stones - five.price, GameDataCache.getStoneNum());
		Assert.Equal((stones - five.price).ToString(), SceneManager.Instance.getHeaderFooterScene().header.electricStorn.label.text);
		Assert.Equal(cards + five.buy_count, GameDataCache.cardInventorySlots.Count);
		MenuCardParam[] shown = GachaPayNormalScene.s_MenuCardParamList;
		Assert.Equal(five.buy_count, shown.Length);
		// The cards shown are the ones the server added to the player (and so to the cache).
		JsonData kept = Ask(run, "inventory/get_card_inventory_slots")["cardSlots"];
		Assert.Equal(cards + five.buy_count, kept.Count);
		List<ulong> added = Enumerable.Range(cards, five.buy_count).Select(i => (ulong)(int)kept[i]["instanceId"]).ToList();
		Assert.Equal(added, shown.Select(c => c.instanceId));
		// The reveal starts with the first of them.
		GachaPayNormalScene reveal = GameObject.Find("GachaPayNormal").GetComponent<GachaPayNormalScene>();
		Assert.True(Program.PlayUntil(() => Field<UILabel>(reveal, "cardName").text == shown[0].master.display_name, 300));
		// The rare gacha's cards are new to the player: the first of each kind is new.
		List<ulong> fresh = Enumerable.Range(cards, five.buy_count).GroupBy(i => (int)kept[i]["mid"]).Select(g => (ulong)(int)kept[g.First()]["instanceId"]).ToList();
		Assert.Equal(fresh, Field<Dictionary<ulong, bool>>(scene, "newInsList").Keys);
		// A touch plays the card's reveal to its end; the next touch goes on to the second card.
		TouchScreen();
		Assert.True(Program.PlayUntil(() => GachaMovieEvent.s_EndFlag, 300));
		TouchScreen();
		Assert.True(Program.PlayUntil(() => Field<UILabel>(reveal, "cardName").text == shown[1].master.display_name, 300));

		// Skipping the reveal goes back to the gacha's result, which lists the drawn cards. The stones left are short
		// of another five: "once more" opens the shortage popup and draws nothing.
		List<string> sent = new List<string>();
		run.Server.RequestReceived += path => { lock (sent) sent.Add(path); };
		reveal.pushSkip();
		Assert.True(run.PlayTo("GachaShop"));
		GachaResult result = Field<GachaResult>(scene, "gachaResult");
		Assert.True(Program.PlayUntil(() => result.gameObject.activeSelf, 300));
		// It reveals them in turn; a tap skips the first (a new card's) reveal, and the rest run at once.
		GachaResultItem first = null;
		Assert.True(Program.PlayUntil(() => (first = result.cardObjList.FirstOrDefault()?.GetComponent<GachaResultItem>()) != null && first.IsAnimationSkipEnamble, 600));
		GameObject root = Field<GameObject>(result, "getCardRoot");
		Assert.Equal(added, root.transform.Cast<Transform>().Select(t => t.GetComponent<IconCardParameter>().getMenuCardParam().instanceId));
		scene.pushGachaNext();
		Assert.True(Program.PlayUntil(() => Field<bool>(scene, "isGachaAnimationFinished"), 300));
		result.pushOnceMoreBtn();
		PayShortageInfo shortage = Field<PayShortageInfo>(scene, "payShortageInfo");
		Assert.True(Field<PopupSimple>(shortage, "pop").IsOpen);
		Assert.Equal("家電石所持数：" + (stones - five.price) + "個\n5回開発：" + five.price + "個", Field<UILabel>(shortage, "countMessage").text);
		Program.PlayUntil(() => false, 30);
		Assert.DoesNotContain(sent, p => p.EndsWith("drow_shop"));
		scene.closeShortageInfo();

		// A tap: CharacterGet plays each new card's CharacterGetProduction (a tap: its detail, then back), then GachaShop.
		scene.pushGachaNext();
		Assert.True(run.PlayTo("CharacterGet"));
		foreach (ulong id in fresh)
		{
			Assert.True(run.PlayTo("CharacterGetProduction"));
			Assert.Equal(id, CharacterGetProductionScene.s_MenuCardParam.instanceId);
			GameObject.Find("CharacterGetProduction").GetComponent<CharacterGetProductionScene>().touchEvent();
			Assert.True(run.PlayTo("CharacterDetail"));
			Assert.Equal(id, CharacterDetailScene.s_MenuCardParam.instanceId);
			GameObject.Find("CharacterDetail").GetComponent<CharacterDetailScene>().PushBackButton();
		}
		Assert.True(run.PlayTo("GachaShop"));
		// Back on the result, a tap closes it to the gacha list.
		scene.pushGachaNext();
		Assert.True(Program.PlayUntil(() => Field<GameObject>(scene, "gachaListView").activeSelf && !result.gameObject.activeSelf, 300));
		Assert.All(added, id => Assert.True(GameDataCache.cardInventorySlots.ContainsKey(id)));
		Assert.Equal(stones - five.price, Stones(run));
		// The popup's shop button, then the footer's home button: home has the data it needs (no error popup).
		scene.pushPayShop();
		Assert.True(run.PlayTo("Shop"));
		SceneManager.Instance.getHeaderFooterScene().footer.home.on();
		Assert.True(run.PlayTo("home"));
		Assert.False(OverlayUIController.checkPopupOpen());
		Assert.Empty(UnityEngine.EngineHost.Exceptions);
	}

	static ShopScene GoToShop(GameRun run)
	{
		// The footer's shop button; ShopParent adds the Shop scene.
		TapFooter(f => f.trade);
		Assert.True(run.PlayTo("ShopParent"));
		Assert.True(run.PlayTo("Shop"));
		return GameObject.Find("Shop").GetComponent<ShopScene>();
	}

	[Fact]
	public void ShopRecoversStaminaAndExtendsSlotsForStones()
	{
		using GameRun run = new GameRun();
		Assert.True(run.PlayTo("home"));
		int stones = GameDataCache.getStoneNum(), slots = GameDataCache.GUserStatus.inventoryMaxSlot;
		ShopScene shop = GoToShop(run);
		HeaderAndFooterScene hf = SceneManager.Instance.getHeaderFooterScene();
		Assert.False(hf.isStaminaGaugeMax());

		shop.openStaminaPopup();
		Assert.True(Program.PlayUntil(() => Field<PopupSimple>(Field<StaminaRecoverConfirm>(shop, "staminaRecoverConfirm"), "pop").IsOpen, 300));
		shop.staminaConfirmYes();
		Assert.True(Program.PlayUntil(() => Field<PopupSimple>(shop, "staminaResultPopup").IsOpen, 300));
		HeaderElectricGage gage = Field<HeaderElectricGage>(Field<Header>(hf, "header"), "electricGage");
		Assert.Equal(gage.maxGage + "/" + gage.maxGage, gage.NumberLabel.text);
		Assert.Equal(stones - 5, GameDataCache.getStoneNum());
		JsonData gauge = Ask(run, "home/get_header_footer_data")["hfd"];
		Assert.Equal((int)gauge["electricGageMax"], (int)gauge["electricGageNow"]);
		shop.closeStaminaResultPopup();
		Program.PlayUntil(() => false, 30);

		shop.openExtensionPopup();
		Assert.True(Program.PlayUntil(() => Field<ExtensionConfirm>(shop, "extensionConfirm").gameObject.activeSelf, 300));
		shop.extensionConfiemYes();
		Assert.True(Program.PlayUntil(() => GameDataCache.GUserStatus.inventoryMaxSlot == slots + 5, 300));
		Assert.Equal("現在：" + (slots + 5) + "人/" + GameDataCache.GUserStatus.extensionMaxSlot + "人", Field<UILabel>(shop, "topInventoryCount").text);
		Assert.Equal(stones - 10, GameDataCache.getStoneNum());
		Assert.Equal(slots + 5, (int)Ask(run, "user_status/get_user_status")["userStatus"]["mislo"]);
		Assert.Equal(stones - 10, Stones(run));
		// The footer's other button, then the wallet: the stones left.
		run.TapOtherMenu("Wallet");
		Assert.True(run.PlayTo("Wallet"));
		Assert.Equal((stones - 10) + "個", Field<UILabel>(GameObject.Find("Wallet").GetComponent<WalletScene>(), "sumWallet").text);
		Assert.Empty(UnityEngine.EngineHost.Exceptions);
	}

	// A row of the stone list, as the player taps it.
	static void TapStoneItem(ShopScene shop, string product)
	{
		List<RealShopItem> rows = Field<List<RealShopItem>>(Field<ShopSaleList>(shop, "shopSaleList"), "shopItemList");
		rows.First(r => Field<SaleItemInfo>(r, "currentSaleItem").product == product).onPushItem();
	}

	[Fact]
	public void StonePurchaseKeepsTheMonthlyLimitAndGrantsStonesOnlyForAPaidVerifiedReceipt()
	{
		using GameRun run = new GameRun();
		Assert.True(run.PlayTo("home"));
		int stones = GameDataCache.getStoneNum();
		List<string> sent = new List<string>();
		run.Server.RequestReceived += path => { lock (sent) sent.Add(path.Substring(path.LastIndexOf("/api/") + 5)); };
		// This month the player, under 16, has already spent 4100 yen.
		PlayerPrefs.SetInt("payment_age", 1);
		PlayerPrefs.SetString("payment_month", DateTime.Now.ToString("yyyy-MM-01 00:00:00"));
		PlayerPrefs.SetInt("buy_payment_count", 4100);
		ShopScene shop = GoToShop(run);
		shop.onChangeRealMoney();
		Assert.True(Program.PlayUntil(() => Field<List<RealShopItem>>(Field<ShopSaleList>(shop, "shopSaleList"), "shopItemList").Count == 2, 600));

		// 4100 + 1000 is over the 5000 limit: refused before any purchase starts.
		TapStoneItem(shop, "stone_050");
		Assert.True(Program.PlayUntil(() => OverlayUIController.checkPopupOpen(), 60));
		Assert.DoesNotContain("shop/check_status", sent);
		UnityEngine.Object.FindObjectsOfType<PopupSimple>().First(p => p.IsOpen).OnPushOK();

		// Unpaid (the billing stand-in answers failure): the wall comes down, nothing is sent for verification.
		TapStoneItem(shop, "stone_005");
		Assert.True(Program.PlayUntil(() => sent.Contains("shop/check_status") && !Field<GameObject>(shop, "paymentwall").activeSelf, 300));
		Program.PlayUntil(() => false, 30);
		Assert.DoesNotContain("shop/buy_wallet_android", sent);
		Assert.Equal(stones, GameDataCache.getStoneNum());
		Assert.Equal(stones, Stones(run));

		// Paid by the test's own call: the server checks the receipt and its signature, and grants the stones.
		string receipt = "{\"productId\":\"stone_005\",\"orderId\":\"GPA.0001\"}";
		PaymentPlugin.SetPaidForTest("stone_005", receipt, GameServerStandIn.GameServer.SignReceipt(receipt));
		TapStoneItem(shop, "stone_005");
		Assert.True(Program.PlayUntil(() => Field<ShopResult>(shop, "shopResult").gameObject.activeSelf, 300));
		Assert.Equal(stones + 5, GameDataCache.getStoneNum());
		Assert.Equal(stones + 5, Stones(run));
		Assert.Equal(5, GameDataCache.GUserStatus.payRmoney);
		Assert.Equal(5, (int)Ask(run, "user_status/get_user_status")["userStatus"]["pmoney"]);
		Assert.Equal(4220, PlayerPrefs.GetInt("buy_payment_count"));
		Assert.Empty(UnityEngine.EngineHost.Exceptions);
	}

	[Fact]
	public void WalletShowsTheFreeAndPaidStonesTheServerCounts()
	{
		using GameRun run = new GameRun();
		Assert.True(run.PlayTo("home"));
		// Other menu, then its wallet button.
		run.TapOtherMenu("Wallet");
		Assert.True(run.PlayTo("Wallet"));
		WalletScene wallet = GameObject.Find("Wallet").GetComponent<WalletScene>();
		JsonData status = Ask(run, "user_status/get_user_status")["userStatus"];
		Assert.Equal((int)status["fmoney"] + "個", Field<UILabel>(wallet, "freeWallet").text);
		Assert.Equal((int)status["pmoney"] + "個", Field<UILabel>(wallet, "payWallet").text);
		Assert.Equal(((int)status["fmoney"] + (int)status["pmoney"]) + "個", Field<UILabel>(wallet, "sumWallet").text);
		Assert.Empty(UnityEngine.EngineHost.Exceptions);
	}

	[Fact]
	public void LaboTradeUsesUpMaterialsAndStockAndMailsTheReward()
	{
		using GameRun run = new GameRun();
		Assert.True(run.PlayTo("home"));
		// Other menu, then its labo button.
		run.TapOtherMenu("MultipleTrade");
		Assert.True(run.PlayTo("MultipleTrade"));
		MultipleTradeScene scene = GameObject.Find("MultipleTrade").GetComponent<MultipleTradeScene>();
		LaboData labo = GameDataCache.LaboShopList.Values.Single();
		LaboProduct product = labo.productList.First(p => p.stockType != 0);
		int copper = GameDataCache.getMaterialCount(5001), board = GameDataCache.getMaterialCount(5002), stock = product.stockCount;

		// The labo's banner, then the product's row, then the trade button of its popup.
		scene.pushTradeShopSelect(labo);
		Assert.True(Program.PlayUntil(() => !Field<bool>(scene, "isTransition"), 300));
		scene.pushTradePopupOpen(product);
		scene.pushTrade();
		PopupSimple popup = Field<PopupSimple>(scene, "simplePopup");
		Assert.True(Program.PlayUntil(() => popup.IsOpen, 300));
		Assert.Contains(product.reward.DisplayName, Field<UILabel>(popup, "messageLabel").text);
		Assert.Equal(copper - 4, GameDataCache.getMaterialCount(5001));
		Assert.Equal(board - 1, GameDataCache.getMaterialCount(5002));
		Assert.Equal(stock - 1, GameDataCache.getLaboShop(labo.shopId).productList.First(p => p.productId == product.productId).stockCount);
		// The product's row shows the materials held against those needed.
		TradeListItem row = UnityEngine.Object.FindObjectsOfType<TradeListItem>().First(r => r.gameObject.activeInHierarchy && Field<LaboProduct>(r, "product")?.productId == product.productId);
		Assert.Equal("銅線 " + (copper - 4) + "/4\n基板 " + (board - 1) + "/1", Field<UILabel>(row, "materialLabel").text);

		JsonData kept = Ask(run, "user/get_all", "req", ((1 << 27) | (1 << 29) | (1 << 13)).ToString());
		Assert.Equal(copper - 4, (int)kept["materialItemlist"][0]["count"]);
		Assert.Equal(stock - 1, (int)kept["lsl"][0]["pList"][0]["sc"]);
		Assert.Contains(Enumerable.Range(0, kept["messageList"].Count), i => ((string)kept["messageList"][i]["attach_resource"]) == product.reward.Resource);
		Assert.Empty(UnityEngine.EngineHost.Exceptions);
	}

	[Fact]
	public void MaterialEventLandingTradesInTheEventsLaboForItsMaterials()
	{
		using GameRun run = new GameRun();
		run.Server.RunMaterialEvent();
		Assert.True(run.PlayTo("home"));
		// The running event's icon on home, then the landing's labo button.
		GameObject.Find("home").GetComponent<HomeScene>().peventIcon.onTouchIcon();
		Assert.True(run.PlayTo("EventLanding"));
		MaterialEventLanding landing = Field<MaterialEventLanding>(GameObject.Find("EventLanding").GetComponent<EventLandingScene>(), "materialEventLanding");
		landing.pushLaboOpen();
		Assert.True(Program.PlayUntil(() => Field<PopupSimple>(landing, "tradePopup").IsOpen, 300));
		int part = GameDataCache.getMaterialCount(5003), copper = GameDataCache.getMaterialCount(5001);

		// The event labo's product row, then the trade button of its popup.
		TradeListItem row = Field<TradeList>(landing, "tradeList").GetComponentsInChildren<TradeListItem>().Single(r => Field<LaboProduct>(r, "product")?.productId == 21);
		row.OnClick();
		Assert.True(Field<GameObject>(Field<SimpleDetailPopup>(landing, "itemDetailPopup"), "tradeObject").activeSelf);
		landing.pushTrade();
		PopupSimple popup = Field<PopupSimple>(landing, "simplePopup");
		Assert.True(Program.PlayUntil(() => popup.IsOpen, 300));
		Assert.Contains("家電石×10", Field<UILabel>(popup, "messageLabel").text);
		Assert.Equal(part - 5, GameDataCache.getMaterialCount(5003));
		Assert.Equal(copper - 2, GameDataCache.getMaterialCount(5001));
		Assert.Equal(0, GameDataCache.getLaboShop(2).productList.Single().stockCount);

		JsonData kept = Ask(run, "user/get_all", "req", ((1 << 27) | (1 << 29) | (1 << 13)).ToString());
		Assert.Equal(part - 5, (int)kept["materialItemlist"][2]["count"]);
		Assert.Equal(0, (int)kept["lsl"][1]["pList"][0]["sc"]);
		Assert.Contains(Enumerable.Range(0, kept["messageList"].Count), i => (string)kept["messageList"][i]["body"] == "家電石×10を獲得しました。");
		Assert.Empty(UnityEngine.EngineHost.Exceptions);
	}

	[Fact]
	public void TradeExchangesItemsForTheCardTheServerAdds()
	{
		using GameRun run = new GameRun();
		Assert.True(run.PlayTo("home"));
		ShopScene shop = GoToShop(run);
		// The shop top's trade banner, then the trade button.
		TradeShopObject banner = UnityEngine.Object.FindObjectsOfType<TradeShopObject>().First(b => b.gameObject.activeInHierarchy);
		banner.onClickBtn();
		shop.openTradeScene();
		Assert.True(run.PlayTo("Trade"));
		TradeScene trade = GameObject.Find("Trade").GetComponent<TradeScene>();
		TradeShop tradeShop = GameDataCache.TradeShopList[TradeScene.shopId].Values.First();
		TradeInfo info = tradeShop.info[0];
		ulong medal = info.needList[0].itemList[0].manageId;
		int medals = GameDataCache.getItemCountByItemList(medal), cards = GameDataCache.cardInventorySlots.Count;
		// The top label shows the medals held against those needed.
		List<GameObject> labels = Field<List<GameObject>>(trade, "labelTopList");
		Assert.True(Program.PlayUntil(() => labels.Count == 1, 300));
		Assert.Equal("交換メダル所持数 " + medals + "枚 : 必要数 10枚", labels[0].GetComponentInChildren<UILabel>().text);

		// The product's row, then yes on its popup.
		trade.openTradeInfoPopup(info.tradeId, info.productList[0]);
		trade.onPushTradeInfoBtn_Yes();
		Assert.True(Program.PlayUntil(() => GameDataCache.cardInventorySlots.Count == cards + 1, 300));
		Assert.Equal(medals - info.needList[0].num, GameDataCache.getItemCountByItemList(medal));
		JsonData kept = Ask(run, "user/get_all", "req", ((1 << 15) | (1 << 3)).ToString());
		Assert.Equal(medals - info.needList[0].num, (int)kept["itemlist"][0]["count"]);
		Assert.Equal(cards + 1, kept["cardSlots"].Count);
		Assert.Equal((int)info.productList[0].displayId, (int)kept["cardSlots"][cards]["mid"]);
		Assert.Equal("交換メダル所持数 " + (medals - 10) + "枚 : 必要数 10枚", labels.Single().GetComponentInChildren<UILabel>().text);
		Assert.Empty(UnityEngine.EngineHost.Exceptions);
	}

	[Fact]
	public void GachaResultPlaysEachNewCardsProductionOnceAndRevealsAllFiveOfEachDraw()
	{
		using GameRun run = new GameRun();
		run.Server.SetPlayerValue("freeMoney", 200);
		Assert.True(run.PlayTo("home"));
		TapFooter(f => f.gacha);
		Assert.True(run.PlayTo("GachaShop"));
		GachaShopScene scene = GameObject.Find("GachaShop").GetComponent<GachaShopScene>();
		Field<GachaPay>(scene, "gachaPay").pushPayMulti();
		scene.pushPayYes();
		Assert.True(run.PlayTo("GachaPayNormal"));
		// The server's draw (its lottery's fixed seed): the first and the fourth of the five are new.
		MenuCardParam[] drawn = GachaPayNormalScene.s_MenuCardParamList;
		List<ulong> fresh = Field<Dictionary<ulong, bool>>(scene, "newInsList").Keys.ToList();
		Assert.Equal(new[] { drawn[0].instanceId, drawn[3].instanceId }, fresh);
		GameObject.Find("GachaPayNormal").GetComponent<GachaPayNormalScene>().pushSkip();

		// The result reveals the cards in turn, and each new card's production once (a tap: its detail, then back).
		foreach (ulong id in fresh)
		{
			Assert.True(run.PlayTo("CharacterGetProduction"));
			Assert.Equal(id, CharacterGetProductionScene.s_MenuCardParam.instanceId);
			GameObject.Find("CharacterGetProduction").GetComponent<CharacterGetProductionScene>().touchEvent();
			Assert.True(run.PlayTo("CharacterDetail"));
			GameObject.Find("CharacterDetail").GetComponent<CharacterDetailScene>().PushBackButton();
			Assert.True(run.PlayTo("GachaShop"));
		}
		GachaResult result = Field<GachaResult>(scene, "gachaResult");
		Assert.True(Program.PlayUntil(() => Field<bool>(scene, "isGachaAnimationFinished"), 600));
		Assert.True(result.isFinishdAnimation());
		Assert.Equal(drawn.Select(c => c.instanceId), result.cardObjList.Select(o => o.GetComponent<IconCardParameter>().getMenuCardParam().instanceId));
		Assert.False(Program.PlayUntil(() => !Program.InPlay("GachaShop"), 300));
		// Once more: the next five (none new) are laid out afresh and revealed.
		result.pushOnceMoreBtn();
		scene.pushPayYes();
		Assert.True(run.PlayTo("GachaPayNormal"));
		drawn = GachaPayNormalScene.s_MenuCardParamList;
		GameObject.Find("GachaPayNormal").GetComponent<GachaPayNormalScene>().pushSkip();
		Assert.True(run.PlayTo("GachaShop"));
		Assert.True(Program.PlayUntil(() => result.isFinishdAnimation(), 600));
		Assert.Equal(drawn.Select(c => c.instanceId), result.cardObjList.Select(o => o.GetComponent<IconCardParameter>().getMenuCardParam().instanceId));
		// The back button: the gacha list.
		result.pushBackBtn();
		Assert.True(Program.PlayUntil(() => Field<GameObject>(scene, "gachaListView").activeSelf && !result.gameObject.activeSelf, 300));
		Assert.Empty(UnityEngine.EngineHost.Exceptions);
	}

	// The footer's gacha icon: the gacha shop with the panels of the gachas offered.
	static GachaShopScene GoToGacha(GameRun run)
	{
		Assert.True(run.PlayTo("home"));
		TapFooter(f => f.gacha);
		Assert.True(run.PlayTo("GachaShop"));
		Assert.True(Program.PlayUntil(() => Scene.fButtonEnable, 300));
		return GameObject.Find("GachaShop").GetComponent<GachaShopScene>();
	}

	// Yes on the draw's confirmation (reading the message, when given): the reveal shows the cards that the server added
	// last to the player's, new.
	static MenuCardParam[] ConfirmDraw(GameRun run, GachaShopScene scene, int cards, string message = null)
	{
		PayGachaConfirm confirm = Field<PayGachaConfirm>(scene, "payGachaConfirm");
		Assert.True(confirm.IsOpen);
		if (message != null) Assert.Equal(message, Field<UILabel>(confirm, "messageLabel").text);
		scene.pushPayYes();
		Assert.True(run.PlayTo("GachaPayNormal"));
		JsonData kept = Ask(run, "inventory/get_card_inventory_slots")["cardSlots"];
		Assert.Equal(Enumerable.Range(cards, kept.Count - cards).Select(i => (ulong)(int)kept[i]["instanceId"]), GachaPayNormalScene.s_MenuCardParamList.Select(c => c.instanceId));
		// Each is new to the player's lists.
		Assert.All(GachaPayNormalScene.s_MenuCardParamList, c => Assert.Equal(1u, GameDataCache.cardInventorySlots[c.instanceId].new_status));
		return GachaPayNormalScene.s_MenuCardParamList;
	}

	// A single card's reveal (a tap plays it, the next opens the card's detail), then the detail's back button.
	static void BackFromReveal(GameRun run)
	{
		GachaPayNormalScene reveal = GameObject.Find("GachaPayNormal").GetComponent<GachaPayNormalScene>();
		Assert.True(Program.PlayUntil(() => Field<UILabel>(reveal, "cardName").text != "", 300));
		TouchScreen();
		Assert.True(Program.PlayUntil(() => GachaMovieEvent.s_EndFlag, 300));
		TouchScreen();
		Assert.True(run.PlayTo("CharacterDetail"));
		GameObject.Find("CharacterDetail").GetComponent<CharacterDetailScene>().PushBackButton();
		Assert.True(run.PlayTo("GachaShop"));
	}

	// The count of the player's item that the server keeps.
	static int ItemCount(GameRun run, int manageId)
	{
		JsonData items = Ask(run, "user/get_all", "req", (1 << 15).ToString())["itemlist"];
		return Enumerable.Range(0, items.Count).Where(i => (int)items[i]["manageId"] == manageId).Sum(i => (int)items[i]["count"]);
	}

	[Fact]
	public void TicketDrawUsesTheTicketTheSeededPlayerHolds()
	{
		using GameRun run = new GameRun();
		GachaShopScene scene = GoToGacha(run);
		int stones = Stones(run), cards = GameDataCache.cardInventorySlots.Count;
		// The pay panel offers the ticket draw in place of the stone draws.
		GachaPay pay = Field<GachaPay>(scene, "gachaPay");
		Assert.True(Field<GameObject>(pay, "ticketButton").activeSelf);
		Assert.Equal("1個所持", Field<UILabel>(pay, "payItemCountLabelTicket").text);
		pay.pushPayTicket();
		Assert.Single(ConfirmDraw(run, scene, cards));
		Assert.Equal(0, GameDataCache.getItemCountByItemList(7101));
		Assert.Equal(0, ItemCount(run, 7101));
		Assert.Equal(stones, Stones(run));
		Assert.Empty(UnityEngine.EngineHost.Exceptions);
	}

	[Fact]
	public void PointPanelDrawsTheFreeNormalOnceThenForGachaPointsUntilTheyAreShort()
	{
		using GameRun run = new GameRun();
		GachaShopScene scene = GoToGacha(run);
		int stones = Stones(run), cards = GameDataCache.cardInventorySlots.Count;
		GachaPoint point = Field<GachaPoint>(scene, "gachaPoint");
		Assert.Equal("所持ガチャポイント：150pt", Field<UILabel>(point, "myPointCountLabel").text);
		// The free normal draw, offered once, goes without a confirmation.
		Assert.True(point.NormalButton.activeSelf);
		point.pushNormal();
		Assert.True(run.PlayTo("GachaPayNormal"));
		Assert.Equal(cards + 1, Ask(run, "inventory/get_card_inventory_slots")["cardSlots"].Count);
		BackFromReveal(run);
		// Then the point draws: 100 of the 150 points.
		Assert.True(Program.PlayUntil(() => Field<GameObject>(point, "pointButton").activeSelf, 300));
		Assert.False(point.NormalButton.activeSelf);
		point.pushPointSingle();
		Assert.Single(ConfirmDraw(run, scene, cards + 1));
		Assert.Equal(50, GameDataCache.GUserStatus.gpoint);
		Assert.Equal(50, (int)Ask(run, "user_status/get_user_status")["userStatus"]["gpoint"]);
		Assert.Equal(stones, Stones(run));
		// 50 points are short of another draw: the shortage popup, and no draw is sent.
		BackFromReveal(run);
		List<string> sent = new List<string>();
		run.Server.RequestReceived += path => { lock (sent) sent.Add(path); };
		point.pushPointSingle();
		PayShortageInfo shortage = Field<PayShortageInfo>(scene, "payShortageInfo");
		Assert.True(Field<PopupSimple>(shortage, "pop").IsOpen);
		Assert.Equal("所持ガチャポイント：50ポイント\n1回開発：100ポイント", Field<UILabel>(shortage, "countMessage").text);
		Program.PlayUntil(() => false, 30);
		Assert.DoesNotContain(sent, p => p.EndsWith("drow_shop"));
		Assert.Empty(UnityEngine.EngineHost.Exceptions);
	}

	[Fact]
	public void BeginnerPanelTakesThePayPanelsPlaceForOneDrawOfFive()
	{
		using GameRun run = new GameRun();
		// A player in the first days, who holds no gacha ticket.
		run.Server.SetPlayerValue("loginDays", 0);
		run.Server.SetItemCount(7101, 0);
		GachaShopScene scene = GoToGacha(run);
		int stones = Stones(run), cards = GameDataCache.cardInventorySlots.Count;
		GachaBeginner beginner = Field<GachaBeginner>(scene, "gachaBeginner");
		Assert.True(beginner.gameObject.activeSelf);
		Assert.False(Field<GachaPay>(scene, "gachaPay").gameObject.activeSelf);
		Assert.Equal("50個", Field<UILabel>(beginner, "priceLabel").text);
		string Day(long t) => DateTimeOffset.FromUnixTimeSeconds(t).LocalDateTime.ToString("yyyy/MM/dd HH:mm");
		Assert.Equal("提供期間：" + Day(1704067200) + "～" + Day(2145916800), Field<UILabel>(beginner, "limitTimeLabel").text);
		beginner.pushPay();
		Assert.Equal(5, ConfirmDraw(run, scene, cards, "家電石を50個消費して\n5回開発をします。\n本当によろしいでしょうか？").Length);
		Assert.Equal(stones - 50, GameDataCache.getStoneNum());
		Assert.Equal(stones - 50, Stones(run));
		// Drawn once, it is closed.
		JsonData offered = Ask(run, "lottery_shop/get_shop_list")["shopList"];
		Assert.True((bool)offered[Enumerable.Range(0, offered.Count).Single(i => (int)offered[i]["lotteryshop_id"] == 103)]["is_close"]);
		Assert.Empty(UnityEngine.EngineHost.Exceptions);
	}

	[Fact]
	public void EventPanelDrawsItsFiveForStones()
	{
		using GameRun run = new GameRun();
		GachaShopScene scene = GoToGacha(run);
		int stones = Stones(run), cards = GameDataCache.cardInventorySlots.Count;
		GachaEvent ev = UnityEngine.Object.FindObjectsOfType<GachaEvent>().Single();
		Assert.Equal("25個", Field<UILabel>(ev, "singlePriceLabel").text);
		Assert.Equal("100個", Field<UILabel>(ev, "multiPriceLabel").text);
		ev.pushPayMulti();
		Assert.Equal(5, ConfirmDraw(run, scene, cards, "家電石を100個消費して\n5回開発をします。\n本当によろしいでしょうか？").Length);
		Assert.Equal(stones - 100, GameDataCache.getStoneNum());
		Assert.Equal(stones - 100, Stones(run));
		Assert.Empty(UnityEngine.EngineHost.Exceptions);
	}

	[Fact]
	public void StepUpPanelDrawsItsStepAndMovesOnToTheNext()
	{
		using GameRun run = new GameRun();
		GachaShopScene scene = GoToGacha(run);
		int stones = Stones(run), cards = GameDataCache.cardInventorySlots.Count;
		GachaStepup step = UnityEngine.Object.FindObjectsOfType<GachaStepup>().Single();
		Assert.Equal("現在のステップ：1週目 1/3", Field<UILabel>(step, "stepInfoLabel").text);
		Assert.Equal("10個", Field<UILabel>(step, "priceLabel").text);
		step.onPushGachaDraw();
		Assert.Single(ConfirmDraw(run, scene, cards));
		Assert.Equal(stones - 10, Stones(run));
		Assert.Equal(110, (int)Ask(run, "lottery_shop/get_shop_list")["gachaStepInfo"][0]["stepId"]);
		// Back in the shop, the panel shows the second step: two cards for 25.
		BackFromReveal(run);
		Assert.True(Program.PlayUntil(() => (step = UnityEngine.Object.FindObjectsOfType<GachaStepup>().SingleOrDefault()) != null && Field<UILabel>(step, "stepInfoLabel").text == "現在のステップ：1週目 2/3", 300));
		Assert.Equal("25個", Field<UILabel>(step, "priceLabel").text);
		Assert.Empty(UnityEngine.EngineHost.Exceptions);
	}

	[Fact]
	public void EventTicketPanelDrawsWithTheEventTicket()
	{
		using GameRun run = new GameRun();
		GachaShopScene scene = GoToGacha(run);
		int stones = Stones(run), cards = GameDataCache.cardInventorySlots.Count;
		GachaEventTicket ticket = UnityEngine.Object.FindObjectsOfType<GachaEventTicket>().Single(t => Field<GachaShopInfo>(t, "info") != null);
		Assert.Equal("1個所持", Field<UILabel>(ticket, "ticketCountLabel").text);
		// The point panel, last, sits below it.
		Assert.True(Field<GachaPoint>(scene, "gachaPoint").transform.localPosition.y < ticket.transform.localPosition.y);
		ticket.pushPayTicket();
		Assert.Single(ConfirmDraw(run, scene, cards));
		Assert.Equal(0, GameDataCache.getItemCountByItemList(7102));
		Assert.Equal(0, ItemCount(run, 7102));
		Assert.Equal(stones, Stones(run));
		Assert.Empty(UnityEngine.EngineHost.Exceptions);
	}
}
