// The host's part: starts the stand-in of the game's server, points the engine stand-in's host
// setting at it, loads the first level, PreStart, and runs frames until the home screen is in play.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		bool newPlayer = Array.IndexOf(args, "--new-player") >= 0;
		// A debug build's first level redirects to the debug menu.
		bool debug = Array.IndexOf(args, "--debug") >= 0;
		int maxFrames = 30000;
		string data = Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? Path.Combine(Directory.GetCurrentDirectory(), ".data");
		if (newPlayer && Directory.Exists(data))
		{
			Directory.Delete(data, true);
		}
		using (var server = new GameServerStandIn.GameServer())
		{
			server.NewPlayer = newPlayer;
			server.Start();
			EngineHost.DataPath = data;
			EngineHost.HostRedirect = server.BaseUrl;
			EngineHost.LevelLoaded += name => Console.WriteLine("[level] " + name);
			EngineHost.RequestSent += url => Console.WriteLine("[request] " + url);
			Console.WriteLine("[start] server " + server.BaseUrl + ", data " + data + (newPlayer ? ", new player" : ""));
			EngineHost.Boot(debug ? "DebugStart" : "PreStart");
			string goal = debug ? "DebugTop" : newPlayer ? "Policy" : "home";
			bool reached = PlayUntil(() => EngineHost.CurrentLevel == goal && InPlay(goal), maxFrames);
			Console.WriteLine(reached
				? "[start] " + EngineHost.CurrentLevel + " is in play after " + EngineHost.Frame + " frames, " + EngineHost.Exceptions.Count + " exceptions"
				: "[start] stopped at " + EngineHost.CurrentLevel + " after " + EngineHost.Frame + " frames, " + EngineHost.Exceptions.Count + " exceptions");
			return reached && EngineHost.Exceptions.Count == 0 ? 0 : 1;
		}
	}

	// Runs frames until done; the player taps the login bonus screen (each of its pages waits for a tap)
	// once a second while it is in play.
	public static bool PlayUntil(Func<bool> done, int maxFrames)
	{
		return EngineHost.RunUntil(() =>
		{
			if (EngineHost.Frame % 30 == 0 && InPlay("LoginBonus"))
			{
				GameObject.Find("LoginBonus").SendMessage("onTouchScreen");
			}
			return done();
		}, maxFrames);
	}

	// The level's root Scene has reached PHASE_PLAY.
	public static bool InPlay(string level)
	{
		GameObject root = GameObject.Find(level);
		Scene scene = root != null ? root.GetComponent<Scene>() : null;
		if (scene == null)
		{
			return false;
		}
		FieldInfo phase = typeof(Scene).GetField("scenePhase", BindingFlags.NonPublic | BindingFlags.Instance);
		return (Scene.SCENE_PHASE)phase.GetValue(scene) == Scene.SCENE_PHASE.PHASE_PLAY;
	}
}
