using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;
using static GameRun;

// The quest jobs from the program's start: a quest started from PreQuest (area, stage, supporter, deck,
// stamina), the puzzle battle it leads to, won (win overlay, Result's panels with the server's rewards and rank up)
// or lost (retried for stones, or given up), the result key the server checks, the story of the stage a win opened,
// a unit's skill used from its skill window and from its skill chip, an enemy's chip skill, and an event quest opened with the
// player's ticket.
public class QuestJobTests
{
	// The stage as the server lists it: its status ("s": new or cleared) and best turns ("t").
	static JsonData Stage(GameRun run, int questId, int stageId)
	{
		return Ask(run, "quest/get_stage_list", "questId", questId.ToString())["questStageParams"].Cast<JsonData>().Single(p => (int)p["sid"] == stageId);
	}

	static T Find<T>(Func<T, bool> match) where T : Component
	{
		return UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>().FirstOrDefault(match);
	}

	static string Errors()
	{
		return string.Join("\n", EngineHost.Exceptions);
	}

	internal static BattleManager Battle()
	{
		return Field<BattleManager>(GameObject.Find("Stage").GetComponent<BattleScene>(), "battleManager");
	}

	// Home (its notices closed) → the footer's quest button → the area of the quest → its stage → the
	// supporter → the deck's start button.
	static void StartQuest(GameRun run, uint questId, uint stageId)
	{
		TapStage(run, questId, stageId);
		ChooseSupporterAndDeck();
	}

	static void TapStage(GameRun run, uint questId, uint stageId)
	{
		ToQuestList(run);
		TapStage(questId, stageId);
	}

	static void ToQuestList(GameRun run)
	{
		Assert.True(run.PlayTo("home"));
		if (run.PlayTo("GameInformation", 60))
		{
			GameObject.Find("GameInformation").SendMessage("onCloseButton");
			Assert.True(Program.PlayUntil(() => GameObject.Find("GameInformation") == null, 300));
		}
		TapFooter(f => f.quest);
		Assert.True(run.PlayTo("PreQuest"));
	}

	// On the quest list: the area of the quest, then its stage.
	internal static void TapStage(uint questId, uint stageId)
	{
		AreaSelect area = null;
		Assert.True(Program.PlayUntil(() => (area = Find<AreaSelect>(a => a.questData != null && a.questData.questId == questId)) != null, 300), Errors());
		// The areas shown are the list's pages (the page template is hidden).
		Assert.All(UnityEngine.Object.FindObjectsOfType<AreaManager>(), m => Assert.NotNull(m.transform.parent.GetComponent<Page>()));
		area.SendMessage("OnClick");
		QuestStageListItem stage = null;
		Assert.True(Program.PlayUntil(() => (stage = Find<QuestStageListItem>(s => Field<QuestStageParams>(s, "stageParams") is QuestStageParams p && p.sid == stageId)) != null, 300), Errors());
		stage.SendMessage("OnPress");
		stage.SendMessage("OnClick");
	}

	internal static void ChooseSupporterAndDeck()
	{
		FriendList friends = Find<FriendList>(f => true);
		Assert.True(Program.PlayUntil(() => friends.GetComponentsInChildren<UIButton>().Length > 0, 300), Errors());
		friends.GetComponentsInChildren<UIButton>()[0].SendMessage("OnClick");
		EngineHost.RunFrames(10);
		Find<FriendDetail>(f => true).pushNextButton();
		DeckList decks = Find<DeckList>(d => true);
		List<QuestDeckItem> built = Field<List<QuestDeckItem>>(decks, "deckList");
		Assert.True(Program.PlayUntil(() => built.Count == GameDataCache.deckList.Count, 300), Errors());
		decks.pushNextButton();
	}

	// The player's turn: the move the board's guide shows, made as a drag makes it.
	static bool Play(BattleManager battle)
	{
		ChipManager chips = Field<ChipManager>(battle, "chipManager");
		if (battle.GamePhase == BattleManager.GAME_PHASE.PHASE_PLAYER_TURN && chips.CurrentState == ChipManager.State.STATE_USER && chips.IsGuide())
		{
			ChipObject a = chips.GuideChipList[0], b = chips.GuideChipList[1];
			chips.CheckMoveChip(a, a.transform.localPosition - b.transform.localPosition, true);
		}
		return false;
	}

	// The app closes and starts again: its title, going on by itself, asks whether to resume the quest left in its battle.
	static PopupYesNo RestartToTheTitlesQuestion(GameRun run)
	{
		GameRun.ResetStatics();
		EngineHost.Boot("PreStart");
		Assert.True(run.PlayTo("Start"), Errors());
		PopupYesNo popup = Field<PopupYesNo>(GameObject.Find("Start").GetComponent<StartScene>(), "battlePopup");
		Assert.True(Program.PlayUntil(() => popup.IsOpen, 300));
		Assert.Equal(WordDefine.START_MESSAGE_TEXT_BATTLE, Field<UILabel>(popup, "messageLabel").text);
		return popup;
	}

	// A quest left in its battle when the app closed: after the start again, the title asks whether to resume it, and yes
	// goes back to the battle as it was saved at its turn's start; the escape from it ends the quest on the server.
	[Fact]
	public void ABattleLeftWhenTheAppClosedIsResumedFromTheTitle()
	{
		using GameRun run = new GameRun();
		BattleManager battle = StartBattle(run, 5, out BattleUnit leader, out BattleUnit enemy);
		Assert.True(Program.PlayUntil(() => Play(battle) || AtTurnStart(battle) && Field<int>(battle, "turnCount") == 2, 3000), Errors());
		int hp = enemy.Hitpoint;
		Assert.True(hp < enemy.HitpointMax);

		RestartToTheTitlesQuestion(run).OnPushYes();
		Assert.True(run.PlayTo("Stage"), Errors());
		battle = Battle();
		Assert.True(Program.PlayUntil(() => AtTurnStart(battle), 600), Errors());
		Assert.Equal(2, Field<int>(battle, "turnCount"));
		Assert.Equal(hp, Field<EnemyUnitManager>(battle, "enemyManager").getUnitByIndex(0).Hitpoint);
		battle.pushEscapeMenu();
		EngineHost.RunFrames(30);
		battle.pushEscapeConfirmButton();
		Assert.True(run.PlayTo("home"), Errors());
		Assert.Equal("", (string)Ask(run, "start/get_start_data")["data"]["battleCode"]);
		Assert.Empty(EngineHost.Exceptions);
	}

	// The same quest dropped at the title: no, then yes to its loss; home, and the server drops the quest.
	[Fact]
	public void ABattleLeftWhenTheAppClosedCanBeDroppedAtTheTitle()
	{
		using GameRun run = new GameRun();
		StartBattle(run, 5, out _, out _);
		PopupYesNo popup = RestartToTheTitlesQuestion(run);
		popup.OnPushNo();
		Assert.True(Program.PlayUntil(() => popup.IsOpen && Field<UILabel>(popup, "messageLabel").text == WordDefine.START_MESSAGE_TEXT_BATTLE_CONFIRM, 300));
		popup.OnPushYes();
		Assert.True(run.PlayTo("home"), Errors());
		Assert.Equal("", (string)Ask(run, "start/get_start_data")["data"]["battleCode"]);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void NotEnoughStaminaOffersTheRefillForStonesAndTheQuestThenStarts()
	{
		using GameRun run = new GameRun();
		// A player with 2 of 45 stamina; the stage takes 5.
		run.Server.SetPlayerValue("stamina", 2);
		TapStage(run, 1, 1);
		PopupYesNo popup = Field<PopupYesNo>(GameObject.Find("PreQuest").GetComponent<PreQestScene>(), "yesnoPopup");
		Assert.True(Program.PlayUntil(() => popup.IsOpen, 300), Errors());
		// The price of the shop's stamina refill (category 2).
		Assert.StartsWith("家電石を5個使用して", Field<UILabel>(popup, "messageLabel").text);
		GameObject.Find("PreQuest").GetComponent<PreQestScene>().pushStaminaYesButton();
		ChooseSupporterAndDeck();
		Assert.True(run.PlayTo("Stage"), Errors());
		Assert.Empty(EngineHost.Exceptions);
		// Refilled to 45 for 5 of the 150 stones, then the stage's 5 spent.
		Assert.Equal(40, Stamina(run));
		Assert.Equal(145, Stones(run));
		Assert.Equal(145, GameDataCache.getStoneNum());
	}

	[Fact]
	public void WinningTheBattleEndsTheQuestWithTheServersRewardsAndRankUpOnResultAndTheOpenedStageStartsWithItsStory()
	{
		using GameRun run = new GameRun();
		StartQuest(run, 1, 1);
		Assert.True(run.PlayTo("Stage"), Errors());
		BattleManager battle = Battle();
		Assert.True(Program.PlayUntil(() => Play(battle) || Program.InPlay("win"), 3000), battle.GamePhase + "\n" + Errors());
		// The win overlay's touch panel.
		GameObject.Find("win").GetComponent<WinScene>().end();
		Assert.True(run.PlayTo("Result"), Errors());
		Assert.Empty(EngineHost.Exceptions);

		// The server took the key and cleared the stage with the turns the battle sent.
		Assert.Equal(Field<int>(battle, "turnCount"), (int)Stage(run, 1, 1)["t"]);
		ResultScene result = GameObject.Find("Result").GetComponent<ResultScene>();
		Assert.Equal("はじまりの街", Field<UILabel>(result, "questLabel").text);
		Assert.Equal("商店街", Field<UILabel>(result, "stageLabel").text);
		// The enemy's 100 gold; 900 rank exp takes rank 12 (7000 of 7800) up to 13.
		Assert.Equal(100, QuestManager.Instance.questResult.getGold);
		Assert.Equal(25100, GameDataCache.GUserStatus.gmoney);
		Assert.Equal(13, GameDataCache.GUserStatus.level);
		Assert.Equal(46, QuestManager.Instance.questResult.rUpList.Single().nstamina);
		// The stage is cleared and the next one opened.
		Assert.Equal(QuestManager.QUEST_STAGE_VIEW_STATUS_CLEAR, GameDataCache.getQuestStageParams(1, 1).status);
		Assert.Equal(QuestManager.QUEST_STAGE_VIEW_STATUS_NEW, GameDataCache.getQuestStageParams(1, 2).status);
		// The rank panel counts the exp up to the rank up and opens its window with the server's new limits.
		RankParts rank = (RankParts)Field<ResultParts>(result, "playerRankParts");
		Assert.True(Program.PlayUntil(() => Field<GameObject>(rank, "rankUpWindow").activeSelf, 600), Errors());
		string[] lines = Field<PlayerRankUpParts[]>(rank, "PlayerRankUpPartsList").Where(p => p.gameObject.activeSelf)
			.Select(p => Field<UILabel>(p, "nameLabel").text + " " + Field<UILabel>(p, "oldLabel").text + ">" + Field<UILabel>(p, "newLabel").text).ToArray();
		Assert.Contains("RANK 12>13", lines);
		Assert.Contains("体力 45>46", lines);

		// Closing the rank-up window ends the rank panel; the party panel counts each deck card's 60 exp (by the cards'
		// growth table: 600 and 200 exp reach levels 9 and 6), the stage clear panel shows the stage's goals (no goal
		// reward: it ends at once), the reward panel the drop.
		rank.OnRankUpClosed();
		CharacterParts party = (CharacterParts)Field<ResultParts>(result, "characterRankParts");
		RewardParts reward = (RewardParts)Field<ResultParts>(result, "rewardParts");
		Assert.True(Program.PlayUntil(() => reward.gameObject.activeSelf && Field<bool>(reward, "isGachaAnimationFinished"), 900), Errors());
		Assert.Equal(new[] { "60 10/40", "60 9/30", "60 6/20" }, Field<List<ResultCharacter>>(party, "characterList").Take(3)
			.Select(c => Field<UILabel>(c, "getExpLabel").text + " " + Field<UILabel>(c, "nowLevelLabel").text));
		Assert.Equal(9u, GameDataCache.getMenuCardParamByInstanceId(2).level);
		StageClearParts clear = (StageClearParts)Field<ResultParts>(result, "stageClearParts");
		Assert.Equal("中級\n3コンボを達成する", Field<UILabel>(clear, "messageLabel2").text);
		Assert.Equal("上級\n15ターン以内にクリア", Field<UILabel>(clear, "messageLabel3").text);
		// The stage's drop, one exchange medal: its icon on the reward panel, one more medal held on the server.
		Assert.Equal("item_medal", Field<UISprite>(reward.cardObjList.Single().GetComponent<GachaResultItem>(), "iconSprite").spriteName);
		Assert.False(Field<GameObject>(reward, "noGetCharacter").activeSelf);
		Assert.Equal(13, (int)Ask(run, "user/get_all", "req", (1 << 15).ToString())["itemlist"][0]["count"]);
		// A tap opens the window of the supporter (a friend); a tap on it ends the panel; no quest clear (the quest's
		// second stage is left): Result ends and goes back to the quest list.
		reward.pushEvent();
		FriendWindow friend = Field<FriendWindow>(reward, "friendWindow");
		Assert.True(friend.isOpen);
		Assert.Equal("となりの工場", Field<UILabel>(friend, "UserNameText").text);
		Assert.Equal("駆けつけてくれたフレンド", Field<UILabel>(friend, "friendTitle").text);
		reward.NotifyEnd();
		Assert.True(run.PlayTo("PreQuest"), Errors());
		Assert.Equal(new[] { "Result", "PreQuest" }, run.Levels.SkipWhile(l => l != "Result").Where(l => l == "Result" || l == "PreQuest" || l == "home"));

		// The stage it opened has a story: the server's script, its name and first message in the window; the skip ends
		// the story there, and the battle follows.
		TapStage(1, 2);
		ChooseSupporterAndDeck();
		Assert.True(run.PlayTo("ADVStory"), Errors());
		Assert.Equal("q1s2_start", QuestManager.Instance.getCurrentStoryParams());
		ADVEngine.ADVMessageWindow window = UnityEngine.Object.FindObjectOfType<ADVEngine.ADVMessageWindow>();
		UILabel message = Field<UILabel>(window, "messageLabel");
		Assert.True(Program.PlayUntil(() => message.text.Length > 0, 600), Errors());
		Assert.Equal("せんたく", Field<UILabel>(window, "nameLabel").text);
		Field<UIButton>(window, "skipButton").SendMessage("OnClick");
		Assert.True(run.PlayTo("Stage"), Errors());
		Assert.Equal("駅前で洗濯物が飛ばされちゃった！", message.text);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ALockedEventQuestIsOpenedWithTheTicketTheServerTakesAndItsStagesFollow()
	{
		using GameRun run = new GameRun();
		ToQuestList(run);
		// The list's event button, then quest 6, locked by one of the player's two keys.
		PreQestScene scene = GameObject.Find("PreQuest").GetComponent<PreQestScene>();
		scene.pushChangeCategoryButton();
		EventListItem item = null;
		Assert.True(Program.PlayUntil(() => (item = Find<EventListItem>(e => e.memQuestParams != null && e.memQuestParams.questId == 6)) != null, 600), Errors());
		Assert.True(Field<GameObject>(item, "lockedInfo").activeSelf);
		item.SendMessage("OnClick");
		TicketUseWindow window = Field<TicketUseWindow>(scene, "ticketUseWindow");
		Assert.True(Field<PopupSimple>(window, "pop").IsOpen);
		Assert.Equal("この先へ進むには、\n探索の鍵×1が必要です。\n探索の鍵を使用しますか？\n制限時間は1時間です。\n\n探索の鍵所持数：2個", Field<UILabel>(window, "windowText").text);
		// Its use button: the server takes one key and opens the quest; the item shows it open.
		scene.useTicket();
		Assert.True(Program.PlayUntil(() => !Field<GameObject>(item, "lockedInfo").activeSelf && !Field<PopupSimple>(window, "pop").IsOpen, 300), Errors());
		Assert.Equal(1, GameDataCache.getItemCountByItemList(7103));
		Assert.Contains(Ask(run, "user/get_all", "req", (1 << 15).ToString())["itemlist"].Cast<JsonData>(), i => (int)i["manageId"] == 7103 && (int)i["count"] == 1);
		Assert.Equal(0, (int)Ask(run, "quest/get_quest_list", "questType", "1")["questParams"][0]["ticketLockCount"]);
		// A tap now goes on to the quest's stage.
		item.SendMessage("OnClick");
		Assert.True(Program.PlayUntil(() => Find<QuestStageListItem>(s => Field<QuestStageParams>(s, "stageParams") is QuestStageParams p && p.qid == 6) != null, 600), Errors());
		Assert.Empty(EngineHost.Exceptions);
	}

	// The battle of a quest's first stage, once the deck's three cards and the supporter's leader are in: the leader, the enemy.
	static BattleManager StartBattle(GameRun run, uint questId, out BattleUnit leader, out BattleUnit enemy)
	{
		StartQuest(run, questId, 1);
		Assert.True(run.PlayTo("Stage"), Errors());
		BattleManager battle = Battle();
		PlayerUnitManager party = Field<PlayerUnitManager>(battle, "playerManager");
		Assert.True(Program.PlayUntil(() => party.UnitCount == 4, 600), Errors());
		leader = party.getUnitByIndex(0);
		enemy = Field<EnemyUnitManager>(battle, "enemyManager").getUnitByIndex(0);
		return battle;
	}

	// The start of the player's turn: the board takes taps, and no move has started the control timer yet.
	static bool AtTurnStart(BattleManager battle)
	{
		return battle.GamePhase == BattleManager.GAME_PHASE.PHASE_PLAYER_TURN && Field<ChipManager>(battle, "chipManager").CurrentState == ChipManager.State.STATE_USER
			&& !ControlTimeManager.Instance.IsStart;
	}

	// Quest 5's enemy (99999 hp, attack 1) outlasts many turns. The leader, こたこ, has its card master's skill
	// (ぬくぬくアタック: an attack on every enemy for 10 points of power), charged by the red chips the moves link.
	[Fact]
	public void ATapOnAUnitWithAFullGaugeOpensItsSkillWindowAndItsUseButtonHitsTheEnemyWithTheSkill()
	{
		using GameRun run = new GameRun();
		BattleUnit leader, enemy;
		BattleManager battle = StartBattle(run, 5, out leader, out enemy);
		// Moves until the gauge is full at the start of a turn (the first move starts the control timer, which
		// shuts the window out).
		Assert.True(Program.PlayUntil(() => AtTurnStart(battle) && leader.enableSkill() || Play(battle), 20000), battle.GamePhase + " " + leader.SkillPoint + "\n" + Errors());

		// A tap on the unit (press, click) opens its window; the battle's particles are hidden meanwhile.
		leader.SendMessage("OnPress");
		leader.SendMessage("OnClick");
		SkillWindow window = Field<SkillWindow>(battle, "skillWindow");
		Camera particles = EffectManager.Instance.GetComponent<Camera>();
		Assert.True(window.isOpen, Errors());
		Assert.False(particles.enabled);
		Assert.Equal(new[] { "ぬくぬくアタック", "敵全体に攻撃", "消費電力10/10", "電力のチャージが完了しています。" },
			new[] { "SkillNameLabel", "SkillExplanationLabel", "SkillInfoLabel", "SkillNeedLabel" }.Select(l => Field<UILabel>(window, l).text));

		// Its use button: the window closes and the skill spends the gauge. こたこ's attack at level 10 is 438 (300 to 900
		// over 40 levels); an attack on every enemy does half of it, and red on yellow is even.
		int before = enemy.Hitpoint;
		window.SendMessage("UseSkill");
		Assert.True(Program.PlayUntil(() => enemy.Hitpoint < before, 600), Errors());
		Assert.Equal(219, before - enemy.Hitpoint);
		Assert.Equal(0, leader.SkillPoint);
		Assert.False(window.isOpen);
		Assert.True(particles.enabled);
		Assert.Empty(EngineHost.Exceptions);
	}

	// Quest 4's enemy (999999 hp and attack) outlasts the party and beats it; the lose overlay's clip ends,
	// hides it and opens the retry window with the price of the shop's revival item (category 4).
	static RetryWindow LoseUntilTheRetryWindow(GameRun run, out BattleManager battle)
	{
		StartQuest(run, 4, 1);
		Assert.True(run.PlayTo("Stage"), Errors());
		BattleManager b = battle = Battle();
		Assert.True(Program.PlayUntil(() => Play(b) || b.GamePhase == BattleManager.GAME_PHASE.PHASE_LOSE, 3000), b.GamePhase + "\n" + Errors());
		Assert.True(run.PlayTo("lose"), Errors());
		RetryWindow retry = Field<RetryWindow>(battle, "retryWindow");
		Assert.True(Program.PlayUntil(() => retry.gameObject.activeSelf, 600), Errors());
		Assert.Equal("家電石を5個消費してコンティニューしますか？", Field<UILabel>(retry, "UseMoneyItemLabel").text);
		Assert.Equal("家電石所持数：150個", Field<UILabel>(retry, "OwnMoneyItemLabel").text);
		return retry;
	}

	[Fact]
	public void LosingTheBattleShowsTheLoseOverlayThenGivesUpWithoutRewardAndGoesHome()
	{
		using GameRun run = new GameRun();
		BattleManager battle;
		// The retry window's give up, confirmed.
		LoseUntilTheRetryWindow(run, out battle).OnGiveup();
		Assert.True(Field<GameObject>(battle, "giveupWarning").activeSelf);
		battle.pushGiveupButtonYes();
		Assert.True(run.PlayTo("home"), Errors());
		Assert.Empty(EngineHost.Exceptions);
		Assert.Null(LoseScene.s_battleScene);
		Assert.Equal(new[] { "Stage", "lose", "home" }, run.Levels.SkipWhile(l => l != "Stage").Where(l => l == "Stage" || l == "lose" || l == "home"));
		// The server took the loss (result 2, the key checked out): the quest is over, its stamina spent, nothing won.
		Assert.Equal(35, Stamina(run));
		Assert.Equal(25000, Gold(run));
		Assert.Equal(150, Stones(run));
		Assert.Equal(QuestManager.QUEST_STAGE_VIEW_STATUS_NEW, (int)Stage(run, 4, 1)["s"]);
	}

	[Fact]
	public void RetryingAfterALossBuysTheContinueForStonesRevivesThePartyAndTheBattleGoesOn()
	{
		using GameRun run = new GameRun();
		BattleManager battle;
		LoseUntilTheRetryWindow(run, out battle).OnRetry();
		PlayerUnitManager party = Field<PlayerUnitManager>(battle, "playerManager");
		Assert.True(Program.PlayUntil(() => battle.GamePhase == BattleManager.GAME_PHASE.PHASE_PLAYER_TURN, 600), battle.GamePhase + "\n" + Errors());
		Assert.Empty(EngineHost.Exceptions);
		// The server sold the revival item for its 5 stones; the client took them off its count.
		Assert.Equal(145, Stones(run));
		Assert.Equal(145, GameDataCache.getStoneNum());
		// The party is back on its feet with full hit points.
		Assert.Equal(party.HitPointMax, party.HitPoint);
		Assert.True(Enumerable.Range(0, party.UnitCount).All(party.isUnitAliveByIndex));
		Assert.False(Field<RetryWindow>(battle, "retryWindow").gameObject.activeSelf);
	}

	[Fact]
	public void EscapingTheBattleEndsTheQuestWithoutRewardAndGoesHome()
	{
		using GameRun run = new GameRun();
		StartQuest(run, 1, 1);
		Assert.True(run.PlayTo("Stage"), Errors());
		// The battle has the deck's three cards and the supporter's leader.
		Assert.True(Program.PlayUntil(() => Field<PlayerUnitManager>(Battle(), "playerManager").UnitCount == 4, 600), Errors());
		Assert.Equal(1, Field<EnemyUnitManager>(Battle(), "enemyManager").UnitCount);
		// The battle menu's escape, confirmed.
		Battle().pushEscapeMenu();
		EngineHost.RunFrames(30);
		Battle().pushEscapeConfirmButton();
		Assert.True(run.PlayTo("home"), Errors());
		Assert.Empty(EngineHost.Exceptions);
		// The server took the result (the key checked out): the quest is over, the stage's 5 stamina spent, nothing won.
		Assert.Equal(35, Stamina(run));
		Assert.Equal(25000, Gold(run));
		Assert.Equal(QuestManager.QUEST_STAGE_VIEW_STATUS_NEW, (int)Stage(run, 1, 1)["s"]);
	}

	[Fact]
	public void AResultWithAWrongKeyIsRefusedAndTheClientShowsTheErrorAndGoesToStart()
	{
		using GameRun run = new GameRun();
		StartQuest(run, 1, 1);
		Assert.True(run.PlayTo("Stage"), Errors());
		// The key made with another request time than the one the server answered.
		QuestManager.Instance.questData.reqTime = "1000000000";
		Battle().pushEscapeMenu();
		EngineHost.RunFrames(30);
		Battle().pushEscapeConfirmButton();
		Assert.True(Program.PlayUntil(() => OverlayUIController.checkPopupOpen(), 600), Errors());
		// Refused: the stage is not cleared.
		Assert.Equal(QuestManager.QUEST_STAGE_VIEW_STATUS_NEW, (int)Stage(run, 1, 1)["s"]);
		UnityEngine.Object.FindObjectsOfType<PopupSimple>().First(p => p.IsOpen).OnPushOK();
		Assert.True(run.PlayTo("Start"), Errors());
	}

	// The battle menu, opened in the player's turn, and its (debug) auto button: the battle makes the board's guided moves itself,
	// turn after turn, until the enemy falls; the win goes on to Result and the server clears the stage.
	[Fact]
	public void TheBattleMenusDebugAutoButtonPlaysTheBattleToItsWinAndTheServerClearsTheStage()
	{
		using GameRun run = new GameRun();
		BattleManager battle = StartBattle(run, 1, out _, out _);
		Assert.True(Program.PlayUntil(() => battle.GamePhase == BattleManager.GAME_PHASE.PHASE_PLAYER_TURN, 3000), battle.GamePhase + "\n" + Errors());
		battle.pushMenu();
		EngineHost.RunFrames(30);
		battle.pushDebugSimpleAutoMode();
		Assert.True(run.PlayTo("win", 3000), battle.GamePhase + "\n" + Errors());
		GameObject.Find("win").GetComponent<WinScene>().end();
		Assert.True(run.PlayTo("Result"), Errors());
		Assert.Empty(EngineHost.Exceptions);
		Assert.Equal(QuestManager.QUEST_STAGE_VIEW_STATUS_CLEAR, (int)Stage(run, 1, 1)["s"]);
	}

	// Quest 7's stage adds the action skill chip (category 3) to the chip data: when the leader's gauge fills, a chip of the
	// board turns into the leader's skill chip (the icon of an attack skill), and the player's tap on it uses the skill.
	[Fact]
	public void AUnitsFullGaugePutsItsSkillChipOnTheBoardAndATapOnTheChipHitsTheEnemyWithTheSkill()
	{
		using GameRun run = new GameRun();
		BattleUnit leader, enemy;
		BattleManager battle = StartBattle(run, 7, out leader, out enemy);
		ChipManager chips = Field<ChipManager>(battle, "chipManager");
		Assert.True(Program.PlayUntil(() => AtTurnStart(battle) && chips.SkillChipList.Count > 0 || Play(battle), 20000), battle.GamePhase + " " + leader.SkillPoint + "\n" + Errors());
		ChipObject chip = chips.SkillChipList.Single();
		Assert.Equal(leader, chip.UserUnit);
		Assert.Equal(10, leader.SkillPoint);
		Assert.Equal("skillEf_1", Field<UISprite>(chip.turnEffectIcon, "sprite").spriteName);

		// The tap (press, release) at a turn's start, before the turn's attack: the skill hits as from the skill window (219),
		// spends the gauge and takes the chip away.
		int before = enemy.Hitpoint;
		chip.SendMessage("OnPress", true);
		chip.SendMessage("OnPress", false);
		Assert.True(Program.PlayUntil(() => enemy.Hitpoint < before, 600), Errors());
		Assert.Equal(219, before - enemy.Hitpoint);
		Assert.Equal(0, leader.SkillPoint);
		Assert.True(Program.PlayUntil(() => chip.IsDeactive, 600), Errors());
		Assert.Empty(chips.SkillChipList);
		Assert.Empty(EngineHost.Exceptions);
	}

	// Quest 7's enemy has a chip change skill (type 3) to the stage's time bomb chip (id 7, category 2, 3 turns): in its turn
	// one chip of the board becomes a time bomb with its count, and the board goes back to the player.
	[Fact]
	public void AnEnemysChipSkillPutsItsTimeBombChipOnTheBoardAndThePlayersTurnFollows()
	{
		using GameRun run = new GameRun();
		BattleManager battle = StartBattle(run, 7, out _, out _);
		ChipManager chips = Field<ChipManager>(battle, "chipManager");
		Assert.True(Program.PlayUntil(() => Field<int>(battle, "turnCount") == 2 && battle.GamePhase == BattleManager.GAME_PHASE.PHASE_PLAYER_TURN
			&& chips.CurrentState == ChipManager.State.STATE_USER || Play(battle), 3000), battle.GamePhase + " " + chips.CurrentState + "\n" + Errors());
		ChipObject bomb = chips.ChipMap.Cast<ChipObject>().Single(c => c != null && !c.IsDeactive && c.Category == AppDefine.ChipCategory.COUNT);
		Assert.Equal("時限爆弾", bomb.MasterParameter.name);
		Assert.Equal(3, bomb.Parameter.TurnCount);
		Assert.Equal("number_W_03", Field<UISprite>(bomb.label, "sprite").spriteName);
		Assert.Empty(EngineHost.Exceptions);
	}
}
