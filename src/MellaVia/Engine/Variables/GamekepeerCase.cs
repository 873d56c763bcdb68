namespace MellaVia.Engine.Variables
{
    /// <summary>
    /// Flags for one interrogation case; the conditions named in the member comments are not
    /// checked by this class.
    /// </summary>
    public class GamekepeerCase
    {
        #region Fields
        /// <summary>
        /// Egort plays with us couse we didnt kill him in tut
        /// </summary>
        public bool IsConfessionAchieved;

        /// <summary>
        /// zero eyes_state
        /// </summary>
        public bool IsVictimBlind;

        /// <summary>
        /// hp = 0 and no_breathing
        /// </summary>
        public bool IsVictimDead;

        /// <summary>
        /// the only one armor with major damage reduction
        /// hand_right
        /// </summary>
        public bool IsVictimHandCutOff;

        /// <summary>
        /// mental = 0
        /// </summary>
        public bool IsVictimInsane;

        #endregion
    }
}
