using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using LitJson;
using UnityEngine;
using Xunit;
using static GameRun;

// The menu jobs: header/footer, other menu, options, help, support, terms, information, point events,
// office kitchenette, community, debug menu.
public class InfoJobTests
{
	static T Root<T>(string level) where T : Component
	{
		return GameObject.Find(level).GetComponent<T>();
	}

	static HeaderAndFooterScene HeaderFooter()
	{
		return SceneManager.Instance.getHeaderFooterScene();
	}

	[Fact]
	public void HeaderShowsTheStatusAndFooterButtonsMoveBetweenHomeAndTheOtherMenu()
	{
		using GameRun run = new GameRun();
		Assert.True(run.PlayTo("home"));
		// The header and footer come after home, so the test waits for the footer before reading
		// either.
		Assert.True(Program.PlayUntil(() => HeaderFooter() != null && HeaderFooter().footer.isFinished, 300));
		Header header = HeaderFooter().header;
		Assert.Equal("テスト工場", header.factoryName.factoryName.text);
		Assert.Equal("25,000", header.goald.label.text);
		Assert.Equal("150", header.electricStorn.label.text);
		Assert.Equal(new[] { "num_2", "num_1" }, header.rank.digits.Where(d => d.gameObject.activeSelf).Select(d => d.spriteName));
		// The stamina gauge's charge time: at most the 3 minutes one point takes.
		Assert.Matches(@"^あと 0([0-2]:\d\d|3:00)$", Field<HeaderElectricGage>(header, "electricGage").chargeTime.label.text);
		Footer footer = HeaderFooter().footer;
		Assert.Equal("other_off_icon", footer.other.GetComponent<UISprite>().spriteName);

		// Each icon leads to its level.
		foreach ((System.Func<Footer, FooterIcon> icon, string level) in new (System.Func<Footer, FooterIcon>, string)[] { (f => f.quest, "PreQuest"), (f => f.unit, "CharacterMenu"), (f => f.gacha, "GachaShop"), (f => f.trade, "ShopParent"), (f => f.other, "OtherMenu") })
		{
			TapFooter(icon);
			Assert.True(run.PlayTo(level));
		}
		Assert.True(run.PlayTo("OtherMenu"));
		Assert.Equal("other_on_icon", footer.other.GetComponent<UISprite>().spriteName);
		Assert.Equal("home_off_icon", footer.home.GetComponent<UISprite>().spriteName);
		// The plain OtherMenu scene does not turn the buttons back on after the footer's press; the options screen does.
		Click("OtherMenu", "Option");
		Assert.True(run.PlayTo("Option"));
		// Waits for the options screen to turn the buttons back on, because the home press below
		// needs them.
		Assert.True(Program.PlayUntil(() => Scene.fButtonEnable, 300));
		footer.home.on();
		Assert.True(run.PlayTo("home"));
		Assert.Equal("home_on_icon", footer.home.GetComponent<UISprite>().spriteName);
		// SkipWhile drops the startup levels. The header/footer, background_ and Shop levels load
		// alongside others and are left out.
		Assert.Equal(new[] { "PreQuest", "CharacterMenu", "GachaShop", "ShopParent", "OtherMenu", "Option", "home" }, run.Levels.SkipWhile(l => l != "PreQuest").Where(l => l != "headerandfooter" && !l.StartsWith("background_") && l != "Shop"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void OptionsShowTheServersPushFlagsAndSendTheChangedOnesOnLeaving()
	{
		using GameRun run = new GameRun();
		Assert.True(run.PlayTo("home"));
		Root<HomeScene>("home").pushOtherMenu();
		Assert.True(run.PlayTo("OtherMenu"));
		Click("OtherMenu", "Option");
		Assert.True(run.PlayTo("Option"));
		OptionScene option = Root<OptionScene>("Option");
		GameObject[] boxes = Field<GameObject[]>(option, "checkboxPushNotificationList");
		Assert.Equal(new[] { true, true, false }, boxes.Select(b => b.activeSelf));

		// Each tap flips its box: campaign goes from true to false and stamina from false to true,
		// so the expected flags become false, true, true.
		option.pushCheckbox(OptionScene.PUSH_NOTIFICATION_TYPE.CAMPAIGN);
		option.pushCheckbox(OptionScene.PUSH_NOTIFICATION_TYPE.STAMINA);
		option.pushSkipSkillWindow(OptionScene.SKIP_SKILL_WINDOW_TYPE.ENABLE);
		Field<UISlider>(option, "masterVolumeBGM").value = 0.25f;
		option.onMasterVolumeBGMChange();
		option.pushBackButton();
		Assert.True(run.PlayTo("OtherMenu"));

		OptionSettings settings = SingletonMonoBehaviour<OptionSettings>.Instance;
		Assert.False(settings.EnablePushNotificationCampaign);
		Assert.True(settings.EnablePushNotificationTimeLimitedEvent);
		Assert.True(settings.EnablePushNotificationStamina);
		Assert.True(settings.SkipSkillWindow);
		Assert.Equal(0.25f, settings.MasterVolumeBGM);
		// Read back from the server after leaving, so this checks what was sent, not only the
		// local settings.
		JsonData kept = Ask(run, "auth/get_push_permission");
		Assert.Equal(new[] { false, true, true }, new[] { (bool)kept["campaignFlag"], (bool)kept["eventFlag"], (bool)kept["staminaFlag"] });
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void HelpListsTheMainItemsAndOpensASubItemsText()
	{
		using GameRun run = new GameRun();
		Assert.True(run.PlayTo("home"));
		Root<HomeScene>("home").pushOtherMenu();
		Assert.True(run.PlayTo("OtherMenu"));
		Click("OtherMenu", "Help");
		Assert.True(run.PlayTo("Help"));
		HelpMenuScene help = Root<HelpMenuScene>("Help");
		UIGrid grid = Field<UIGrid>(help, "grid");
		// One grid child per main item before any is opened.
		Assert.Equal(WordDefine.HELP_MAIN_ITEMS.Length, grid.transform.childCount);

		grid.transform.Find("Main_0000").GetComponent<HelpMainItem>().pushEvent();
		// The grid changes during the transition, so the count is read only after it ends.
		Assert.True(Program.PlayUntil(() => !help.IsDoingTransition, 300));
		Assert.Equal(WordDefine.HELP_MAIN_ITEMS[0].subItems.Length, grid.transform.childCount);
		Assert.Equal("text_help_t01", Field<UISprite>(help, "titleSprite").spriteName);

		// Sub_0001 is the second sub item, matching subItems[1] below.
		grid.transform.Find("Sub_0001").GetComponent<HelpSubItem>().pushEvent();
		Assert.True(Program.PlayUntil(() => !help.IsDoingTransition, 300));
		HelpPopupWindow window = Field<HelpPopupWindow>(help, "window");
		Assert.True(window.isOpen);
		Assert.Equal("体力と体力回復", Field<UILabel>(window, "titleLabel").text);
		Assert.Equal(WordDefine.HELP_MAIN_ITEMS[0].subItems[1].text, Field<UILabel>(window, "messageLabel").text);

		// Back: popup → sub items → main items → the other menu.
		help.pushBackButton();
		Assert.True(Program.PlayUntil(() => !help.IsDoingTransition && !window.isOpen, 300));
		help.pushBackButton();
		Assert.True(Program.PlayUntil(() => !help.IsDoingTransition, 300));
		Assert.Equal(WordDefine.HELP_MAIN_ITEMS.Length, grid.transform.childCount);
		help.pushBackButton();
		Assert.True(run.PlayTo("OtherMenu"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void SupportOpensTheFaqAndTheSupportPageWhoseLinksOpenTheInquiryPage()
	{
		using GameRun run = new GameRun();
		Assert.True(run.PlayTo("home"));
		Root<HomeScene>("home").pushOtherMenu();
		Assert.True(run.PlayTo("OtherMenu"));
		Click("OtherMenu", "SupportMenu");
		Assert.True(run.PlayTo("SupportMenu"));
		// Cleared so the assertion below sees only the FAQ button's URL.
		EngineHost.OpenedURLs.Clear();

		// The menu's two buttons: FAQ, then the support page.
		GameObject.Find("SupportMenu").transform.Find("FAQ").SendMessage("OnStillTouch");
		Assert.Equal(new[] { "https://api.game.example/app/faq" }, EngineHost.OpenedURLs);
		GameObject.Find("SupportMenu").transform.Find("SupportPage").SendMessage("OnStillTouch");
		Assert.True(run.PlayTo("SupportPage"));
		UIWebView web = Root<SupportPageScene>("SupportPage").webview;
		Assert.True(web.isShow());
		Assert.Equal("https://api.game.example/app/support", web.webViewImpl.RequestedUrl);
		Assert.Equal(Account.Instance.getDeviceId(), web.postData["uid"]);

		// The page's links: inquiry, then back.
		Assert.IsType<SupportPageWebView>(web);
		// The page's messages come through the private callBackMessage. "/message" opens the
		// inquiry with the invite code as user_id.
		typeof(SupportPageWebView).GetMethod("callBackMessage", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(web, new object[] { new WebMediatorMessage("/message") });
		Assert.Equal("https://api.game.example/app/inquiry?user_id=" + GameDataCache.InviteCode, EngineHost.OpenedURLs.Last());
		typeof(SupportPageWebView).GetMethod("callBackMessage", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(web, new object[] { new WebMediatorMessage("/back") });
		Assert.True(run.PlayTo("OtherMenu"));
		// The view may be destroyed on leaving, so the check passes whether it is gone or only
		// hidden.
		Assert.False(web != null && web.isShow());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TermsHideTheHeaderAndFooterAndGoBackWhereTheyCameFrom()
	{
		using GameRun run = new GameRun();
		Assert.True(run.PlayTo("home"));
		Root<HomeScene>("home").pushOtherMenu();
		Assert.True(run.PlayTo("OtherMenu"));
		Click("OtherMenu", "Service");
		Assert.True(run.PlayTo("Service"));
		// The terms screen hides the header and footer; they return with home.
		Assert.False(HeaderFooter().gameObject.activeSelf);
		Root<ServiceScene>("Service").PushBackButton();
		Assert.True(run.PlayTo("home"));
		Assert.True(HeaderFooter().gameObject.activeSelf);

		// The consent screen's terms button comes back to it; consent goes home.
		SceneManager.Instance.SetNextSceneAdditive("ServiceConsent", true);
		Assert.True(run.PlayTo("ServiceConsent"));
		Root<ServiceConsentScene>("ServiceConsent").pushService();
		Assert.True(run.PlayTo("Service"));
		Root<ServiceScene>("Service").PushBackButton();
		Assert.True(run.PlayTo("ServiceConsent"));
		Root<ServiceConsentScene>("ServiceConsent").pushConfirm();
		Assert.True(run.PlayTo("home"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void InformationOpensTheNewsAndSwitchesToTheWeeklyQuestsAndTheBannerOpensItsPage()
	{
		using GameRun run = new GameRun();
		Assert.True(run.PlayTo("home"));
		Root<HomeScene>("home").infoIcon.OnTouchIcon();
		Assert.True(run.PlayTo("Information"));
		InformationScene information = Root<InformationScene>("Information");
		Assert.True(information.webview.isShow());
		Assert.Equal("https://api.game.example/app/information", information.webview.webViewImpl.RequestedUrl);
		Assert.Equal(Account.Instance.getDeviceId(), information.webview.postData["uid"]);
		// The header and footer are not loaded over the news; they come back with home.
		Assert.True(HeaderFooter() == null);
		information.pushWeekButton();
		Assert.Equal("https://api.appserver.example/app/information/week_quest", information.webview.webViewImpl.RequestedUrl);
		Assert.True(information.title_week.activeSelf);
		information.pushBackButton();
		Assert.True(run.PlayTo("home"));
		Assert.True(HeaderFooter().footer.gameObject.activeSelf);

		// A news banner opens the notices on its page over home.
		Root<HomeScene>("home").onHomeInformationCallBack(0, "information/detail_12");
		Assert.True(run.PlayTo("GameInformation"));
		Assert.True(Program.PlayUntil(() => Root<GameInformationScene>("GameInformation").webview.webViewImpl != null, 300));
		Assert.Equal("https://api.game.example/app/information/detail_12", Root<GameInformationScene>("GameInformation").webview.webViewImpl.RequestedUrl);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void PointEventShowsThePlayersRankAndPointsTheRewardsReachedAndTheRanking()
	{
		using GameRun run = new GameRun();
		Assert.True(run.PlayTo("home"));
		// The running event's icon is on home.
		Assert.True(Root<HomeScene>("home").peventIcon.gameObject.activeSelf);
		Root<HomeScene>("home").peventIcon.onTouchIcon();
		Assert.True(run.PlayTo("EventLanding"));
		EventLandingScene landing = Root<EventLandingScene>("EventLanding");
		// Two rivals have more points than the player's 1200.
		Assert.Equal("3 位", Field<UILabel>(landing, "rankLabel").text);
		Assert.Equal("1200 pt", Field<UILabel>(landing, "ranking_pointLabel").text);
		// pointLabel holds the 700 real-time points, apart from the 1200 the ranking counts.
		Assert.Equal("700 pt", Field<UILabel>(landing, "pointLabel").text);
		Assert.Equal("- 位", Field<UILabel>(landing, "spotRankLabel").text);

		landing.pushPointRewardButton();
		// Both the phase and all three rewards are waited for, then 30 more frames let the reward
		// items be built.
		Assert.True(Program.PlayUntil(() => landing.CurrentPhase == EventLandingScene.LANDING_PHASE.LP_POINT_REWARD && GameDataCache.PointEventReward.Count == 3, 300));
		EngineHost.RunFrames(30);
		// 700 real-time points reach the first reward only.
		Assert.Equal(new[] { "達成済み", "未達成", "未達成" }, Field<PageManager>(landing, "rewardPageManager").GetComponentsInChildren<RewardItem>().Select(r => Field<UILabel>(r, "progressText").text ?? ""));
		landing.onPushBackButton();
		Assert.True(Program.PlayUntil(() => landing.CurrentPhase == EventLandingScene.LANDING_PHASE.LP_TOP, 300));

		landing.pushRankingButton();
		Assert.True(Program.PlayUntil(() => landing.CurrentPhase == EventLandingScene.LANDING_PHASE.LP_RANKING, 300));
		EngineHost.RunFrames(30);
		Assert.Equal(new[] { "ライバル工場", "となりの工場", "テスト工場", "うらの工場" }, GameDataCache.PointEventRankingTop.Select(r => r.chara_name));
		Assert.Equal(new[] { false, false, true, false }, GameDataCache.PointEventRankingTop.Select(r => r.mine));
		// The cache holds four entries with the player third; only the first three become items on
		// the page.
		Assert.Equal(new[] { "ライバル工場", "となりの工場", "テスト工場" }, Field<PageManager>(landing, "rankingPageManager").GetComponentsInChildren<RankingItem>().Select(r => Field<UILabel>(r, "itemName_sp").text));

		landing.pushEventDetailButton();
		Assert.True(run.PlayTo("PointEventDetail"));
		Assert.Equal("PointEventPage/detail_501", Root<PointEventDetailScene>("PointEventDetail").webview.url);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void KitchenetteCountsTheNewCardStoriesAndShowsItsGuideOnce()
	{
		using GameRun run = new GameRun();
		Assert.True(run.PlayTo("home"));
		// Home's badge counts the unread card stories as the screen does.
		Assert.Equal("2", Root<HomeScene>("home").kitchenetteIcon.numObj.label.text);
		Root<HomeScene>("home").kitchenetteIcon.OnTouchIcon();
		// The one-time guide: the player taps through its pages.
		int taps = 0;
		Assert.True(Program.PlayUntil(() =>
		{
			TutorialSimple guide = Object.FindObjectOfType<TutorialSimple>();
			// A tap every tenth frame gives each guide page time to appear, and the count shows
			// the guide was really shown.
			if (guide != null && EngineHost.Frame % 10 == 0)
			{
				guide.SendMessage("OnClick");
				taps++;
			}
			return Program.InPlay("OfficeKitchenetteTop");
		}, 3000));
		Assert.True(taps > 0);
		OfficeKitchenetteTopScene top = Root<OfficeKitchenetteTopScene>("OfficeKitchenetteTop");
		// Two of the three card stories are unread.
		Assert.Equal("2", Field<UILabel>(top, "newCountLabel").text);
		// The two story ids match the unread count of 2.
		Assert.Equal(new[] { "q1s2_start", "q3s1_start" }, GameDataCache.mainStoryList.Select(s => s.story_id));

		// Back home and in again: the guide is not shown a second time.
		top.pushBackButton();
		Assert.True(run.PlayTo("home"));
		Root<HomeScene>("home").kitchenetteIcon.OnTouchIcon();
		Assert.True(run.PlayTo("OfficeKitchenetteTop"));
		// No TutorialSimple at all means the guide did not open again.
		Assert.Null(Object.FindObjectOfType<TutorialSimple>());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void CommunityListsTheServersMenuAndOpensTheOfficialCommunity()
	{
		using GameRun run = new GameRun();
		Assert.True(run.PlayTo("home"));
		Root<HomeScene>("home").pushLobiCommunity();
		Assert.True(run.PlayTo("Community"));
		// The list comes from the server, so the test waits until all three items exist.
		Assert.True(Program.PlayUntil(() => Field<PageManager>(Root<CommunityScene>("Community"), "pageManager").GetComponentsInChildren<communityListItem>().Length == 3, 300));
		communityListItem[] items = Field<PageManager>(Root<CommunityScene>("Community"), "pageManager").GetComponentsInChildren<communityListItem>();
		// Item type 1 is the official community and type 2 the play videos, as the assertions
		// after each tap show.
		items.First(i => Field<CommunityItemInfo>(i, "item").type == 1).pushButton();
		Assert.Equal("https://lobi.example/community/official", CommunityBridge.LastOpenedUrl);
		// The play videos item asks Lobi's recorder, which this device does not have, to show them.
		int shown = LobiImpl.Instance.Rec.ShowPlayMovieCount;
		items.First(i => Field<CommunityItemInfo>(i, "item").type == 2).pushButton();
		Assert.Equal(shown + 1, LobiImpl.Instance.Rec.ShowPlayMovieCount);
		Root<CommunityScene>("Community").onPushBackButton();
		Assert.True(run.PlayTo("home"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void DebugMenuStartsTheGameWithoutTheDownload()
	{
		// A debug build's first level redirects to the debug menu.
		using GameRun run = new GameRun(firstLevel: "DebugStart");
		Assert.True(run.PlayTo("DebugTop"));
		Root<DebugTopScene>("DebugTop").pushDisableDownload();
		Assert.True(run.PlayTo("home"));
		Assert.False(GameDataCache.isEnablePreLoad);
		// The first seven levels go straight from PreLoad to Start.
		Assert.Equal(new[] { "DebugStart", "DebugTop", "PreStart", "PreLoad", "Start", "LoginBonus", "home" }, run.Levels.Take(7));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void PointEventRankingRewardOpensItsPageAndTheEventPagesTradeLinkLeadsToTheTrade()
	{
		using GameRun run = new GameRun();
		Assert.True(run.PlayTo("home"));
		Root<HomeScene>("home").peventIcon.onTouchIcon();
		Assert.True(run.PlayTo("EventLanding"));
		Root<EventLandingScene>("EventLanding").pushRankingRewardButton();
		Assert.True(run.PlayTo("PointEventRankingReward"));
		PointEventRankingRewardWebView web = Root<PointEventRankingRewardScene>("PointEventRankingReward").webview;
		Assert.True(Program.PlayUntil(() => web.isShow(), 300));
		Assert.Equal("PointEventPage/ranking_reward_501", web.webViewImpl.RequestedUrl);
		Assert.Equal(Account.Instance.getDeviceId(), web.postData["uid"]);
		// The footer is hidden on the reward page and shown again once the trade opens.
		Assert.False(HeaderFooter().footer.gameObject.activeSelf);

		// The page's trade link: the trade of the shop it names.
		typeof(PointEventRankingRewardWebView).GetMethod("callBackMessage", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(web, new object[] { new WebMediatorMessage("/trade?tid=1") });
		Assert.True(run.PlayTo("Trade"));
		Assert.False(web != null && web.isShow());
		Assert.True(HeaderFooter().footer.gameObject.activeSelf);
		List<GameObject> labels = Field<List<GameObject>>(Root<TradeScene>("Trade"), "labelTopList");
		// The trade's top labels are built after it loads; one label is expected, the medal count.
		Assert.True(Program.PlayUntil(() => labels.Count == 1, 300));
		Assert.StartsWith("交換メダル所持数 ", labels[0].GetComponentInChildren<UILabel>().text);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void HomesBannersLeadToTheirScreens()
	{
		using GameRun run = new GameRun();
		// The notices open over home by themselves; the player closes them.
		Assert.True(run.PlayTo("GameInformation"));
		Root<GameInformationScene>("GameInformation").onCloseButton();
		// The server's iOS link banner is left out on this (Android) client.
		Assert.DoesNotContain(GameDataCache.GHomeData.bannerList, b => b.type == AppDefine.HOME_BANNER_TYPE.URL_IOS);
		// Each banner that leads to a screen (the event quest's goes the daily quest's way; the invite's: SocialJobTests),
		// tapped once home's turning banners show it, then back home.
		foreach ((AppDefine.HOME_BANNER_TYPE type, string level) in new[] { (AppDefine.HOME_BANNER_TYPE.HOME_INFORMATION, "GameInformation"), (AppDefine.HOME_BANNER_TYPE.GACHA, "GachaShop"), (AppDefine.HOME_BANNER_TYPE.DAILY_QUEST, "PreQuest"), (AppDefine.HOME_BANNER_TYPE.POINT_EVENT, "EventLanding"), (AppDefine.HOME_BANNER_TYPE.COMMUNITY, "Community") })
		{
			HomeBanner banner = null;
			// Home's banners turn, so this waits up to 3000 frames for one of this type, with home
			// idle and the notices closed. The lambda keeps the banner it found, and the type
			// names the failing case.
			Assert.True(Program.PlayUntil(() => Program.InPlay("home") && Scene.fButtonEnable && GameObject.Find("GameInformation") == null && (banner = Object.FindObjectsOfType<HomeBanner>().FirstOrDefault(b => Field<BannerInfo>(b, "bannerInfo")?.type == type)) != null, 3000), type.ToString());
			banner.SendMessage("OnClick");
			Assert.True(run.PlayTo(level), type.ToString());
			// The notices close with their own button; other screens go home by the footer.
			if (level == "GameInformation") Root<GameInformationScene>(level).onCloseButton();
			else TapFooter(f => f.home);
		}
		Assert.Empty(EngineHost.Exceptions);
	}
}
