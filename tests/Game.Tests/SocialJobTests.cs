using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using LitJson;
using UnityEngine;
using Xunit;
using static GameRun;

// The social jobs from the program's start: friends, achievements, auto missions, mail, serial codes
// and the factory profile.
public class SocialJobTests
{
	// Home, with its header and footer: a player's tap reaches the menu's buttons only then.
	static void PlayToHome(GameRun run)
	{
		Assert.True(Program.PlayUntil(() => Program.InPlay("home") && SceneManager.Instance.getHeaderFooterScene() != null, 5000));
	}

	// Home, then a screen of the other menu, by the footer's icon and the menu's button.
	static T OpenFromHome<T>(GameRun run, string level) where T : Scene
	{
		PlayToHome(run);
		run.TapOtherMenu(level);
		Assert.True(run.PlayTo(level));
		return GameObject.Find(level).GetComponent<T>();
	}

	[Fact]
	public void FriendSearchFindsThePlayerAndSendsARequestTheServerKeeps()
	{
		using (GameRun run = new GameRun())
		{
			FriendSerchScene scene = OpenFromHome<FriendSerchScene>(run, "FriendSerch");
			UILabel message = Field<UILabel>(scene, "messageLabel");
			Field<UIInput>(scene, "codeInput").value = "1000 00002";
			scene.pushSerchButton();
			Assert.True(Program.PlayUntil(() => FriendSerchScene.DLData != null, 300));
			Assert.Equal("となり工場", Field<UILabel>(scene, "nameLabel").text);
			Assert.Equal("15", Field<UILabel>(scene, "levelLabel").text);
			Assert.True(Field<GameObject>(scene, "requestButton").activeSelf);

			scene.pushRequestButton();
			Assert.True(Program.PlayUntil(() => message.text != "", 300));
			Assert.Equal(WordDefine.FRIEND_REQUEST_RESULT_SUCCESS, message.text);

			// A second request to the same player: the server remembers the first.
			message.text = "";
			scene.pushSerchButton();
			Assert.True(Program.PlayUntil(() => FriendSerchScene.DLData != null, 300));
			scene.pushRequestButton();
			Assert.True(Program.PlayUntil(() => message.text != "", 300));
			Assert.Equal(WordDefine.FRIEND_REQUEST_RESULT_ISREQUEST, message.text);
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	[Fact]
	public void FriendListShowsTheCountAgainstTheRanksCapAndTheServerKeepsAFavorite()
	{
		using (GameRun run = new GameRun())
		{
			FriendListScene scene = OpenFromHome<FriendListScene>(run, "FriendList");
			Assert.Equal("1/26", Field<UILabel>(scene, "friendCountLabel").text);
			// The friend's row, then the favourite button of its popup.
			FriendContent friend = Object.FindObjectsOfType<FriendContent>().Single(c => c.gameObject.activeInHierarchy && c.Friend != null);
			friend.OnPush();
			Assert.True(Program.PlayUntil(() => Scene.fButtonEnable, 300));
			Field<FriendDetailPopup>(scene, "detailPopup").OnPushFavorite();
			Assert.True(Program.PlayUntil(() => friend.Friend.favorite, 300));
			Assert.True((bool)Ask(run, "friend/list")["friendList"][0]["favorite"]);
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	[Fact]
	public void InviteFromHomesBannerShowsThePlayersCodeAndTheServerTakesAnotherPlayersCode()
	{
		using (GameRun run = new GameRun())
		{
			PlayToHome(run);
			// Home's banners turn by themselves: the invite banner, tapped once it is there.
			HomeBanner banner = null;
			Assert.True(Program.PlayUntil(() => (banner = Object.FindObjectsOfType<HomeBanner>().FirstOrDefault(b => Field<BannerInfo>(b, "bannerInfo")?.type == AppDefine.HOME_BANNER_TYPE.INVITE_FRIEND)) != null, 3000));
			banner.SendMessage("OnClick");
			Assert.True(run.PlayTo("Invite"));
			InviteScene scene = GameObject.Find("Invite").GetComponent<InviteScene>();
			Assert.Equal("INV12345", Field<UILabel>(scene, "inviteCodeLabel").text);
			Assert.Equal("2", Field<UILabel>(scene, "inviteCountLabel").text);
			Field<UIInput>(scene, "codeInput").value = "INV99999";
			scene.pushSendButton();
			UILabel message = Field<UILabel>(scene, "messageLabel");
			Assert.True(Program.PlayUntil(() => message.text != "", 300));
			Assert.Equal(WordDefine.MESSAGE_INVITE_OK, message.text);
			Assert.Equal(1, (int)Ask(run, "invite/get_invite_data")["inviteData"]["invitedCount"]);
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	[Fact]
	public void AchievementRewardIsAddedToTheMoneyAndTheAchievementStaysReceived()
	{
		using (GameRun run = new GameRun())
		{
			PlayToHome(run);
			// Home's achievement icon shows the one cleared achievement; its tap opens the screen.
			TutorialIcon icon = GameObject.Find("home").GetComponent<HomeScene>().tutoIcon;
			Assert.True(icon.gameObject.activeSelf);
			Assert.Equal("1", icon.numObj.label.text);
			icon.OnTouchIcon();
			Assert.True(run.PlayTo("Achievement"));
			int gold = GameDataCache.GUserStatus.gmoney, points = GameDataCache.GUserStatus.gpoint;
			AchievementItem cleared = Object.FindObjectsOfType(typeof(AchievementItem)).Cast<AchievementItem>()
				.Single(i => Field<AchievementInfo>(i, "item").achievementId == 101);
			Assert.Equal(AchievementInfo.STATUS.CLEARED, Field<AchievementInfo>(cleared, "item").status);
			cleared.SendMessage("OnClick");
			Assert.True(Program.PlayUntil(() => AchievementScene.Data.oneTimeList[0].status == AchievementInfo.STATUS.RECEIVED, 300));
			Assert.Equal(gold + 2000, GameDataCache.GUserStatus.gmoney);
			// The shown row is refreshed: no longer cleared.
			Assert.True(Program.PlayUntil(() => !Field<GameObject>(Object.FindObjectsOfType(typeof(AchievementItem)).Cast<AchievementItem>().Single(i => Field<AchievementInfo>(i, "item").achievementId == 101), "clearImage").activeSelf, 300));
			Assert.Equal(points + 10, GameDataCache.GUserStatus.gpoint);
			Assert.Equal(points + 10, (int)Ask(run, "user_status/get_user_status")["userStatus"]["gpoint"]);

			// In again from the other menu: the list from the server has it received.
			AchievementScene.Data = null;
			run.TapOtherMenu("Achievement");
			Assert.True(run.PlayTo("Achievement"));
			Assert.Equal(AchievementInfo.STATUS.RECEIVED, AchievementScene.Data.oneTimeList.Single(a => a.achievementId == 101).status);
			Assert.Equal(gold + 2000, GameDataCache.GUserStatus.gmoney);
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	[Fact]
	public void AutoMissionStartsWithAChosenCardASkipWithYesTakesStaminaAndItsEndPaysTheCard()
	{
		using (GameRun run = new GameRun())
		{
			PlayToHome(run);
			run.TapOtherMenu("AutoMission");
			// The first visit shows the three pages of the dispatch tutorial: the player taps through them.
			Assert.True(Program.PlayUntil(() =>
			{
				TutorialSimple tutorial = (TutorialSimple)Object.FindObjectOfType(typeof(TutorialSimple));
				if (tutorial != null && EngineHost.Frame % 10 == 0) tutorial.SendMessage("OnClick");
				return Program.InPlay("AutoMission");
			}, 3000));
			AutoMissionScene scene = GameObject.Find("AutoMission").GetComponent<AutoMissionScene>();
			AutoMissionItem item = Object.FindObjectsOfType(typeof(AutoMissionItem)).Cast<AutoMissionItem>()
				.Single(i => i.Mission != null && i.Mission.ManageId == 1);
			int gold = GameDataCache.GUserStatus.gmoney;

			AutoMissionItem bulk = Field<AutoMissionItem>(scene, "buttonItem");
			Assert.False(Field<GameObject>(bulk, "allStartButton").activeSelf);
			// A card chosen for a mission, and the mission started.
			System.Action<AutoMissionItem, ulong> start = (row, instanceId) =>
			{
				row.pushSelect();
				Assert.True(Program.PlayUntil(() => !scene.IsTransition, 300));
				scene.pushSelect(GameDataCache.getMenuCardParamByInstanceId(instanceId));
				Assert.True(Program.PlayUntil(() => !scene.IsTransition && row.State == AppDefine.MissionState.SETTING, 300));
				Assert.True(Field<GameObject>(bulk, "allStartButton").activeSelf);
				row.pushStart();
				Assert.True(Program.PlayUntil(() => !scene.IsTransition && row.Mission.Status == AutoMissionSubState.NOT_STARTED, 300));
			};
			start(item, 4);
			Assert.Equal(4ul, GameDataCache.AutoMissionList[1].InstanceId);
			Assert.True(GameDataCache.isDuringAutoMission(4));

			// The hour-long mission skipped with Yes: six stamina points (one a 600 s), and the server has it back.
			AutoMissionItem hour = Object.FindObjectsOfType(typeof(AutoMissionItem)).Cast<AutoMissionItem>()
				.Single(i => i.Mission != null && i.Mission.ManageId == 2);
			start(hour, 5);
			hour.pushSkip();
			PopupYesNo yesNo = Field<PopupYesNo>(scene, "popupYesNo");
			Assert.True(Program.PlayUntil(() => yesNo.IsOpen, 300));
			yesNo.OnPushYes();
			Assert.True(Program.PlayUntil(() => !scene.IsTransition, 300));
			Assert.Equal(40 - 6, (int)Ask(run, "home/get_header_footer_data")["hfd"]["electricGageNow"]);
			JsonData missions = Ask(run, "user/get_all", "req", (1ul << 25).ToString())["missionList"];
			Assert.Equal(AutoMissionSubState.COMPLETED, (int)missions.Cast<JsonData>().Single(m => (int)m["mid"] == 2)["ss"]);
			Assert.Equal(AppDefine.MissionState.FINISH, hour.State);

			// The game plays on while the mission's one second passes: its row turns to its result on the screen.
			Assert.True(Program.PlayUntil(() => Field<GameObject>(item, "resultButton").activeSelf, 100000));
			Assert.False(Field<GameObject>(item, "skipButton").activeSelf);
			item.pushResult();
			Assert.True(Program.PlayUntil(() => !scene.IsTransition && item.Mission.Status == 0, 300));
			Assert.False(GameDataCache.isDuringAutoMission(4));
			Assert.Equal(gold + 800, GameDataCache.GUserStatus.gmoney);
			Assert.Equal(120u, GameDataCache.getMenuCardParamByInstanceId(4).exp);	// the seed's card 4 had none
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	[Fact]
	public void MailPresentsAreReceivedOneAndAllIntoTheHeaderAndTheServer()
	{
		using (GameRun run = new GameRun())
		{
			PlayToHome(run);
			// Home's mail badge: the seed's unread mail and two presents, today's login bonus and the two friend requests.
			MailIcon icon = GameObject.Find("home").GetComponent<HomeScene>().mailIcon;
			Assert.Equal("6", icon.numObj.label.text);
			icon.OnTouchIcon();
			Assert.True(run.PlayTo("mail"));
			Message present = GameDataCache.MailList.Single(m => m.messageId == "1");
			Assert.Equal(2, present.status);
			// The login bonus of the start (day 31: the cycle's 5 stones) waits as a present.
			Assert.Contains(GameDataCache.MailList, m => m.title == "ログインボーナス" && m.attach_category == "stone" && m.status == 2);
			MailList list = GameObject.Find("mail").GetComponentInChildren<MailList>();
			Header header = SceneManager.Instance.getHeaderFooterScene().header;
			int gold = Gold(run), stones = Stones(run);

			// The gold present's row: its 3000 shows in the header and the server keeps it.
			list.GetComponentsInChildren<MailItem>().Single(i => i.Message != null && i.Message.messageId == "1").SendRecieve();
			Assert.True(Program.PlayUntil(() => header.getMoney() == gold + 3000, 300));
			Assert.Equal(gold + 3000, Gold(run));
			Assert.Equal(3, GameDataCache.MailList.Single(m => m.messageId == "1").status);

			// The news mail is deleted elsewhere: receive-all takes the stone present, and the id the server does not
			// know fails and stays unread.
			Ask(run, "message/delete", "msg_id", "2");
			list.RecieveAll();
			Assert.True(Program.PlayUntil(() => header.electricStorn.label.text != stones.ToString(), 300));
			MessageRecieveAllResult all = MailList.messageRecieveAllResult;
			Assert.Equal(new[] { "2" }, all.failed);
			Assert.True(all.charge >= 5);
			Assert.Equal(stones + all.charge, Stones(run));
			Assert.Equal((stones + all.charge).ToString(), header.electricStorn.label.text);
			Assert.Equal(gold + 3000 + all.money, Gold(run));
			Assert.Equal(gold + 3000 + all.money, header.getMoney());
			Assert.Equal(3, GameDataCache.MailList.Single(m => m.messageId == "3").status);
			Assert.Equal(0, GameDataCache.MailList.Single(m => m.messageId == "2").status);
			PopupSimple failed = Object.FindObjectsOfType<PopupSimple>().Single(p => p.IsOpen);
			Assert.Equal(WordDefine.MESSAGE_ITEM_WINDOW_MESSAGE_FAILED, Field<UILabel>(failed, "messageLabel").text);
			failed.OnPushOK();

			// Delete-all, confirmed: the presents received go, the unread mail stays.
			list.DeleteAll();
			PopupYesNo confirm = Field<PopupYesNo>(list, "deleteAllPopup");
			Assert.True(confirm.IsOpen);
			Assert.Equal(WordDefine.MESSAGE_CONFIRM_WINDOW_MESSAGE_DELETE, Field<UILabel>(confirm, "messageLabel").text);
			confirm.OnPushYes();
			PopupSimple deleted = null;
			Assert.True(Program.PlayUntil(() => (deleted = Object.FindObjectsOfType<PopupSimple>().FirstOrDefault(p => p.IsOpen && Field<UILabel>(p, "messageLabel").text == WordDefine.MESSAGE_RESULT_DELETE_MESSAGE_SUCCESS)) != null, 300));
			deleted.OnPushOK();
			Assert.Equal(new[] { "2" }, GameDataCache.MailList.Select(m => m.messageId));
			Assert.Empty(Ask(run, "message/list")["messageList"]);
			// The footer's shop, then home: home has the data it needs (no error popup).
			Footer footer = SceneManager.Instance.getHeaderFooterScene().footer;
			footer.trade.on();
			Assert.True(run.PlayTo("ShopParent"));
			Assert.True(Program.PlayUntil(() => Scene.fButtonEnable, 600));
			footer.home.on();
			Assert.True(run.PlayTo("home"));
			Assert.False(OverlayUIController.checkPopupOpen());
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	[Fact]
	public void MailListDraggedToItsLastRowReceivesThatPresent()
	{
		using (GameRun run = new GameRun())
		{
			// Day 3 of the login bonus: the cycle's stamina drink, an item.
			run.Server.SetPlayerValue("loginDays", 2);
			PlayToHome(run);
			GameObject.Find("home").GetComponent<HomeScene>().mailIcon.OnTouchIcon();
			Assert.True(run.PlayTo("mail"));
			// Four mails in three one-row pages: the last, today's login bonus, has no row until the list is dragged.
			MailList list = GameObject.Find("mail").GetComponentInChildren<MailList>();
			Message last = GameDataCache.MailList.Last();
			Assert.Equal("item", last.attach_category);
			Assert.DoesNotContain(list.GetComponentsInChildren<MailItem>(), i => i.Message == last);
			// A player's drag up past the end: the list springs back onto its last rows.
			Drag(list.GetComponentsInChildren<MailItem>().First(i => i.Message != null).gameObject, new Vector2(0f, 400f));

			list.GetComponentsInChildren<MailItem>().Single(i => i.Message == last).SendRecieve();
			Assert.True(Program.PlayUntil(() => last.status == 3, 300));
			Assert.Equal(3, (int)Ask(run, "message/list")["messageList"].Cast<JsonData>().Single(m => (string)m["messageId"] == last.messageId)["status"]);
			// The drink is among the player's items, in the game and on the server.
			Assert.Equal(1, GameDataCache.getItemCountByItemList(3));
			Assert.Contains(Ask(run, "user/get_all", "req", (1 << 15).ToString())["itemlist"].Cast<JsonData>(), i => (int)i["manageId"] == 3 && (int)i["count"] == 1);
			Assert.False(OverlayUIController.checkPopupOpen());
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	[Fact]
	public void SerialCodeShowsItsRewardsAndSendsThemToTheMail()
	{
		using (GameRun run = new GameRun())
		{
			PRcodeScene scene = OpenFromHome<PRcodeScene>(run, "PRcode");
			UILabel comp = Field<UILabel>(scene, "compLabel");
			Field<UIInput>(scene, "serialCode").text = "WELCOME2026";
			scene.changeSerialCode();
			Assert.True(Field<UISprite>(scene, "setSerialCodeButton").collider.enabled);
			scene.pushInputButton();
			Assert.True(Program.PlayUntil(() => scene.isInputSuccess, 300));
			Assert.Equal("ウェルカムキャンペーンで電気石×10" + PRcodeScene.PRCODE_COMP_TEXT_MESSAGE, comp.text);

			scene.pushMailButton();
			Assert.True(run.PlayTo("mail"));
			Message present = GameDataCache.MailList.Single(m => m.title == "ウェルカムキャンペーン");
			Assert.Equal(2, present.status);
			Assert.Equal("stone", present.attach_category);
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	[Fact]
	public void ExpiredSerialCodeShowsTheExpiryErrorAndSendsNothing()
	{
		using (GameRun run = new GameRun())
		{
			PRcodeScene scene = OpenFromHome<PRcodeScene>(run, "PRcode");
			UILabel error = Field<UILabel>(scene, "errorLabel");
			Field<UIInput>(scene, "serialCode").text = "OLD2020";
			scene.changeSerialCode();
			scene.pushInputButton();
			Assert.True(Program.PlayUntil(() => error.text != "", 300));
			Assert.Equal(PRcodeScene.PRCODE_ERROR_TEXT_TIME, error.text);
			Assert.False(scene.isInputSuccess);

			scene.pushMailButton();
			Assert.True(run.PlayTo("mail"));
			Assert.DoesNotContain(GameDataCache.MailList, m => m.title == "2020年キャンペーン");
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	[Fact]
	public void FactoryProfileRenameIsShownAndKeptByTheServer()
	{
		using (GameRun run = new GameRun())
		{
			FactoryProfileScene scene = OpenFromHome<FactoryProfileScene>(run, "FactoryProfile");
			// The item list's button: the player's items, their icons from the item atlas that the screen loaded.
			scene.factoryProfileDisplay.pushItemList();
			ItemBase[] rows = scene.factoryProfileDisplay.popupItemWindow.itemsummaryManager.GetComponentsInChildren<ItemBase>();
			Assert.Equal(new[] { "交換メダル12枚", "開発チケット1枚", "イベントチケット1枚", "探索の鍵2個" }, rows.Select(r => Field<UILabel>(r, "nameLabel").text + Field<UILabel>(r, "countLabel").text));
			Assert.All(rows, r => Assert.NotNull(Field<UISprite>(r, "icon").atlas));
			// One friend of the 26 that rank 12 allows.
			Assert.Equal("1/26", scene.factoryProfileDisplay.text_friendCount.text);
			// An empty name: the screen's warning, the client's own check.
			scene.factoryProfileDisplay.text_displayName.text = "";
			scene.factoryProfileDisplay.changeName();
			Assert.True(Program.PlayUntil(() => scene.popupWorningWindow.text_Message.text == FactoryProfileScene.WORNING_ZOROWORD, 300));
			// A name with an NG word: the server refuses it and keeps the old one.
			scene.factoryProfileDisplay.text_displayName.text = "ばかもの";
			scene.factoryProfileDisplay.changeName();
			Assert.True(Program.PlayUntil(() => scene.popupWorningWindow.text_Message.text == FactoryProfileScene.WORNING_NGWORD, 300));
			Assert.Equal("テスト工場", GameDataCache.GUserStatus.name);
			Assert.Equal("テスト工場", (string)Ask(run, "user_status/get_user_status")["userStatus"]["n"]);

			scene.factoryProfileDisplay.text_displayName.text = "あたらしい工場";
			scene.factoryProfileDisplay.changeName();
			Assert.True(Program.PlayUntil(() => GameDataCache.UserName == "あたらしい工場", 300));
			Assert.Equal("あたらしい工場", GameDataCache.GUserStatus.name);

			// The server keeps the new name.
			Assert.Equal("あたらしい工場", (string)Ask(run, "user_status/get_user_status")["userStatus"]["n"]);
			Assert.Empty(EngineHost.Exceptions);
		}
	}
	// A player away 14 days or more: after the login, home adds the comeback screen, whose animation comes from the
	// asset bundle PreLoad downloaded; its end event opens the notice with the server's text. A second start (the same
	// day: no notice) finds the bundle in the local cache and does not download it again.
	[Fact]
	public void AReturningPlayerSeesTheComebackNoticeAfterItsAnimation()
	{
		using (GameRun run = new GameRun())
		{
			run.Server.DaysAway = 14;
			List<string> bundles = new List<string>();
			run.Server.RequestReceived += path => { if (path.EndsWith("comeback.ast")) lock (bundles) bundles.Add(path); };
			Assert.True(Program.PlayUntil(() => Program.InPlay("Comeback"), 5000));
			ComebackScene scene = GameObject.Find("Comeback").GetComponent<ComebackScene>();
			PopupSimple popup = Field<GameObject>(scene, "popupComeback").GetComponent<PopupSimple>();
			Assert.True(Program.PlayUntil(() => popup.IsOpen, 300));
			Assert.Equal("おかえりなさい！", Field<UILabel>(popup, "titleLabel").text);
			Assert.Equal("お久しぶりです。\nカムバックボーナスをお届けしました。", Field<UILabel>(popup, "messageLabel").text);
			// The notice's button: the screen ends and home removes it.
			scene.closeInfoWindow();
			Assert.True(Program.PlayUntil(() => GameDataCache.g_comebackInfo == null && GameObject.Find("Comeback") == null, 300));
			Assert.Single(bundles);

			GameRun.ResetStatics();
			EngineHost.Boot("PreStart");
			PlayToHome(run);
			Assert.Single(bundles);
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	// The mail screen's friend requests: one accepted (a friend now), one rejected; the list empties.
	[Fact]
	public void FriendRequestsAreAcceptedAndRejectedFromTheMailScreen()
	{
		using (GameRun run = new GameRun())
		{
			PlayToHome(run);
			GameObject.Find("home").GetComponent<HomeScene>().mailIcon.OnTouchIcon();
			Assert.True(run.PlayTo("mail"));
			FriendRequestList list = GameObject.Find("mail").GetComponentInChildren<FriendRequestList>();
			UILabel count = Field<UILabel>(GameObject.Find("mail").GetComponent<MailScene>(), "friendCountLabel");
			Assert.Equal("2", count.text);
			System.Func<string, FriendRequest> row = name => list.GetComponentsInChildren<FriendRequest>().Single(r => r.gameObject.activeInHierarchy && r.isFriendRequest && r.Request != null && r.Request.name == name);
			// A row shows its sender's leader picture, a bundle that the server lists.
			Assert.True(Program.PlayUntil(() => AssetBundleManager.Instance.GetMainAsset(CardTexture.getAssetBundlePath(row("きた工場").Request.leader, CardTexture.CardType.Battle), typeof(Texture2D)) != null, 300));

			row("きた工場").SendFriendPermit();
			FriendPermitPopup permit = Field<FriendPermitPopup>(list, "permitPopup");
			Assert.True(Program.PlayUntil(() => permit.isOpen, 300));
			permit.Permit();
			Assert.True(Program.PlayUntil(() => count.text == "1", 300));
			Assert.Contains(Ask(run, "friend/list")["friendList"].Cast<JsonData>(), f => (string)f["characterId"] == "200000004");

			row("ひがし工場").SendFriendReject();
			FriendRejectPopup reject = Field<FriendRejectPopup>(list, "rejectPopup");
			Assert.True(Program.PlayUntil(() => reject.isOpen, 300));
			reject.Reject();
			Assert.True(Program.PlayUntil(() => !count.gameObject.activeSelf, 300));
			Assert.DoesNotContain(list.GetComponentsInChildren<FriendRequest>(), r => r.gameObject.activeInHierarchy && r.isFriendRequest && r.Request != null);
			Assert.True(Field<UITweener>(list, "noneDisp").gameObject.activeSelf);
			Assert.Empty(Ask(run, "message/list")["requestList"]);
			Assert.DoesNotContain(Ask(run, "friend/list")["friendList"].Cast<JsonData>(), f => (string)f["characterId"] == "200000005");
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	// The friend list's detail popup: the friend removed is gone from the list, the counts and the server.
	[Fact]
	public void FriendRemovedFromTheDetailPopupLeavesTheListAndTheServer()
	{
		using (GameRun run = new GameRun())
		{
			FriendListScene scene = OpenFromHome<FriendListScene>(run, "FriendList");
			FriendContent friend = Object.FindObjectsOfType<FriendContent>().Single(c => c.gameObject.activeInHierarchy && c.Friend != null);
			friend.OnPush();
			Assert.True(Program.PlayUntil(() => Scene.fButtonEnable, 300));
			Field<FriendDetailPopup>(scene, "detailPopup").OnPushRemove();
			Assert.True(Program.PlayUntil(() => FriendListScene.DLData.friendList.Length == 0, 300));
			Assert.DoesNotContain(Object.FindObjectsOfType<FriendContent>(), c => c.gameObject.activeInHierarchy && c.Friend != null);
			Assert.Equal("0/26", Field<UILabel>(scene, "friendCountLabel").text);
			Assert.Empty(Ask(run, "friend/list")["friendList"]);
			// The factory profile's count, from the kept user status.
			run.TapOtherMenu("FactoryProfile");
			Assert.True(run.PlayTo("FactoryProfile"));
			Assert.Equal("0/26", GameObject.Find("FactoryProfile").GetComponent<FactoryProfileScene>().factoryProfileDisplay.text_friendCount.text);
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
