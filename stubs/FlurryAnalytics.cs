// Stand-in for the Flurry analytics service: each event and its parameters go to the log.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class FlurryAnalytics {
    public static void logEventWithParameters(string eventName, Dictionary<string, string> parameters, bool timed) {
        Debug.Log("[Analytics] " + eventName + " (" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + ")" + (timed ? " timed" : ""));
    }
}
