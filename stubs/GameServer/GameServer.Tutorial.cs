// Stand-in for the game's server, tutorial part: the new player's name and invite code, and the
// tutorial battle's stage (seed.tutorial.json).
using System;
using System.Collections.Generic;
using LitJson;

namespace GameServerStandIn
{
	public sealed partial class GameServer
	{
		// NameInputScene's results: 999 no code given, 0 code accepted, 1 unknown code, 2 own code.
		const int INVITE_NONE = 999, INVITE_OK = 0, INVITE_UNKNOWN = 1, INVITE_OWN = 2;

		partial void AddTutorial()
		{
			actions["user_status/create_initialize_user_status"] = CreateUser;
			actions["tutorial/start_tutorial_battle"] = TutorialStage;
			actions["tutorial/get_battle_data"] = TutorialStage;
			// The tutorial enemies' pictures (they are not in the card master), named as the client asks for an enemy's.
			HashSet<string> enemies = new HashSet<string>();
			foreach (JsonData wave in Seed("tutorial")["battle"]["enemyDeckList"])
				foreach (JsonData e in wave["slotList"]) enemies.Add((string)e["spriteName"]);
			foreach (string e in enemies) bundles.Add(Obj("n", "Card//" + e + "_.ast", "v", 1, "s", 0));
		}

		// The last tutorial step the player reported, as the server keeps it.
		public int TutorialProgressId
		{
			get { lock (sync) return progressId; }
		}

		// A player who left the tutorial after step id (done; status 0: with step id not done), as the server keeps it: the next
		// program start resumes there.
		public void ResumeTutorialAfter(int id, int status = 1)
		{
			lock (sync)
			{
				progressId = id;
				progressStatus = status;
			}
		}

		// The name as NameInputScene checks it (1 to 10 characters) and free of the NG words; the
		// invite code, if any, must be another player's. isResult says the request was read: NameInputScene
		// reads a refusal from the flags under it.
		JsonData CreateUser(Dictionary<string, string> form)
		{
			JsonData tutorial = Seed("tutorial");
			string name = Get(form, "display_name").Trim(), code = Get(form, "invite_code").Trim();
			bool outOfRange = name.Length == 0 || name.Length > 10, ng = IsNGName(name);
			int invite = INVITE_UNKNOWN;
			if (code == "") invite = INVITE_NONE;
			else if (code == (string)seed["inviteCode"]) invite = INVITE_OWN;
			else foreach (JsonData c in tutorial["inviteCodes"]) if ((string)c == code) invite = INVITE_OK;
			bool ok = !outOfRange && !ng && (invite == INVITE_NONE || invite == INVITE_OK);
			if (ok) player["name"] = name;
			return Obj("isResult", true, "isNGWord", ng, "isOutOfRange", outOfRange, "inviteResult", invite, "name", (string)player["name"]);
		}

		// A name with one of the NG words of seed.tutorial.json in it.
		static bool IsNGName(string name)
		{
			bool ng = false;
			foreach (JsonData w in Seed("tutorial")["ngWords"]) ng |= name.IndexOf((string)w, StringComparison.OrdinalIgnoreCase) >= 0;
			return ng;
		}

		// The first battle's stage (BattleManager.StageData), started as a quest is (quest/get_stage): retky, the Base64
		// of a fresh key that quest/end_quest checks against the request's time.
		JsonData TutorialStage(Dictionary<string, string> form)
		{
			JsonData stage = Seed("tutorial")["battle"];
			string key = "tut" + Fnv((string)player["friendCode"] + DateTime.UtcNow.Ticks).ToString("x8") + "tutorial";
			battle = Obj("qid", (int)stage["questId"], "sid", (int)stage["stageId"], "key", key, "time", Get(form, "timestamp"), "tutorial", true);
			stage["retky"] = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(key));
			stage["encky"] = "tutorial_" + (string)player["friendCode"];
			return stage;
		}

		// quest/end_quest of the tutorial battle: no stage of the quest list is cleared and nothing is won.
		JsonData TutorialQuestEnd(Dictionary<string, string> form)
		{
			JsonData stage = Seed("tutorial")["battle"];
			int rank = (int)player["level"], exp = (int)player["exp"], gold = (int)player["gold"];
			return Obj("questName", (string)stage["questName"], "stageName", (string)stage["stageName"], "uOldRank", rank, "uNewRank", rank,
				"nowRankExp", exp, "getRankExp", 0, "getGold", 0, "beforeGold", gold, "updateGold", gold, "isQuestClear", Get(form, "result") == "1",
				"mvpIndex", Int(form, "mvpIndex"), "charaData", TutorialCharaExp(stage), "updateMenuCardParamList", Arr(), "newGachaPoint", (int)player["gachaPoint"]);
		}

		// The exp the battle's cards get ("cardExp" of the tutorial stage), as quest/end_quest counts it. A new
		// player (no cards yet) keeps them, with that exp, as the first cards and deck.
		JsonData TutorialCharaExp(JsonData stage)
		{
			JsonData charas = Arr();
			bool first = player["cards"].Count == 0;
			foreach (JsonData u in stage["playerDeck"]["slotList"])
			{
				JsonData m = Master((int)u["manageId"]);
				int lv0 = (int)u["level"], exp0 = (int)u["exp"], top = (int)m["level_max_default"], exp = exp0 + (int)stage["cardExp"], lv = lv0;
				int growth = (int)m["m_growth_id"];
				JsonData steps = Arr(new JsonData(NeedExp(growth, lv0)));
				while (lv < top && exp >= NeedExp(growth, lv + 1)) steps.Add(new JsonData(NeedExp(growth, ++lv)));
				steps.Add(new JsonData(NeedExp(growth, Math.Min(lv + 1, top))));
				if (first)
				{
					player["cards"].Add(Obj("instanceId", player["cards"].Count + 1, "mid", (int)u["manageId"], "level", lv, "exp", exp, "love", 0));
					player["deck"][(int)u["slotNo"]] = player["cards"].Count;
				}
				charas.Add(Obj("resource", (string)m["resource"], "vres", (string)m["resource_voice"], "getExp", exp - exp0, "nowExp", exp0,
					"nextLevelExp", steps, "nowLevel", lv0, "oldLv", lv0, "maxLevel", top, "getLove", 0, "nowLove", 0, "maxLove", (int)m["card_love_max"],
					"oldAtk", (int)u["attackpoint"], "oldHp", (int)u["hitpointMax"], "oldRec", (int)u["recoverpoint"], "newAtk", (int)u["attackpoint"],
					"newHp", (int)u["hitpointMax"], "newRec", (int)u["recoverpoint"], "openCardStory", false, "characterName", (string)m["display_name"],
					"slotNo", (int)u["slotNo"]));
			}
			return charas;
		}
	}
}
