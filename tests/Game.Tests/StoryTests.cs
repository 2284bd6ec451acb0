using System.Linq;
using ADVEngine;
using UnityEngine;
using Xunit;
using static GameRun;

// The story engine from the program's start: a kitchenette story, a script the server serves (a character shown and
// hidden, a name, two messages, the window closed), played by the player's taps; the side story's button.
public class StoryTests
{
	static string Errors()
	{
		return string.Join("\n", EngineHost.Exceptions);
	}

	[Fact]
	public void AKitchenetteStoryShowsItsNameAndMessagesTapByTapAndGoesBackToTheKitchenette()
	{
		using GameRun run = new GameRun();
		Assert.True(run.PlayTo("home"));
		GameObject.Find("home").GetComponent<HomeScene>().kitchenetteIcon.OnTouchIcon();
		Assert.True(Program.PlayUntil(() =>
		{
			TutorialSimple guide = Object.FindObjectOfType<TutorialSimple>();
			if (guide != null && EngineHost.Frame % 10 == 0)
			{
				guide.SendMessage("OnClick");
			}
			return Program.InPlay("OfficeKitchenetteTop") && Scene.fButtonEnable;
		}, 3000), Errors());
		OfficeKitchenetteTopScene top = GameObject.Find("OfficeKitchenetteTop").GetComponent<OfficeKitchenetteTopScene>();

		// The main stories: the areas with a cleared stage that has a story, then the area's rows.
		top.pushMainStoryButton();
		PageManager areas = Field<PageManager>(Field<OfficeKitchenetteAreaList>(top, "areaList"), "pageManager");
		Assert.True(Program.PlayUntil(() => areas.GetComponentsInChildren<UIButton>().Length > 0, 600), Errors());
		Assert.Equal("思い出の川辺", areas.GetComponentInChildren<UILabel>().text);
		areas.GetComponentInChildren<UIButton>().SendMessage("OnClick");
		PageManager rows = Field<PageManager>(Field<OfficeKitchenetteStoryList>(top, "storyList"), "pageMager");
		Assert.True(Program.PlayUntil(() => rows.GetComponentsInChildren<OfficeKitchenetteStoryItem>().Length > 0, 600), Errors());
		// The stage has an opening and no ending: one row shown (the row template is not), new.
		OfficeKitchenetteStoryItem row = Object.FindObjectsOfType<OfficeKitchenetteStoryItem>().Single();
		Assert.Equal("オープニング", Field<UILabel>(row, "storyLabel").text);
		Assert.True(Field<GameObject>(row, "newIcon").activeSelf);
		row.OnClick();
		Assert.True(run.PlayTo("ADVStory"), Errors());

		ADVMessageWindow window = Object.FindObjectOfType<ADVMessageWindow>();
		UILabel message = Field<UILabel>(window, "messageLabel");
		Assert.True(Program.PlayUntil(() => message.text.Length > 0, 600), Errors());
		Assert.Equal("れいぞう", Field<UILabel>(window, "nameLabel").text);
		Assert.True(Field<GameObject>(window, "nameWindow").activeSelf);
		UITexture character = Object.FindObjectOfType<ADVCharacterManager>().GetComponentInChildren<UITexture>();
		Assert.Equal(1f, character.alpha);
		// The first tap shows the whole text at once, the second goes on to the next message.
		window.SendMessage("OnClick");
		Assert.Equal("川辺で冷たい風に吹かれています。", message.text);
		EngineHost.RunFrames(30);
		Assert.Equal("川辺で冷たい風に吹かれています。", message.text);
		window.SendMessage("OnClick");
		Assert.True(Program.PlayUntil(() => message.text.StartsWith("あなた"), 60), Errors());
		window.SendMessage("OnClick");
		window.SendMessage("OnClick");
		// The end: the character fades out, the name goes, the window closes, and the kitchenette is back.
		Assert.True(Program.PlayUntil(() => character.alpha == 0f && !Field<GameObject>(window, "nameWindow").activeSelf, 60), Errors());
		Assert.True(run.PlayTo("OfficeKitchenetteTop"), Errors());
		Assert.Equal(1, (int)Ask(run, "mainstory/get_main_story_list")["mainStoryList"].Cast<LitJson.JsonData>().Single(s => (string)s["story_id"] == "q3s1_start")["status"]);

		// The area's stories again: the story read is no longer new.
		Assert.True(Program.PlayUntil(() => Scene.fButtonEnable, 600), Errors());
		top.pushMainStoryButton();
		areas.GetComponentInChildren<UIButton>().SendMessage("OnClick");
		Assert.True(Program.PlayUntil(() => !Field<GameObject>(row, "newIcon").activeSelf, 600), Errors());

		// The side stories' level plays no story: it opens and stays.
		top.pushSideStoryButton();
		Assert.True(run.PlayTo("OfficeKitchenette"), Errors());
		Assert.Empty(EngineHost.Exceptions);
	}
}
