/*
 * Runs a one-shot check at startup. It asks whether a notification 60 minutes from now can be
 * scheduled, registers that time, then asks again so the two logged answers can be compared.
 */
using UnityEngine;
using System;


public class TestNotificationDates : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
		LocalNotificationsManager.Initialize ();
		LocalNotificationsManager.GetRegisteredNotificationsTimes ();
		DateTime testDate = DateTime.Now.AddMinutes (60);
		bool canSchedule = LocalNotificationsManager.CanScheduleNotificationOverCloseTime (testDate);
		Debug.Log ("can schedule: " + canSchedule);
		LocalNotificationsManager.AddNewNotificationTime (testDate);
		LocalNotificationsManager.GetRegisteredNotificationsTimes ();
		canSchedule = LocalNotificationsManager.CanScheduleNotificationOverCloseTime (testDate);
		Debug.Log ("can schedule: " + canSchedule);
	}
	
}
