/*
 * Two story flags about the father, both false until set.
 */
namespace MellaVia.Engine.Variables
{
    public class FatherClass
    {
        #region Fields

        public bool IsFatherBait;

        public bool IsVoiceOfAccuserKnown;

        #endregion
    }
}
