// Stand-in for the game's server (the real one is not in the repository): answers the client's
// form POSTs on /app/api/<controller>/<action> from a small player state seeded from seed.json,
// in the envelope src/VoltConnect.cs parses, and GETs of asset bundles. HTTP on 127.0.0.1 only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using LitJson;

namespace GameServerStandIn
{
	public sealed partial class GameServer : IDisposable
	{
		// multiLoad bits (AppDefine.MULTI_API_BIT_*) and the field each one fills in MultiResponse.
		static readonly string[][] MultiFields = new string[][]{
			new[]{ "userStatus" }, new[]{ "questParams", "questStageParams" }, new[]{ "questParams" }, new[]{ "cardSlots" },
			new[]{ "shopList", "shopHash" }, new[]{ "gachaShopList", "gachaStepInfo" }, new[]{ "lbList" }, new[]{ "deckList" },
			new[]{ "picList" }, new[]{ "navList" }, new[]{ "evolMatList" }, new[]{ "supportData" },
			new[]{ "recipeList" }, new[]{ "messageList" }, new[]{ "requestList" }, new[]{ "itemlist" },
			new[]{ "homedata" }, new[]{ "hfd" }, new[]{ "cardMasterList" }, new[]{ "cardstory" },
			new[]{ "mainstory" }, new[]{ "appinfo" }, new[]{ "startdata" }, new[]{ "assetversions" },
			new[]{ "communitymenu" }, new[]{ "missionList", "staminaBase" }, new[]{ "tradeShopList" }, new[]{ "materialItemlist" },
			new[]{ "mml" }, new[]{ "lsl" },
		};
		const int DECK_TYPE_DEFAULT = 10;
		const int DECK_COUNT = 6;	// deck types 10 to 15, the deck edit's six panels
		const int STAMINA_SECONDS = 180;	// one stamina point

		HttpListener listener;
		Thread thread;
		readonly object sync = new object();
		JsonData seed;
		JsonData player;
		int progressId, progressStatus;
		ulong pendingStatus;

		public int Port { get; private set; }
		public string BaseUrl { get { return "http://127.0.0.1:" + Port; } }
		public bool NewPlayer { get; set; }
		// Test hook: while set, API requests that carry an access id are not served and answer with this error_code (a
		// dropped session); a request without one starts a new session and clears it.
		public int SessionErrorCode { get; set; }

		// Test hook: a value of the started player's kept state set (a player short of stamina or gold).
		public void SetPlayerValue(string key, int value)
		{
			player[key] = value;
		}
		public event Action<string> RequestReceived;

		// The endpoints and multiLoad fields that the other files of the server answer (GameServer.<part>.cs).
		readonly Dictionary<string, Func<Dictionary<string, string>, JsonData>> actions = new Dictionary<string, Func<Dictionary<string, string>, JsonData>>();
		readonly Dictionary<string, Func<JsonData>> multiAnswers = new Dictionary<string, Func<JsonData>>();

		partial void AddQuest();
		partial void AddCards();
		partial void AddShop();
		partial void AddSocial();
		partial void AddInfo();
		partial void AddTutorial();
		partial void AddComeback(JsonData loginAnswer);

		public GameServer(int port = 0)
		{
			Port = port;
			AddQuest();
			AddCards();
			AddShop();
			AddSocial();
			AddInfo();
			AddTutorial();
		}

		public void Start()
		{
			string dir = Path.GetDirectoryName(typeof(GameServer).Assembly.Location);
			seed = JsonMapper.ToObject(File.ReadAllText(Path.Combine(dir, "seed.json")));
			player = seed["player"];
			// Each master card's pictures, a bundle each (status 0), named as the client's CardTexture names them (an
			// enemy's, CardType.Enemy, has no type name: "Card//<resource>_.ast").
			foreach (JsonData m in seed["cardMaster"])
			{
				foreach (string type in new[]{ "full", "bust", "iconbattle", "deck", "failure", "iconskill", "eyeline", "" })
				{
					bundles.Add(Obj("n", "Card/" + type + "/" + (string)m["resource"] + "_" + type + ".ast", "v", 1, "s", 0));
				}
			}
			progressId = (int)player["tutorialProgressId"];
			progressStatus = (int)player["tutorialStatus"];
			if (NewPlayer)
			{
				// A fresh player: no name, tutorial not started, no cards.
				player["name"] = "";
				player["level"] = 1;
				player["exp"] = 0;
				player["loginDays"] = 0;
				player["cards"] = new JsonData();
				player["cards"].SetJsonType(JsonType.Array);
				player["deck"] = JsonMapper.ToObject("[0,0,0,0,0]");
				progressId = 0;
				progressStatus = 0;
			}
			if (Port == 0)
			{
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				Port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			listener = new HttpListener();
			listener.Prefixes.Add(BaseUrl + "/");
			listener.Start();
			thread = new Thread(Loop) { IsBackground = true, Name = "GameServer" };
			thread.Start();
		}

		// The seed data of one part of the server: seed.<part>.json beside the assembly.
		static JsonData Seed(string part)
		{
			string dir = Path.GetDirectoryName(typeof(GameServer).Assembly.Location);
			return JsonMapper.ToObject(File.ReadAllText(Path.Combine(dir, "seed." + part + ".json")));
		}

		public void Dispose()
		{
			if (listener == null) return;
			try { listener.Stop(); listener.Close(); } catch (Exception) { }
			listener = null;
		}

		void Loop()
		{
			while (listener != null && listener.IsListening)
			{
				HttpListenerContext ctx;
				try { ctx = listener.GetContext(); }
				catch (Exception) { return; }
				try { Handle(ctx); }
				catch (Exception e)
				{
					Console.WriteLine("[GameServer] " + ctx.Request.Url.AbsolutePath + ": " + e.Message);
					try { Reply(ctx, 500, "text/plain", Encoding.UTF8.GetBytes(e.Message)); } catch (Exception) { }
				}
			}
		}

		void Handle(HttpListenerContext ctx)
		{
			string path = ctx.Request.Url.AbsolutePath;
			Action<string> received = RequestReceived;
			if (received != null) received(path);
			int api = path.IndexOf("/app/api/", StringComparison.Ordinal);
			if (api < 0)
			{
				// Asset bundles (/<ver>/assetbundles/Android/<bundle path>: a stand-in bundle file naming its path, which the
				// engine stand-in reads), images, pages, health check.
				byte[] body = Encoding.UTF8.GetBytes(path.Contains("/assetbundles/Android/") ? BundleFile(path.Substring(path.IndexOf("/assetbundles/Android/") + 22)) : "OK");
				Reply(ctx, 200, path.Contains("/assetbundles/") ? "application/octet-stream" : "text/html", body);
				return;
			}
			string action = path.Substring(api + 9).Trim('/').ToLowerInvariant();
			Dictionary<string, string> form = ReadForm(ctx.Request);
			string json;
			lock (sync)
			{
				string access = Get(form, "access");
				int refusal = access == "" ? 0 : SessionErrorCode;
				if (access == "") { SessionErrorCode = 0; access = "acc" + Fnv(Get(form, "uid")).ToString("x8"); }
				JsonData data;
				int code = 0;
				if (refusal != 0) { data = Obj(); code = refusal; }
				else try { data = Answer(action, form); }
				catch (ServerRefusal r) { data = Obj(); code = r.Code; Console.WriteLine("[GameServer] " + action + " refused: " + r.Message); }
				ulong st = pendingStatus;
				pendingStatus = 0;
				json = "{\"data\":" + data.ToJson() + ",\"access\":\"" + access + "\",\"error_code\":\"" + code + "\",\"__st\":\"" + st
					+ "\",\"__ver\":\"" + (string)seed["masterVersion"] + "\",\"error_msg\":\"\"}";
			}
			Reply(ctx, 200, "application/json", Encoding.UTF8.GetBytes(json));
		}

		JsonData Answer(string action, Dictionary<string, string> form)
		{
			switch (action)
			{
			case "user/get_all":
				ulong req;
				ulong.TryParse(Get(form, "req"), out req);
				return Multi(req);
			case "start/app_info":					return Obj("data", seed["appinfo"]);
			case "start/get_start_data":			return Obj("data", StartData());
			case "asset_version/get_version":		return Obj("data", AssetVersions());
			case "start/get_version":				return Obj("checkResult", string.CompareOrdinal(Get(form, "appVersion"), (string)seed["appVersion"]) >= 0);
			case "start/check_status":				return Obj("result", true);
			case "home/get_home_data":				return Obj("homedata", HomeData());
			case "home/get_header_footer_data":		return Obj("hfd", HeaderFooter());
			case "user_status/get_user_status":		return Obj("userStatus", UserStatus());
			case "inventory/get_deck_list":			return Obj("deckList", Decks());
			case "inventory/get_card_inventory_slots":	return Obj("cardSlots", CardSlots());
			case "login_bonus/login":
				// btd: the player dropped the quest left in progress.
				if (Get(form, "btd") == "1") battle = null;
				return LoginBonus();
			case "tutorial/get_progress":			return Obj("isResult", true, "progress", Progress());
			case "tutorial/insert_progress":
			case "tutorial/update_progress":
				int id, status;
				if (int.TryParse(Get(form, "progressId"), out id)) progressId = id;
				if (int.TryParse(Get(form, "status"), out status)) progressStatus = status;
				return Obj("isResult", true);
			case "inventory/deck_edit":
				return Obj("isResult", EditDeck(Get(form, "deckData")));
			case "user_status/update_user_name":
				// The name as the profile checks it (1 to 10 characters) and free of the NG words; checkword is the name kept.
				string name = Get(form, "display_name").Trim();
				bool ng = IsNGName(name);
				if (name.Length > 0 && name.Length <= 10 && !ng) player["name"] = name;
				return Obj("checkword", (string)player["name"], "isNGWord", ng);
			}
			Func<Dictionary<string, string>, JsonData> handler;
			if (actions.TryGetValue(action, out handler)) return handler(form);
			Console.WriteLine("[GameServer] unknown endpoint " + action + ", answering {}");
			return Obj();
		}

		JsonData Multi(ulong req)
		{
			JsonData res = Obj("checkResult", true);
			for (int bit = 0; bit < MultiFields.Length; bit++)
			{
				if ((req & (1ul << bit)) == 0) continue;
				foreach (string field in MultiFields[bit])
				{
					if (res.ContainsKey(field)) continue;
					switch (field)
					{
					case "userStatus":		res[field] = UserStatus(); break;
					case "cardSlots":		res[field] = CardSlots(); break;
					case "deckList":		res[field] = Decks(); break;
					case "homedata":		res[field] = HomeData(); break;
					case "hfd":				res[field] = HeaderFooter(); break;
					case "cardMasterList":	res[field] = seed["cardMaster"]; break;
					case "appinfo":			res[field] = seed["appinfo"]; break;
					case "startdata":		res[field] = StartData(); break;
					case "assetversions":	res[field] = AssetVersions(); break;
					case "shopHash":		res[field] = ""; break;
					case "supportData":		res[field] = Obj("notFriendCount", 0, "friendCount", 0, "getGachaPoint", 0, "totalGachaPoint", 0, "gachaCount", 0, "userStatus", UserStatus()); break;
					default:
						Func<JsonData> answer;
						res[field] = multiAnswers.TryGetValue(field, out answer) ? answer() : Arr();	// else a list the stand-in holds nothing of
						break;
					}
				}
			}
			return res;
		}

		JsonData StartData()
		{
			// battleCode: the quest left in its battle (its save name), which the title offers to resume.
			string code = battle != null && battle.ContainsKey("stage") ? (string)battle["save"] : "";
			return Obj("isResult", true, "tutorialProgress", Progress(), "battleCode", code, "cno", 0);
		}

		JsonData Progress()
		{
			return Obj("progressId", progressId, "status", progressStatus);
		}

		// The asset bundles the parts list ({ n: path, v: version, s: status }), under a fixed key.
		readonly JsonData bundles = Arr();

		JsonData AssetVersions()
		{
			return Obj("versionData", bundles, "targetVersion", (string)seed["appinfo"]["resourceVersion"], "vKey", "v" + (string)seed["appinfo"]["resourceVersion"]);
		}

		static int BaseExp(int level)
		{
			return 50 * level * (level - 1);
		}

		JsonData UserStatus()
		{
			int lv = (int)player["level"], exp = (int)player["exp"];
			HashSet<int> owned = new HashSet<int>();
			foreach (JsonData c in player["cards"]) owned.Add((int)c["mid"]);
			return Obj("n", (string)player["name"], "lv", lv, "code", (string)player["friendCode"], "exp", exp,
				"nexp", BaseExp(lv + 1), "bexp", BaseExp(lv), "snexp", BaseExp(lv + 1) - exp, "profile", "",
				"mdc", 20 + lv, "mislo", (int)player["slots"], "mexslo", 400, "ms", (int)player["staminaMax"],
				"fmoney", (int)player["freeMoney"], "pmoney", (int)player["paidMoney"], "gmoney", (int)player["gold"],
				"flen", friends.Count, "mflen", FriendMax(lv), "picmax", seed["cardMaster"].Count, "piccount", owned.Count,
				"star", 0, "gpoint", (int)player["gachaPoint"], "combo", 0);
		}

		// The friends a player of this rank may have.
		static int FriendMax(int rank)
		{
			return 20 + rank / 2;
		}

		JsonData Master(int mid)
		{
			foreach (JsonData m in seed["cardMaster"]) if ((int)m["manage_id"] == mid) return m;
			throw new InvalidDataException("seed.json: no card master " + mid);
		}

		// Stats grow linearly from the level-1 value to the max at level_max_default.
		static int Grow(JsonData m, string key, int level)
		{
			int min = (int)m[key], max = (int)m[key + "_max"], top = Math.Max(2, (int)m["level_max_default"]);
			return min + (max - min) * (Math.Min(level, top) - 1) / (top - 1);
		}

		JsonData CardSlots()
		{
			JsonData list = Arr();
			foreach (JsonData c in player["cards"])
			{
				JsonData m = Master((int)c["mid"]);
				int lv = (int)c["level"], hp = Grow(m, "hitpoint", lv), ap = Grow(m, "attack", lv), rp = Grow(m, "recovery", lv);
				int pex = (int)m["powerup_exp"];
				list.Add(Obj("mid", (int)c["mid"], "instanceId", (int)c["instanceId"], "slotId", (int)c["instanceId"],
					"level", lv, "love", (int)c["love"], "exp", (int)c["exp"], "ns", c.ContainsKey("new") ? (int)c["new"] : 0, "ls", c.ContainsKey("lock") ? (int)c["lock"] : 0, "lbc", c.ContainsKey("lbc") ? (int)c["lbc"] : 0,
					"hp", hp, "bhp", hp, "lehp", 0, "ap", ap, "bap", ap, "leap", 0, "rp", rp, "brp", rp, "lerp", 0,
					"dlm", (int)m["level_max_default"], "res", (string)m["resource"], "rare", (int)m["rare"], "cost", (int)m["cost"],
					"p", (int)m["price"] * lv, "at", (int)m["attribute"], "ct", (int)m["card_category"], "card_no", (int)m["card_no"],
					"pex", pex * lv, "bex", NeedExp((int)m["m_growth_id"], lv), "nex", NeedExp((int)m["m_growth_id"], lv + 1), "rsn", (int)m["rarity_sort_no"]));
			}
			return list;
		}

		static IEnumerable<int> DeckTypes()
		{
			for (int type = DECK_TYPE_DEFAULT; type < DECK_TYPE_DEFAULT + DECK_COUNT; type++) yield return type;
		}

		// The player's deck of a type: the seed's "deck" is the first; the others start empty. Null for no deck type.
		JsonData Deck(int type)
		{
			if (type == DECK_TYPE_DEFAULT) return player["deck"];
			if (type < DECK_TYPE_DEFAULT || type >= DECK_TYPE_DEFAULT + DECK_COUNT) return null;
			if (!player.ContainsKey("deck" + type)) player["deck" + type] = JsonMapper.ToObject("[0,0,0,0,0]");
			return player["deck" + type];
		}

		JsonData Decks()
		{
			JsonData decks = Arr();
			foreach (int type in DeckTypes())
			{
				JsonData slots = Arr();
				int i = 1;
				foreach (JsonData id in Deck(type))
				{
					slots.Add(Obj("slot_id", i++, "instance_id", (int)id, "status", (int)id != 0 ? 1 : 0));
				}
				decks.Add(Obj("deckType", type, "inventory_id", type - DECK_TYPE_DEFAULT + 1, "slots", slots));
			}
			return decks;
		}

		// "<decks>,<deckType>,<slots>,<slot_id>,<card slot id>,..." (DeckEditData.sendMessage).
		bool EditDeck(string message)
		{
			string[] v = message.Split(',');
			int decks, pos = 1;
			if (!int.TryParse(v[0], out decks)) return false;
			for (int d = 0; d < decks; d++)
			{
				int type = int.Parse(v[pos]), count = int.Parse(v[pos + 1]);
				pos += 2;
				for (int i = 0; i < count; i++, pos += 2)
				{
					int slot = int.Parse(v[pos]) - 1, card = int.Parse(v[pos + 1]);
					JsonData deck = Deck(type);
					if (deck != null && slot >= 0 && slot < deck.Count) deck[slot] = card;
				}
			}
			return true;
		}

		JsonData LeaderMaster()
		{
			int leader = (int)player["deck"][0];
			foreach (JsonData c in player["cards"]) if ((int)c["instanceId"] == leader) return Master((int)c["mid"]);
			return null;
		}

		JsonData HomeData()
		{
			JsonData m = LeaderMaster();
			// Unread mails and presents not received, cleared achievements (their rewards wait), unread card stories.
			int mails = 0, cleared = 0, stories = 0;
			foreach (JsonData mail in social["mail"]) if ((int)mail["status"] == 0 || (int)mail["status"] == MAIL_PRESENT) mails++;
			foreach (string list in social["achievements"].Keys) foreach (JsonData a in social["achievements"][list]) if ((int)a["status"] == ACHIEVEMENT_CLEARED) cleared++;
			foreach (JsonData s in info["cardStories"]) if ((int)s["status"] == 0) stories++;
			// infoCount: the news are web pages, of which the stand-in keeps nothing.
			return Obj("icode", (string)seed["inviteCode"], "infoCount", 0, "mailCount", mails, "reqCount", requests.Count, "tutoCount", cleared,
				"kitchenetteCount", stories, "achievementStatus", cleared > 0 ? 1 : 0, "eventIconName", (string)info["pointEvent"]["home_icon"],
				"cardIdentifier", m != null ? (string)m["resource"] : "", "resource_voice", m != null ? (string)m["resource_voice"] : "",
				"displayName", m != null ? (string)m["display_name"] : "", "wordDatas", Arr(), "bannerList", seed["banners"]);
		}

		JsonData HeaderFooter()
		{
			int lv = (int)player["level"];
			DateTime now = DateTime.Now;
			int unix = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			int missing = (int)player["staminaMax"] - (int)player["stamina"];
			JsonData icons = Arr();
			foreach (JsonData name in seed["footerIcons"]) icons.Add(Obj("iconName", (string)name, "count", 0, "type", 0));
			return Obj("exp", (int)player["exp"], "expMax", BaseExp(lv + 1), "expBase", BaseExp(lv),
				"electricGageNow", (int)player["stamina"], "electricGageMax", (int)player["staminaMax"], "rank", lv,
				"electricStorn", (int)player["freeMoney"] + (int)player["paidMoney"], "goald", (int)player["gold"],
				"updateTime", STAMINA_SECONDS, "nowTime", unix, "maxStaminaTime", now.AddSeconds(STAMINA_SECONDS * missing).ToString("yyyy-MM-dd HH:mm:ss"),
				"serverNowTime", now.ToString("yyyy-MM-dd HH:mm:ss"), "factoryName", (string)player["name"],
				"friendCode", (string)player["friendCode"], "iconData", icons);
		}

		// Total login bonus (type 2), once a game day (days turn at 04:00, as the client's checkLoginTime): the player's
		// login days go up by one; day n (1-based) gets the n-th reward of the seed's cycle, as a present in the mail,
		// and the next one is announced.
		JsonData LoginBonus()
		{
			string today = DateTime.Now.AddHours(-4).ToString("yyyy-MM-dd");
			if ((string)player["lastLoginBonus"] == today) return Obj("rewards", Arr());
			player["lastLoginBonus"] = today;
			int day = (int)player["loginDays"] + 1;
			player["loginDays"] = day;
			JsonData table = seed["loginBonus"];
			JsonData rows = Arr();
			foreach (JsonData r in table) rows.Add(Arr(r));
			JsonData reward = table[(day - 1) % table.Count];
			AddMail("ログインボーナス", day + "日目のログインボーナスです。", reward);
			JsonData info = Obj("type", 2, "position", day, "nextPosition", day + 1,
				"rewardList", Arr(reward), "nextRewardList", Arr(table[day % table.Count]), "rewardTable", rows);
			JsonData answer = Obj("rewards", Arr(info));
			AddComeback(answer);
			return answer;
		}

		static JsonData Obj(params object[] kv)
		{
			JsonData o = new JsonData();
			o.SetJsonType(JsonType.Object);
			for (int i = 0; i + 1 < kv.Length; i += 2)
			{
				object v = kv[i + 1];
				o[(string)kv[i]] = v as JsonData ?? (v is int ? new JsonData((int)v) : v is bool ? new JsonData((bool)v) : new JsonData((string)v));
			}
			return o;
		}

		static JsonData Arr(params JsonData[] items)
		{
			JsonData a = new JsonData();
			a.SetJsonType(JsonType.Array);
			foreach (JsonData i in items) a.Add(i);
			return a;
		}

		// A session id that stays the same for one device id across runs.
		static uint Fnv(string s)
		{
			uint h = 2166136261;
			foreach (char c in s) h = (h ^ c) * 16777619;
			return h;
		}

		static string Get(Dictionary<string, string> form, string key)
		{
			string v;
			return form.TryGetValue(key, out v) && v != null ? v : "";
		}

		// Query string plus a urlencoded or multipart form body.
		static Dictionary<string, string> ReadForm(HttpListenerRequest r)
		{
			Dictionary<string, string> form = new Dictionary<string, string>();
			string body;
			using (StreamReader sr = new StreamReader(r.InputStream, Encoding.UTF8)) body = sr.ReadToEnd();
			string type = r.ContentType ?? "";
			int b = type.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
			if (b >= 0)
			{
				string boundary = "--" + type.Substring(b + 9).Trim('"');
				foreach (string part in body.Split(new[]{ boundary }, StringSplitOptions.None))
				{
					int n = part.IndexOf("name=\"", StringComparison.Ordinal), sep = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
					if (n < 0 || sep < 0) continue;
					string name = part.Substring(n + 6, part.IndexOf('"', n + 6) - n - 6);
					string value = part.Substring(sep + 4);
					form[name] = value.EndsWith("\r\n", StringComparison.Ordinal) ? value.Substring(0, value.Length - 2) : value;
				}
			}
			else
			{
				AddPairs(form, body);
			}
			AddPairs(form, r.Url.Query.TrimStart('?'));
			return form;
		}

		static void AddPairs(Dictionary<string, string> form, string text)
		{
			foreach (string pair in text.Split('&'))
			{
				if (pair.Length == 0) continue;
				int eq = pair.IndexOf('=');
				string k = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
				if (!form.ContainsKey(k)) form[k] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
			}
		}

		static void Reply(HttpListenerContext ctx, int code, string contentType, byte[] body)
		{
			ctx.Response.StatusCode = code;
			ctx.Response.ContentType = contentType;
			ctx.Response.ContentLength64 = body.Length;
			ctx.Response.OutputStream.Write(body, 0, body.Length);
			ctx.Response.OutputStream.Close();
		}
	}

	// A request the server refuses: answered with this error code (the client's error popup).
	public sealed class ServerRefusal : Exception
	{
		public readonly int Code;

		public ServerRefusal(int code, string message) : base(message)
		{
			Code = code;
		}
	}
}
