using System;
using System.IO;
using ADVEngine;
using GameServerStandIn;
using UnityEngine;
using Xunit;

public class StoryTests
{
	// Hands the script to ADVManager as ADVScene does (run as a coroutine) and runs frames until
	// the story is playing.
	static ADVManager Play(GameServer server, string[] script, Action finished)
	{
		EngineHost.DataPath = Path.Combine(Path.GetTempPath(), "story-" + Guid.NewGuid().ToString("N"));
		EngineHost.HostRedirect = server.BaseUrl;
		EngineHost.Boot("StoryTest");
		ADVScriptableObject story = ScriptableObject.CreateInstance<ADVScriptableObject>();
		story.commandList = script;
		story.characterResourceList = new[] { "1,c0001" };
		story.graphicsResourceList = new[] { "1,default" };
		ADVManager manager = new GameObject("ADVManager").AddComponent<ADVManager>();
		manager.StartCoroutine(manager.run(story, () => finished()));
		Assert.True(EngineHost.RunUntil(() => manager.NowState == ADVManager.State.RUN, 600), string.Join("\n", EngineHost.Exceptions));
		return manager;
	}

	static UILabel Label(ADVMessageWindow window, string child)
	{
		return window.transform.Find(child).GetComponent<UILabel>();
	}

	[Fact]
	public void StoryShowsNameCharacterAndMessageAndEndsOnTap()
	{
		using (GameServer server = new GameServer())
		{
			server.Start();
			bool finished = false;
			ADVManager manager = Play(server, new[] {
				"MessageNameDraw,Aoi",
				"NoSuchCommand,1",
				"CharacterDraw,2,1,0,0.5,true",
				"Wait,0.5",
				"MessageDraw,0.05,24,0,true,false,Good morning",
			}, () => finished = true);
			ADVObjectManager objects = manager.GetComponent<ADVObjectManager>();
			ADVMessageWindow window = objects.MessageWindow;
			int start = EngineHost.Frame;
			Assert.True(EngineHost.RunUntil(() => Label(window, "Message").text.Length > 0, 600));
			// The message waits for the character's fade (0.5 s) and the Wait (0.5 s): 30 frames at 30 fps.
			Assert.True(EngineHost.Frame - start >= 30);

			// The first tap shows the whole text at once, the second ends the tap wait and the story.
			window.gameObject.SendMessage("OnClick");
			Assert.Equal("Good morning", Label(window, "Message").text);
			EngineHost.RunFrames(30);
			Assert.False(finished);
			window.gameObject.SendMessage("OnClick");
			Assert.True(EngineHost.RunUntil(() => finished, 60));

			Assert.Equal(ADVManager.State.END, manager.NowState);
			Assert.Equal("Good morning", Label(window, "Message").text);
			Assert.Equal(24, Label(window, "Message").fontSize);
			Assert.Equal("Aoi", Label(window, "NameWindow").text);
			Assert.True(window.transform.Find("NameWindow").gameObject.activeSelf);
			UITexture character = objects.CharacterManager.GetComponentInChildren<UITexture>();
			Assert.Equal(1f, character.alpha);
			Assert.Equal(5, character.depth);
			Assert.Equal(ADVCharacterManager.positionX(2), character.transform.parent.localPosition.x);
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	[Fact]
	public void SkipButtonEndsTheStoryAtTheCurrentMessage()
	{
		using (GameServer server = new GameServer())
		{
			server.Start();
			bool finished = false;
			ADVManager manager = Play(server, new[] {
				"OnSkip",
				"MessageDraw,0,0,0,true,false,First",
				"MessageDraw,0,0,0,true,false,Second",
			}, () => finished = true);
			ADVMessageWindow window = manager.GetComponent<ADVObjectManager>().MessageWindow;
			Assert.True(EngineHost.RunUntil(() => Label(window, "Message").text == "First", 60));
			GameObject skip = window.transform.Find("SkipButton").gameObject;
			Assert.True(skip.activeSelf);

			skip.SendMessage("OnClick");
			Assert.True(EngineHost.RunUntil(() => finished, 60));
			Assert.Equal(ADVManager.State.END, manager.NowState);
			Assert.Equal("First", Label(window, "Message").text);
			Assert.False(skip.activeSelf);
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
