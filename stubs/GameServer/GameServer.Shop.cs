// Stand-in for the game's server, shop part: the gacha list and draws (lottery_shop/drow_shop), the shops
// (stones for money, stamina, card slots: shop/buy, shop/check_status, shop/buy_wallet_android), the trade
// shop (trade/start) and the labo (labo/start), from seed.shop.json and the player state.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using LitJson;

namespace GameServerStandIn
{
	public sealed partial class GameServer
	{
		const int TRADE_INVENTORY_OVER = 10;	// PopupTradeInfo.CHARACTER_INVEMTRY_OVER
		const int ERROR_SHOP = 900;				// any code but 0, 101, 201, 301: the client's error popup
		const ulong STATUS_INVENTORY = 1ul << 7;	// AppDefine.SERVER_INVENTORY_CARD_STATUS
		JsonData shopSeed;
		bool itemsSent;
		readonly Random lottery = new Random(1);	// a fixed seed: each run draws the same cards

		partial void AddShop()
		{
			shopSeed = Seed("shop");
			// The trade screen's atlas bundle (status 0: raw bytes to the local cache, loaded from memory).
			bundles.Add(shopSeed["tradeAtlasBundle"]);
			multiAnswers["gachaShopList"] = GachaList;
			multiAnswers["gachaStepInfo"] = StepInfo;
			multiAnswers["shopList"] = () => shopSeed["shops"];
			actions["lottery_shop/drow_shop"] = Draw;
			actions["lottery_shop/get_shop_list"] = form => Obj("shopList", GachaList(), "gachaStepInfo", StepInfo());
			actions["shop/get_shop_list"] = form => Obj("shopList", shopSeed["shops"], "shopHash", "");
			actions["trade/get_list"] = form => Obj("tradeShopList", shopSeed["trades"]);
			actions["shop/buy"] = BuyWithStones;
			actions["shop/check_status"] = form => Obj("returnCode", SaleItem(Get(form, "pid")) != null ? 1 : 0);
			actions["shop/buy_wallet_android"] = BuyStones;
			multiAnswers["mml"] = () => shopSeed["materials"];
			multiAnswers["materialItemlist"] = MaterialCounts;
			multiAnswers["lsl"] = LaboList;
			actions["labo/start"] = LaboStart;
			multiAnswers["itemlist"] = () => { itemsSent = true; return Items(); };
			multiAnswers["tradeShopList"] = () => shopSeed["trades"];
			actions["trade/start"] = Trade;
		}

		// The player's own counter of one kind (draws per gacha, receipts used), kept in player.
		JsonData Counters(string kind)
		{
			if (!player.ContainsKey(kind))
			{
				player[kind] = new JsonData();
				player[kind].SetJsonType(JsonType.Object);
			}
			return player[kind];
		}

		// Like the materials, the list (its ticket offers) flags the inventory until the client has the items.
		JsonData GachaList()
		{
			if (!itemsSent) pendingStatus |= STATUS_INVENTORY;
			return Offered();
		}

		// The gachas offered to the player, with the player's draws of each: the beginner's (type 3) only to a player of
		// at most beginnerDays login days; one whose draws reached its limit_count (if not 0) is closed.
		JsonData Offered()
		{
			JsonData list = Arr();
			JsonData counts = Counters("lotCounts");
			foreach (JsonData g in shopSeed["gacha"])
			{
				if ((int)g["gacha_type"] == 3 && (int)player["loginDays"] > (int)shopSeed["beginnerDays"]) continue;
				JsonData info = JsonMapper.ToObject(g.ToJson());
				string id = ((int)g["lotteryshop_id"]).ToString();
				int count = counts.ContainsKey(id) ? (int)counts[id] : 0, limit = (int)g["limit_count"];
				info["lot_count"] = count;
				info["is_close"] = (bool)g["is_close"] || limit != 0 && count >= limit;
				list.Add(info);
			}
			return list;
		}

		// Each step-up group's current step: its gachas (type 9) in the seed's order, from the first again after the
		// last; stepNum of stepMax, in the setNum-th round.
		JsonData StepInfo()
		{
			SortedDictionary<int, List<int>> groups = new SortedDictionary<int, List<int>>();
			foreach (JsonData g in shopSeed["gacha"])
			{
				if ((int)g["gacha_type"] != 9) continue;
				if (!groups.ContainsKey((int)g["gacha_group"])) groups[(int)g["gacha_group"]] = new List<int>();
				groups[(int)g["gacha_group"]].Add((int)g["lotteryshop_id"]);
			}
			JsonData list = Arr(), done = Counters("steps");
			foreach (KeyValuePair<int, List<int>> group in groups)
			{
				string key = group.Key.ToString();
				int n = done.ContainsKey(key) ? (int)done[key] : 0, steps = group.Value.Count;
				list.Add(Obj("gachaGroup", group.Key, "stepId", group.Value[n % steps], "stepNum", n % steps + 1, "stepMax", steps, "setNum", n / steps + 1));
			}
			return list;
		}

		// Stones are spent free ones first, as the client's GameDataCache.subStoneNum.
		bool SpendStones(int price)
		{
			int free = (int)player["freeMoney"], paid = (int)player["paidMoney"];
			if (free + paid < price) return false;
			int fromFree = Math.Min(free, price);
			player["freeMoney"] = free - fromFree;
			player["paidMoney"] = paid - (price - fromFree);
			return true;
		}

		// The player's item of that manageId (null if not held).
		JsonData HeldItem(int manageId)
		{
			foreach (JsonData item in Items()) if ((int)item["manageId"] == manageId) return item;
			return null;
		}

		// lo: the gacha offered, ml: "1" for as many draws as the stones (a ticket gacha, type 4 or 13: its tickets,
		// pmndid; the point gacha, type 5: the gacha points) allow up to multi_count, else one draw of buy_count cards,
		// paid with price stones (tickets, points) a draw; a step-up gacha (type 9) only at its group's current step,
		// which the draw moves on. Each card is picked from the gacha's pool by weight and added to the player.
		JsonData Draw(Dictionary<string, string> form)
		{
			JsonData shop = null;
			foreach (JsonData g in Offered()) if (((int)g["lotteryshop_id"]).ToString() == Get(form, "lo")) shop = g;
			if (shop == null || (bool)shop["is_close"]) return Obj("isClose", true);
			int type = (int)shop["gacha_type"];
			string id = Get(form, "lo"), group = ((int)shop["gacha_group"]).ToString();
			if (type == 9) foreach (JsonData step in StepInfo())
			{
				if ((int)step["gachaGroup"] == (int)shop["gacha_group"] && (int)step["stepId"] != (int)shop["lotteryshop_id"]) throw new ServerRefusal(ERROR_SHOP, "gacha " + id + " is not its group's step");
			}
			JsonData ticket = type == 4 || type == 13 ? HeldItem((int)shop["pmndid"]) ?? Obj("count", 0) : null;
			int price = (int)shop["price"], draws = 1, held = ticket != null ? (int)ticket["count"] : type == 5 ? (int)player["gachaPoint"] : (int)player["freeMoney"] + (int)player["paidMoney"];
			if (Get(form, "ml") == "1") draws = Math.Max(1, Math.Min((int)shop["multi_count"], held / Math.Max(1, price)));
			if (held < price * draws) throw new ServerRefusal(ERROR_SHOP, "not enough to pay for gacha " + id);
			if (ticket != null) ticket["count"] = held - price * draws;
			else if (type == 5) player["gachaPoint"] = held - price * draws;
			else SpendStones(price * draws);
			JsonData counts = Counters("lotCounts"), steps = Counters("steps");
			counts[id] = (counts.ContainsKey(id) ? (int)counts[id] : 0) + 1;
			if (type == 9) steps[group] = (steps.ContainsKey(group) ? (int)steps[group] : 0) + 1;
			HashSet<int> owned = new HashSet<int>();
			int next = 0;
			foreach (JsonData c in player["cards"])
			{
				owned.Add((int)c["mid"]);
				next = Math.Max(next, (int)c["instanceId"]);
			}
			JsonData pool = shopSeed["pools"][id];
			int total = 0;
			foreach (JsonData p in pool) total += (int)p["weight"];
			HashSet<int> added = new HashSet<int>();
			JsonData fresh = Arr();
			for (int i = 0; i < draws * (int)shop["buy_count"]; i++)
			{
				int roll = lottery.Next(total), mid = 0;
				foreach (JsonData p in pool)
				{
					roll -= (int)p["weight"];
					if (roll < 0) { mid = (int)p["mid"]; break; }
				}
				player["cards"].Add(Obj("instanceId", ++next, "mid", mid, "level", 1, "exp", 0, "love", 0, "new", 1));
				added.Add(next);
				if (owned.Add(mid)) fresh.Add(next);
			}
			JsonData cards = Arr();
			foreach (JsonData slot in CardSlots()) if (added.Contains((int)slot["instanceId"])) cards.Add(slot);
			return Obj("cardList", cards, "itemList", Arr(), "newInsList", fresh, "payCount", price * draws, "isRareAnimation", false, "isClose", false, "stepInfo", StepInfo());
		}

		JsonData SaleItem(string product)
		{
			if (product == "") return null;
			foreach (JsonData s in shopSeed["shops"]) foreach (JsonData item in s["slist"]) if ((string)item["prod"] == product) return item;
			return null;
		}

		// shop: the shop, si: its sale item, paid with stones. Stamina (category 2) refills to the max;
		// a slot extension (category 3) adds its count up to the extension cap.
		JsonData BuyWithStones(Dictionary<string, string> form)
		{
			foreach (JsonData s in shopSeed["shops"])
			{
				if (((int)s["id"]).ToString() != Get(form, "shop")) continue;
				foreach (JsonData item in s["slist"])
				{
					if (((int)item["id"]).ToString() != Get(form, "si")) continue;
					int category = (int)s["ct"], count = (int)item["c"];
					// 400: the extension cap (UserStatus mexslo).
					if (category == 3 && (int)player["slots"] + count > 400) throw new ServerRefusal(ERROR_SHOP, "slots over the extension cap");
					if (!SpendStones((int)item["p"])) throw new ServerRefusal(ERROR_SHOP, "not enough stones for shop item " + Get(form, "si"));
					if (category == 2) player["stamina"] = (int)player["staminaMax"];
					if (category == 3) player["slots"] = (int)player["slots"] + count;
					return Obj("count", count, "price", (int)item["p"]);
				}
			}
			throw new ServerRefusal(ERROR_SHOP, "no shop item " + Get(form, "shop") + "/" + Get(form, "si"));
		}

		// The store's signature of a receipt, as the billing stand-in's tests sign it: Base64 of its SHA-256.
		public static string SignReceipt(string receipt)
		{
			using (SHA256 sha = SHA256.Create()) return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(receipt)));
		}

		// pid, rec (the store's receipt: JSON with productId and orderId), sig, age. Stones are granted only for a
		// receipt of this product, with a matching signature, whose order was not granted before.
		JsonData BuyStones(Dictionary<string, string> form)
		{
			string pid = Get(form, "pid"), rec = Get(form, "rec"), sig = Get(form, "sig");
			JsonData item = SaleItem(pid), receipt = null;
			try { receipt = JsonMapper.ToObject(rec); } catch (Exception) { }
			JsonData used = Counters("receipts");
			bool valid = item != null && receipt != null && receipt.IsObject && receipt.ContainsKey("productId") && receipt.ContainsKey("orderId")
				&& (string)receipt["productId"] == pid && sig != "" && sig == SignReceipt(rec) && !used.ContainsKey((string)receipt["orderId"]);
			if (!valid) return Obj("count", 0, "freecount", 0, "buy_price", 0, "isCreated", false);
			used[(string)receipt["orderId"]] = Get(form, "age");
			player["paidMoney"] = (int)player["paidMoney"] + (int)item["c"];
			player["freeMoney"] = (int)player["freeMoney"] + (int)item["sc"];
			return Obj("count", (int)item["c"], "freecount", (int)item["sc"], "buy_price", (int)item["p"], "isCreated", true,
				"updateShopList", shopSeed["shops"], "shopHash", "");
		}

		// The player's material counts, seeded from playerMaterials on first use.
		JsonData Materials()
		{
			if (!player.ContainsKey("materials")) player["materials"] = JsonMapper.ToObject(shopSeed["playerMaterials"].ToJson());
			return player["materials"];
		}

		// The item list is not part of the start's full load: until the client has it, the answers that carry the
		// materials flag the inventory (status bit 7), and the client's next load of the user data asks for the items.
		JsonData MaterialCounts()
		{
			if (!itemsSent) pendingStatus |= STATUS_INVENTORY;
			JsonData list = Arr();
			foreach (string id in Materials().Keys) list.Add(Obj("manageId", int.Parse(id), "count", (int)Materials()[id]));
			return list;
		}

		// The labos, and the running material event's own, with the player's remaining stock of each product (stock type 0: unlimited).
		JsonData LaboList()
		{
			JsonData list = JsonMapper.ToObject(shopSeed["labos"].ToJson()), stock = Counters("laboStock");
			if (info["pointEvent"].ContainsKey("labo")) list.Add(JsonMapper.ToObject(info["pointEvent"]["labo"].ToJson()));
			foreach (JsonData labo in list)
			{
				foreach (JsonData product in labo["pList"])
				{
					string id = ((int)product["pid"]).ToString();
					if (stock.ContainsKey(id)) product["sc"] = (int)stock[id];
				}
			}
			return list;
		}

		// sid: the labo, pid: its product. Uses up the product's materials and one of its stock; the reward goes to the mail.
		JsonData LaboStart(Dictionary<string, string> form)
		{
			JsonData labos = LaboList(), labo = null, product = null;
			foreach (JsonData l in labos) if (((int)l["sid"]).ToString() == Get(form, "sid")) labo = l;
			if (labo != null) foreach (JsonData p in labo["pList"]) if (((int)p["pid"]).ToString() == Get(form, "pid")) product = p;
			JsonData have = Materials(), used = Arr();
			bool ok = product != null && ((int)product["st"] == 0 || (int)product["sc"] > 0);
			if (ok) foreach (JsonData m in product["m"]["mList"])
			{
				string id = ((int)m["tmid"]).ToString();
				ok &= have.ContainsKey(id) && (int)have[id] >= (int)m["c"];
			}
			if (!ok) return Obj("ri", Obj("dn", "", "c", 0), "mi", Arr(), "sc", product != null ? (int)product["sc"] : 0, "st", product != null ? (int)product["st"] : 0, "code", 1);
			foreach (JsonData m in product["m"]["mList"])
			{
				string id = ((int)m["tmid"]).ToString();
				int old = (int)have[id];
				have[id] = old - (int)m["c"];
				used.Add(Obj("mid", (int)m["tmid"], "oc", old, "nc", (int)have[id]));
			}
			if ((int)product["st"] != 0) Counters("laboStock")[((int)product["pid"]).ToString()] = (int)product["sc"] - 1;
			JsonData reward = product["rd"];
			AddMail("研究所の成果", (string)reward["dn"] + "を獲得しました。", Obj("resource", (string)reward["res"], "category", (string)reward["mt"], "count", (int)reward["c"]));
			JsonData after = null;
			foreach (JsonData l in LaboList()) if ((int)l["sid"] == (int)labo["sid"]) after = l;
			int left = 0;
			foreach (JsonData p in after["pList"]) if ((int)p["pid"] == (int)product["pid"]) left = (int)p["sc"];
			return Obj("ri", Obj("dn", (string)reward["dn"], "c", (int)reward["c"]), "mi", used, "sc", left, "st", (int)product["st"], "code", 0, "lList", Arr(after));
		}

		// The player's items (exchange medals, the gacha tickets: the tutorial's draw uses the one the account was made
		// with), seeded from playerItems on first use.
		JsonData Items()
		{
			if (!player.ContainsKey("items")) player["items"] = JsonMapper.ToObject(shopSeed["playerItems"].ToJson());
			return player["items"];
		}

		// Test hook: the count of one of the player's items set (a player who holds no gacha ticket).
		public void SetItemCount(int manageId, int count)
		{
			HeldItem(manageId)["count"] = count;
		}

		// tshopid, tradeid, pgid, pid and item_<needGroupId>_<itemId> for each item given: every need of the trade
		// must be given and held in its number; they are used up and the product's card is added to the player.
		JsonData Trade(Dictionary<string, string> form)
		{
			JsonData trade = null, product = null;
			foreach (JsonData shop in shopSeed["trades"])
			{
				if (((int)shop["shopId"]).ToString() != Get(form, "tshopid")) continue;
				foreach (JsonData info in shop["info"]) if (((int)info["tradeId"]).ToString() == Get(form, "tradeid")) trade = info;
			}
			if (trade != null) foreach (JsonData p in trade["productList"])
			{
				if (((int)p["productId"]).ToString() == Get(form, "pid") && ((int)p["productGroupId"]).ToString() == Get(form, "pgid")) product = p;
			}
			if (product == null) return Obj("code", 1);
			if (player["cards"].Count >= (int)player["slots"]) return Obj("code", TRADE_INVENTORY_OVER);
			List<JsonData> held = new List<JsonData>();
			foreach (JsonData need in trade["needList"])
			{
				JsonData item = null;
				foreach (JsonData i in Items())
				{
					if ((int)i["count"] >= (int)need["num"] && form.ContainsKey("item_" + (int)need["needGroupId"] + "_" + (int)i["manageId"])) item = i;
				}
				if (item == null) return Obj("code", 1);
				held.Add(item);
			}
			JsonData used = Arr();
			for (int n = 0; n < held.Count; n++)
			{
				int old = (int)held[n]["count"];
				held[n]["count"] = old - (int)trade["needList"][n]["num"];
				used.Add(Obj("itemId", (int)held[n]["manageId"], "oldCount", old, "newCount", (int)held[n]["count"]));
			}
			int next = 0;
			foreach (JsonData c in player["cards"]) next = Math.Max(next, (int)c["instanceId"]);
			player["cards"].Add(Obj("instanceId", ++next, "mid", (int)product["displayId"], "level", 1, "exp", 0, "love", 0, "new", 1));
			JsonData cards = Arr();
			foreach (JsonData slot in CardSlots()) if ((int)slot["instanceId"] == next) cards.Add(slot);
			return Obj("getCardList", cards, "useItemInfo", used, "code", 0);
		}
	}
}
