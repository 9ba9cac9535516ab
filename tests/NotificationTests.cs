/*
 * Tests the scheduling of local reminders: the daily one set at boot, the refusal of a reminder
 * too close to a registered time, cancelling, and the notifications toggle. It also covers pruning
 * of past times and reading the saved time list under another culture. Results are checked through
 * log lines and through GetRegisteredNotificationsTimes.
 */
using System;
using System.Globalization;
using UnityEngine;
using Xunit;

public class NotificationTests : GameTest
{
    [Fact]
    public void RemindersKeepTwentyNineMinutesApartFollowTheToggleAndCancel()
    {
        Boot();
        // Boot schedules id 0 one day ahead, which is 1440 minutes.
        RunUntil(() => Log.Contains("Notifications stand-in: scheduled id 0 in 1.00:00:00: Your daily challenge is ready. Play now!"));

        // Times are in minutes from now. 1468 is 28 minutes from the daily reminder and is
        // refused; 1410 is 30 away and is scheduled, leaving two registered times.
        LocalNotificationsManager.CreateLocalNotification(5, 1440 + 28, "too close");
        LocalNotificationsManager.CreateLocalNotification(6, 1440 - 30, "far enough");
        Assert.DoesNotContain("too close", Log);
        Assert.Contains("Notifications stand-in: scheduled id 6", Log);
        Assert.Equal(2, LocalNotificationsManager.GetRegisteredNotificationsTimes().Count);
        // Cancelling 6 frees its time, so 1400, only 10 minutes from where 6 stood, is accepted.
        LocalNotificationsManager.CancelNotification(6);
        LocalNotificationsManager.CreateLocalNotification(8, 1440 - 40, "where 6 was");
        Assert.Contains("Notifications stand-in: scheduled id 8", Log);

        // With notifications off, a new reminder is refused. The toggle saves 0 and shows
        // ToggleOff.
        MenuController.instance.ToogleNotificationsEnabled();
        LocalNotificationsManager.CreateLocalNotification(7, 100, "while off");
        Assert.DoesNotContain("while off", Log);
        Assert.Equal(0, PlayerPrefs.GetInt("notificationsEnabled"));
        Assert.Equal("ToggleOff", MenuController.instance.buttonNotifications.sprite.name);

        Assert.Contains("Notifications stand-in: cancelled id 6", Log);
        // CancelAllNotifications empties the registered list.
        LocalNotificationsManager.CancelAllNotifications();
        Assert.Empty(LocalNotificationsManager.GetRegisteredNotificationsTimes());
    }

    [Fact]
    public void PastDatesArePrunedAndNoLongerBlockAReminder()
    {
        // The flag is set directly, since this test never boots.
        UserManager.notificationsEnabled = true;
        DateTime past = DateTime.Now.AddMinutes(-5);
        // A saved time five minutes in the past, with the trailing comma of the list format.
        PlayerPrefs.SetString("notificationsDates", CustomUtils.GetDateOnStringFormat(past) + ",");

        // Ten minutes ahead is within 29 minutes of the past entry, yet it is scheduled because
        // that entry is pruned. Adding a past time again is dropped, leaving one entry 9 to 10
        // minutes ahead.
        LocalNotificationsManager.CreateLocalNotification(1, 10, "soon");
        LocalNotificationsManager.AddNewNotificationTime(past);

        Assert.Contains("Notifications stand-in: scheduled id 1", Log);
        DateTime saved = Assert.Single(LocalNotificationsManager.GetRegisteredNotificationsTimes());
        Assert.InRange((saved - DateTime.Now).TotalMinutes, 9, 10);

        // The pruned list is read back after the device's locale changes.
        CultureInfo locale = CultureInfo.CurrentCulture;
        // A day above 12 with hours and minutes, written under en-US and read under de-DE, where
        // day and month order and separators differ.
        DateTime christmas = new DateTime(DateTime.Now.Year + 1, 12, 25, 18, 30, 0);
        CultureInfo.CurrentCulture = new CultureInfo("en-US");
        LocalNotificationsManager.AddNewNotificationTime(christmas);
        LocalNotificationsManager.GetRegisteredNotificationsTimes();
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            Assert.Equal(christmas, LocalNotificationsManager.GetRegisteredNotificationsTimes()[1]);
        }
        finally
        {
            // The culture is restored even when the assertion fails.
            CultureInfo.CurrentCulture = locale;
        }
    }
}
