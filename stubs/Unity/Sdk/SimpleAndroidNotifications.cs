// Stand-in for the Simple Android Notifications plugin (Assets.SimpleAndroidNotifications):
// the device's notification list, kept in memory by id; each schedule and cancel is logged.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon
    {
        Clock
    }

    public class NotificationParams
    {
        public int Id;
        public TimeSpan Delay;
        public string Title;
        public string Message;
        public string Ticker;
        public bool Sound;
        public bool Vibrate;
        public bool Light;
        public NotificationIcon SmallIcon;
        public Color SmallIconColor;
        public string LargeIcon;
    }

    public static class NotificationManager
    {
        private static readonly Dictionary<int, NotificationParams> scheduled = new Dictionary<int, NotificationParams>();

        public static void SendCustom(NotificationParams notificationParams)
        {
            // Nothing is ever shown, and an entry stays after its delay has passed until Cancel or
            // CancelAll removes it; sending a repeated id replaces the earlier entry.
            scheduled[notificationParams.Id] = notificationParams;
            Debug.Log("Notifications stand-in: scheduled id " + notificationParams.Id + " in " + notificationParams.Delay + ": " + notificationParams.Message);
        }

        public static void Cancel(int id)
        {
            NotificationParams cancelled;
            if (scheduled.TryGetValue(id, out cancelled))
            {
                scheduled.Remove(id);
                Debug.Log("Notifications stand-in: cancelled id " + id + " (was in " + cancelled.Delay + "): " + cancelled.Message);
            }
            else
            {
                Debug.Log("Notifications stand-in: cancel id " + id + ": nothing scheduled");
            }
        }

        public static void CancelAll()
        {
            foreach (NotificationParams cancelled in scheduled.Values)
            {
                Debug.Log("Notifications stand-in: cancelled id " + cancelled.Id + " (was in " + cancelled.Delay + "): " + cancelled.Message);
            }
            scheduled.Clear();
            Debug.Log("Notifications stand-in: all cancelled");
        }
    }
}
