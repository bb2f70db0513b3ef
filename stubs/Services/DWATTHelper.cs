// Stand-in for the analytics service (DWATTHelper); plain replacement: events are only logged to standard error.
using UnityEngine;

namespace PriveLio
{
    public static class DWATTHelper
    {
        public static void startStageEvent(string stageName)
        {
            Debug.Log("DWATTHelper.startStageEvent " + stageName);
        }

        public static void endStageEvent(bool success, int starCount)
        {
            Debug.Log("DWATTHelper.endStageEvent " + success + " " + starCount);
        }

        public static void logEvent(string eventName, params object[] args)
        {
            Debug.Log("DWATTHelper.logEvent " + eventName + " " + string.Join(", ", args ?? new object[0]));
        }
    }
}
