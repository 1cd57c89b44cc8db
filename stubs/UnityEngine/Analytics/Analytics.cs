// Stand-in for the engine's analytics service: a custom event is printed with its values.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Debug.Log("analytics: " + customEventName + " " + string.Join(", ", eventData.Select(d => d.Key + "=" + d.Value)));
        }
    }
}
