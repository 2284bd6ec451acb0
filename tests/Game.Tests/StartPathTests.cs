using System.Collections.Generic;
using System.Linq;
using Xunit;

public class StartPathTests
{
	[Fact]
	public void StartGoesThroughLoginBonusToHomeWithTheServersStatusAndDeck()
	{
		using (GameRun run = new GameRun())
		{
			Assert.True(run.PlayTo("home"));
			Assert.Equal(new[] { "PreStart", "PreLoad", "Start", "LoginBonus", "home" }, run.Levels.Take(5));
			Assert.Empty(UnityEngine.EngineHost.Exceptions);
			Assert.Equal("テスト工場", GameDataCache.GUserStatus.name);
			Assert.Equal(new ulong[] { 1, 2, 3, 0, 0 }, GameDataCache.getDeckData(GameDataCache.CurrentDeckType).slots.Select(s => s.instance_id));
			Assert.Equal(3, GameDataCache.getDeckSlotMenuCardParamList(GameDataCache.CurrentDeckType, false).Count);
			// A tap on the home character: its word frame hides, shows one of the character's words and shows again.
			HomeCharacter character = UnityEngine.GameObject.Find("home").GetComponent<HomeScene>().character;
			character.OnTouchSelectRandomWord();
			Assert.True(Program.PlayUntil(() => !GameRun.Field<bool>(character, "isRandomWordTransitionNow"), 300));
			Assert.Contains(GameRun.Field<UILabel>(character.wordFrame, "wordLabel").text, GameRun.Field<CardMasterParams>(character, "master").wordList.Select(w => w.word));
			Assert.Empty(UnityEngine.EngineHost.Exceptions);
		}
	}

	// The title's cache clear, confirmed: the downloaded data is deleted, its notice leads to the download, which fetches
	// the bundles again, and the title goes on home.
	[Fact]
	public void TheTitlesCacheClearDeletesTheDownloadedDataAndDownloadsItAgain()
	{
		using (GameRun run = new GameRun())
		{
			// The title, once it takes taps (before it goes on by itself).
			StartScene title = null;
			Assert.True(Program.PlayUntil(() => (title = UnityEngine.Object.FindObjectOfType<StartScene>()) != null && GameRun.Field<bool>(title, "isPushEnable"), 3000));
			title.pushCacheClear();
			PopupYesNo popup = GameRun.Field<PopupYesNo>(title, "cacheClearPopup");
			Assert.True(popup.IsOpen);
			Assert.Equal(WordDefine.START_MESSAGE_TEXT_CACHECLEAR_CONFIRM, GameRun.Field<UILabel>(popup, "messageLabel").text);
			int downloads = 0;
			System.Action<string> count = url => { if (url.Contains("/assetbundles/")) downloads++; };
			UnityEngine.EngineHost.RequestSent += count;
			try
			{
				popup.OnPushYes();
				PopupSimple done = null;
				Assert.True(Program.PlayUntil(() => (done = UnityEngine.Object.FindObjectsOfType<PopupSimple>().FirstOrDefault(p => p.IsOpen && GameRun.Field<UILabel>(p, "titleLabel").text == WordDefine.START_MESSAGE_TEXT_DELETED_TIELE)) != null, 300));
				done.OnPushOK();
				Assert.True(run.PlayTo("home"));
			}
			finally
			{
				UnityEngine.EngineHost.RequestSent -= count;
			}
			Assert.Equal(new[] { "PreStart", "PreLoad", "Start", "PreLoad", "Start", "LoginBonus", "home" }, run.Levels.Where(l => l != "background_homeBG" && l != "headerandfooter").Take(7));
			Assert.True(downloads > 0);
			Assert.Empty(UnityEngine.EngineHost.Exceptions);
		}
	}

	[Fact]
	public void NewPlayerGoesFromStartIntoTheTutorial()
	{
		using (GameRun run = new GameRun(newPlayer: true))
		{
			Assert.True(run.PlayTo("Policy"));
			Assert.DoesNotContain("home", run.Levels);
			Assert.Empty(UnityEngine.EngineHost.Exceptions);
		}
	}

	[Fact]
	public void ASessionRefusedAtHomeClearsTheAccessIdAndStartGetsANewOne()
	{
		using (GameRun run = new GameRun())
		{
			Assert.True(run.PlayTo("home"));
			Assert.True(Program.PlayUntil(() => SceneManager.Instance.getHeaderFooterScene() != null && SceneManager.Instance.getHeaderFooterScene().footer.isFinished, 300));
			Assert.NotEqual("", Account.Instance.AccessId);
			// The footer's quest button; the server refuses its request's session.
			run.Server.SessionErrorCode = 301;
			SceneManager.Instance.getHeaderFooterScene().footer.quest.on();
			Assert.True(Program.PlayUntil(() => OverlayUIController.checkPopupOpen(), 600));
			PopupSimple popup = UnityEngine.Object.FindObjectsOfType<PopupSimple>().First(p => p.IsOpen);
			Assert.Equal("通信エラー", GameRun.Field<UILabel>(popup, "titleLabel").text);
			Assert.Equal("", Account.Instance.AccessId);
			// The access id each later request goes out with (VoltConnect.start sets it just before sending).
			List<string> sent = new List<string>();
			System.Action<string> record = url => { if (url.Contains("/app/api/")) sent.Add(Account.Instance.AccessId); };
			UnityEngine.EngineHost.RequestSent += record;
			try
			{
				// The player reads the popup a moment (the footer's scene change goes on meanwhile), then closes it.
				UnityEngine.EngineHost.RunFrames(30);
				popup.OnPushOK();
				Assert.True(Program.PlayUntil(() => Program.InPlay("Start") && Account.Instance.AccessId != "", 3000));
			}
			finally
			{
				UnityEngine.EngineHost.RequestSent -= record;
			}
			Assert.Equal("Start", run.Levels.Last(l => l == "Start" || l == "PreQuest"));
			Assert.Equal("", sent[0]);
			Assert.Empty(UnityEngine.EngineHost.Exceptions);
		}
	}
}
