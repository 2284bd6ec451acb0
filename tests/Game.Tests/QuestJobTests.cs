using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using LitJson;
using UnityEngine;
using Xunit;
using static GameRun;

// The quest jobs from the program's start: a quest started from PreQuest (area, stage, supporter, deck,
// stamina), the puzzle battle it leads to, won (win overlay, Result with the server's rewards and rank up)
// or given up, the result key the server checks, and the story of a stage that has one.
public class QuestJobTests
{
	const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

	static JsonData Player(GameRun run)
	{
		return (JsonData)typeof(GameServerStandIn.GameServer).GetField("player", Private).GetValue(run.Server);
	}

	// The quest the server has started and not yet ended.
	static object ServerBattle(GameRun run)
	{
		return typeof(GameServerStandIn.GameServer).GetField("battle", Private).GetValue(run.Server);
	}

	static T Find<T>(Func<T, bool> match) where T : Component
	{
		return UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>().FirstOrDefault(match);
	}

	static string Errors()
	{
		return string.Join("\n", EngineHost.Exceptions);
	}

	static BattleManager Battle()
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
		Assert.True(run.PlayTo("home"));
		if (run.PlayTo("GameInformation", 60))
		{
			GameObject.Find("GameInformation").SendMessage("onCloseButton");
			Assert.True(Program.PlayUntil(() => GameObject.Find("GameInformation") == null, 300));
		}
		SceneManager.Instance.multiLoad((ulong)ModelManagerStandard.SelectModels.MODEL_QUEST_MAP);
		SceneManager.Instance.SetNextSceneAdditive("PreQuest", true);
		Assert.True(run.PlayTo("PreQuest"));
		AreaSelect area = null;
		Assert.True(Program.PlayUntil(() => (area = Find<AreaSelect>(a => a.questData != null && a.questData.questId == questId)) != null, 300), Errors());
		area.SendMessage("OnClick");
		QuestStageListItem stage = null;
		Assert.True(Program.PlayUntil(() => (stage = Find<QuestStageListItem>(s => Field<QuestStageParams>(s, "stageParams") is QuestStageParams p && p.sid == stageId)) != null, 300), Errors());
		stage.SendMessage("OnPress");
		stage.SendMessage("OnClick");
	}

	static void ChooseSupporterAndDeck()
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

	[Fact]
	public void QuestStartedFromPreQuestSpendsStaminaAndReachesTheBattleWithDeckAndSupporter()
	{
		using GameRun run = new GameRun();
		StartQuest(run, 1, 1);
		Assert.True(run.PlayTo("Stage"), Errors());
		Assert.Empty(EngineHost.Exceptions);
		// The stage's 5 stamina spent; the battle has the deck's three cards and the supporter's leader.
		Assert.Equal(35, (int)Player(run)["stamina"]);
		Assert.True(Program.PlayUntil(() => Field<PlayerUnitManager>(Battle(), "playerManager").UnitCount == 4, 600), Errors());
		Assert.Equal(1, Field<EnemyUnitManager>(Battle(), "enemyManager").UnitCount);
	}

	[Fact]
	public void NotEnoughStaminaOffersTheRefillForStonesAndTheQuestThenStarts()
	{
		using GameRun run = new GameRun();
		// A player with 2 of 45 stamina; the stage takes 5.
		Player(run)["stamina"] = 2;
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
		Assert.Equal(40, (int)Player(run)["stamina"]);
		Assert.Equal(145, (int)Player(run)["freeMoney"]);
		Assert.Equal(145, GameDataCache.getStoneNum());
	}

	[Fact]
	public void WinningTheBattleEndsTheQuestWithTheServersRewardsAndRankUpOnResult()
	{
		using GameRun run = new GameRun();
		// The player's display option LITE: no chip delete effects (their prefabs are art, not in the repository).
		SingletonMonoBehaviour<OptionSettings>.Instance.DisableBattleEffect = true;
		StartQuest(run, 1, 1);
		Assert.True(run.PlayTo("Stage"), Errors());
		BattleManager battle = Battle();
		Assert.True(Program.PlayUntil(() => Play(battle) || Program.InPlay("win"), 3000), battle.GamePhase + "\n" + Errors());
		// The win overlay's touch panel.
		GameObject.Find("win").GetComponent<WinScene>().end();
		Assert.True(run.PlayTo("Result"), Errors());
		Assert.Empty(EngineHost.Exceptions);

		// The server took the key and cleared the stage with the turns the battle sent.
		Assert.Null(ServerBattle(run));
		Assert.Equal(Field<int>(battle, "turnCount"), (int)Player(run)["stageRecords"]["1_1"]["turn"]);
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
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void LosingTheBattleShowsTheLoseOverlayThenGivesUpWithoutRewardAndGoesHome()
	{
		using GameRun run = new GameRun();
		SingletonMonoBehaviour<OptionSettings>.Instance.DisableBattleEffect = true;
		// Quest 4's enemy (999999 hp and attack) outlasts the party and beats it.
		StartQuest(run, 4, 1);
		Assert.True(run.PlayTo("Stage"), Errors());
		BattleManager battle = Battle();
		Assert.True(Program.PlayUntil(() => Play(battle) || battle.GamePhase == BattleManager.GAME_PHASE.PHASE_LOSE, 3000), battle.GamePhase + "\n" + Errors());
		Assert.True(run.PlayTo("lose"), Errors());
		// The overlay's clip ends, hides it and asks for the retry; no revival item on sale: the battle is given up.
		Assert.True(run.PlayTo("home"), Errors());
		Assert.Empty(EngineHost.Exceptions);
		Assert.Null(LoseScene.s_battleScene);
		Assert.Equal(new[] { "Stage", "lose", "home" }, run.Levels.SkipWhile(l => l != "Stage").Where(l => l == "Stage" || l == "lose" || l == "home"));
		// The server took the loss (result 2, the key checked out): the quest is over, its stamina spent, nothing won.
		Assert.Null(ServerBattle(run));
		Assert.Equal(35, (int)Player(run)["stamina"]);
		Assert.Equal(25000, (int)Player(run)["gold"]);
		Assert.False(Player(run)["stageRecords"].ContainsKey("4_1"));
	}

	[Fact]
	public void EscapingTheBattleEndsTheQuestWithoutRewardAndGoesHome()
	{
		using GameRun run = new GameRun();
		StartQuest(run, 1, 1);
		Assert.True(run.PlayTo("Stage"), Errors());
		// The battle menu's escape, confirmed.
		Battle().pushEscapeMenu();
		EngineHost.RunFrames(30);
		Battle().pushEscapeConfirmButton();
		Assert.True(run.PlayTo("home"), Errors());
		Assert.Empty(EngineHost.Exceptions);
		// The server took the result (the key checked out): the quest is over, its stamina spent, nothing won.
		Assert.Null(ServerBattle(run));
		Assert.Equal(35, (int)Player(run)["stamina"]);
		Assert.Equal(25000, (int)Player(run)["gold"]);
		Assert.False(Player(run)["stageRecords"].ContainsKey("1_1"));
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
		// Refused: the quest the server started is still open.
		Assert.NotNull(ServerBattle(run));
		UnityEngine.Object.FindObjectsOfType<PopupSimple>().First(p => p.IsOpen).OnPushOK();
		Assert.True(run.PlayTo("Start"), Errors());
	}

	[Fact]
	public void AStageWithAStoryGoesThroughTheStoryToTheBattle()
	{
		using GameRun run = new GameRun();
		StartQuest(run, 3, 1);
		Assert.True(run.PlayTo("ADVStory"), Errors());
		Assert.Equal("q3s1_start", QuestManager.Instance.getCurrentStoryParams());
		// The story's script is a bundle the server does not have: the story ends at once, and the battle follows.
		Assert.True(run.PlayTo("Stage"), Errors());
		Assert.Equal(new[] { "PreQuest", "ADVStory", "Stage" }, run.Levels.SkipWhile(l => l != "PreQuest").Where(l => l == "PreQuest" || l == "ADVStory" || l == "Stage"));
		Assert.Empty(EngineHost.Exceptions);
	}
}
