// Stand-in for the game's server (the real one is not in the repository): friends and invites, mail and
// presents, serial codes, achievements, auto missions (dispatch) and the comeback notice, from seed.social.json
// and the state kept here.
using System;
using System.Collections.Generic;
using LitJson;

namespace GameServerStandIn
{
	public sealed partial class GameServer
	{
		// FriendSerchScene.SerchStatus, FriendRequestConnect.RequestStatus, AutoMissionData.ss.
		const int SERCH_SUCCESS = 0, SERCH_NOT_FOUND = 1, SERCH_MYSELF = 2;
		const int REQUEST_SUCCESS = 0, REQUEST_ALREADY_FRIEND = 1, REQUEST_ALREADY_REQUESTED = 2, REQUEST_FRIEND_MAX = 3, REQUEST_NOT_FOUND = 5;
		const int MISSION_EMPTY = 0, MISSION_RUNNING = 2, MISSION_DONE = 3;
		// AchievementInfo.STATUS, Message.status.
		const int ACHIEVEMENT_CLEARED = 2, ACHIEVEMENT_RECEIVED = 3;
		const int MAIL_OPENED = 1, MAIL_PRESENT = 2, MAIL_PRESENT_RECEIVED = 3;

		JsonData social;
		readonly List<string> friends = new List<string>(), requests = new List<string>(), sentRequests = new List<string>(), usedCodes = new List<string>();
		readonly Dictionary<string, bool> favorites = new Dictionary<string, bool>();
		// Running missions: mission id -> [card instance id, start unix time, duration].
		readonly Dictionary<int, long[]> running = new Dictionary<int, long[]>();
		int nextMailId = 100;

		/// <summary>Days since the player's last login; 14 or more makes the login answer carry the comeback notice.</summary>
		public int DaysAway { get; set; }

		partial void AddSocial()
		{
			social = Seed("social");
			// The comeback animation's bundle (status 0: fetched as raw bytes to the local cache, loaded from memory).
			bundles.Add(social["comebackBundle"]);
			// The items' atlas (the factory profile's item list, the login bonus, achievements and trades draw their icons from it).
			bundles.Add(social["itemAtlasBundle"]);
			foreach (JsonData id in social["friends"]) friends.Add((string)id);
			foreach (JsonData id in social["requests"]) requests.Add((string)id);

			actions["friend/list"] = form => Obj("friendList", FriendList(), "friendMax", FriendMax((int)player["level"]));
			actions["friend/serch"] = form => FriendSearch(Get(form, "code"));
			actions["friend/request"] = form => Obj("status", FriendRequest(Get(form, "target")));
			actions["friend/remove"] = form => Obj("result", friends.Remove(Get(form, "target")));
			actions["friend/favorite"] = form =>
			{
				bool known = friends.Contains(Get(form, "target"));
				if (known) favorites[Get(form, "target")] = Get(form, "flg") == "1";
				return Obj("result", known);
			};
			actions["message/permit"] = form => Obj("returnCode", Permit(Get(form, "target")));
			actions["message/reject"] = form => Obj("result", requests.Remove(Get(form, "target")));
			actions["invite/get_invite_data"] = form => Obj("inviteData", Obj("inviteCode", (string)seed["inviteCode"],
				"inviteCount", (int)social["inviteCount"], "invitedCount", (int)social["invitedCount"], "inviteRewardData", Arr()));
			actions["invite/send_invite_code"] = form => Obj("checkResult", SendInviteCode(Get(form, "invite_code")) ? 1 : 0);

			actions["message/list"] = form => Obj("messageList", MailList(), "requestList", RequestList());
			actions["message/receive"] = form => ReceiveMail(new[]{ Get(form, "msg_id") }, false);
			actions["message/receive_all"] = form => ReceiveMail(Get(form, "ids").Split(new[]{ ',' }, StringSplitOptions.RemoveEmptyEntries), true);
			actions["message/delete"] = form => Obj("result", DeleteMail(Get(form, "msg_id")));
			actions["message/delete_all"] = form =>
			{
				JsonData ids = Arr();
				// The mails read and the presents received: an unread mail stays (WordDefine.MESSAGE_CONFIRM_WINDOW_MESSAGE_DELETE).
				foreach (JsonData m in MailList()) if (((int)m["status"] == MAIL_OPENED || (int)m["status"] == MAIL_PRESENT_RECEIVED) && DeleteMail((string)m["messageId"])) ids.Add(m["messageId"]);
				return Obj("ids", ids);
			};
			multiAnswers["messageList"] = MailList;
			multiAnswers["requestList"] = RequestList;

			actions["onetimecode/input"] = form => SerialCode(Get(form, "code").Trim());

			actions["achievement/get_list"] = form => Achievements(0, 0, 0);
			actions["achievement/acquire_reward"] = form => AcquireAchievement(Get(form, "achievement_id"));

			multiAnswers["missionList"] = Missions;
			multiAnswers["staminaBase"] = () => social["missionStaminaBase"];
			actions["auto_mission/start_mission"] = form => Obj("umdl", StartMissions(Get(form, "ms")));
			actions["auto_mission/end_mission"] = form => EndMissions(Get(form, "ms"));
			actions["auto_mission/skip_mission"] = form => SkipMissions(Get(form, "ms"));
		}

		// The comeback notice of the login answer (login_bonus/login's cinfo) for a player away long enough.
		partial void AddComeback(JsonData loginAnswer)
		{
			JsonData c = social["comeback"];
			if (DaysAway >= (int)c["days"]) loginAnswer["cinfo"] = Obj("title", (string)c["title"], "body", (string)c["body"]);
		}

		static long Now()
		{
			return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}

		JsonData Other(string characterId)
		{
			foreach (JsonData p in social["players"]) if ((string)p["characterId"] == characterId) return p;
			return null;
		}

		// The leader card of another player, in the fields of MenuCardParam that the friend screens read.
		JsonData Leader(JsonData p)
		{
			JsonData m = Master((int)p["leaderMid"]);
			int lv = (int)p["leaderLevel"];
			return Obj("mid", (int)m["manage_id"], "level", lv, "hp", Grow(m, "hitpoint", lv), "ap", Grow(m, "attack", lv), "rp", Grow(m, "recovery", lv),
				"res", (string)m["resource"], "rare", (int)m["rare"], "at", (int)m["attribute"], "ct", (int)m["card_category"], "card_no", (int)m["card_no"]);
		}

		JsonData FriendList()
		{
			JsonData list = Arr();
			foreach (string id in friends)
			{
				JsonData p = Other(id);
				bool favorite;
				favorites.TryGetValue(id, out favorite);
				list.Add(Obj("characterId", id, "friendCode", (string)p["friendCode"], "name", (string)p["name"], "level", (int)p["level"],
					"lastLoginTime", 0, "lastUpdateTime", 0, "lastLogin", (string)p["lastLogin"], "favorite", favorite, "leader", Leader(p)));
			}
			return list;
		}

		JsonData FriendSearch(string code)
		{
			if (code == (string)player["friendCode"]) return Obj("result", SERCH_MYSELF);
			foreach (JsonData p in social["players"])
			{
				if ((string)p["friendCode"] != code) continue;
				return Obj("result", SERCH_SUCCESS, "status", Obj("characterId", (string)p["characterId"], "friendCode", code, "name", (string)p["name"],
					"level", (int)p["level"], "leader", ((int)p["leaderMid"]).ToString(), "leaderLevel", (int)p["leaderLevel"], "lastLogin", (string)p["lastLogin"]));
			}
			return Obj("result", SERCH_NOT_FOUND);
		}

		int FriendRequest(string target)
		{
			if (Other(target) == null) return REQUEST_NOT_FOUND;
			if (friends.Contains(target)) return REQUEST_ALREADY_FRIEND;
			if (sentRequests.Contains(target)) return REQUEST_ALREADY_REQUESTED;
			if (friends.Count >= FriendMax((int)player["level"])) return REQUEST_FRIEND_MAX;
			sentRequests.Add(target);
			return REQUEST_SUCCESS;
		}

		// FriendRequestList's return codes: 1 success, 0 failed.
		int Permit(string target)
		{
			if (!requests.Remove(target)) return 0;
			if (!friends.Contains(target)) friends.Add(target);
			return 1;
		}

		JsonData RequestList()
		{
			JsonData list = Arr();
			foreach (string id in requests)
			{
				JsonData p = Other(id);
				list.Add(Obj("characterId", id, "name", (string)p["name"], "leader", (string)Master((int)p["leaderMid"])["resource"], "level", (int)p["level"],
					"recieveDate", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), "lastLogin", (string)p["lastLogin"]));
			}
			return list;
		}

		// An invite code of another player is taken once; the player's own code is not.
		bool SendInviteCode(string code)
		{
			foreach (JsonData c in social["validInviteCodes"])
			{
				if ((string)c != code || usedCodes.Contains("invite:" + code)) continue;
				usedCodes.Add("invite:" + code);
				social["invitedCount"] = (int)social["invitedCount"] + 1;
				return true;
			}
			return false;
		}

		// The mails as Message holds them (the attachment's amount stays on the server).
		JsonData MailList()
		{
			JsonData list = Arr();
			foreach (JsonData m in social["mail"])
			{
				list.Add(Obj("messageId", (string)m["messageId"], "title", (string)m["title"], "body", (string)m["body"], "sendTime", (string)m["sendTime"],
					"senderName", (string)m["senderName"], "senderIcon", (string)m["senderIcon"], "status", (int)m["status"],
					"attach_resource", (string)m["attach_resource"], "attach_category", (string)m["attach_category"]));
			}
			return list;
		}

		JsonData Mail(string id)
		{
			foreach (JsonData m in social["mail"]) if ((string)m["messageId"] == id) return m;
			return null;
		}

		void AddMail(string title, string body, JsonData reward)
		{
			social["mail"].Add(Obj("messageId", (nextMailId++).ToString(), "title", title, "body", body, "sendTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
				"senderName", "運営", "senderIcon", "", "status", MAIL_PRESENT, "attach_resource", (string)reward["resource"],
				"attach_category", (string)reward["category"], "count", (int)reward["count"], "reward", reward));
		}

		// An item present (the reward's manageId, name, resource and unit) added to the player's items; its addItemlist entry.
		JsonData GiveItem(JsonData reward)
		{
			int id = (int)reward["manageId"], count = (int)reward["count"];
			JsonData held = HeldItem(id);
			if (held == null) Items().Add(held = Obj("manageId", id, "count", 0, "master", Obj("display_name", (string)reward["name"],
				"resource", (string)reward["resource"], "master_category", "item", "countstr", (string)reward["item_unit"])));
			held["count"] = (int)held["count"] + count;
			return Obj("manageId", id, "count", count, "master", held["master"]);
		}

		// Adds a reward of category gold, stone or gachapoint to the player; false for another category.
		bool Give(string category, int count, int[] totals)
		{
			switch (category)
			{
			case "gold":		player["gold"] = (int)player["gold"] + count; totals[0] += count; return true;
			case "stone":		player["freeMoney"] = (int)player["freeMoney"] + count; totals[1] += count; return true;
			case "gachapoint":	player["gachaPoint"] = (int)player["gachaPoint"] + count; totals[2] += count; return true;
			}
			return false;
		}

		// Presents are received once; a mail without one is marked opened. ids are the mails done, attaches those whose
		// present was received; money, charge and gpoint are the amounts added, addItemlist the items.
		JsonData ReceiveMail(string[] ids, bool all)
		{
			int[] totals = new int[3];
			JsonData received = Arr(), attaches = Arr(), failed = Arr(), items = Arr();
			foreach (string id in ids)
			{
				JsonData m = Mail(id);
				if (m == null) { failed.Add(id); continue; }
				if ((int)m["status"] == MAIL_PRESENT)
				{
					if ((string)m["attach_category"] == "item") items.Add(GiveItem(m["reward"]));
					else if (!Give((string)m["attach_category"], (int)m["count"], totals)) { failed.Add(id); continue; }
					m["status"] = MAIL_PRESENT_RECEIVED;
					attaches.Add(id);
				}
				else if ((int)m["status"] == 0)
				{
					m["status"] = MAIL_OPENED;
				}
				received.Add(id);
			}
			JsonData res = Obj("attaches", attaches, "money", totals[0], "charge", totals[1], "gpoint", totals[2], "card", Arr(), "addItemlist", items);
			if (all)
			{
				res["ids"] = received;
				res["failed"] = failed;
			}
			else
			{
				res["result"] = failed.Count == 0;
			}
			return res;
		}

		// A mail whose present is not received yet stays.
		bool DeleteMail(string id)
		{
			JsonData mail = Arr();
			bool deleted = false;
			foreach (JsonData m in social["mail"])
			{
				if ((string)m["messageId"] == id && (int)m["status"] != MAIL_PRESENT) deleted = true;
				else mail.Add(m);
			}
			social["mail"] = mail;
			return deleted;
		}

		// A code is taken once while it is valid; its rewards arrive as presents in the mail.
		JsonData SerialCode(string code)
		{
			foreach (JsonData c in social["serialCodes"])
			{
				if ((string)c["code"] != code) continue;
				if (usedCodes.Contains(code)) break;
				if (string.CompareOrdinal(DateTime.Now.ToString("yyyy-MM-dd"), (string)c["until"]) > 0) return Obj("result", false, "isLimit", false, "isTime", true);
				usedCodes.Add(code);
				JsonData items = Arr();
				foreach (JsonData r in c["rewards"])
				{
					AddMail((string)c["eventName"], "シリアルコードの特典です。", r);
					items.Add(Obj("name", (string)r["name"], "count", (int)r["count"]));
				}
				return Obj("result", true, "isLimit", false, "isTime", false, "eventName", (string)c["eventName"], "rewardItemList", items);
			}
			return Obj("result", false, "isLimit", false, "isTime", false);
		}

		JsonData Achievements(int gold, int stones, int gachaPoint)
		{
			JsonData a = social["achievements"];
			return Obj("oneTimeList", a["oneTimeList"], "dailyList", a["dailyList"], "weeklyList", a["weeklyList"], "monthlyList", a["monthlyList"],
				"addGameMoney", gold, "addWallet", stones, "addGachaPoint", gachaPoint, "addCardSlots", Arr(), "addItemlist", Arr(), "isOutOfRange", false);
		}

		// Only a cleared achievement gives its rewards, once; otherwise the answer has no lists (the client's expiry message).
		JsonData AcquireAchievement(string id)
		{
			foreach (string list in new[]{ "oneTimeList", "dailyList", "weeklyList", "monthlyList" })
			{
				foreach (JsonData a in social["achievements"][list])
				{
					if (((int)a["achievementId"]).ToString() != id || (int)a["status"] != ACHIEVEMENT_CLEARED) continue;
					int[] totals = new int[3];
					foreach (JsonData r in a["rewardList"]) Give((string)r["category"], (int)r["count"], totals);
					a["status"] = ACHIEVEMENT_RECEIVED;
					return Achievements(totals[0], totals[1], totals[2]);
				}
			}
			return Obj("isOutOfRange", false);
		}

		JsonData SeedMission(int mid)
		{
			foreach (JsonData m in social["missions"]) if ((int)m["mid"] == mid) return m;
			return null;
		}

		// A mission as AutoMissionData holds it: empty, or running with the card's slot, its times and the seconds left.
		JsonData Mission(JsonData m)
		{
			int mid = (int)m["mid"], t = (int)m["t"];
			long[] run;
			bool busy = running.TryGetValue(mid, out run);
			long left = busy ? Math.Max(0, run[1] + run[2] - Now()) : 0;
			Func<long, string> time = s => DateTimeOffset.FromUnixTimeSeconds(s).ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss");
			return Obj("mid", mid, "sn", (int)m["sn"], "t", t, "ss", busy ? (left > 0 ? MISSION_RUNNING : MISSION_DONE) : MISSION_EMPTY,
				"sid", busy ? (int)run[0] : 0, "iid", busy ? (int)run[0] : 0, "expl", (string)m["expl"], "expls", (string)m["expls"], "explr", (string)m["explr"],
				"st", busy ? time(run[1]) : "", "ft", busy ? time(run[1] + run[2]) : "", "frn", (string)m["frn"], "trn", (string)m["trn"], "fd", left.ToString());
		}

		JsonData Missions()
		{
			JsonData list = Arr();
			foreach (JsonData m in social["missions"]) list.Add(Mission(m));
			return list;
		}

		bool OwnsCard(long instanceId)
		{
			foreach (JsonData c in player["cards"]) if ((int)c["instanceId"] == instanceId) return true;
			return false;
		}

		// "mid:slotId,..." (a card slot id is the card's instance id); a card runs one mission at a time.
		JsonData StartMissions(string message)
		{
			JsonData updated = Arr();
			foreach (string pair in message.Split(','))
			{
				string[] v = pair.Split(':');
				int mid, slot;
				if (v.Length != 2 || !int.TryParse(v[0], out mid) || !int.TryParse(v[1], out slot)) continue;
				JsonData m = SeedMission(mid);
				bool cardBusy = false;
				foreach (long[] r in running.Values) cardBusy |= r[0] == slot;
				if (m == null || running.ContainsKey(mid) || cardBusy || !OwnsCard(slot)) continue;
				running[mid] = new long[]{ slot, Now(), (int)m["t"] };
				updated.Add(Mission(m));
			}
			return updated;
		}

		// "mid,...": each returned mission gives the card its exp and the player its gold. r 1 success, 2 not returned yet.
		JsonData EndMissions(string message)
		{
			JsonData results = Arr();
			foreach (string id in message.Split(','))
			{
				int mid;
				long[] run;
				if (!int.TryParse(id, out mid) || !running.TryGetValue(mid, out run)) continue;
				if (run[1] + run[2] > Now()) return Obj("r", 2);
				JsonData m = SeedMission(mid);
				running.Remove(mid);
				foreach (JsonData c in player["cards"]) if ((int)c["instanceId"] == run[0]) c["exp"] = (int)c["exp"] + (int)m["exp"];
				player["gold"] = (int)player["gold"] + (int)m["gold"];
				JsonData card = null;
				foreach (JsonData c in CardSlots()) if ((int)c["instanceId"] == run[0]) card = c;
				results.Add(Obj("umd", Mission(m), "umc", card, "dmcl", Arr(), "dil", Arr(), "de", (int)m["exp"], "dl", 0, "dg", (int)m["gold"],
					"dw", 0, "dgp", 0, "ds", 0, "r", 1));
			}
			return Obj("r", results.Count > 0 ? 1 : 2, "mrdl", results);
		}

		// "mid,...": stamina (one point per staminaBase seconds left, at least one a mission) brings the missions back now.
		// r is AppDefine.MissionResultType: 0 success, 1 not enough stamina.
		JsonData SkipMissions(string message)
		{
			JsonData updated = Arr();
			long cost = 0;
			List<int> mids = new List<int>();
			foreach (string id in message.Split(','))
			{
				int mid;
				long[] run;
				if (!int.TryParse(id, out mid) || !running.TryGetValue(mid, out run)) continue;
				long left = Math.Max(0, run[1] + run[2] - Now());
				cost += Math.Max(1, (left + (int)social["missionStaminaBase"] - 1) / (int)social["missionStaminaBase"]);
				mids.Add(mid);
			}
			int stamina = (int)player["stamina"];
			if (mids.Count == 0 || cost > stamina) return Obj("r", mids.Count == 0 ? 2 : 1, "ns", stamina, "us", 0, "umdl", updated, "hfd", HeaderFooter());
			player["stamina"] = stamina - (int)cost;
			foreach (int mid in mids)
			{
				running[mid][2] = Now() - running[mid][1];
				updated.Add(Mission(SeedMission(mid)));
			}
			return Obj("r", 0, "ns", (int)player["stamina"], "us", (int)cost, "umdl", updated, "hfd", HeaderFooter());
		}
	}
}
