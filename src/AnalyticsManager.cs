/*
 * Sends one named event with at most one key/value parameter to Firebase Analytics and, when an
 * AppMetrica instance exists, to AppMetrica too, logging each report to the Unity console first.
 * The string and int overloads differ only in the value type, and both wrap the pair with
 * GetEventDictionary for AppMetrica.
 */
using Firebase.Analytics;
using UnityEngine;
using System.Collections.Generic;

public class AnalyticsManager : MonoBehaviour
{
    public static void ReportEvent(string eventName, string eventParameterKey = "", string eventParameterValue = "")
    {
        Debug.Log("Reporting event: " + eventName + " > " + eventParameterKey + " > " + eventParameterValue);
        FirebaseAnalytics.LogEvent(eventName, eventParameterKey, eventParameterValue);

        // A null AppMetrica singleton only skips that service; the Firebase event has already been
        // logged.
        if (AppMetrica.Instance != null)
        {
            AppMetrica.Instance.ReportEvent(eventName, GetEventDictionary(eventParameterKey, eventParameterValue));
        }
    }

    public static void ReportEvent(string eventName, string eventParameterKey = "", int eventParameterValue = 0)
    {
        Debug.Log("Reporting event: " + eventName + " > " + eventParameterKey + " > " + eventParameterValue);
        FirebaseAnalytics.LogEvent(eventName, eventParameterKey, eventParameterValue);

        if (AppMetrica.Instance != null)
        {
            AppMetrica.Instance.ReportEvent(eventName, GetEventDictionary(eventParameterKey, eventParameterValue));
        }
    }

    /// <summary>
    /// Builds a one-entry map; Dictionary.Add throws on a null key.
    /// </summary>
    public static Dictionary<string, object> GetEventDictionary(string eventParameterKey, object eventParameterValue)
    {
        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict.Add(eventParameterKey, eventParameterValue);
        return dict;
    }
}
