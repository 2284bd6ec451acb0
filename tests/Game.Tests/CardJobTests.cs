using System.Linq;
using UnityEngine;
using Xunit;
using static GameRun;

public class CardJobTests
{
	// Home's footer icon "unit": the character menu.
	static GameRun ToCharacterMenu(System.Action<GameRun> before = null)
	{
		GameRun run = new GameRun();
		if (before != null) before(run);
		Assert.True(run.PlayTo("home"));
		TapFooter(f => f.unit);
		Assert.True(run.PlayTo("CharacterMenu"));
		return run;
	}

	// A button of the character menu scene touched.
	static void Tap(CharMenu_ButtonTouchBehaviour.Category category)
	{
		GameObject.Find("CharacterMenu").transform.Find(category.ToString()).SendMessage("OnStillTouch");
	}

	// The player's touch on a card icon: its collider's short press, or a long one.
	static void Touch(IconBase icon, bool hold = false)
	{
		if (hold) icon.iconCollider.OnPressLong();
		else icon.iconCollider.OnPressShort();
	}

	// Plays until the level is in play, tapping through a screen's one-time guide.
	static bool PlayThroughGuide(string level)
	{
		return Program.PlayUntil(() =>
		{
			TutorialSimple guide = Object.FindObjectOfType<TutorialSimple>();
			if (guide != null && EngineHost.Frame % 10 == 0) guide.SendMessage("OnClick");
			return Program.InPlay(level);
		}, 5000);
	}

	// The player drags a paged card list up, a page at a time, until an icon shows a card that matches.
	static IconBase Scroll(PageManager pages, System.Func<MenuCardParam, bool> match)
	{
		for (int page = 0; page < 20; page++)
		{
			IconBase[] icons = pages.GetComponentsInChildren<IconBase>().Where(i => i.gameObject.activeInHierarchy).ToArray();
			foreach (IconBase icon in icons)
			{
				IconCardParameter p = icon.GetComponent<IconCardParameter>();
				if (p != null && p.getMenuCardParam() != null && p.getMenuCardParam().instanceId != 0 && match(p.getMenuCardParam())) return icon;
			}
			Drag(icons[0].gameObject, new Vector2(0f, pages.CELL_HEIGHT * pages.PAGE_ITEM_ROW));
		}
		return null;
	}

	[Fact]
	public void MenuButtonsLoadTheCardsAndOpenTheirScreens()
	{
		using GameRun run = ToCharacterMenu();
		Tap(CharMenu_ButtonTouchBehaviour.Category.LIMIT_BREAK);
		EngineHost.RunFrames(60);
		Assert.True(Program.InPlay("CharacterMenu"));
		Tap(CharMenu_ButtonTouchBehaviour.Category.LIST);
		Assert.True(run.PlayTo("CharacterList"));
		foreach (LitJson.JsonData c in Ask(run, "inventory/get_card_inventory_slots")["cardSlots"])
		{
			Assert.Equal((uint)(int)c["level"], GameDataCache.cardInventorySlots[(ulong)(int)c["instanceId"]].level);
		}
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void DetailLocksTheCardOnTheServer()
	{
		using GameRun run = ToCharacterMenu();
		Tap(CharMenu_ButtonTouchBehaviour.Category.LIST);
		Assert.True(run.PlayTo("CharacterList"));
		// The first card of the list, touched.
		IconBase icon = Object.FindObjectsOfType<IconBase>().First(i => i.GetComponent<IconCardParameter>() != null && i.GetComponent<IconCardParameter>().getMenuCardParam() != null);
		ulong id = icon.GetComponent<IconCardParameter>().getMenuCardParam().instanceId;
		Touch(icon, hold: true);
		Assert.True(run.PlayTo("CharacterDetail"));
		CharacterDetailScene detail = GameObject.Find("CharacterDetail").GetComponent<CharacterDetailScene>();
		detail.PushRockIcon();
		Assert.True(Program.PlayUntil(() => GameDataCache.getCardSlotProtection(id) == 1, 300));
		MenuCardParam card = GameDataCache.cardInventorySlots[id];
		Assert.Equal(card.master.display_name, Field<UILabel>(detail, "displayNameLabel").text);
		Assert.Equal("ico_lock", Field<UIButton>(detail, "lockButton").normalSprite);
		Assert.Equal(1, (int)Card(run, id)["ls"]);
		Assert.Empty(EngineHost.Exceptions);
	}

	// The level labels of a deck panel's five characters.
	static string[] DeckLevels(DeckEditDeckPanel panel)
	{
		return panel.characterList.Select(c => Field<UILabel>(c, "LEVELLabel").text).ToArray();
	}

	// The character menu's deck edit.
	static DeckEditScene ToDeckEdit(GameRun run)
	{
		Tap(CharMenu_ButtonTouchBehaviour.Category.EDIT);
		Assert.True(run.PlayTo("DeckEdit"));
		return GameObject.Find("DeckEdit").GetComponent<DeckEditScene>();
	}

	// A deck panel's all-organize: the card choice, where a touch on the first card that matches puts it into the first
	// empty slot, then OK; back on the deck edit. The card chosen.
	static ulong Organize(GameRun run, DeckEditDeckPanel panel, System.Func<MenuCardParam, bool> match)
	{
		panel.pushAllOrganize();
		Assert.True(run.PlayTo("DeckEdit_CharacterSelect"));
		DeckEdit_CharSelectScene select = GameObject.Find("DeckEdit_CharacterSelect").GetComponent<DeckEdit_CharSelectScene>();
		IconBase icon = Scroll(select.together.pageManager, match);
		Touch(icon);
		select.together.panal.pushOKButton();
		Assert.True(run.PlayTo("DeckEdit"));
		return icon.GetComponent<IconCardParameter>().getMenuCardParam().instanceId;
	}

	[Fact]
	public void DeckEditShowsTheDeckPutsAFreeCardIntoItAndSwapsOneSlot()
	{
		using GameRun run = ToCharacterMenu();
		DeckEditScene edit = ToDeckEdit(run);
		// The first deck: three cards (costs 8, 6 and 4) and two empty slots.
		DeckEditDeckPanel panel = edit.deckPanalList[0];
		Assert.Equal("18", panel.deckNowCostLabel.text);
		Assert.Equal(new[] { "10", "8", "5", "0", "0" }, DeckLevels(panel));
		// A card of the list that is in no deck: it goes into the first empty slot (the fourth).
		ulong id = Organize(run, panel, c => !GameDataCache.isDeckSet(c.instanceId));
		Assert.Equal(new ulong[] { 1, 2, 3, id, 0 }, GameDataCache.getDeckData(GameDataCache.CurrentDeckType).slots.Select(s => s.instance_id));
		Assert.Equal(new[] { 1, 2, 3, (int)id, 0 }, Ask(run, "inventory/get_deck_list")["deckList"][0]["slots"].Cast<LitJson.JsonData>().Select(d => (int)d["instance_id"]));
		Assert.Equal("22", panel.deckNowCostLabel.text);

		// The fourth character tapped, once the screen takes taps: its slot alone, where the other copy of the card takes
		// its place.
		Assert.True(Program.PlayUntil(() => Scene.fButtonEnable, 300));
		GameObject fourth = Field<GameObject>(panel.characterList[3], "CharacterObject");
		fourth.SendMessage("OnPress", true);
		fourth.SendMessage("OnPress", false);
		Assert.True(run.PlayTo("DeckEdit_CharacterSelect"));
		DeckEdit_CharSelectScene select = GameObject.Find("DeckEdit_CharacterSelect").GetComponent<DeckEdit_CharSelectScene>();
		IconBase icon = Scroll(select.individual.pageManager, c => !GameDataCache.isDeckSet(c.instanceId));
		ulong other = icon.GetComponent<IconCardParameter>().getMenuCardParam().instanceId;
		Touch(icon);
		CharSelect_ChangeWindow window = Field<CharSelect_ChangeWindow>(select.individual, "changeWindow");
		window.OnTouchChangeButton();
		Assert.True(run.PlayTo("DeckEdit"));
		Assert.False(window.gameObject.activeSelf);
		Assert.Equal(new[] { 1, 2, 3, (int)other, 0 }, Ask(run, "inventory/get_deck_list")["deckList"][0]["slots"].Cast<LitJson.JsonData>().Select(d => (int)d["instance_id"]));
		Assert.Equal(new[] { "10", "8", "5", GameDataCache.cardInventorySlots[other].level.ToString(), "0" }, DeckLevels(panel));
		Assert.Empty(EngineHost.Exceptions);
	}

	// The deck edit's arrow to the second deck, which takes a free card (the level-1 TV, card 4); the quest's deck choice
	// then starts on that deck, and the battle's party is that card and the supporter; the card is no longer new.
	[Fact]
	public void DeckEditsSecondDeckTakesACardAndTheQuestIsPlayedWithIt()
	{
		using GameRun run = ToCharacterMenu();
		DeckEditScene edit = ToDeckEdit(run);
		edit.shiftNext();
		Assert.True(Program.PlayUntil(() => GameDataCache.CurrentDeckType == 11, 300));
		Organize(run, edit.deckPanalList[1], c => c.instanceId == 4);
		LitJson.JsonData decks = Ask(run, "inventory/get_deck_list")["deckList"];
		Assert.Equal(new[] { 1, 2, 3, 0, 0 }, decks[0]["slots"].Cast<LitJson.JsonData>().Select(d => (int)d["instance_id"]));
		Assert.Equal(new[] { 4, 0, 0, 0, 0 }, decks[1]["slots"].Cast<LitJson.JsonData>().Select(d => (int)d["instance_id"]));

		// The TV, got last, shows as new until a battle starts after the card screens.
		Assert.Equal(1u, GameDataCache.cardInventorySlots[4].new_status);
		TapFooter(f => f.quest);
		Assert.True(run.PlayTo("PreQuest"));
		QuestJobTests.TapStage(1, 1);
		QuestJobTests.ChooseSupporterAndDeck();
		Assert.True(run.PlayTo("Stage"));
		PlayerUnitManager party = Field<PlayerUnitManager>(QuestJobTests.Battle(), "playerManager");
		Assert.True(Program.PlayUntil(() => party.UnitCount == 2, 600));
		Assert.Equal("chara_1004", party.getUnitByIndex(0).CardImgName);
		Assert.Equal(0u, GameDataCache.cardInventorySlots[4].new_status);
		Assert.Equal(0, (int)Card(run, 4)["ns"]);
		Assert.Empty(EngineHost.Exceptions);
	}

	// From the character menu, the power-up screen with the washing machine (card 3, Lv 5, exp 200) as base and the
	// level-1 TV (card 4, power-up exp 100, another attribute) as material.
	static CompositionScene ToPowerUpOfCard3WithCard4() => ToPowerUp(3, 4);

	static CompositionScene ToPowerUp(ulong baseCard, ulong material)
	{
		Tap(CharMenu_ButtonTouchBehaviour.Category.TRAIN);
		Assert.True(PlayThroughGuide("Composition"));
		CompositionScene scene = GameObject.Find("Composition").GetComponent<CompositionScene>();
		Touch(Scroll(scene.baseSelect.pageManager, c => c.instanceId == baseCard));
		Assert.True(Program.PlayUntil(() => scene.stanby.gameObject.activeSelf && CompositionStanby.s_RankMasterList != null, 300));
		scene.stanby.pushMaterialSelect();
		Assert.True(Program.PlayUntil(() => scene.materialsSelect.gameObject.activeSelf && !scene.stanby.gameObject.activeSelf, 300));
		Touch(Scroll(scene.materialsSelect.pageManager, c => c.instanceId == material));
		return scene;
	}

	[Fact]
	public void PowerUpGivesTheBaseTheMaterialsExpAndTakesTheGold()
	{
		using GameRun run = ToCharacterMenu();
		CompositionScene scene = ToPowerUpOfCard3WithCard4();
		Assert.Equal(100, CompositionData.s_CompositionSumExp);
		Assert.Equal(500, CompositionData.s_CompositionPrice);
		Assert.Equal("6", Field<UILabel>(scene.materialsSelect.paramWindow, "afterLevelLabel").text);
		scene.switcher.stanbyInitializeAndActive();
		Assert.True(Program.PlayUntil(() => scene.stanby.gameObject.activeSelf, 300));
		scene.stanby.pushCompositionButton();
		Assert.True(run.PlayTo("CompositionProduction"));
		Assert.Equal(6u, CompositionData.s_CompositionResultData.afterParam.level);
		Assert.Equal(300u, CompositionData.s_CompositionResultData.afterParam.exp);
		Assert.Equal(24500, CompositionData.s_CompositionResultData.afterGameMoney);
		Assert.False(GameDataCache.cardInventorySlots.ContainsKey(4));
		Assert.Equal(6, (int)Card(run, 3)["level"]);
		Assert.Null(Card(run, 4));
		Assert.Equal(24500, Gold(run));
		// The end of the production's animation opens the result popup.
		CompositionProductionScene production = GameObject.Find("CompositionProduction").GetComponent<CompositionProductionScene>();
		CompositionProductionPopUpWindow popup = Field<CompositionProductionPopUpWindow>(production, "resultPopupWindow");
		Assert.True(Program.PlayUntil(() => Field<UILabel>(popup, "expText").text == "EXPを100獲得した！", 300));
		Assert.Equal("LVが1上昇した！", Field<UILabel>(popup, "levelText").text);
		production.resultEnd();
		Assert.True(run.PlayTo("Composition"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void PowerUpWithACopyOfTheBaseBreaksItsLevelLimit()
	{
		using GameRun run = ToCharacterMenu();
		// The TV at its level cap (card 5, Lv 20, exp 3610) with the other TV (card 4, power-up exp 100, its attribute).
		CompositionScene scene = ToPowerUp(5, 4);
		scene.switcher.stanbyInitializeAndActive();
		Assert.True(Program.PlayUntil(() => scene.stanby.gameObject.activeSelf, 300));
		scene.stanby.pushCompositionButton();
		// Its popup announces the raised cap; yes.
		Assert.True(scene.stanby.limitBreakPopupWindow.IsOpen);
		scene.stanby.limitBreakPopupWindow.OnPushYes();
		Assert.True(run.PlayTo("CompositionProduction"));
		CompositionProductionScene production = GameObject.Find("CompositionProduction").GetComponent<CompositionProductionScene>();
		GameObject window = Field<GameObject>(production, "limitBreakTextWindow");
		Assert.Equal("てれびは拡張性UPして\n最大LVが5上昇した！", window.transform.FindChild("text").GetComponent<UILabel>().text);
		// Past the old cap of 20: the exp is no longer held at 3610.
		Assert.Equal(3760u, CompositionData.s_CompositionResultData.afterParam.exp);
		CompositionProductionPopUpWindow popup = Field<CompositionProductionPopUpWindow>(production, "resultPopupWindow");
		Assert.True(Program.PlayUntil(() => Field<UILabel>(popup, "expText").text == "EXPを150獲得した！", 300));
		production.resultEnd();
		Assert.True(Program.PlayUntil(() => window.activeSelf, 300));
		production.end();
		Assert.True(run.PlayTo("Composition"));
		Assert.Equal(1, GameDataCache.cardInventorySlots[5].limitBreakCount);
		Assert.Equal(1, (int)Ask(run, "inventory/get_card_inventory_slots")["cardSlots"].Cast<LitJson.JsonData>().Single(c => (int)c["instanceId"] == 5)["lbc"]);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void PowerUpShortOfGoldShowsTheShortagePopupAndSendsNothing()
	{
		// A player with 400 gold: the power-up below costs 500.
		using GameRun run = ToCharacterMenu(r => r.Server.SetPlayerValue("gold", 400));
		CompositionScene scene = ToPowerUpOfCard3WithCard4();
		scene.switcher.stanbyInitializeAndActive();
		Assert.True(Program.PlayUntil(() => scene.stanby.gameObject.activeSelf, 300));
		Assert.Equal("500", scene.stanby.materialsWindow.moneyLabel.text);
		Assert.Equal(Color.red, scene.stanby.materialsWindow.moneyLabel.color);
		int sent = 0;
		System.Action<string> count = url => sent++;
		EngineHost.RequestSent += count;
		scene.stanby.pushCompositionButton();
		EngineHost.RunFrames(60);
		EngineHost.RequestSent -= count;
		Assert.True(scene.stanby.warningPopupWindow.IsOpen);
		Assert.Equal("ゴールドが不足しています。", Field<UILabel>(scene.stanby.warningPopupWindow, "messageLabel").text);
		Assert.Equal(0, sent);
		Assert.True(Program.InPlay("Composition"));
		Assert.True(GameDataCache.cardInventorySlots.ContainsKey(4));
		Assert.Equal(5, (int)Card(run, 3)["level"]);
		Assert.NotNull(Card(run, 4));
		Assert.Equal(400, Gold(run));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void PowerUpBaseListIsSortedByItsSortWindow()
	{
		using GameRun run = ToCharacterMenu();
		Tap(CharMenu_ButtonTouchBehaviour.Category.TRAIN);
		Assert.True(PlayThroughGuide("Composition"));
		CompositionBaseSelect list = GameObject.Find("Composition").GetComponent<CompositionScene>().baseSelect;
		SortPopupWindow window = Field<SortPopupWindow>(list, "sortWindow");
		list.pushSort();
		// Its saved kind, the level from the highest down, turned to the lowest first.
		window.SelectOrderButton((int)SummarySortAlgorithm.OrderType.Ascending);
		window.closeButton();
		EngineHost.RunFrames(10);
		// The icons shown, top row first, left to right.
		uint[] shown = list.pageManager.GetComponentsInChildren<IconCardParameter>().Where(p => p.gameObject.activeInHierarchy && p.getMenuCardParam() != null && p.getMenuCardParam().instanceId != 0)
			.OrderByDescending(p => p.transform.position.y).ThenBy(p => p.transform.position.x).Select(p => p.getMenuCardParam().level).ToArray();
		Assert.True(shown.Distinct().Count() > 1);
		Assert.Equal(shown.OrderBy(l => l), shown);
		Assert.Equal((int)SummarySortAlgorithm.OrderType.Ascending, PlayerPrefs.GetInt(AppDefine.PLAYERPREFS_KEYS.SORT_COMPOSITION_BASE_ORDER.ToString(), -1));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void PowerUpClosesFromTheFooterWithItsMaterialsListOpen()
	{
		using GameRun run = ToCharacterMenu();
		ToPowerUpOfCard3WithCard4();
		TapFooter(f => f.home);
		Assert.True(run.PlayTo("home"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void SaleSellsTheChosenCardsForTheirPrice()
	{
		using GameRun run = ToCharacterMenu();
		Tap(CharMenu_ButtonTouchBehaviour.Category.BUY);
		Assert.True(run.PlayTo("CharacterSale"));
		CharacterSaleScene scene = GameObject.Find("CharacterSale").GetComponent<CharacterSaleScene>();
		// Cards in the deck are not for sale.
		Assert.Null(Scroll(scene.pageManager, c => GameDataCache.isDeckSet(c.instanceId)));
		// The two TVs, out of any deck: Lv 1 (price 200) and Lv 20 (price 4000).
		Touch(Scroll(scene.pageManager, c => c.instanceId == 4));
		Touch(Scroll(scene.pageManager, c => c.instanceId == 5));
		Assert.Equal("4200", scene.parameterPanal.moneyLabel.text);
		scene.pushSaleButton();
		// The confirmation's Yes.
		scene.resultPopup.pushYes();
		Assert.True(Program.PlayUntil(() => !GameDataCache.cardInventorySlots.ContainsKey(5), 300));
		EngineHost.RunFrames(30);
		Assert.False(GameDataCache.cardInventorySlots.ContainsKey(4));
		Assert.Equal(29200, SceneManager.Instance.getHeaderFooterScene().getMoney());
		Assert.Equal("0", scene.parameterPanal.moneyLabel.text);
		Assert.Null(Card(run, 4));
		Assert.Null(Card(run, 5));
		Assert.Equal(29200, Gold(run));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void EvolutionTurnsTheBaseAndTheMaterialIntoTheRecipesCard()
	{
		using GameRun run = ToCharacterMenu();
		Tap(CharMenu_ButtonTouchBehaviour.Category.EVOLVE);
		Assert.True(PlayThroughGuide("Evolution"));
		EvolutionScene scene = GameObject.Find("Evolution").GetComponent<EvolutionScene>();
		// The recipe of the Lv 20 TV (card 5): another TV and 2000 gold make a refrigerator.
		EvolutionSummaryItem[] rows = scene.baseWindow.pageManager.GetComponentsInChildren<EvolutionSummaryItem>()
			.Where(i => i.gameObject.activeInHierarchy && i.getBasecardParam() != null).ToArray();
		EvolutionSummaryItem item = rows.First(i => i.getBasecardParam().instanceId == 5);
		Assert.Equal(AppDefine.EvolutionType.OK, item.State);
		Assert.Equal("必要なゴールド: 2000", item.gold.text);
		// The Lv 1 TV has the same recipe but is below its level cap.
		Assert.Equal(AppDefine.EvolutionType.LEVEL_SHORTAGE, rows.First(i => i.getBasecardParam().instanceId == 4).State);
		Touch(item.baseIcon.GetComponent<IconBase>());
		// Each window change runs to its end before the next touch is taken.
		Shown(scene, scene.standbyWindow);
		ChooseMaterial(scene, 4);
		Assert.Equal(new ulong[] { 4 }, scene.standbyWindow.SelectMaterialList);
		scene.standbyWindow.pushSendButton();
		Assert.True(run.PlayTo("EvolutionProduction"));
		MenuCardParam evolved = GameDataCache.cardInventorySlots.Values.Single(c => c.manageId == 1002 && c.instanceId > 5);
		Assert.False(GameDataCache.cardInventorySlots.ContainsKey(4));
		Assert.False(GameDataCache.cardInventorySlots.ContainsKey(5));
		Assert.Equal(1u, evolved.level);
		Assert.Equal("chara_1002", EvolutionProductionScene.s_afterCardResourceName);
		Assert.Equal(1002, (int)Card(run, evolved.instanceId)["mid"]);
		Assert.Null(Card(run, 5));
		Assert.Equal(23000, Gold(run));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void PictureBookShowsTheMetCardsAndOpensOnesDetail()
	{
		using GameRun run = new GameRun();
		Assert.True(run.PlayTo("home"));
		// The other menu's factory profile, then its picture book button.
		run.TapOtherMenu("FactoryProfile");
		Assert.True(run.PlayTo("FactoryProfile"));
		GameObject.Find("FactoryProfile").GetComponent<FactoryProfileScene>().factoryProfileDisplay.PushChangePictureBookScene();
		Assert.True(run.PlayTo("PictrueBook"));
		Assert.Equal(new ulong[] { 1001, 1002, 1003, 1004, 1005, 1006 }, GameDataCache.PictureBook.Keys.OrderBy(k => k));
		// The rare gacha's two cards are not met yet.
		Assert.All(GameDataCache.PictureBook.Values, p => Assert.Equal(p.manage_id < 1005 ? 0 : 2, p.display_status));
		PictrueBookScene scene = GameObject.Find("PictrueBook").GetComponent<PictrueBookScene>();
		// Narrowed to the red cards (1001 and 1005), then to all again.
		System.Func<ulong[]> shown = () => scene.pictrueBookList.pageManager.GetComponentsInChildren<IconBase>().Where(i => i.gameObject.activeInHierarchy)
			.Select(i => Field<System.Collections.Generic.List<PictureBookCard>>(scene.pictrueBookList, "filteredCharacterCardList")[i.GetComponent<PictrueBookList.SelectedPos>().pos].manage_id).OrderBy(m => m).ToArray();
		Assert.Equal(6, shown().Length);
		scene.pushNarrow();
		Assert.True(scene.narrowPopupWindow.isOpen);
		scene.narrowPopupWindow.SelectButton((int)AppDefine.NARROW_BUTTON_TYPE.ATTRIBUTE_RED);
		Assert.Equal(new ulong[] { 1001, 1005 }, shown());
		scene.pushNarrow();
		scene.narrowPopupWindow.SelectButton((int)AppDefine.NARROW_BUTTON_TYPE.ALL);
		Assert.Equal(6, shown().Length);
		IconBase icon = scene.pictrueBookList.pageManager.GetComponentsInChildren<IconBase>().First(i => i.gameObject.activeInHierarchy);
		Assert.Equal("NO.1    ", Field<UILabel>(icon.attribute, "text").text);
		Touch(icon);
		Assert.True(run.PlayTo("CharacterDetail"));
		CharacterDetailScene detail = GameObject.Find("CharacterDetail").GetComponent<CharacterDetailScene>();
		Assert.Equal("こたこ", Field<UILabel>(detail, "displayNameLabel").text);
		Assert.Empty(EngineHost.Exceptions);
	}

	// Plays until the evolution screen's change of windows has run to its end with the window shown.
	static void Shown(EvolutionScene scene, Component window)
	{
		Assert.True(Program.PlayUntil(() => !Field<bool>(scene, "isLock") && window.gameObject.activeSelf, 300));
	}

	// The standby window's material button, the card touched in the material list, its OK: back on the standby window.
	static void ChooseMaterial(EvolutionScene scene, ulong instanceId)
	{
		scene.standbyWindow.pushMaterialSelect();
		Shown(scene, scene.materialSelectWindow);
		Touch(Scroll(scene.materialSelectWindow.pageManager, c => c.instanceId == instanceId));
		scene.materialSelectWindow.pushOK();
		Shown(scene, scene.standbyWindow);
	}

	// From the character menu, the evolution screen's recipe row of the base card touched: its standby window.
	static EvolutionScene ToEvolutionStandby(ulong baseId, bool enter = true)
	{
		if (enter) Tap(CharMenu_ButtonTouchBehaviour.Category.EVOLVE);
		Assert.True(PlayThroughGuide("Evolution"));
		EvolutionScene scene = GameObject.Find("Evolution").GetComponent<EvolutionScene>();
		Touch(scene.baseWindow.pageManager.GetComponentsInChildren<EvolutionSummaryItem>().First(i => i.gameObject.activeInHierarchy
			&& i.getBasecardParam() != null && i.getBasecardParam().instanceId == baseId).baseIcon.GetComponent<IconBase>());
		Shown(scene, scene.standbyWindow);
		return scene;
	}

	[Fact]
	public void EvolutionRefusalsShowTheirPopupsAndSendNothing()
	{
		int sent = 0;
		System.Action<string> count = url => sent++;
		// A player whose spare TV (card 4, Lv 1) is locked: the Lv 20 TV's recipe has no free material.
		using (GameRun run = ToCharacterMenu(r => Ask(r, "inventory/change_character_lock_state", "slotId", "4", "lock", "1")))
		{
			EvolutionScene scene = ToEvolutionStandby(5);
			// Its send does nothing, and its material list has no card to choose.
			EngineHost.RequestSent += count;
			scene.standbyWindow.pushSendButton();
			scene.standbyWindow.pushMaterialSelect();
			Shown(scene, scene.materialSelectWindow);
			Assert.True(scene.NotCardPopup.IsOpen);
			Assert.Equal("選択できる家電少女がいません。", Field<UILabel>(scene.NotCardPopup, "messageLabel").text);
			scene.materialSelectWindow.pushOK();
			Shown(scene, scene.standbyWindow);
			scene.standbyWindow.pushReturnButton();
			Shown(scene, scene.baseWindow);
			// The locked TV itself, below its recipe's level.
			ToEvolutionStandby(4, enter: false).standbyWindow.pushSendButton();
			EngineHost.RunFrames(60);
			EngineHost.RequestSent -= count;
			Assert.True(scene.standbyWindow.LvPopupWindow.IsOpen);
			Assert.Equal("この家電少女を改造するには、\nLvを20にする必要があります。", Field<UILabel>(scene.standbyWindow.LvPopupWindow, "messageLabel").text);
			Assert.Empty(EngineHost.Exceptions);
		}
		// A player with 1000 gold: the recipe, its material chosen, costs 2000.
		using (GameRun run = ToCharacterMenu(r => r.Server.SetPlayerValue("gold", 1000)))
		{
			EvolutionScene scene = ToEvolutionStandby(5);
			ChooseMaterial(scene, 4);
			Assert.Equal("必要なゴールド: [ff0000]2000[-]", scene.standbyWindow.summaryItem.gold.text);
			EngineHost.RequestSent += count;
			scene.standbyWindow.pushSendButton();
			EngineHost.RunFrames(60);
			EngineHost.RequestSent -= count;
			Assert.True(Program.InPlay("Evolution"));
			Assert.Equal(0, sent);
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
