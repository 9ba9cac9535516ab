// Stand-in for the AppMetrica analytics SDK (global namespace): events are only written to the log.
using System.Collections.Generic;
using UnityEngine;

public class AppMetrica
{
    private static readonly AppMetrica instance = new AppMetrica();

    private AppMetrica()
    {
    }

    public static AppMetrica Instance
    {
        get
        {
            return instance;
        }
    }

    public void ReportEvent(string message, Dictionary<string, object> parameters)
    {
        List<string> parts = new List<string>();
        if (parameters != null)
        {
            foreach (KeyValuePair<string, object> pair in parameters)
            {
                parts.Add(pair.Key + " = " + pair.Value);
            }
        }
        Debug.Log("AppMetrica stand-in: event " + message + " {" + string.Join(", ", parts) + "}");
    }
}
