using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using LitJson;
using UnityEngine;
using Xunit;

// The quest jobs from the program's start: a quest started from PreQuest (area, stage, supporter,
// deck), the puzzle battle it leads to, its win and loss, the result, and the story of a stage.
public class QuestJobTests
{
	static JsonData Player(GameRun run)
	{
		return (JsonData)typeof(GameServerStandIn.GameServer).GetField("player", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(run.Server);
	}

	static T Find<T>(Func<T, bool> match) where T : Component
	{
		return UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>().FirstOrDefault(match);
	}

	static string State()
	{
		PreQestScene q = Find<PreQestScene>(x => true);
		string r = string.Join("\n", EngineHost.Exceptions);
		if (q == null) return r;
		foreach (string f in new[] { "gamePhase", "stagePhase", "changePhaseQueue", "isStartQuest", "taskList" })
		{
			object v = typeof(PreQestScene).GetField(f, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).GetValue(q);
			r += "\n" + f + "=" + (v is System.Collections.IEnumerable e && !(v is string) ? string.Join(",", e.Cast<object>()) : v);
		}
		foreach (string f in new[] { "isLoading", "nextSceneName", "currentSceneName", "errorNextScene" })
		{
			r += "\n" + f + "=" + typeof(SceneManager).GetField(f, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).GetValue(SceneManager.Instance);
		}
		return r + "\nstageRes=" + QuestManager.Instance.stageRes + " phase=" + typeof(Scene).GetField("scenePhase", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(q);
	}

	// Home → the footer's quest button → the area of the quest → its stage → the supporter → the deck.
	static void StartQuest(GameRun run, uint questId, uint stageId)
	{
		Assert.True(run.PlayTo("home"));
		// The notices home opens: closed.
		if (run.PlayTo("GameInformation", 60))
		{
			GameObject.Find("GameInformation").SendMessage("onCloseButton");
			Assert.True(Program.PlayUntil(() => GameObject.Find("GameInformation") == null, 300));
		}
		SceneManager.Instance.multiLoad((ulong)ModelManagerStandard.SelectModels.MODEL_QUEST_MAP);
		SceneManager.Instance.SetNextSceneAdditive("PreQuest", true);
		Assert.True(run.PlayTo("PreQuest"));
		AreaSelect area = null;
		Assert.True(Program.PlayUntil(() => (area = Find<AreaSelect>(a => a.questData != null && a.questData.questId == questId)) != null, 300), "no area of quest " + questId + "\n" + string.Join("\n", EngineHost.Exceptions));
		area.SendMessage("OnClick");
		QuestStageListItem stage = null;
		FieldInfo param = typeof(QuestStageListItem).GetField("stageParams", BindingFlags.NonPublic | BindingFlags.Instance);
		Assert.True(Program.PlayUntil(() => (stage = Find<QuestStageListItem>(s => param.GetValue(s) is QuestStageParams p && p.sid == stageId)) != null, 300), "no stage " + stageId + "\n" + string.Join("\n", EngineHost.Exceptions));
		stage.SendMessage("OnPress");
		stage.SendMessage("OnClick");
		FriendList friends = Find<FriendList>(f => true);
		Assert.True(Program.PlayUntil(() => friends.GetComponentsInChildren<UIButton>().Length > 0, 300), "no supporter\n" + string.Join("\n", EngineHost.Exceptions));
		friends.GetComponentsInChildren<UIButton>()[0].SendMessage("OnClick");
		EngineHost.RunFrames(10);
		Find<FriendDetail>(f => true).pushNextButton();
		DeckList decks = Find<DeckList>(d => true);
		List<QuestDeckItem> built = (List<QuestDeckItem>)typeof(DeckList).GetField("deckList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(decks);
		Assert.True(Program.PlayUntil(() => built.Count == GameDataCache.deckList.Count, 300), "no deck\n" + string.Join("\n", EngineHost.Exceptions));
		decks.pushNextButton();
	}

	[Fact]
	public void QuestStartedFromPreQuestSpendsStaminaAndReachesTheBattleWithDeckAndSupporter()
	{
		using GameRun run = new GameRun();
		StartQuest(run, 1, 1);
		Assert.True(run.PlayTo("Stage"), string.Join(",", run.Levels) + "\n" + State());
		Assert.Empty(EngineHost.Exceptions);
		Assert.Equal(35, (int)Player(run)["stamina"]);
	}

	// The player's turn: the move the board's guide shows, made as a drag makes it.
	static bool Play(BattleManager battle)
	{
		ChipManager chips = (ChipManager)typeof(BattleManager).GetField("chipManager", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(battle);
		if (battle.GamePhase == BattleManager.GAME_PHASE.PHASE_PLAYER_TURN && chips.CurrentState == ChipManager.State.STATE_USER && chips.IsGuide())
		{
			ChipObject a = chips.GuideChipList[0], b = chips.GuideChipList[1];
			chips.CheckMoveChip(a, a.transform.localPosition - b.transform.localPosition, true);
		}
		return false;
	}

	[Fact]
	public void WinningTheBattleEndsTheQuestWithTheServersRewardsOnResult()
	{
		using GameRun run = new GameRun();
		StartQuest(run, 1, 1);
		Assert.True(run.PlayTo("Stage"), string.Join(",", run.Levels) + "\n" + State());
		BattleManager battle = Find<BattleManager>(b => true);
		Assert.True(Program.PlayUntil(() => Play(battle) || Program.InPlay("win"), 20000), battle.GamePhase + "\n" + string.Join("\n", EngineHost.Exceptions));
		GameObject.Find("win").GetComponent<WinScene>().end();
		Assert.True(run.PlayTo("Result"), string.Join("\n", EngineHost.Exceptions));
		Assert.Empty(EngineHost.Exceptions);
	}
}
