namespace MellaVia.Engine
{
    /// <summary>
    /// Values of Case.CaseState.
    /// </summary>
    public static class CaseStates
    {
        public const int Resloved = 1;
        public const int Broken = 2;
    }
}
