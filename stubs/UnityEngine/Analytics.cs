// Stand-in for UnityEngine.Analytics: a custom event is logged to the console instead of sent.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Debug.Log("Analytics " + customEventName + ": " + string.Join(", ", eventData.Select(pair => pair.Key + "=" + pair.Value)));
        }
    }
}
