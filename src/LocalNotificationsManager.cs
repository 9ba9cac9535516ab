/*
 * Keeps a comma-separated list of scheduled notification times in PlayerPrefs next to the Android
 * notifications it sends, and refuses a new time that lies within 29 minutes of a saved one.
 * CreateLocalNotification checks the enabled flag and the spacing. It then records the time in the
 * list and under a per-id key before sending. Reading the list also drops past times and writes
 * the shorter list back. CancelNotification removes one id's entry by text, and
 * CancelAllNotifications clears the whole list.
 */
using Assets.SimpleAndroidNotifications;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public class LocalNotificationsManager : MonoBehaviour
{
    /// <summary>
    /// Returns the saved times that are still in the future and writes back only those, so each
    /// read prunes past entries. A missing or empty list gives an empty result and stores an empty
    /// string. DateTime.Parse throws on an entry it cannot read.
    /// </summary>
    public static List<DateTime> GetRegisteredNotificationsTimes()
    {
        string newSavedDates = string.Empty;

        string savedDate = PlayerPrefs.GetString("notificationsDates", string.Empty);
        Debug.Log("Checking saved dates: " + savedDate);

        List<DateTime> newList = new List<DateTime>();
        DateTime currentDate = DateTime.Now;

        if (!string.IsNullOrEmpty(savedDate))
        {
            string[] datesStr = savedDate.Split(',');

            foreach (string d in datesStr)
            {
                // Every entry is followed by a comma, so the last token is empty and is skipped
                // here.
                if (!string.IsNullOrEmpty(d))
                {
                    DateTime parsedDate = DateTime.Parse(d);

                    if (parsedDate > currentDate)
                    {
                        newList.Add(parsedDate);
                        // Entries are rewritten with the same formatter used when saving, so the
                        // text matches what CancelNotification later searches for.
                        newSavedDates += CustomUtils.GetDateOnStringFormat(parsedDate) + ",";
                    }
                }
            }

        }

        PlayerPrefs.SetString("notificationsDates", newSavedDates);
        return newList;
    }

    public static void AddNewNotificationTime(DateTime newDate)
    {
        DateTime now = DateTime.Now;
        // A time already past is not stored.
        if (newDate < now)
        {
            Debug.Log("Ignoring schedule as date is less than now");
            return;
        }

        // This check prunes and rewrites the list, so the read just below sees only future
        // entries.
        if (!CanScheduleNotificationOverCloseTime(newDate))
        {
            Debug.Log("Ignoring schedule due closest notification already exists");
            return;
        }

        string savedDate = PlayerPrefs.GetString("notificationsDates", string.Empty);

        savedDate += CustomUtils.GetDateOnStringFormat(newDate) + ",";

        PlayerPrefs.SetString("notificationsDates", savedDate);
        Debug.Log("added notification date: " + CustomUtils.GetDateOnStringFormat(newDate));
    }

    /// <summary>
    /// The gap counts in either direction. For a request at 10:00, a saved 10:20 is 20 minutes away
    /// and blocks it, while a saved 10:29 is 29 minutes away and allows it.
    /// </summary>
    public static bool CanScheduleNotificationOverCloseTime(DateTime requestedTime)
    {
        bool can = true;
        List<DateTime> registeredNotifications = GetRegisteredNotificationsTimes();
        if (registeredNotifications != null)
        {
            foreach (DateTime reg in registeredNotifications)
            {
                double minutesApart = Math.Abs((requestedTime - reg).TotalMinutes);
                

                Debug.Log("Diff: " + minutesApart);

                // The test is strict, so a gap of exactly 29 minutes is allowed.
                if (minutesApart < 29)
                {
                    Debug.Log("Date < 30min founded, cant register:" + reg + " >> " + requestedTime + " >> diffAbs: " + minutesApart);
                    can = false;
                    break;
                }
            }
        }

        return can;
    }

    public static void CreateLocalNotification(int id, double minutesFromNow, string notificationText, string imageUrl = "")
    {
        if (!UserManager.notificationsEnabled)
        {

            Debug.Log("Notifications disabled");
            return;
        }

        Debug.Log("Notifications enabled");

        // The spacing check uses this computed time, while the notification's Delay is built again
        // from minutesFromNow.
        DateTime notificationTime = DateTime.Now.AddMinutes(minutesFromNow);


        if (!CanScheduleNotificationOverCloseTime(notificationTime))
        {
            Debug.Log("Cancelling notification schedule due close time from other one");
            return;
        }

        Debug.Log("LocalNotification scheduled at: " + notificationTime);

        // Save also internally on playerprefs , no API on Simple Android!
        AddNewNotificationTime(notificationTime);
        // The per-id key holds the exact text appended to the list, so a cancel can remove that
        // entry by string match.
        PlayerPrefs.SetString("notificationDate_" + id, CustomUtils.GetDateOnStringFormat(notificationTime));

        var notificationParams = new NotificationParams
        {
            Id = id,
            Delay = TimeSpan.FromMinutes(minutesFromNow),
            Title = "Word Farm Animal Kingdom",
            Message = notificationText,
            Ticker = "Ticker",
            Sound = true,
            Vibrate = true,
            Light = true,
            SmallIcon = NotificationIcon.Clock,
            SmallIconColor = new Color(0,.5f,0),
            LargeIcon = "app_icon"
        };

        NotificationManager.SendCustom(notificationParams);
    }

    public static void CancelNotification(int id)
    {
        // The cancelled time leaves the saved list, so it no longer blocks a close schedule.
        if (PlayerPrefs.HasKey("notificationDate_" + id))
        {
            // Replace removes every match of that formatted time plus its comma; the per-id key
            // itself stays stored.
            PlayerPrefs.SetString("notificationsDates", PlayerPrefs.GetString("notificationsDates", string.Empty).Replace(PlayerPrefs.GetString("notificationDate_" + id) + ",", string.Empty));
        }
        NotificationManager.Cancel(id);
    }

    public static void CancelAllNotifications()
    {
        // Only the spacing list is cleared; per-id keys remain.
        PlayerPrefs.SetString("notificationsDates", string.Empty);
        NotificationManager.CancelAll();
    }

    public static void Initialize()
    {
    }
}
