// Stand-in for the game's server, cards part: card locks, the growth table (rank master), power-up
// (composition, with its limit breaks), evolution by the recipes of seed.cards.json, sale (inventory_buy),
// the picture book and the cards' new flags, computed from the player's cards and kept in the player state.
using System;
using System.Collections.Generic;
using LitJson;

namespace GameServerStandIn
{
	public sealed partial class GameServer
	{
		JsonData cardSeed;

		partial void AddCards()
		{
			cardSeed = Seed("cards");
			actions["inventory/change_character_lock_state"] = form =>
			{
				JsonData card = Card(Int(Get(form, "slotId")));
				if (card != null) card["lock"] = Int(Get(form, "lock")) != 0 ? 1 : 0;
				return Obj("lockState", card != null ? (int)card["lock"] : 0);
			};
			actions["user_status/get_rank_master"] = form => Obj("masterList", RankMaster(Int(Get(form, "mid"))));
			actions["composition/composition_power_up"] = PowerUp;
			actions["composition/get_composition_evolution_material_list"] = form => Obj("cardSlots", EvolutionMaterials());
			actions["composition/composition_evolution"] = Evolve;
			actions["inventory/inventory_buy"] = Sell;
			actions["picture_book/get_master_data"] = form => Obj("result", Master(Int(Get(form, "manageId"))));
			actions["picture_book/get_picture_book"] = form => Obj("cardList", PictureBook());
			// A card got (drawn, traded, evolved) is new until the client takes every card's flag down (as a battle starts
			// after the card screens): the cards whose flag went down.
			actions["inventory/card_inventory_all_get_new_flag_down"] = form =>
			{
				JsonData down = Arr();
				foreach (JsonData c in player["cards"])
				{
					if (!c.ContainsKey("new") || (int)c["new"] == 0) continue;
					c["new"] = 0;
					down.Add(Obj("instance_id", (int)c["instanceId"], "new_get_flag", 0));
				}
				return Obj("newGetFlagList", down);
			};
			multiAnswers["lbList"] = LimitBreakLists;
			multiAnswers["picList"] = PictureBook;
			multiAnswers["evolMatList"] = EvolutionMaterials;
			multiAnswers["recipeList"] = Recipes;
		}

		static int Int(string s)
		{
			int v;
			return int.TryParse(s, out v) ? v : 0;
		}

		static List<int> Ids(string list)
		{
			List<int> ids = new List<int>();
			foreach (string s in list.Split(',')) if (Int(s) != 0) ids.Add(Int(s));
			return ids;
		}

		JsonData Card(int instanceId)
		{
			foreach (JsonData c in player["cards"]) if ((int)c["instanceId"] == instanceId) return c;
			return null;
		}

		// The card as the client's slot list shows it (price "p", power-up exp "pex", attribute "at", ...).
		JsonData Slot(int instanceId)
		{
			foreach (JsonData s in CardSlots()) if ((int)s["instanceId"] == instanceId) return s;
			return null;
		}

		bool InDeck(int instanceId)
		{
			foreach (int type in DeckTypes())
			{
				foreach (JsonData id in Deck(type)) if ((int)id == instanceId) return true;
			}
			return false;
		}

		// Total exp a card of this growth needs for a level: factor * (level - 1)^2.
		int NeedExp(int growth, int level)
		{
			return (int)cardSeed["growth"][growth.ToString()] * (level - 1) * (level - 1);
		}

		JsonData RankMaster(int growth)
		{
			JsonData list = Arr();
			for (int rank = 1; rank <= (int)cardSeed["maxLevel"]; rank++) list.Add(Obj("rank", rank, "value", NeedExp(growth, rank)));
			return list;
		}

		// Every card can break its limit with a copy of itself.
		JsonData LimitBreakLists()
		{
			JsonData list = Arr();
			foreach (JsonData m in seed["cardMaster"]) list.Add(Obj("mid", (int)m["manage_id"], "list", Arr(new JsonData((int)m["manage_id"]))));
			return list;
		}

		// The cards leave the player (and the deck); the picture book keeps them as met.
		void RemoveCards(List<int> ids)
		{
			JsonData kept = Arr();
			foreach (JsonData c in player["cards"])
			{
				if (ids.Contains((int)c["instanceId"])) Met().Add((int)c["mid"]);
				else kept.Add(c);
			}
			player["cards"] = kept;
			foreach (int type in DeckTypes())
			{
				JsonData deck = Deck(type);
				for (int i = 0; i < deck.Count; i++) if (ids.Contains((int)deck[i])) deck[i] = 0;
			}
		}

		// Power-up, as the client's preview computes it (CompositionMaterialsSelect): each material gives its
		// power-up exp, 1.5 times when its attribute is the base's; the price is base level * materials * 100;
		// each material in the base's limit-break list (a copy of it) breaks its limit once more, at most 4 times;
		// the exp stops at the level cap (level_max_default + 5 a limit break) and the level follows the growth table.
		JsonData PowerUp(Dictionary<string, string> form)
		{
			int baseId = Int(Get(form, "baseSlotId"));
			List<int> subs = Ids(Get(form, "subSlotIdStr"));
			JsonData card = Card(baseId), before = Slot(baseId);
			int gold = (int)player["gold"];
			if (card == null || subs.Count == 0 || subs.Contains(baseId)) return Obj("beforeGameMoney", gold, "afterGameMoney", gold, "totalGameMoneyCost", 0);
			JsonData m = Master((int)card["mid"]);
			int sum = 0, broken = (int)before["lbc"], breaks = broken;
			bool rare = false, same = false;
			foreach (int id in subs)
			{
				JsonData s = Slot(id);
				if (s == null || InDeck(id) || (int)s["ls"] == 1) return Obj("beforeGameMoney", gold, "afterGameMoney", gold, "totalGameMoneyCost", 0);
				sum += (int)((int)s["pex"] * ((int)s["at"] == (int)before["at"] ? 1.5f : 1.0f));
				rare |= (int)s["rare"] >= 2;
				same |= (int)s["mid"] == (int)card["mid"];
				if ((int)s["mid"] == (int)card["mid"]) breaks = Math.Min(4, breaks + 1);
			}
			int price = (int)card["level"] * subs.Count * 100;
			if (gold < price) return Obj("beforeGameMoney", gold, "afterGameMoney", gold, "totalGameMoneyCost", price, "shortageGameMoney", true, "param", Arr(before, before));
			int growth = (int)m["m_growth_id"], cap = (int)before["dlm"] + 5 * breaks;
			int exp = Math.Min((int)card["exp"] + sum, NeedExp(growth, cap)), level = 1;
			while (level < cap && NeedExp(growth, level + 1) <= exp) level++;
			card["exp"] = exp;
			card["level"] = level;
			card["lbc"] = breaks;
			player["gold"] = gold - price;
			RemoveCards(subs);
			return Obj("beforeGameMoney", gold, "totalGameMoneyCost", price, "afterGameMoney", gold - price, "perfect", false,
				"inRareCard", rare, "inSameCard", same, "shortageGameMoney", false, "isLimitBreak", breaks > broken, "param", Arr(before, Slot(baseId)));
		}

		// The client's own view of a card master: level 1 of that card.
		JsonData MasterSlot(int mid)
		{
			JsonData m = Master(mid);
			return Obj("mid", mid, "instanceId", 0, "slotId", 0, "level", 1, "exp", 0, "love", 0, "hp", (int)m["hitpoint"], "ap", (int)m["attack"],
				"rp", (int)m["recovery"], "dlm", (int)m["level_max_default"], "res", (string)m["resource"], "rare", (int)m["rare"], "cost", (int)m["cost"],
				"p", (int)m["price"], "at", (int)m["attribute"], "ct", (int)m["card_category"], "card_no", (int)m["card_no"], "pex", (int)m["powerup_exp"],
				"rsn", (int)m["rarity_sort_no"]);
		}

		// Recipe elements: type 100 + RecipeElementType (0 price, 1..5 materials), value a price or a card master id.
		JsonData Recipes()
		{
			JsonData lists = Arr();
			foreach (JsonData r in cardSeed["recipes"])
			{
				JsonData elements = Arr();
				int n = 1;
				foreach (JsonData mid in r["materials"]) elements.Add(Obj("type", 100 + n++, "cond", 0, "value", (int)mid));
				elements.Add(Obj("type", 100, "cond", 0, "value", (int)r["price"]));
				JsonData recipe = Obj("recipeId", (int)r["recipeId"], "elementList", elements, "afterManageId", (int)r["after"],
					"evolutionCardParam", MasterSlot((int)r["after"]), "price", (int)r["price"]);
				lists.Add(Obj("manage_id", (int)r["base"], "recipeList", Arr(recipe)));
			}
			return lists;
		}

		JsonData EvolutionMaterials()
		{
			JsonData list = Arr();
			HashSet<int> done = new HashSet<int>();
			foreach (JsonData r in cardSeed["recipes"])
			{
				foreach (JsonData mid in r["materials"]) if (done.Add((int)mid)) list.Add(MasterSlot((int)mid));
			}
			return list;
		}

		// The base at its level cap and one free card of each material's master become the recipe's card,
		// level 1, in the base's deck slots.
		JsonData Evolve(Dictionary<string, string> form)
		{
			int baseId = Int(Get(form, "baseInstanceId")), gold = (int)player["gold"];
			List<int> materials = Ids(Get(form, "materials"));
			JsonData fail = Obj("isResult", false, "beforeMoney", gold, "afterMoney", gold);
			JsonData recipe = null;
			foreach (JsonData r in cardSeed["recipes"]) if ((int)r["recipeId"] == Int(Get(form, "recipe_id"))) recipe = r;
			JsonData card = Card(baseId);
			if (recipe == null || card == null || (int)card["mid"] != (int)recipe["base"] || materials.Count != recipe["materials"].Count) return fail;
			if ((int)card["level"] < (int)Master((int)card["mid"])["level_max_default"] || gold < (int)recipe["price"]) return fail;
			for (int i = 0; i < materials.Count; i++)
			{
				JsonData mat = Card(materials[i]);
				if (mat == null || materials[i] == baseId || materials.IndexOf(materials[i]) != i || InDeck(materials[i])
					|| (int)mat["mid"] != (int)recipe["materials"][i] || (mat.ContainsKey("lock") && (int)mat["lock"] == 1)) return fail;
			}
			int next = 0;
			foreach (JsonData c in player["cards"]) next = Math.Max(next, (int)c["instanceId"]);
			next++;
			player["cards"].Add(Obj("instanceId", next, "mid", (int)recipe["after"], "level", 1, "exp", 0, "love", 0, "new", 1));
			JsonData changes = Arr();
			foreach (int type in DeckTypes())
			{
				JsonData deck = Deck(type);
				for (int i = 0; i < deck.Count; i++)
				{
					if ((int)deck[i] != baseId) continue;
					deck[i] = next;
					changes.Add(Obj("deckType", type, "slotId", i + 1));
				}
			}
			List<int> gone = new List<int>(materials);
			gone.Add(baseId);
			RemoveCards(gone);
			player["gold"] = gold - (int)recipe["price"];
			JsonData deleted = Arr();
			foreach (int id in gone) deleted.Add(new JsonData(id));
			return Obj("isResult", true, "beforeMoney", gold, "afterMoney", gold - (int)recipe["price"], "deleteInstanceList", deleted,
				"changeDeckDataList", changes, "afterCardParams", Slot(next));
		}

		// Free cards (not locked, not in the deck) go for their price ("p" of the slot list).
		JsonData Sell(Dictionary<string, string> form)
		{
			List<int> ids = Ids(Get(form, "buyListData"));
			int gold = (int)player["gold"], sum = 0;
			JsonData sold = Arr();
			foreach (int id in ids)
			{
				JsonData s = Slot(id);
				if (s == null || InDeck(id) || (int)s["ls"] == 1) return Obj("isResult", false, "afterMoney", gold);
				sum += (int)s["p"];
				sold.Add(new JsonData(id));
			}
			if (ids.Count == 0) return Obj("isResult", false, "afterMoney", gold);
			RemoveCards(ids);
			player["gold"] = gold + sum;
			return Obj("isResult", true, "afterMoney", gold + sum, "buyList", sold);
		}

		// Masters of every card the player has had (display_status 0); the others are unknown (2).
		JsonData Met()
		{
			if (!player.ContainsKey("met")) player["met"] = Arr();
			return player["met"];
		}

		JsonData PictureBook()
		{
			HashSet<int> met = new HashSet<int>();
			foreach (JsonData c in player["cards"]) met.Add((int)c["mid"]);
			foreach (JsonData mid in Met()) met.Add((int)mid);
			JsonData list = Arr();
			foreach (JsonData m in seed["cardMaster"])
			{
				int mid = (int)m["manage_id"];
				list.Add(Obj("manage_id", mid, "display_status", met.Contains(mid) ? 0 : 2, "card_no", (int)m["card_no"], "resource", (string)m["resource"],
					"attribute", (int)m["attribute"], "card_category", (int)m["card_category"]));
			}
			return list;
		}
	}
}
