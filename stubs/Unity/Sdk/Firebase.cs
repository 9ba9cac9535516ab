// Stand-in for Firebase Analytics (Firebase.Analytics): events are only written to the log.
using UnityEngine;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name, string parameterName, string parameterValue)
        {
            Debug.Log("Firebase stand-in: event " + name + " (" + parameterName + " = " + parameterValue + ")");
        }

        public static void LogEvent(string name, string parameterName, int parameterValue)
        {
            Debug.Log("Firebase stand-in: event " + name + " (" + parameterName + " = " + parameterValue + ")");
        }
    }
}
