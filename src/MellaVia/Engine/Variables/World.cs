using MellaVia.Engine.Variables;


namespace MellaVia.Engine.Variables
{
    /// <summary>
    ///  Содержит статусы, определяющие состояние мира, который изменил герой
    /// </summary>
    public class World
    {
        #region Fields

        /// <summary>
        /// Raw totals with no range checks; changes come from other code.
        /// </summary>
        public int ChaosLevel;

        public int Conscience;

        public int DayNumber;

        public int Politics;

        public int Worldview;

        #endregion
    }
}
