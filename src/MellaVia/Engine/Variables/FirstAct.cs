/*
 * First-act story state: a disease progression counter and seven flags, all starting at 0 or false
 * because the class sets no initial values.
 */
namespace MellaVia.Engine.Variables
{
    /// <summary>
    /// Параметры затрагивающиеся на протяжении первого акта
    /// </summary>
    public class FirstAct
    {
        public int DiseaseProgression;

        public bool IsAssistantHaveDeal;

        public bool IsCharacterDiseased;

        public bool IsDogInjured;

        public bool IsDogInPit;

        public bool IsGamekeeperBait;

        public bool IsGamekeeperBuried;

        public bool IsHouseSold;
    }
}
