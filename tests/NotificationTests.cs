using System;
using UnityEngine;
using Xunit;

public class NotificationTests : GameTest
{
    [Fact]
    public void RemindersKeepTwentyNineMinutesApartFollowTheToggleAndCancel()
    {
        Boot();
        RunUntil(() => Log.Contains("Notifications stand-in: scheduled id 0 in 1.00:00:00: Your daily challenge is ready. Play now!"));

        LocalNotificationsManager.CreateLocalNotification(5, 1440 + 28, "too close");
        LocalNotificationsManager.CreateLocalNotification(6, 1440 - 30, "far enough");
        Assert.DoesNotContain("too close", Log);
        Assert.Contains("Notifications stand-in: scheduled id 6", Log);
        Assert.Equal(2, LocalNotificationsManager.GetRegisteredNotificationsTimes().Count);

        MenuController.instance.ToogleNotificationsEnabled();
        LocalNotificationsManager.CreateLocalNotification(7, 100, "while off");
        Assert.DoesNotContain("while off", Log);
        Assert.Equal(0, PlayerPrefs.GetInt("notificationsEnabled"));
        Assert.Equal("ToggleOff", MenuController.instance.buttonNotifications.sprite.name);

        LocalNotificationsManager.CancelNotification(6);
        Assert.Contains("Notifications stand-in: cancelled id 6", Log);
        LocalNotificationsManager.CancelAllNotifications();
        Assert.Empty(LocalNotificationsManager.GetRegisteredNotificationsTimes());
    }

    [Fact]
    public void PastDatesArePrunedAndNoLongerBlockAReminder()
    {
        UserManager.notificationsEnabled = true;
        DateTime past = DateTime.Now.AddMinutes(-5);
        PlayerPrefs.SetString("notificationsDates", CustomUtils.GetDateOnStringFormat(past) + ",");

        LocalNotificationsManager.CreateLocalNotification(1, 10, "soon");
        LocalNotificationsManager.AddNewNotificationTime(past);

        Assert.Contains("Notifications stand-in: scheduled id 1", Log);
        DateTime saved = Assert.Single(LocalNotificationsManager.GetRegisteredNotificationsTimes());
        Assert.InRange((saved - DateTime.Now).TotalMinutes, 9, 10);
    }
}
