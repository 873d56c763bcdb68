/*
 * Holds the hero's state: experience, money, inventory, skill tables, and three current stats
 * whose setters clamp each value between 0 and a maximum kept in max. Nested value classes group
 * related numbers: Internals for health, mental and stamina amounts, Torture for torture costs,
 * damage and coefficients, and BattleVariables for attack and armor values. Each starts with
 * amounts at 0 and coefficients at 1, so combining with a fresh instance changes no amount or
 * coefficient. Add writes into its first argument, while Sum and AddBattleVariables build a new
 * instance. max must be assigned before any stat is set, because every setter reads it.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace MellaVia.Engine.Variables
{
    /// <summary>
    /// Hold character`s data
    /// </summary>
    public class Character
    {
        #region Fields

        // Данные опыта персонажа
        public int Experience;

        /// <summary>
        /// This class gives the field no initial value, so it starts null. Any assignment to
        /// Health, Sanity or Stamina before it is set throws a NullReferenceException.
        /// </summary>
        public Internals max;					// Максимальные значения показателей здоровья, ментального здоровья, выносливости

        /// <summary>
        /// Within this class, only the Health setter writes this value.
        /// </summary>
        private int health;				// Здоровье

        private int sanity;				// Ментальное здоровья

        /// <summary>
        /// Within this class, only the Stamina setter writes this value.
        /// </summary>
        private int stamina;

        public int money;

        public int relative; // Родовые

        public int penalty; // Штраф

        public Internals restore;

        public Internals armor; // Броня

        public BattleVariables battleVariables;

        /// <summary>
        /// Starts null like the other object fields. The Torture helpers that change their first
        /// argument modify this object directly when it is passed first.
        /// </summary>
        public Torture tortureVariables;
        
        

        public string name; // имя основного героя

        public string techicalName; // Технические имя основного героя

        /// <summary>
        /// Skill tables keyed by Skill. This class creates neither dictionary, so both are null
        /// until assigned.
        /// </summary>
        public Dictionary<Skill, bool> skillsHave;

        public Dictionary<Skill, bool> skillsActive;

        public Assistant assistant; // Помощница

        public Inventory inventory; 

        public Skill skillSumVariables;

        internal MapElement locationCurrent;
        #endregion

        #region Property

        /// <summary>
        /// Здоровье не может быть больше максимального
        /// </summary>
        public int Health
        {
            get
            {
                return this.health;
            }

            set
            {
                // The upper check comes first and uses >=, so a value equal to the maximum also
                // lands here and logs an error. With max.Health at 100, setting 120 stores 100.
                if (value >= this.max.Health)
                {
                    // The message shows the health held before this assignment and the maximum,
                    // not the value being assigned.
                    Debug.LogError("health -" + health + " MaxHealth - "+ max.Health);
                    health = max.Health;
                }
                else
                {
                    // Any value at or below zero, including 0 itself, is stored as 0 and logged;
                    // for example, -5 becomes 0.
                    if (value <= 0)
                    {
                        Debug.LogError("health = 0");
                        health = 0;

                    }
                    else
                    {
                        // Only values strictly between 0 and max.Health are stored unchanged.
                        health = value;
                    }
                }
            }
        }



        /// <summary>
        /// Ментальное здоровья не может быть выше максимального
        /// </summary>
        public int Sanity
        {
            get
            {
                return this.sanity;
            }

            set
            {
                // Clamps the same way as Health, against max.Mental, but without logging. With
                // max.Mental at 50, 70 becomes 50, -3 becomes 0 and 20 stays 20. Because the upper
                // check runs first, if max.Mental is 0, every value from 0 up is stored as 0.
                if (value >= this.max.Mental)
                {
                    this.sanity = this.max.Mental;
                }
                else
                {
                    if (value <= 0)
                    {
                        this.sanity = 0;
                    }
                    else
                    {
                        this.sanity = value;
                    }
                }
            }
        }

        /// <summary>
        /// Выносливоcть не может быть выше максимального
        /// </summary>
        public int Stamina
        {
            get
            {
                return this.stamina;
            }

            set
            {
                // Clamps against max.Stamina in the same silent way as Sanity.
                if (value >= this.max.Stamina)
                {
                    this.stamina = this.max.Stamina;
                }
                else
                {
                    if (value <= 0)
                    {
                        this.stamina = 0;
                    }
                    else
                    {
                        this.stamina = value;
                    }
                }
            }
        }
        #endregion

        #region Character Classes

        /// <summary>
        /// Обозначает базу для всех значений здоровья
        /// от него будем брать рачёт урона от выстрелов и т.д.
        /// </summary>
        public class Internals
        {
            public int Health;

            public int Mental;

            public int Stamina;

            /// <summary>
            /// These multipliers stack by multiplication in Add and Sum, unlike the three amounts
            /// above, which are summed.
            /// </summary>
            public float MentalKoeff;
            public float HealthKoeff;
            public float StaminaKoeff;

            /// <summary>
            /// Конструктор
            /// </summary>
            public Internals()
            {
                this.Health = 0;

                this.Mental = 0;

                this.Stamina = 0;

                MentalKoeff = 1;

                HealthKoeff = 1;

                StaminaKoeff = 1;
            }

            /// <summary>
            /// Merges secondT into firstT in place and returns firstT, so the caller's first object
            /// changes. For example, Health 10 and 5 give 15, and HealthKoeff 1.2 and 0.5 give 0.6.
            /// </summary>
            public static Internals Add(Internals firstT, Internals secondT)
            {
                firstT.Health += secondT.Health;

                firstT.Mental += secondT.Mental;

                firstT.Stamina += secondT.Stamina;

                firstT.HealthKoeff *= secondT.HealthKoeff;

                firstT.MentalKoeff *= secondT.MentalKoeff;

                firstT.StaminaKoeff *= secondT.StaminaKoeff;

                return firstT;
            }

            /// <summary>
            /// Uses the same arithmetic as Add but writes into a new Internals, leaving both inputs
            /// unchanged.
            /// </summary>
            public static Internals Sum(Internals firstT, Internals secondT)
            {
                // Every field of newT is assigned from the inputs below, so none keeps its
                // constructor default.
                var newT = new Internals();

                newT.Health = firstT.Health + secondT.Health;

                newT.Mental = firstT.Mental + secondT.Mental;

                newT.Stamina = firstT.Stamina + secondT.Stamina;

                newT.HealthKoeff = firstT.HealthKoeff * secondT.HealthKoeff;

                newT.MentalKoeff = firstT.MentalKoeff * secondT.MentalKoeff;

                newT.StaminaKoeff = firstT.StaminaKoeff * secondT.StaminaKoeff;

                return newT;

            }
        }

        /// <summary>
        /// Torture costs, victim damage and healing amounts, each paired with a Koeff multiplier,
        /// plus two flags. The extension methods in ExtensionMehods copy, combine and load these
        /// same fields, so a field added here needs matching lines there.
        /// </summary>
        public class Torture
        {
            public int StaminaCost;

            public int StaminaHealing;

            public int SanityCost;

            public int VictimHealthInstantDamage;

            public int VictimMentalInstantDamage;

            public int VictimHealthDamageOverTime;

            public int VictimMentalDamageOverTime;

            public int TimeCost;

            public int TimeMax;

            public bool isTired;

            public bool beNaughty;

            public float SanityCostKoeff;

            public int VictimHealthHealing;

            public int VictimMentalHealing;

            public float StaminaCostKoeff;

            public float StaminaHealingKoeff;

            public float VictimHealthInstantDamageKoeff;

            public float VictimMentalInstantDamageKoeff;

            public float VictimHealthDamageOverTimeKoeff;

            public float VictimMentalDamageOverTimeKoeff;

            public float TimeCostKoeff;

            public float TimeMaxKoeff;

            public float VictimHealthHealingKoeff;

            public float VictimMentalHealingKoeff;

            /// <summary>
            /// Amounts start at 0 and every Koeff at 1, while both flags start true. Combining with
            /// a fresh instance therefore keeps amounts and coefficients but sets both flags to
            /// true.
            /// </summary>
            public Torture()
            {
                this.StaminaCost = 0;

                this.StaminaHealing = 0;

                this.SanityCost = 0;

                this.SanityCostKoeff = 1;

                this.VictimHealthInstantDamage = 0;

                this.VictimMentalInstantDamage = 0;

                this.VictimHealthDamageOverTime = 0;

                this.VictimMentalDamageOverTime = 0;

                this.TimeCost = 0;

                this.TimeMax = 0;

                isTired = true;

                beNaughty = true;

                VictimHealthHealing = 0;

                VictimMentalHealing = 0;

                StaminaCostKoeff = 1;

                StaminaHealingKoeff = 1;

                VictimHealthInstantDamageKoeff = 1;

                VictimMentalInstantDamageKoeff = 1;

                VictimHealthDamageOverTimeKoeff = 1;

                VictimMentalDamageOverTimeKoeff = 1;

                TimeCostKoeff = 1;

                TimeMaxKoeff = 1;

                VictimHealthHealingKoeff = 1;

                VictimMentalHealingKoeff = 1;
            }

            /// <summary>
            /// Static form of the in-place combine: firstT is changed and returned, with amounts
            /// summed and Koeff values multiplied. For example, TimeCost 2 and 3 give 5, while
            /// TimeCostKoeff 0.5 and 0.5 give 0.25.
            /// </summary>
            public static Torture Add(Torture firstT, Torture secondT)
            {

                firstT.StaminaCost += secondT.StaminaCost;
                
                firstT.StaminaHealing += secondT.StaminaHealing;
                
                firstT.SanityCost += secondT.SanityCost;
                
                firstT.SanityCostKoeff *= secondT.SanityCostKoeff;

                firstT.VictimHealthInstantDamage += secondT.VictimHealthInstantDamage;
                
                firstT.VictimMentalInstantDamage += secondT.VictimMentalInstantDamage;
                
                firstT.VictimHealthDamageOverTime += secondT.VictimHealthDamageOverTime;
                
                firstT.VictimMentalDamageOverTime += secondT.VictimMentalDamageOverTime;

                firstT.TimeCost += secondT.TimeCost;
                
                firstT.TimeMax += secondT.TimeMax;

                // Flags are overwritten rather than combined, so secondT decides them.
                firstT.isTired = secondT.isTired;
                
                firstT.beNaughty = secondT.beNaughty;

                firstT.VictimHealthHealing += secondT.VictimHealthHealing;
                
                firstT.VictimMentalHealing += secondT.VictimMentalHealing;

                firstT.StaminaCostKoeff *= secondT.StaminaCostKoeff;
                
                firstT.StaminaHealingKoeff *= secondT.StaminaHealingKoeff;
                
                firstT.VictimHealthInstantDamageKoeff *= secondT.VictimHealthInstantDamageKoeff;
                
                firstT.VictimMentalInstantDamageKoeff *= secondT.VictimMentalInstantDamageKoeff;
                
                firstT.VictimHealthDamageOverTimeKoeff *= secondT.VictimHealthDamageOverTimeKoeff;
                
                firstT.VictimMentalDamageOverTimeKoeff *= secondT.VictimMentalDamageOverTimeKoeff;
                
                firstT.TimeCostKoeff *= secondT.TimeCostKoeff;
                
                firstT.TimeMaxKoeff *= secondT.TimeMaxKoeff;
                
                firstT.VictimHealthHealingKoeff *= secondT.VictimHealthHealingKoeff;
                
                firstT.VictimMentalHealingKoeff *= secondT.VictimMentalHealingKoeff;

                return firstT;
            }

            /// <summary>
            /// Builds a new Torture with the same rules as Add, leaving both inputs unchanged.
            /// </summary>
            public static Torture Sum(Torture firstT, Torture secondT)
            {
                // Every field of newT is assigned from the inputs below, so the constructor
                // defaults do not survive.
                var newT = new Torture();

                newT.StaminaCost = firstT.StaminaCost + secondT.StaminaCost;

                newT.StaminaHealing = firstT.StaminaHealing + secondT.StaminaHealing;

                newT.SanityCost = firstT.SanityCost + secondT.SanityCost;

                newT.VictimHealthInstantDamage = firstT.VictimHealthInstantDamage + secondT.VictimHealthInstantDamage;

                newT.VictimMentalInstantDamage = firstT.VictimMentalInstantDamage + secondT.VictimMentalInstantDamage;

                newT.VictimHealthDamageOverTime = firstT.VictimHealthDamageOverTime + secondT.VictimHealthDamageOverTime;

                newT.VictimMentalDamageOverTime = firstT.VictimMentalDamageOverTime + secondT.VictimMentalDamageOverTime;

                newT.TimeCost = firstT.TimeCost + secondT.TimeCost;

                newT.TimeMax = firstT.TimeMax + secondT.TimeMax;

                // isTired and beNaughty come from secondT alone and ignore firstT entirely.
                newT.isTired = secondT.isTired;

                newT.beNaughty = secondT.beNaughty;

                // Coefficients multiply, so summing two records that each have SanityCostKoeff 2
                // gives 4, not 3.
                newT.SanityCostKoeff = firstT.SanityCostKoeff * secondT.SanityCostKoeff;

                newT.VictimHealthHealing = firstT.VictimHealthHealing + secondT.VictimHealthHealing;

                newT.VictimMentalHealing = firstT.VictimMentalHealing + secondT.VictimMentalHealing;

                newT.StaminaCostKoeff = firstT.StaminaCostKoeff * secondT.StaminaCostKoeff;

                newT.StaminaHealingKoeff = firstT.StaminaHealingKoeff * secondT.StaminaHealingKoeff;

                newT.VictimHealthInstantDamageKoeff = firstT.VictimHealthInstantDamageKoeff * secondT.VictimHealthInstantDamageKoeff;

                newT.VictimMentalInstantDamageKoeff = firstT.VictimMentalInstantDamageKoeff * secondT.VictimMentalInstantDamageKoeff;

                newT.VictimHealthDamageOverTimeKoeff = firstT.VictimHealthDamageOverTimeKoeff * secondT.VictimHealthDamageOverTimeKoeff;

                newT.VictimMentalDamageOverTimeKoeff = firstT.VictimMentalDamageOverTimeKoeff * secondT.VictimMentalDamageOverTimeKoeff;

                newT.TimeCostKoeff = firstT.TimeCostKoeff * secondT.TimeCostKoeff;

                newT.TimeMaxKoeff = firstT.TimeMaxKoeff * secondT.TimeMaxKoeff;

                newT.VictimHealthHealingKoeff = firstT.VictimHealthHealingKoeff * secondT.VictimHealthHealingKoeff;

                newT.VictimMentalHealingKoeff = firstT.VictimMentalHealingKoeff * secondT.VictimMentalHealingKoeff;

                return newT;
            }
        }

        /// <summary>
        /// This is the only nested class here marked Serializable, which lets Unity and .NET
        /// serialization store its public fields.
        /// </summary>
        [Serializable]
        public class BattleVariables
        {
            public int intimidationAttack;

            public int mentalAttack;

            public int physicMeleeAttack;

            public int physicAttack;

            public int intimidationTriumphAttack;

            public int mentalTriumphAttack;

            public int physicMeleeTriumphAttack;

            public int physicTriumphAttack;

            public int penalty;

            public int intimidationArmor;

            public int mentalArmor;

            public int physicMeleeArmor;

            public int physicArmor;

            /// <summary>
            /// Starts at 1 so that combining with a fresh instance leaves the multiplier unchanged.
            /// </summary>
            public float penaltyKoeff = 1;

            /// <summary>
            /// Returns a new instance despite the name. Flat values add up and penaltyKoeff
            /// multiplies, e.g. 1.5 and 2 give 3.
            /// </summary>
            public static BattleVariables AddBattleVariables(BattleVariables firstBV, BattleVariables secondBV)
            {
                var newBV = new BattleVariables();

                newBV.intimidationAttack = firstBV.intimidationAttack + secondBV.intimidationAttack;

                newBV.mentalAttack = firstBV.mentalAttack + secondBV.mentalAttack;

                newBV.physicMeleeAttack = firstBV.physicMeleeAttack + secondBV.physicMeleeAttack;

                newBV.physicAttack = firstBV.physicAttack + secondBV.physicAttack;

                newBV.intimidationTriumphAttack = firstBV.intimidationTriumphAttack + secondBV.intimidationTriumphAttack;

                newBV.mentalTriumphAttack = firstBV.mentalTriumphAttack + secondBV.mentalTriumphAttack;

                newBV.physicMeleeTriumphAttack = firstBV.physicMeleeTriumphAttack + secondBV.physicMeleeTriumphAttack;

                newBV.physicTriumphAttack = firstBV.physicTriumphAttack + secondBV.physicTriumphAttack;

                // penalty is a flat value and is summed like the attacks and armor, while
                // penaltyKoeff below is the only multiplied field.
                newBV.penalty = firstBV.penalty + secondBV.penalty;

                newBV.intimidationArmor = firstBV.intimidationArmor + secondBV.intimidationArmor;

                newBV.mentalArmor = firstBV.mentalArmor + secondBV.mentalArmor;

                newBV.physicMeleeArmor = firstBV.physicMeleeArmor + secondBV.physicMeleeArmor;

                newBV.physicArmor = firstBV.physicArmor + secondBV.physicArmor;

                newBV.penaltyKoeff = firstBV.penaltyKoeff * secondBV.penaltyKoeff;

                return newBV;
            }
        }
        #endregion
    }
}
