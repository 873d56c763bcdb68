/*
 * Keeps an assistant's stats in serializable containers for battle, torture, restore and armor.
 * Each container has three layers: a base value, a value for the assistant's level, and a special
 * bonus. Each GetEffective method combines base with level first, then combines that result with
 * the special bonus, using the AddBattleVariables or Sum helper of the matching type. CanPersuade
 * is worked out from the effective battle stats, not kept as its own setting.
 */
using System;
using static MellaVia.Engine.Variables.Character;
using UnityEngine;

namespace MellaVia.Engine
{
    
    [Serializable]
    public class Assistant
    {
        public string Name;
        public string TechnicalName;
        public int TrustLevel;
        public int Level;
        public Weapon Weapon;
        public Armor Armor;
        public TortureChamberManager.DOTinfo dotinfo;
        /// <summary>
        /// Only holds the last computed result, so Unity can serialize it; both accessors overwrite
        /// it with a fresh value.
        /// </summary>
        [SerializeField] private bool _canPersuade;

        public bool CanPersuade
        {
            get
            {
                // True only when the combined mentalAttack of all three battle layers is above
                // zero; a total of zero or below gives false.
                _canPersuade = GetEffectiveBattle().mentalAttack > 0;
                return _canPersuade;
            }
            set
            {
                // The assigned value is ignored; setting false while effective mentalAttack is
                // positive still stores true.
                _canPersuade = GetEffectiveBattle().mentalAttack > 0;
            }
        }
            
        /// <summary>
        /// Unlike the other containers it has no initializer, so it must be assigned, for example
        /// by deserialization, before GetEffectiveTorture reads its layers.
        /// </summary>
        public TortureStats tortureStats;
        public RestoreStats RestoreStats = new RestoreStats();
        public ArmorStats ArmorStats = new ArmorStats();
        public BattleStats BattleStats = new BattleStats();
        
        public BattleVariables GetEffectiveBattle()
        {
            var nonSpecialBonusBattle = BattleVariables.AddBattleVariables(
                BattleStats.BattleBase,
                BattleStats.BattleAssistantLevel);
                return BattleVariables.AddBattleVariables(nonSpecialBonusBattle, BattleStats.BattleSpecialBonus);
        }

        public Torture GetEffectiveTorture()
        {
            
            var nonSpecialBonusTorture = Torture.Sum(
                tortureStats.TortureBase,
                tortureStats.TortureAssistantLevel);
            return Torture.Sum(nonSpecialBonusTorture, tortureStats.TortureSpecialBonus);
        }
        
        public Internals GetEffectiveRestore()
        {
            var nonSpecialBonusRestore = Internals.Sum(
                RestoreStats.RestoreBase,
                RestoreStats.RestoreAssistantLevel);
            return Internals.Sum(nonSpecialBonusRestore, RestoreStats.RestoreSpecialBonus);
            
        }
        
        public Internals GetEffectiveArmor()
        {
            var nonSpecialBonusArmor = Internals.Sum(
                ArmorStats.ArmorBase,
                ArmorStats.ArmorAssistantLevel);
            return Internals.Sum(nonSpecialBonusArmor, ArmorStats.ArmorSpecialBonus);
            
        }
    }
    [Serializable]
    public class BattleStats
    {
        public BattleVariables BattleBase = new BattleVariables();
        public BattleVariables BattleAssistantLevel = new BattleVariables();
        public BattleVariables BattleSpecialBonus = new BattleVariables();
    }
    
    [Serializable]
    public class TortureStats
    {
        public Torture TortureBase = new Torture();
        public Torture TortureAssistantLevel = new Torture();
        public Torture TortureSpecialBonus = new Torture();
    }
    [Serializable]
    public class RestoreStats
    {
        public Internals RestoreBase = new Internals();
        public Internals RestoreAssistantLevel = new Internals();
        public Internals RestoreSpecialBonus = new Internals();
    }
    /// <summary>
    /// Armor and restore share the Internals type but are kept as separate layers and summed
    /// independently.
    /// </summary>
    [Serializable]
    public class ArmorStats
    {
        public Internals ArmorBase = new Internals();
        public Internals ArmorAssistantLevel = new Internals();
        public Internals ArmorSpecialBonus = new Internals();
    }
}
