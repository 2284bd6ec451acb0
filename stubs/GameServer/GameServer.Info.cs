// Stand-in for the game's server (continued): options (push permissions), point events and their rankings,
// the Lobi community menu and the office kitchenette's card and main stories, from seed.info.json; the story scripts,
// from seed.story.json.
using System;
using System.Collections.Generic;
using LitJson;

namespace GameServerStandIn
{
	public sealed partial class GameServer
	{
		JsonData info;
		// The story scripts by bundle path: each an ADVScriptableObject's fields (JSON).
		readonly Dictionary<string, string> scripts = new Dictionary<string, string>();

		partial void AddInfo()
		{
			info = Seed("info");
			// The scripts of seed.story.json, a bundle each (status 0: raw bytes to the local cache, loaded from memory).
			JsonData stories = Seed("story");
			foreach (string name in stories.Keys)
			{
				string path = "Story/Scripts/" + name + ".ast";
				bundles.Add(Obj("n", path, "v", 1, "s", 0));
				scripts[path] = stories[name].ToJson();
			}
			// Each event's home icon, a picture bundle.
			foreach (string e in new[]{ "pointEvent", "materialEvent" }) bundles.Add(Obj("n", "Home/Icon/" + (string)info[e]["home_icon"] + ".ast", "v", 1, "s", 0));
			actions["auth/get_push_permission"] = form => Obj("campaignFlag", (bool)info["push"]["campaign"], "eventFlag", (bool)info["push"]["event"], "staminaFlag", (bool)info["push"]["stamina"]);
			// Only the flags that changed are sent, as "1" or "0".
			actions["auth/push_permission"] = form =>
			{
				foreach (string key in new[]{ "campaign", "event", "stamina" })
				{
					string v = Get(form, key);
					if (v == "1" || v == "0") info["push"][key] = v == "1";
				}
				return Obj("result", true);
			};
			actions["point_event/get_list"] = form => Obj("eventData", Arr(PointEvent()));
			actions["point_event/get_reward_list"] = form => Obj("eventRewardList", PointEventRewards(Get(form, "eid")));
			actions["point_event/get_ranking_top_list"] = form => Obj("ranking_status", 0, "eventRankTopList", Ranking(Get(form, "eid"), false, 0, 20));
			// The page of ten around the player.
			actions["point_event/get_ranking_list"] = form => Obj("ranking_status", 0, "eventRankList", Ranking(Get(form, "eid"), false, Math.Max(0, PlayerRank() - 5), 10));
			actions["point_event/get_ranking_friend_list"] = form => Obj("ranking_status", 0, "eventRankFriendList", Ranking(Get(form, "eid"), true, 0, 20));
			multiAnswers["communitymenu"] = () => info["communityMenu"];
			multiAnswers["cardstory"] = CardStories;
			multiAnswers["mainstory"] = () => info["mainStories"];
			actions["card_story/get_card_story_list"] = form => Obj("data", CardStories());
			actions["mainstory/get_main_story_list"] = form => Obj("mainStoryList", info["mainStories"]);
			// A story's status as the client reports it (1: read); an unknown story is added.
			actions["mainstory/update_main_story"] = form =>
			{
				string id = Get(form, "story_id");
				int status;
				if (id == "" || !int.TryParse(Get(form, "status"), out status)) return Obj("result", false);
				foreach (JsonData s in info["mainStories"])
				{
					if ((string)s["story_id"] == id)
					{
						s["status"] = status;
						return Obj("result", true);
					}
				}
				info["mainStories"].Add(Obj("story_id", id, "status", status));
				return Obj("result", true);
			};
		}

		// A bundle's file: its path, then, for a story script, a line break and the script.
		string BundleFile(string path)
		{
			string script;
			return "assetbundle:" + path + (scripts.TryGetValue(path, out script) ? "\n" + script : "");
		}

		// Card stories by card unique id, then story id (MultiResponse.cardstory, CardStoryList.data).
		JsonData CardStories()
		{
			JsonData all = Obj();
			foreach (JsonData s in info["cardStories"])
			{
				string card = ((int)s["card_unique_id"]).ToString();
				if (!all.ContainsKey(card)) all[card] = Obj();
				all[card][((int)s["story_id"]).ToString()] = s;
			}
			return all;
		}

		JsonData PointEvent()
		{
			JsonData e = info["pointEvent"];
			JsonData o = Obj("event_page_top_resource", e["event_page_top_resource"], "event_ranking_reward_url", e["event_ranking_reward_url"],
				"event_detail_url", e["event_detail_url"], "event_type", e["event_type"], "landing_atlas_name", e["landing_atlas_name"],
				"landing_bg_resource", e["landing_bg_resource"], "player_rank", PlayerRank() + 1, "player_point", e["playerPoint"],
				"player_point_rt", e["playerPointRt"], "all_player_num", info["pointEventRivals"].Count + 1, "ranking_status", 0, "spot_rank", e["spot_rank"]);
			foreach (string key in new[]{ "event_id", "event_quest_id", "event_point_type", "event_labo_shop_id" }) o[key] = e[key];
			// A material event's materials (its landing shows what the player holds of each).
			if (e.ContainsKey("materialList")) o["materialList"] = e["materialList"];
			return o;
		}

		// Test hook: the point event over, the seed's material event runs (the client lands on a point event while one runs).
		public void RunMaterialEvent()
		{
			info["pointEvent"] = info["materialEvent"];
		}

		JsonData PointEventRewards(string eventId)
		{
			JsonData list = Arr();
			if (eventId != ((int)info["pointEvent"]["event_id"]).ToString()) return list;
			foreach (JsonData r in info["pointEventRewards"]) list.Add(Obj("event_id", info["pointEvent"]["event_id"], "event_point_value", r["event_point_value"], "rewardList", r["rewardList"]));
			return list;
		}

		// The player's place (0-based) among the rivals by event points.
		int PlayerRank()
		{
			int point = (int)info["pointEvent"]["playerPoint"], rank = 0;
			foreach (JsonData r in info["pointEventRivals"]) if ((int)r["point"] > point) rank++;
			return rank;
		}

		// Everyone (or the player and friends) by points, highest first; count entries from offset.
		JsonData Ranking(string eventId, bool friends, int offset, int count)
		{
			JsonData list = Arr();
			if (eventId != ((int)info["pointEvent"]["event_id"]).ToString()) return list;
			List<JsonData> all = new List<JsonData>();
			foreach (JsonData r in info["pointEventRivals"]) all.Add(Obj("chara_name", r["chara_name"], "chara_res", r["chara_res"], "chara_rank", r["chara_rank"], "point", r["point"], "mine", false, "friend", r["friend"]));
			JsonData leader = LeaderMaster();
			all.Add(Obj("chara_name", (string)player["name"], "chara_res", leader != null ? (string)leader["resource"] : "", "chara_rank", (int)player["level"],
				"point", info["pointEvent"]["playerPoint"], "mine", true, "friend", true));
			all.Sort((a, b) => (int)b["point"] - (int)a["point"]);
			for (int i = 0, place = 0; i < all.Count; i++)
			{
				JsonData r = all[i];
				if (friends && !(bool)r["friend"]) continue;
				place++;
				if (i < offset || list.Count >= count) continue;
				list.Add(Obj("rank_value", i + 1, "rank_point", (int)r["point"], "chara_name", r["chara_name"], "chara_res", r["chara_res"],
					"chara_rank", r["chara_rank"], "offset", friends ? place - 1 : i, "mine", r["mine"]));
			}
			return list;
		}
	}
}
