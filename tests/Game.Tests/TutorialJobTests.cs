using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using LitJson;
using UnityEngine;
using Xunit;
using static GameRun;

// The tutorial from the program's start: consent (or the opening movie), the first story, the name, the second story;
// and, for a player the server keeps at a later step, the home steps, the full download, the tutorial gacha and the end.
public class TutorialJobTests
{
	// A fresh program (the tutorial's statics as a process start leaves them) against the server.
	static GameRun Start(bool newPlayer, int doneStep = -1)
	{
		GameDataCache.TutorialProgress = 0;
		GameDataCache.UserName = string.Empty;
		GameRun run = new GameRun(newPlayer);
		if (doneStep >= 0) run.Server.ResumeTutorialAfter(doneStep);
		return run;
	}

	static NameInputScene TypeName(string name)
	{
		NameInputScene scene = GameObject.Find("NameInput").GetComponent<NameInputScene>();
		scene.input.value = name;
		scene.pushOKButton();
		return scene;
	}

	// A story of the server's scripts: its name and first message in the window, then the skip button.
	static void SkipTheStory(string name, string message)
	{
		ADVEngine.ADVMessageWindow window = null;
		Assert.True(Program.PlayUntil(() => (window = Object.FindObjectOfType<ADVEngine.ADVMessageWindow>()) != null && Field<UILabel>(window, "messageLabel").text == message, 600));
		Assert.Equal(name, Field<UILabel>(window, "nameLabel").text);
		Field<UIButton>(window, "skipButton").SendMessage("OnClick");
	}

	// Consent, then the first story to the name input.
	static void ConsentToNameInput(GameRun run)
	{
		Assert.True(run.PlayTo("Policy"));
		GameObject.Find("Policy").SendMessage("onButtonYes");
		SkipTheStory("こたこ", "ようこそ、新しい工場へ！");
		Assert.True(run.PlayTo("NameInput"));
	}

	// The player's taps, once a second: the navigator's page (home, gacha, card detail), the voice question (no voice
	// files), and the object a tap guide points at.
	static bool PlayTutorialUntil(System.Func<bool> done, int maxFrames)
	{
		return Program.PlayUntil(() =>
		{
			if (EngineHost.Frame % 30 == 0)
			{
				Scene scene;
				if ((scene = Root<HomeScene>("home")) != null)
				{
					scene.SendMessage("homeTutorial1");
					if (((HomeScene)scene).tapGuide.touchGuide != null && ((HomeScene)scene).tapGuide.touchGuide.activeSelf)
						SceneManager.Instance.getHeaderFooterScene().getTutorialObject().gameObject.SendMessage("OnClick");
				}
				if ((scene = Root<PreLoadScene>("PreLoad")) != null) scene.SendMessage("pushVoiceDownloadNo");
				if ((scene = Root<GachaShopScene>("GachaShop")) != null)
				{
					scene.SendMessage("onTutorialButton");
					foreach (string field in new[] { "tutorialTapObject1", "tutorialTapObject2" })
						Field<GameObject>(scene, field).SendMessage("OnClick");
				}
				if ((scene = Root<CharacterDetailScene>("CharacterDetail")) != null) scene.SendMessage("onTutorialButton");
			}
			// The reveal's screen, every three seconds (the reveal a tap starts plays to its end before the next).
			Input.touches = EngineHost.Frame % 90 == 0 && Root<GachaPayNormalScene>("GachaPayNormal") != null ? new[] { new Touch { phase = TouchPhase.Began } } : new Touch[0];
			return done();
		}, maxFrames);
	}

	static T Root<T>(string level) where T : Scene
	{
		GameObject root = GameObject.Find(level);
		return root != null ? root.GetComponent<T>() : null;
	}

	[Fact]
	public void ConsentReportsStepOneAndTheFirstStoryStepTwoThenNameInput()
	{
		using (GameRun run = Start(newPlayer: true))
		{
			ConsentToNameInput(run);
			Assert.Equal(new[] { "Policy", "TutorialStory", "NameInput" }, run.Levels.SkipWhile(l => l != "Policy").Take(3));
			Assert.Equal(2, run.Server.TutorialProgressId);
			Assert.Equal(2, GameDataCache.TutorialProgress);
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	[Fact]
	public void RefusingConsentGoesBackToTheTitleAndToConsentAgain()
	{
		using (GameRun run = Start(newPlayer: true))
		{
			Assert.True(run.PlayTo("Policy"));
			GameObject.Find("Policy").SendMessage("onButtonNo");
			Assert.True(run.PlayTo("PreStart"));
			Assert.True(run.PlayTo("Policy"));
			Assert.Equal(0, run.Server.TutorialProgressId);
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	[Fact]
	public void NameInputCreatesThePlayerAndTheSecondStoryAsksForTheBattle()
	{
		using (GameRun run = Start(newPlayer: true))
		{
			ConsentToNameInput(run);
			List<string> sent = new List<string>();
			run.Server.RequestReceived += path => { lock (sent) sent.Add(path); };
			NameInputScene scene = TypeName("ユウキ");
			// A second tap while the name is on its way sends nothing more.
			scene.pushOKButton();
			Assert.True(Program.PlayUntil(() => run.Levels.Last() == "TutorialStory", 3000));
			Assert.Single(sent, p => p.EndsWith("create_initialize_user_status"));
			Assert.False(scene.popup.isOpen);
			Assert.Equal(3, run.Server.TutorialProgressId);
			Assert.Equal("ユウキ", GameDataCache.UserName);
			// The second story, with the player's name in it, reports step 4 and asks for the battle.
			SkipTheStory("こたこ", "ユウキさん、よろしくお願いします！");
			Assert.True(Program.PlayUntil(() => GameDataCache.TutorialProgress == 4, 3000));
			Assert.Equal(4, run.Server.TutorialProgressId);
			Assert.Empty(EngineHost.Exceptions);
			Assert.True(Program.PlayUntil(() => EngineHost.CurrentLevel == "Stage", 600));
		}
	}

	[Fact]
	public void AnNgNameIsRefusedAndThePlayerStaysOnNameInput()
	{
		using (GameRun run = Start(newPlayer: true))
		{
			ConsentToNameInput(run);
			NameInputScene scene = TypeName("ばかもの");
			Assert.True(Program.PlayUntil(() => scene.popup.isOpen, 600));
			Assert.Equal("使用できない文字列が含まれています。", Field<UILabel>(scene.popup, "messageLabel").text);
			EngineHost.RunFrames(60);
			Assert.Equal("NameInput", EngineHost.CurrentLevel);
			Assert.Equal(2, run.Server.TutorialProgressId);
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	[Fact]
	public void TheDownloadReportsEightAndTheSecondHomeStepOpensTheGacha()
	{
		using (GameRun run = Start(newPlayer: false, doneStep: 7))
		{
			// The voice question answered "no": the download (nothing to fetch here) and the game data.
			Assert.True(PlayTutorialUntil(() => run.Levels.Contains("home"), 3000));
			Assert.Equal(8, run.Server.TutorialProgressId);
			Assert.True(PlayTutorialUntil(() => run.Levels.Contains("GachaShop"), 3000));
			Assert.Equal(new[] { "PreStart", "PreLoad", "home" }, run.Levels.Take(3));
			Assert.Equal(9, GameDataCache.TutorialProgress);
			Assert.Equal(9, run.Server.TutorialProgressId);
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	[Fact]
	public void TheTutorialGachaReportsTenAndTheThirdHomeStepEndsAtTheLoginBonus()
	{
		using (GameRun run = Start(newPlayer: false, doneStep: 9))
		{
			int stones = Stones(run), cards = Ask(run, "inventory/get_card_inventory_slots")["cardSlots"].Count;
			Assert.True(PlayTutorialUntil(() => Program.InPlay("home") && GameDataCache.TutorialProgress >= 12, 4000));
			// The draw with the player's ticket: its reveal, the card's detail, then home.
			Assert.Equal(new[] { "PreStart", "PreLoad", "GachaShop", "GachaPayNormal", "CharacterDetail", "home", "LoginBonus", "home" }, run.Levels.Where(l => l != "background_homeBG" && l != "headerandfooter"));
			Assert.Equal(12, run.Server.TutorialProgressId);
			// The first home after the tutorial has the data it needs: no error popup.
			Assert.False(OverlayUIController.checkPopupOpen());
			// The card shown is the one the server added to the player; the ticket is used up, stones are not.
			MenuCardParam drawn = GachaPayNormalScene.s_MenuCardParamList.Single();
			JsonData kept = Ask(run, "user/get_all", "req", ((1 << 15) | (1 << 3)).ToString());
			Assert.Equal(cards + 1, kept["cardSlots"].Count);
			Assert.Equal((int)drawn.instanceId, (int)kept["cardSlots"][cards]["instanceId"]);
			Assert.True(GameDataCache.cardInventorySlots.ContainsKey(drawn.instanceId));
			GachaShopInfo ticketGacha = GameDataCache.gachaShopList.Values.Single(g => g.gacha_type == 4);
			Assert.Equal(0, GameDataCache.getItemCountByItemList(ticketGacha.pmndid));
			Assert.Contains(Enumerable.Range(0, kept["itemlist"].Count), i => (ulong)(int)kept["itemlist"][i]["manageId"] == ticketGacha.pmndid && (int)kept["itemlist"][i]["count"] == 0);
			Assert.Equal(stones, Stones(run));
			Assert.Empty(EngineHost.Exceptions);
		}
	}


	// The tutorial battle's player: the navigator's pages tapped, the guided swap made as a drag makes it, the
	// enemy the tap guide points at tapped.
	static bool PlayTutorialBattle(System.Func<bool> done, int maxFrames)
	{
		return Program.PlayUntil(() =>
		{
			GameObject stage = GameObject.Find("Stage");
			if (stage != null && EngineHost.Frame % 10 == 0)
			{
				TutorialBattleBase tutorial = stage.GetComponent<TutorialBattleBase>();
				BattleManager battle = Field<BattleManager>(stage.GetComponent<BattleScene>(), "battleManager");
				ChipManager chips = Field<ChipManager>(battle, "chipManager");
				tutorial.tapNavigationEvent();
				GameObject target = Field<GameObject>(Field<TutorialTapGuide>(tutorial, "tapGuide"), "target");
				BattleUnit unit = target != null ? target.GetComponentInParent<BattleUnit>() : null;
				if (unit != null)
				{
					unit.OnPress();
					unit.OnClick();
					unit.OnRelease();
				}
				else if (target != null && target.GetComponent<ChipObject>() != null)
				{
					target.SendMessage("OnPress", true);
					target.SendMessage("OnPress", false);
					target.SendMessage("OnClick");
				}
				if (chips.IsMovementRestriction && !chips.IsDontMovementChip && chips.CurrentState == ChipManager.State.STATE_USER)
				{
					ChipObject a = chips.getChipPoisition((int)chips.TargetPosition.x, (int)chips.TargetPosition.y).GetComponent<ChipObject>();
					Vector2 to = chips.TargetPosition + chips.DirectionRestriction;
					ChipObject b = chips.getChipPoisition((int)to.x, (int)to.y).GetComponent<ChipObject>();
					chips.CheckMoveChip(a, a.transform.localPosition - b.transform.localPosition, true);
				}
				else if (!chips.IsDontMovementChip && battle.GamePhase == BattleManager.GAME_PHASE.PHASE_PLAYER_TURN && chips.CurrentState == ChipManager.State.STATE_USER && chips.IsGuide())
				{
					// Set free (the last wave): the move the board's guide shows.
					ChipObject a = chips.GuideChipList[0], b = chips.GuideChipList[1];
					chips.CheckMoveChip(a, a.transform.localPosition - b.transform.localPosition, true);
				}
			}
			return done();
		}, maxFrames);
	}

	[Fact]
	public void TheFirstBattleIsPlayedAsGuidedToTheResultAndReportsSix()
	{
		using (GameRun run = Start(newPlayer: true, doneStep: 4))
		{
			Assert.True(run.PlayTo("Stage"), string.Join(",", run.Levels));
			TutorialBattleBase tutorial = GameObject.Find("Stage").GetComponent<TutorialBattleBase>();
			Assert.True(PlayTutorialBattle(() => Program.InPlay("win"), 9000), "wave " + tutorial.WaveCount + " " + tutorial.GamePhase + "\n" + string.Join("\n", EngineHost.Exceptions));
			Assert.Equal(3, tutorial.WaveCount);
			// The win overlay's touch panel; the server takes the result with the tutorial's key.
			GameObject.Find("win").GetComponent<WinScene>().end();
			Assert.True(run.PlayTo("Result"));
			// The player taps each panel's touch area once it shows.
			Assert.True(Program.PlayUntil(() =>
			{
				if (EngineHost.Frame % 30 == 0 && GameObject.Find("Result") != null)
					foreach (ResultParts part in GameObject.Find("Result").GetComponentsInChildren<ResultParts>())
						if (Field<object>(part, "callbackMsg") != null && Field<GameObject>(part, "TouchObject") != null && Field<GameObject>(part, "TouchObject").activeInHierarchy) part.NotifyEnd();
				return run.Server.TutorialProgressId == 6;
			}, 3000), string.Join("\n", EngineHost.Exceptions));
			// Then the first home (with the battle's cards, now the player's): its first step reports 7 and goes to the download.
			Assert.True(PlayTutorialUntil(() => EngineHost.CurrentLevel == "PreLoad", 3000), string.Join(",", run.Levels));
			Assert.Equal(new[] { "Stage", "win", "Result", "home", "PreLoad" }, run.Levels.SkipWhile(l => l != "Stage").Where(l => l != "background_homeBG" && l != "headerandfooter"));
			Assert.Equal(7, run.Server.TutorialProgressId);
			Assert.Equal(7, GameDataCache.TutorialProgress);
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	[Fact]
	public void StepOneNotDoneShowsTheOpeningMovieThenTheFirstStory()
	{
		using (GameRun run = Start(newPlayer: true))
		{
			run.Server.ResumeTutorialAfter(1, status: 0);
			// Start sends the player to the movie (the stand-in's movie ends at once), the movie on to the first story.
			Assert.True(run.PlayTo("WorldView"), string.Join(",", run.Levels));
			SkipTheStory("こたこ", "ようこそ、新しい工場へ！");
			Assert.True(run.PlayTo("NameInput"));
			Assert.Equal(new[] { "Start", "WorldView", "TutorialStory", "NameInput" }, run.Levels.SkipWhile(l => l != "Start").Take(4));
			Assert.Equal(2, run.Server.TutorialProgressId);
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
