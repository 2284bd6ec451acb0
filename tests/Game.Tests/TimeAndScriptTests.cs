using System;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class TimeAndScriptTests
{
	[Fact]
	public void UnixTimeRoundTripsThroughLocalTimeAndDropsFractions()
	{
		DateTime utc = new DateTime(1970, 1, 2, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(900);
		Assert.Equal(86400L, UnixTime.getUnixTime(utc));
		DateTime local = UnixTime.createDateTimeByUnixTime(86400L);
		Assert.Equal(DateTimeKind.Local, local.Kind);
		Assert.Equal(86400L, UnixTime.getUnixTime(local));
	}

	[Fact]
	public void ScriptLineSplitsOnEveryCommaKeepingEmptyFields()
	{
		Assert.Equal(new[] { "MessageDraw", "hello", "" }, ADVEngine.ADVCommand.stringPurser("MessageDraw,hello,"));
	}
}
