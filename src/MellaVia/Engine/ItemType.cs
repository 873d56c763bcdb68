namespace MellaVia.Engine
{
    // The database field TypeItem holds the 1-based position here: 1 Corpse ... 6 Quest.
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
