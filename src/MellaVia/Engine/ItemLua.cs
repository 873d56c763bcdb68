using System;
using System.Collections.Generic;
using MellaVia.Engine.Variables;
using static MellaVia.Engine.Variables.Character;
using Object = UnityEngine.Object;
using PixelCrushers.DialogueSystem;

namespace MellaVia.Engine
{
    /// <summary>
    /// Базовый класс для создания предметов.
    /// </summary>
    public class ItemLua : Item
    {
        public string Name;
        public string technicalName;
        public bool isUnique;
        public string Pictures;
        public string Description;
        public Cell.TypeOutfit Cell;
        public ItemType Type;

        public Internals max;
        public Internals restore;
        public Internals grestore;
        public Internals armor;
        public BattleVariables battle;
        public Torture torture;
        public TortureChamberManager.DOTinfo dotinfo;
    }

    /// <summary>
    /// Класс для создания квестовых предметов.
    /// </summary>
    public class QuestItem : ItemLua
    {
    }

    /// <summary>
    /// Класс для создания разных остальных предметов.
    /// </summary>
    public class Misc : ItemLua
    {
    }

    /// <summary>
    /// Класс для создания экипировки игрока для боя.
    /// </summary>
    public class Armor : ItemLua
    {
    }

    /// <summary>
    /// Класс для создания оружия.
    /// </summary>
    public class Weapon : ItemLua
    {

    }


    /// <summary>
    /// Класс для создания предметова использования (таблетки, медикаменты).
    /// </summary>
    public class Consumable : ItemLua
    {
    }

    /// <summary>
    /// Holds the hero's equipped weapons, armor, consumables and backpack. Only consumables is
    /// created here; the other lists start null.
    /// </summary>
    public class Inventory
    {
        public List<Consumable> consumables = new List<Consumable>();

        public List<Consumable> consumablesApplied;

        public Weapon weaponMain;
        public Weapon weaponSecond;

        public Armor armor;

        public List<ItemLua> backpack;
    }

    /// <summary>
    /// Класс для создания частей тела типа трупа.
    /// </summary>
    public class Corpse : ItemLua
    {
        public int durability;
        public int GreaseCount;

        public List<CorpsePart> corpsepart;
        /// <summary>
        /// Each flag matches the corpse part at the same index in corpsepart.
        /// </summary>
        public List<bool> isCorpsePartUsed;

        internal int imageType;
    }

    /// <summary>
    /// Класс для создания частей тела типа трупа.
    /// </summary>
    public class CorpsePart
    {
        public string Name;
        public string technicalName;
        public int price;

        public int health;
        public int sanity;
        public int stamina;

        public Skill skillCondition;

        public string Additem;
        public int relative;

        public int penalty;

        public Internals max;
        public Internals restore;
        public Internals grestore;
        public Internals armor;
        public BattleVariables battle;
        public Torture torture;
        public TortureChamberManager.DOTinfo dotinfo;
    }

    /// <summary>
    /// The lists are read by position, so the flags and counts at index i belong to corpses[i].
    /// </summary>
    public class Basement
    {
        public List<Corpse> corpses;
        public List<bool> isCorpseHave;
        public List<int> CorpseCount;
        public List<bool> isCorpsePushcart;
        public CorpsePart sumCorpsePart;
    }

    public class Pushcart
    {
        public Corpse corpse;
    }

    public class Skill : ItemLua
    {
        public int exp;
        public Tree tree;
        public int rank;
    }

    public class HouseUpgrade : Skill
    {
    }

    /// <summary>
    /// isHouseUpgradesHave[i] belongs to houseUpgrades[i].
    /// </summary>
    public class House
    {
        public List<HouseUpgrade> houseUpgrades;
        public List<bool> isHouseUpgradesHave;
        public HouseUpgrade sumHouseUpgrade;
    }
}
