using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The tutorial from the program's start: consent, the first story, the name, the second story; and, for a
// player the server keeps at a later step, the home steps, the full download, the tutorial gacha and the end.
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

	// The player's taps, once a second: the navigator's page (home, gacha), the voice question (no voice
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
						((GameObject)typeof(GachaShopScene).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(scene)).SendMessage("OnClick");
				}
			}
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
			Assert.True(run.PlayTo("Policy"));
			GameObject.Find("Policy").SendMessage("onButtonYes");
			Assert.True(run.PlayTo("NameInput"));
			// The story's script is not here: the story ends at once, as ADVManager does without one.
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
			Assert.True(run.PlayTo("Policy"));
			GameObject.Find("Policy").SendMessage("onButtonYes");
			Assert.True(run.PlayTo("NameInput"));
			NameInputScene scene = TypeName("ユウキ");
			Assert.True(Program.PlayUntil(() => run.Levels.Last() == "TutorialStory", 3000));
			Assert.False(scene.popup.isOpen);
			Assert.Equal(3, run.Server.TutorialProgressId);
			Assert.Equal("ユウキ", GameDataCache.UserName);
			// The second story reports step 4 and asks for the battle.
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
			Assert.True(run.PlayTo("Policy"));
			GameObject.Find("Policy").SendMessage("onButtonYes");
			Assert.True(run.PlayTo("NameInput"));
			NameInputScene scene = TypeName("ばかもの");
			Assert.True(Program.PlayUntil(() => scene.popup.isOpen, 600));
			Assert.Equal("使用できない文字列が含まれています。", Message(scene.popup));
			EngineHost.RunFrames(60);
			Assert.Equal("NameInput", EngineHost.CurrentLevel);
			Assert.Equal(2, run.Server.TutorialProgressId);
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	[Fact]
	public void AfterTheBattleTheFirstHomeStepReportsSevenAndGoesToTheDownload()
	{
		using (GameRun run = Start(newPlayer: false, doneStep: 6))
		{
			Assert.True(PlayTutorialUntil(() => EngineHost.CurrentLevel == "PreLoad" && run.Levels.Contains("home"), 3000));
			Assert.Equal(new[] { "PreStart", "PreLoad", "home" }, run.Levels.Take(3));
			Assert.Equal(7, run.Server.TutorialProgressId);
			Assert.Equal(7, GameDataCache.TutorialProgress);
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
			Assert.True(PlayTutorialUntil(() => Program.InPlay("home") && GameDataCache.TutorialProgress >= 12, 4000));
			Assert.Equal(new[] { "PreStart", "PreLoad", "GachaShop", "home", "LoginBonus", "home" }, run.Levels.Where(l => l != "background_homeBG" && l != "headerandfooter"));
			Assert.Equal(12, run.Server.TutorialProgressId);
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	static string Message(IPopupBase popup)
	{
		return ((UILabel)typeof(IPopupBase).GetField("messageLabel", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(popup)).text;
	}
}
