namespace MellaVia.Engine
{
    /// <summary>
    /// The database field TypeItem holds the 1-based position here: 1 Corpse ... 6 Quest.
    /// </summary>
    public enum ItemType
    {
        Corpse,
        WeaponMain,
        WeaponSecond,
        Misc,
        Armor,
        Quest
    }
}
