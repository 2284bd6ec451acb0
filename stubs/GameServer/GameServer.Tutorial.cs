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
			actions["tutorial/start_tutorial_battle"] = form => TutorialStage();
			actions["tutorial/get_battle_data"] = form => TutorialStage();
		}

		// The last tutorial step the player reported, as the server keeps it.
		public int TutorialProgressId
		{
			get { lock (sync) return progressId; }
		}

		// A player who left the tutorial after step id (done), as the server keeps it: the next program start resumes there.
		public void ResumeTutorialAfter(int id)
		{
			lock (sync)
			{
				progressId = id;
				progressStatus = 1;
			}
		}

		// The name as NameInputScene checks it (1 to 10 characters) and free of the NG words; the
		// invite code, if any, must be another player's.
		JsonData CreateUser(Dictionary<string, string> form)
		{
			JsonData tutorial = Seed("tutorial");
			string name = Get(form, "display_name").Trim(), code = Get(form, "invite_code").Trim();
			bool outOfRange = name.Length == 0 || name.Length > 10, ng = false;
			foreach (JsonData w in tutorial["ngWords"]) ng |= name.IndexOf((string)w, StringComparison.OrdinalIgnoreCase) >= 0;
			int invite = INVITE_UNKNOWN;
			if (code == "") invite = INVITE_NONE;
			else if (code == (string)seed["inviteCode"]) invite = INVITE_OWN;
			else foreach (JsonData c in tutorial["inviteCodes"]) if ((string)c == code) invite = INVITE_OK;
			bool ok = !outOfRange && !ng && (invite == INVITE_NONE || invite == INVITE_OK);
			if (ok)
			{
				player["name"] = name;
				pendingStatus |= STATUS_USER;
			}
			return Obj("isResult", ok, "isNGWord", ng, "isOutOfRange", outOfRange, "inviteResult", invite, "name", (string)player["name"]);
		}

		// The first battle's stage (BattleManager.StageData) with keys of this battle.
		JsonData TutorialStage()
		{
			JsonData stage = Seed("tutorial")["battle"];
			string key = "tut" + Fnv((string)player["friendCode"] + DateTime.UtcNow.Ticks).ToString("x8");
			stage["retky"] = key;
			stage["encky"] = "tutorial_" + (string)player["friendCode"];
			return stage;
		}
	}
}
