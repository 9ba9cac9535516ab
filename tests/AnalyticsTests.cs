using Xunit;

public class AnalyticsTests : GameTest
{
    [Fact]
    public void EveryEventReachesFirebaseAndAppMetrica()
    {
        PlayLevel(2);
        GameController.instance.LoadMainHomeMenu();
        Step(3);
        MenuController.instance.OpenContactUs();

        Assert.Contains("Firebase stand-in: event LevelStarted (levelId = 2)", Log);
        Assert.Contains("AppMetrica stand-in: event LevelStarted {levelId = 2}", Log);
        // An event with no parameters logs an empty key and value.
        Assert.Contains("Firebase stand-in: event OpenContactUs ( = )", Log);
        Assert.Contains("AppMetrica stand-in: event OpenContactUs { = }", Log);
        int reported = LogCount("Reporting event: ");
        Assert.True(reported >= 3);
        // Every reported event must reach both services, so all three counts match.
        Assert.Equal(reported, LogCount("Firebase stand-in: event "));
        Assert.Equal(reported, LogCount("AppMetrica stand-in: event "));
    }
}
