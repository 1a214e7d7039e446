// Stand-in for the Google Analytics plug-in: LogEvent only logs the event.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        Debug.Log("Analytics event: " + eventCategory + " " + eventAction + " " + eventLabel + " " + value);
    }
}
