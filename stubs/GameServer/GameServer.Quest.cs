// Stand-in for the game server's quest part (the real server is not in the repository): the quest and
// stage lists from seed.quest.json with the player's progress, supporting players, the stamina check,
// the battle data of a started stage (quest/get_stage, again for a resumed battle: quest/get_lession_stage)
// and its result (quest/end_quest), which is
// accepted only with the key the client derives from retky (a win, or a loss or escape: result 2).
using System;
using System.Collections.Generic;
using System.Text;
using LitJson;

namespace GameServerStandIn
{
	public sealed partial class GameServer
	{
		const int QUEST_LOCKED = 1, QUEST_NEW = 3, QUEST_CLEAR = 4;	// QuestManager.QUEST_VIEW_STATUS_*
		const int STAGE_NEW = 2, STAGE_CLEAR = 4;						// QuestManager.QUEST_STAGE_VIEW_STATUS_*
		const int CARD_JOB_NORMAL = 0, CARD_JOB_LEADER = 1, CARD_JOB_HELPER = 2;
		const int ERROR_QUEST = 900;		// a code without a handling of its own: the client's error popup

		JsonData questSeed;
		// The stage started by quest/get_stage and not ended yet: qid, sid, key, time (the request's timestamp), save (encky).
		JsonData battle;
		int battleCount;

		JsonData QuestSeed { get { return questSeed ?? (questSeed = Seed("quest")); } }

		partial void AddQuest()
		{
			multiAnswers["questParams"] = () => Quests(-1);
			multiAnswers["questStageParams"] = () => StageList(0);
			actions["quest/get_quest_list"] = form => Obj("questParams", Quests(Int(form, "questType")));
			actions["quest/get_stage_list"] = form => Obj("questStageParams", StageList(Int(form, "questId")));
			actions["quest/get_active_user"] = form => Obj("activeUserList", Supporters());
			actions["quest/check_stamina"] = form => Obj("isSuccess", (int)player["stamina"] >= Int(form, "stamina"));
			actions["quest/get_stage"] = StartStage;
			actions["quest/end_quest"] = EndQuest;
			// The started stage again, for a battle resumed after the app was closed: its key now goes with this request's time.
			actions["quest/get_lession_stage"] = form =>
			{
				if (battle == null || !battle.ContainsKey("stage")) throw Refuse("no quest started");
				battle["time"] = Get(form, "timestamp");
				return battle["stage"];
			};
			actions["quest/use_ticket"] = UseTicket;
		}

		static int Int(Dictionary<string, string> form, string key)
		{
			int v;
			return int.TryParse(Get(form, key), out v) ? v : 0;
		}

		// The player's best record of a stage ("<qid>_<sid>": retry, combo, turn), null before its first clear.
		JsonData Record(int qid, int sid)
		{
			if (!player.ContainsKey("stageRecords")) player["stageRecords"] = Obj();
			string k = qid + "_" + sid;
			return player["stageRecords"].ContainsKey(k) ? player["stageRecords"][k] : null;
		}

		List<JsonData> StagesOf(int qid)
		{
			List<JsonData> list = new List<JsonData>();
			foreach (JsonData s in QuestSeed["stages"]) if ((int)s["qid"] == qid) list.Add(s);
			list.Sort((a, b) => (int)a["sn"] - (int)b["sn"]);
			return list;
		}

		int ClearedCount(int qid)
		{
			int n = 0;
			foreach (JsonData s in StagesOf(qid)) if (Record(qid, (int)s["sid"]) != null) n++;
			return n;
		}

		// A quest with "after" opens when every stage of that quest is cleared.
		int QuestStatus(JsonData q)
		{
			int qid = (int)q["questId"];
			if (q.ContainsKey("after") && ClearedCount((int)q["after"]) < StagesOf((int)q["after"]).Count) return QUEST_LOCKED;
			return ClearedCount(qid) == StagesOf(qid).Count ? QUEST_CLEAR : QUEST_NEW;
		}

		// The end (unix time) of a ticket quest's opening by the player's tickets; 0 if not open now.
		int TicketOpenUntil(int qid)
		{
			if (!player.ContainsKey("ticketOpen")) player["ticketOpen"] = Obj();
			string k = qid.ToString();
			int until = player["ticketOpen"].ContainsKey(k) ? (int)player["ticketOpen"][k] : 0;
			return until > (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds() ? until : 0;
		}

		// A quest with "ticket" (manageId, name, count, minutes) is locked until that many of the item are used
		// (quest/use_ticket), then open for its minutes.
		bool TicketLocked(JsonData q)
		{
			return q.ContainsKey("ticket") && TicketOpenUntil((int)q["questId"]) == 0;
		}

		JsonData QuestParams(JsonData q)
		{
			int qid = (int)q["questId"];
			JsonData t = q.ContainsKey("ticket") ? q["ticket"] : Obj("manageId", 0, "name", "", "count", 0, "minutes", 0);
			return Obj("questId", qid, "name", (string)q["name"], "explanation", (string)q["explanation"], "status", QuestStatus(q),
				"stageMax", StagesOf(qid).Count, "stageCount", ClearedCount(qid), "resource", (string)q["resource"],
				"quest_resource", (string)q["quest_resource"], "sortNo", (int)q["sortNo"], "category", (int)q["category"],
				"questType", (int)q["questType"], "ticketLockCount", TicketLocked(q) ? (int)t["count"] : 0, "ticketLockItem", (string)t["name"], "ticketId", (int)t["manageId"],
				"mLimitMinutes", (int)t["minutes"], "limit", TicketOpenUntil(qid),
				"campaign_type", 0, "campaign_resource", "", "campaign_limit", 0);
		}

		// questType -1: every quest.
		JsonData Quests(int questType)
		{
			JsonData list = Arr();
			foreach (JsonData q in QuestSeed["quests"]) if (questType < 0 || (int)q["questType"] == questType) list.Add(QuestParams(q));
			return list;
		}

		JsonData QuestById(int qid)
		{
			foreach (JsonData q in QuestSeed["quests"]) if ((int)q["questId"] == qid) return q;
			return null;
		}

		JsonData StageById(int qid, int sid)
		{
			foreach (JsonData s in StagesOf(qid)) if ((int)s["sid"] == sid) return s;
			return null;
		}

		// A stage is open in an open quest when it is the first or the one before it is cleared; null if not open.
		JsonData StageParams(JsonData s)
		{
			int qid = (int)s["qid"], sid = (int)s["sid"];
			if (QuestStatus(QuestById(qid)) == QUEST_LOCKED || TicketLocked(QuestById(qid))) return null;
			JsonData before = null;
			foreach (JsonData o in StagesOf(qid)) if ((int)o["sn"] == (int)s["sn"] - 1) before = o;
			if (before != null && Record(qid, (int)before["sid"]) == null) return null;
			JsonData rec = Record(qid, sid);
			JsonData p = Obj("qid", qid, "sid", sid, "sn", (int)s["sn"], "n", (string)s["n"], "txt", (string)s["txt"],
				"s", rec != null ? STAGE_CLEAR : STAGE_NEW, "us", (int)s["us"], "res", (string)s["res"], "bres", (string)s["bres"],
				"mtun", (int)s["mtun"], "htun", (int)s["htun"], "wc", s["waves"].Count, "sstr", (string)s["sstr"], "estr", (string)s["estr"],
				"hrl", Arr(), "mrl", Arr(), "rrl", Arr(), "r", rec != null ? (int)rec["retry"] : -1, "c", rec != null ? (int)rec["combo"] : 0,
				"t", rec != null ? (int)rec["turn"] : 0, "tct", (int)s["tct"], "tcv", (int)s["tcv"], "smt", (string)s["smt"]);
			return p;
		}

		// The open stages of a quest (qid 0: of every quest).
		JsonData StageList(int qid)
		{
			JsonData list = Arr();
			foreach (JsonData s in QuestSeed["stages"])
			{
				JsonData p = qid == 0 || (int)s["qid"] == qid ? StageParams(s) : null;
				if (p != null) list.Add(p);
			}
			return list;
		}

		// A card of the inventory's shape (MenuCardParam) with its master.
		JsonData CardParam(int mid, int level, int instanceId)
		{
			JsonData m = Master(mid);
			int hp = Grow(m, "hitpoint", level), ap = Grow(m, "attack", level), rp = Grow(m, "recovery", level);
			int growth = (int)m["m_growth_id"];
			return Obj("mid", mid, "instanceId", instanceId, "slotId", instanceId, "level", level, "love", 0, "exp", NeedExp(growth, level),
				"hp", hp, "bhp", hp, "ap", ap, "bap", ap, "rp", rp, "brp", rp, "dlm", (int)m["level_max_default"], "res", (string)m["resource"],
				"rare", (int)m["rare"], "cost", (int)m["cost"], "at", (int)m["attribute"], "ct", (int)m["card_category"], "card_no", (int)m["card_no"],
				"bex", NeedExp(growth, level), "nex", NeedExp(growth, level + 1), "rsn", (int)m["rarity_sort_no"], "master", m);
		}

		JsonData Supporters()
		{
			JsonData list = Arr();
			foreach (JsonData u in QuestSeed["supporters"])
			{
				list.Add(Obj("characterId", (int)u["characterId"], "friendCode", (string)u["friendCode"], "name", (string)u["name"],
					"limit", "", "login", 0, "start", 0, "favorite", 0, "level", (int)u["level"], "isFriend", (bool)u["isFriend"],
					"leader", CardParam((int)u["leaderMid"], (int)u["leaderLevel"], 0)));
			}
			return list;
		}

		// A battle unit (CardData).
		JsonData Unit(int mid, int level, int hp, int ap, int rp, int slot, int job, int gold)
		{
			JsonData m = Master(mid);
			return Obj("manageId", mid, "spriteName", (string)m["resource"], "cardName", (string)m["display_name"], "level", level,
				"hitpoint", hp, "hitpointMax", hp, "attackpoint", ap, "recoverpoint", rp, "attributeId", (int)m["attribute"],
				"cardCategory", (int)m["card_category"], "cardJob", job, "characterSkillData", m["characterSkillData"],
				"resource_voice", (string)m["resource_voice"], "price", gold, "dropRarity", -1, "dropCategory", "", "dropSpriteName", "",
				"display_size", 0, "slotNo", slot);
		}

		static ServerRefusal Refuse(string why)
		{
			return new ServerRefusal(ERROR_QUEST, why);
		}

		// Starts a stage: spends its stamina and answers the battle (StageData): the player's deck and the
		// supporter's leader, the enemy waves, the chips, and retky, the Base64 of a fresh key.
		JsonData StartStage(Dictionary<string, string> form)
		{
			int qid = Int(form, "qe"), sid = Int(form, "st");
			JsonData s = StageById(qid, sid);
			if (s == null || StageParams(s) == null) throw Refuse("stage not open");
			JsonData deck = Deck(Int(form, "de"));
			if (deck == null) throw Refuse("no deck");
			if ((int)player["stamina"] < (int)s["us"]) throw Refuse("not enough stamina");
			player["stamina"] = (int)player["stamina"] - (int)s["us"];
			// The units of the chosen deck in slot order (slotNo: the unit's index), the supporter's leader last.
			JsonData slots = Arr();
			foreach (JsonData id in deck)
			{
				foreach (JsonData c in player["cards"])
				{
					if ((int)c["instanceId"] != (int)id || (int)id == 0) continue;
					JsonData m = Master((int)c["mid"]);
					int lv = (int)c["level"];
					slots.Add(Unit((int)c["mid"], lv, Grow(m, "hitpoint", lv), Grow(m, "attack", lv), Grow(m, "recovery", lv), slots.Count, slots.Count == 0 ? CARD_JOB_LEADER : CARD_JOB_NORMAL, 0));
				}
			}
			foreach (JsonData u in QuestSeed["supporters"])
			{
				if ((int)u["characterId"] != Int(form, "fr")) continue;
				JsonData m = Master((int)u["leaderMid"]);
				int lv = (int)u["leaderLevel"];
				slots.Add(Unit((int)u["leaderMid"], lv, Grow(m, "hitpoint", lv), Grow(m, "attack", lv), Grow(m, "recovery", lv), slots.Count, CARD_JOB_HELPER, 0));
			}
			JsonData waves = Arr();
			foreach (JsonData wave in s["waves"])
			{
				JsonData enemies = Arr();
				foreach (JsonData e in wave)
				{
					JsonData enemy = Unit((int)e["mid"], (int)e["level"], (int)e["hp"], (int)e["ap"], 0, enemies.Count, CARD_JOB_NORMAL, (int)e["gold"]);
					// An enemy acts by its skills only: a wave entry may give its own.
					if (e.ContainsKey("skills")) enemy["characterSkillData"] = e["skills"];
					enemies.Add(enemy);
				}
				waves.Add(Obj("slotList", enemies));
			}
			JsonData appear = Arr();
			JsonData chips = Arr();
			foreach (JsonData c in QuestSeed["chips"]) { appear.Add(Obj("manageId", (int)c["id"], "weight", (int)c["weight"])); chips.Add(c); }
			// A stage's own chips (a unit's action skill chip, the enemy skills' chips) are placed by skills, not dealt.
			if (s.ContainsKey("chips")) foreach (JsonData c in s["chips"]) chips.Add(c);
			// The key: 20 letters (reqTime, 10 digits, twice, is what the client XORs it with).
			Random random = new Random();
			StringBuilder key = new StringBuilder();
			for (int i = 0; i < 20; i++) key.Append((char)('A' + random.Next(26)));
			battle = Obj("qid", qid, "sid", sid, "deck", Int(form, "de"), "key", key.ToString(), "time", Get(form, "timestamp"),
				"save", "q" + qid + "s" + sid + "n" + (++battleCount));
			battle["stage"] = Obj("chipList", appear, "enemyDeckList", waves, "playerDeck", Obj("slotList", slots), "chipDataList", chips,
				"stageAssetBundle", (string)s["res"], "retky", Convert.ToBase64String(Encoding.UTF8.GetBytes(key.ToString())),
				"encky", (string)battle["save"], "stageId", sid, "questId", qid, "chipControlTime", 8,
				"stageName", (string)s["n"], "questName", (string)QuestById(qid)["name"], "ctnu", 0);
			return battle["stage"];
		}

		// qe: a ticket quest opened with the player's tickets, if they hold enough.
		JsonData UseTicket(Dictionary<string, string> form)
		{
			JsonData q = QuestById(Int(form, "qe"));
			if (q == null || !TicketLocked(q)) throw Refuse("no locked ticket quest");
			JsonData t = q["ticket"], held = HeldItem((int)t["manageId"]);
			if (held == null || (int)held["count"] < (int)t["count"]) return Obj("isSuccess", false, "useCount", 0);
			held["count"] = (int)held["count"] - (int)t["count"];
			player["ticketOpen"][((int)q["questId"]).ToString()] = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds() + (int)t["minutes"] * 60;
			return Obj("isSuccess", true, "useCount", (int)t["count"]);
		}

		// The key the client sends back: the key XOR (reqTime + reqTime), char by char, in a 32-char buffer.
		bool KeyMatches(string sent)
		{
			string key = (string)battle["key"], time = (string)battle["time"];
			string meta = time + time;
			sent = sent.TrimEnd('\0');
			if (sent.Length != key.Length || meta.Length < key.Length) return false;
			for (int i = 0; i < key.Length; i++) if ((char)(sent[i] ^ meta[i]) != key[i]) return false;
			return true;
		}

		// Ends the started stage. A win (result 1) clears it: best record, stars, the next stage or quest,
		// gold from the enemies, the stage's drop, rank exp (rank ups), card exp for the deck.
		JsonData EndQuest(Dictionary<string, string> form)
		{
			if (battle == null) throw Refuse("no quest started");
			if (!KeyMatches(Get(form, "key"))) throw Refuse("wrong quest key");
			int qid = (int)battle["qid"], sid = (int)battle["sid"];
			bool tutorial = battle.ContainsKey("tutorial");
			JsonData deck = tutorial ? null : Deck((int)battle["deck"]);
			battle = null;
			if (tutorial) return TutorialQuestEnd(form);
			JsonData s = StageById(qid, sid);
			int oldRank = (int)player["level"], oldExp = (int)player["exp"], oldGold = (int)player["gold"];
			JsonData res = Obj("questName", (string)QuestById(qid)["name"], "stageName", (string)s["n"], "uOldRank", oldRank, "uNewRank", oldRank,
				"nowRankExp", oldExp, "getRankExp", 0, "getGold", 0, "beforeGold", oldGold, "updateGold", oldGold, "isQuestClear", false,
				"mvpIndex", Int(form, "mvpIndex"));
			if (Get(form, "result") != "1") return res;

			int retry = Int(form, "retry"), combo = Int(form, "combo"), turn = Int(form, "turn");
			JsonData old = Record(qid, sid);
			bool firstClear = old == null;
			JsonData updated = Obj("retry", firstClear ? retry : Math.Min(retry, (int)old["retry"]), "combo", firstClear ? combo : Math.Max(combo, (int)old["combo"]),
				"turn", firstClear ? turn : Math.Min(turn, (int)old["turn"]));
			int questBefore = QuestStatus(QuestById(qid));
			List<int> openBefore = new List<int>();
			foreach (JsonData p in StageList(0)) openBefore.Add((int)p["qid"] * 1000 + (int)p["sid"]);
			player["stageRecords"][qid + "_" + sid] = updated;
			res["oldScore"] = firstClear ? Obj("retry", -1, "combo", 0, "turn", 0) : old;
			res["updateScore"] = updated;
			int rs = retry == 0 ? 1 : 0, ms = combo >= (int)s["mtun"] ? 1 : 0, hs = turn <= (int)s["htun"] ? 1 : 0;
			// The stage's goals, as the stage clear panel shows them: no continue, mtun combos, htun turns.
			res["rscore"] = 0;
			res["mscore"] = (int)s["mtun"];
			res["hscore"] = (int)s["htun"];
			res["star"] = rs + ms + hs;

			// Newly opened stages and quests, and the quest of this stage.
			JsonData added = Arr(), quests = Arr();
			foreach (JsonData p in StageList(0)) if (!openBefore.Contains((int)p["qid"] * 1000 + (int)p["sid"])) added.Add(p);
			res["addQuestStageList"] = added;
			res["updateQuestStageList"] = Arr(StageParams(s));
			foreach (JsonData q in QuestSeed["quests"])
			{
				bool opened = false;
				foreach (JsonData p in added) opened |= (int)p["qid"] == (int)q["questId"];
				if ((int)q["questId"] == qid || opened) quests.Add(QuestParams(q));
			}
			res["updateQuestList"] = quests;
			res["isQuestClear"] = questBefore != QUEST_CLEAR && QuestStatus(QuestById(qid)) == QUEST_CLEAR;

			int gold = 0;
			foreach (JsonData wave in s["waves"]) foreach (JsonData e in wave) gold += (int)e["gold"];
			player["gold"] = oldGold + gold;
			res["getGold"] = gold;
			res["updateGold"] = oldGold + gold;

			// The stage's drop (seed "drop": manageId, count, master) goes to the player's items.
			if (s.ContainsKey("drop"))
			{
				JsonData drop = s["drop"], held = HeldItem((int)drop["manageId"]);
				if (held == null) Items().Add(held = Obj("manageId", (int)drop["manageId"], "count", 0, "master", drop["master"]));
				held["count"] = (int)held["count"] + (int)drop["count"];
				res["stageRewardItem"] = Arr(Obj("resource", (string)drop["master"]["resource"], "master_category", "item", "isNew", false,
					"rare", (int)drop["master"]["rare"], "manageId", (int)drop["manageId"]));
				res["addItemlist"] = Arr(Obj("manageId", (int)drop["manageId"], "count", (int)drop["count"], "master", drop["master"]));
			}

			// Rank: each level up raises the stamina gauge by one and fills it.
			int rankExp = (int)s["rankExp"], rank = oldRank;
			JsonData ups = Arr(), rankSteps = Arr(new JsonData(BaseExp(oldRank)));
			player["exp"] = oldExp + rankExp;
			while ((int)player["exp"] >= BaseExp(rank + 1))
			{
				int ms0 = (int)player["staminaMax"];
				ups.Add(Obj("rtext", "", "orank", rank, "nrank", rank + 1, "ocost", 20 + rank, "ncost", 21 + rank, "ostamina", ms0, "nstamina", ms0 + 1,
					"ofriend", FriendMax(rank), "nfriend", FriendMax(rank + 1)));
				rank++;
				rankSteps.Add(new JsonData(BaseExp(rank)));
				player["staminaMax"] = ms0 + 1;
				player["stamina"] = Math.Max((int)player["stamina"], ms0 + 1);
			}
			rankSteps.Add(new JsonData(BaseExp(rank + 1)));
			player["level"] = rank;
			res["uNewRank"] = rank;
			res["getRankExp"] = rankExp;
			res["nextLevelRankExp"] = rankSteps;
			res["rUpList"] = ups;

			// Cards of the deck: exp up to their level cap.
			JsonData charas = Arr(), cards = Arr();
			int cardExp = (int)s["cardExp"], slot = 0;
			foreach (JsonData id in deck)
			{
				foreach (JsonData c in player["cards"])
				{
					if ((int)c["instanceId"] != (int)id || (int)id == 0) continue;
					JsonData m = Master((int)c["mid"]);
					int lv0 = (int)c["level"], exp0 = (int)c["exp"], lv = lv0, top = (int)m["level_max_default"], growth = (int)m["m_growth_id"];
					JsonData steps = Arr(new JsonData(NeedExp(growth, lv0)));
					c["exp"] = Math.Min(exp0 + cardExp, NeedExp(growth, top));
					while (lv < top && (int)c["exp"] >= NeedExp(growth, lv + 1)) steps.Add(new JsonData(NeedExp(growth, ++lv)));
					steps.Add(new JsonData(NeedExp(growth, Math.Min(lv + 1, top))));
					c["level"] = lv;
					charas.Add(Obj("resource", (string)m["resource"], "vres", (string)m["resource_voice"], "getExp", (int)c["exp"] - exp0, "nowExp", exp0,
						"nextLevelExp", steps, "nowLevel", lv0, "oldLv", lv0, "maxLevel", top, "getLove", 0, "nowLove", (int)c["love"],
						"maxLove", (int)m["card_love_max"], "oldAtk", Grow(m, "attack", lv0), "oldHp", Grow(m, "hitpoint", lv0), "oldRec", Grow(m, "recovery", lv0),
						"newAtk", Grow(m, "attack", lv), "newHp", Grow(m, "hitpoint", lv), "newRec", Grow(m, "recovery", lv), "openCardStory", false,
						"characterName", (string)m["display_name"], "slotNo", slot));
				}
				slot++;
			}
			foreach (JsonData card in CardSlots())
			{
				foreach (JsonData id in deck) if ((int)id != 0 && (int)card["instanceId"] == (int)id) cards.Add(card);
			}
			res["charaData"] = charas;
			res["updateMenuCardParamList"] = cards;
			res["newGachaPoint"] = (int)player["gachaPoint"];
			return res;
		}
	}
}
