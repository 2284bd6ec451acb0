using System.Linq;
using Xunit;

public class StartPathTests
{
	[Fact]
	public void StartGoesThroughLoginBonusToHomeWithTheServersStatusAndDeck()
	{
		using (GameRun run = new GameRun())
		{
			Assert.True(run.PlayTo("home"));
			Assert.Equal(new[] { "PreStart", "PreLoad", "Start", "LoginBonus", "home" }, run.Levels.Take(5));
			Assert.Empty(UnityEngine.EngineHost.Exceptions);
			Assert.Equal("テスト工場", GameDataCache.GUserStatus.name);
			Assert.Equal(new ulong[] { 1, 2, 3, 0, 0 }, GameDataCache.getDeckData(GameDataCache.CurrentDeckType).slots.Select(s => s.instance_id));
			Assert.Equal(3, GameDataCache.getDeckSlotMenuCardParamList(GameDataCache.CurrentDeckType, false).Count);
		}
	}

	[Fact]
	public void NewPlayerGoesFromStartIntoTheTutorial()
	{
		using (GameRun run = new GameRun(newPlayer: true))
		{
			Assert.True(run.PlayTo("Policy"));
			Assert.DoesNotContain("home", run.Levels);
			Assert.Empty(UnityEngine.EngineHost.Exceptions);
		}
	}
}
