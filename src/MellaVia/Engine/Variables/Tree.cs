namespace MellaVia.Engine.Variables
{
    // The database field Tree holds the 0-based position here: 0 Neutral ... 6 Sociopathy.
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
