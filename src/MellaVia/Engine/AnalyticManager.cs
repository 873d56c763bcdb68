using System.Collections.Generic;

namespace MellaVia.Engine
{
    /// <summary>
    /// Sends game events to the analytics service under the names of AnalyticEventName.
    /// </summary>
    public class AnalyticManager : PersistentSingleton<AnalyticManager>
    {
        public enum AnalyticEventName
        {
            game_over,
            UnlockSkill,
            Plot,
            BattleClose,
            TORTURE_END_TORTURE,
            TORTURE_HELPER_DO_ACTION,
            TORTURE_VICTIM_ANSWER_QUESTION,
            TORTURE_VICTIM_TRAUMA,
            TORTURE_DO_ACTION
        }

        public void InitEvents()
        {
            // The analytics stand-in needs no session setup.
        }

        public void ReportCustomEvent(AnalyticEventName eventName, Dictionary<string, object> data)
        {
            UnityEngine.Analytics.Analytics.CustomEvent(eventName.ToString(), data);
        }
    }
}
