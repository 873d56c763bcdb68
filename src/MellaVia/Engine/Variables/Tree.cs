namespace MellaVia.Engine.Variables
{
    /// <summary>
    /// The database field Tree holds the 0-based position here: 0 Neutral ... 6 Sociopathy.
    /// </summary>
    public enum Tree
    {
        Neutral,
        Rationalism,
        Mysticism,
        Monarchy,
        Revolution,
        Humanity,
        Sociopathy
    }
}
