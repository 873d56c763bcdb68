// Stand-in for Unity Analytics (not the real service): a custom event is only logged.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Debug.Log("[analytics] " + customEventName + (eventData == null ? "" : " " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value))));
        }
    }
}
