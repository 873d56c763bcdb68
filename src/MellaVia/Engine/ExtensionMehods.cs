/*
 * Extension methods that copy, combine and load the numbers of a Torture record and of a
 * damage-over-time info record. Set overwrites every field of the receiver with the other record's
 * values. Add sums the flat amounts, multiplies the Koeff coefficients and takes the two flags
 * from the second record. GetFromBaseItem and GetFromBaseActor fill the receiver from Dialogue
 * System Lua fields of the item or actor with the given name. Each method changes the receiver it
 * is called on and returns it, so calls can be chained, and any other holder of that instance sees
 * the change.
 */
using PixelCrushers.DialogueSystem;

using Torture = MellaVia.Engine.Variables.Character.Torture;

namespace MellaVia.Engine
{
    /// <summary>
    /// Holds only static extension methods, so they are used through calls such as
    /// torture.Add(other) rather than through an instance of this class.
    /// </summary>
    public static class ExtensionMehods
    {
        /// <summary>
        /// Copies all 24 fields of the shown Torture class from secondT into firstT. Afterwards the
        /// two hold equal values but remain separate objects, so changing one later does not touch
        /// the other. A field added to Torture must also be added here, or it will not be copied.
        /// </summary>
        public static Torture Set(this Torture firstT, Torture secondT)
        {

            
                firstT.StaminaCost = secondT.StaminaCost;

                firstT.StaminaHealing = secondT.StaminaHealing;

                firstT.SanityCostKoeff = secondT.SanityCostKoeff;

                firstT.SanityCost = secondT.SanityCost;

                firstT.VictimHealthInstantDamage = secondT.VictimHealthInstantDamage;

                firstT.VictimMentalInstantDamage = secondT.VictimMentalInstantDamage;

                firstT.VictimHealthDamageOverTime = secondT.VictimHealthDamageOverTime;

                firstT.VictimMentalDamageOverTime = secondT.VictimMentalDamageOverTime;

                firstT.TimeCost = secondT.TimeCost;

                firstT.TimeMax = secondT.TimeMax;

                firstT.isTired = secondT.isTired;

                firstT.beNaughty = secondT.beNaughty;

                firstT.VictimHealthHealing = secondT.VictimHealthHealing;

                firstT.VictimMentalHealing = secondT.VictimMentalHealing;

                firstT.StaminaCostKoeff = secondT.StaminaCostKoeff;

                firstT.StaminaHealingKoeff = secondT.StaminaHealingKoeff;

                firstT.VictimHealthInstantDamageKoeff = secondT.VictimHealthInstantDamageKoeff;

                firstT.VictimMentalInstantDamageKoeff = secondT.VictimMentalInstantDamageKoeff;

                firstT.VictimHealthDamageOverTimeKoeff = secondT.VictimHealthDamageOverTimeKoeff;

                firstT.VictimMentalDamageOverTimeKoeff = secondT.VictimMentalDamageOverTimeKoeff;

                firstT.TimeCostKoeff = secondT.TimeCostKoeff;

                firstT.TimeMaxKoeff = secondT.TimeMaxKoeff;

                firstT.VictimHealthHealingKoeff = secondT.VictimHealthHealingKoeff;

                firstT.VictimMentalHealingKoeff = secondT.VictimMentalHealingKoeff;

                // Returns the same instance that was passed in, not a new one.
                return firstT;
            }

        /// <summary>
        /// Combines secondT into firstT in place, with the same rules as Torture.Add: integer
        /// amounts are summed and Koeff values are multiplied. For example, StaminaCost 5 with 3
        /// gives 8, while StaminaCostKoeff 1.5 with 2 gives 3. A fresh Torture has every amount at
        /// 0 and every Koeff at 1, so adding one leaves the amounts and coefficients unchanged.
        /// </summary>
        public static Torture Add(this Torture firstT, Torture secondT)
        {
            firstT.StaminaCost += secondT.StaminaCost;

            firstT.StaminaHealing += secondT.StaminaHealing;

            firstT.SanityCost += secondT.SanityCost;

            firstT.VictimHealthInstantDamage += secondT.VictimHealthInstantDamage;

            firstT.VictimMentalInstantDamage += secondT.VictimMentalInstantDamage;

            firstT.VictimHealthDamageOverTime += secondT.VictimHealthDamageOverTime;

            firstT.VictimMentalDamageOverTime += secondT.VictimMentalDamageOverTime;

            firstT.TimeCost += secondT.TimeCost;

            firstT.TimeMax += secondT.TimeMax;

            // The flags are not combined: firstT simply takes secondT's values, so the last record
            // added decides them.
            firstT.isTired = secondT.isTired;

            firstT.beNaughty = secondT.beNaughty;

            // Coefficients stack by multiplication, so a single 0 in any added record holds the
            // product at 0 from then on.
            firstT.SanityCostKoeff *= secondT.SanityCostKoeff;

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
        /// Loads every Torture field from the Dialogue System item entry named name. Each value is
        /// read as a Lua field whose key is mostly the field name with a Torture prefix. Whole
        /// amounts are read with AsInt, flags with AsBool and coefficients with AsFloat, and each
        /// replaces whatever the receiver held.
        /// </summary>
        public static Torture GetFromBaseItem(this Torture _torture, string name)
        {
            _torture.StaminaCost = DialogueLua.GetItemField(name, "TortureStaminaCost").AsInt;

            _torture.StaminaHealing = DialogueLua.GetItemField(name, "TortureStaminaHealing").AsInt;

            _torture.SanityCost = DialogueLua.GetItemField(name, "TortureSanityCost").AsInt;

            _torture.VictimHealthInstantDamage = DialogueLua.GetItemField(name, "TortureVictimHealthInstantDamage").AsInt;

            _torture.VictimMentalInstantDamage = DialogueLua.GetItemField(name, "TortureVictimMentalInstantDamage").AsInt;

            _torture.VictimHealthDamageOverTime = DialogueLua.GetItemField(name, "TortureVictimHealthDamageOverTime").AsInt;

            _torture.VictimMentalDamageOverTime = DialogueLua.GetItemField(name, "TortureVictimMentalDamageOverTime").AsInt;

            _torture.TimeCost = DialogueLua.GetItemField(name, "TortureTimeCost").AsInt;

            _torture.TimeMax = DialogueLua.GetItemField(name, "TortureTimeMax").AsInt;

            // This key repeats the prefix as TortureTortureisTired, so the database field must be
            // spelled exactly that way to be read.
            _torture.isTired = DialogueLua.GetItemField(name, "TortureTortureisTired").AsBool;

            _torture.beNaughty = DialogueLua.GetItemField(name, "TorturebeNaughty").AsBool;

            // SanityCostKoeff is read from the key TortureSanityKoeff, which does not follow the
            // field-name pattern of the other keys.
            _torture.SanityCostKoeff = DialogueLua.GetItemField(name, "TortureSanityKoeff").AsFloat;

            _torture.VictimHealthHealing = DialogueLua.GetItemField(name, "TortureVictimHealthHealing").AsInt;

            _torture.VictimMentalHealing = DialogueLua.GetItemField(name, "TortureVictimMentalHealing").AsInt;

            _torture.StaminaCostKoeff = DialogueLua.GetItemField(name, "TortureStaminaCostKoeff").AsFloat;

            _torture.StaminaHealingKoeff = DialogueLua.GetItemField(name, "TortureStaminaHealingKoeff").AsFloat;

            _torture.VictimHealthInstantDamageKoeff = DialogueLua.GetItemField(name, "TortureVictimHealthInstantDamageKoeff").AsFloat;

            _torture.VictimMentalInstantDamageKoeff = DialogueLua.GetItemField(name, "TortureVictimMentalInstantDamageKoeff").AsFloat;

            _torture.VictimHealthDamageOverTimeKoeff = DialogueLua.GetItemField(name, "TortureVictimHealthDamageOverTimeKoeff").AsFloat;

            _torture.VictimMentalDamageOverTimeKoeff = DialogueLua.GetItemField(name, "TortureVictimMentalDamageOverTimeKoeff").AsFloat;

            _torture.TimeCostKoeff = DialogueLua.GetItemField(name, "TortureTimeCostKoeff").AsFloat;

            _torture.TimeMaxKoeff = DialogueLua.GetItemField(name, "TortureTimeMaxKoeff").AsFloat;

            _torture.VictimHealthHealingKoeff = DialogueLua.GetItemField(name, "TortureVictimHealthHealingKoeff").AsFloat;

            _torture.VictimMentalHealingKoeff = DialogueLua.GetItemField(name, "TortureVictimMentalHealingKoeff").AsFloat;

            return _torture;
        }

        /// <summary>
        /// Does the same loading as GetFromBaseItem, but reads from the actor entry named name
        /// through GetActorField. The keys are identical, including the two irregular ones, so an
        /// item and an actor use one set of field names.
        /// </summary>
        public static Torture GetFromBaseActor(this Torture _torture, string name)
        {
            _torture.StaminaCost = DialogueLua.GetActorField(name, "TortureStaminaCost").AsInt;

            _torture.StaminaHealing = DialogueLua.GetActorField(name, "TortureStaminaHealing").AsInt;

            _torture.SanityCost = DialogueLua.GetActorField(name, "TortureSanityCost").AsInt;

            _torture.VictimHealthInstantDamage = DialogueLua.GetActorField(name, "TortureVictimHealthInstantDamage").AsInt;

            _torture.VictimMentalInstantDamage = DialogueLua.GetActorField(name, "TortureVictimMentalInstantDamage").AsInt;

            _torture.VictimHealthDamageOverTime = DialogueLua.GetActorField(name, "TortureVictimHealthDamageOverTime").AsInt;

            _torture.VictimMentalDamageOverTime = DialogueLua.GetActorField(name, "TortureVictimMentalDamageOverTime").AsInt;

            _torture.TimeCost = DialogueLua.GetActorField(name, "TortureTimeCost").AsInt;

            _torture.TimeMax = DialogueLua.GetActorField(name, "TortureTimeMax").AsInt;

            _torture.isTired = DialogueLua.GetActorField(name, "TortureTortureisTired").AsBool;

            _torture.beNaughty = DialogueLua.GetActorField(name, "TorturebeNaughty").AsBool;

            _torture.SanityCostKoeff = DialogueLua.GetActorField(name, "TortureSanityKoeff").AsFloat;

            _torture.VictimHealthHealing = DialogueLua.GetActorField(name, "TortureVictimHealthHealing").AsInt;

            _torture.VictimMentalHealing = DialogueLua.GetActorField(name, "TortureVictimMentalHealing").AsInt;

            _torture.StaminaCostKoeff = DialogueLua.GetActorField(name, "TortureStaminaCostKoeff").AsFloat;

            _torture.StaminaHealingKoeff = DialogueLua.GetActorField(name, "TortureStaminaHealingKoeff").AsFloat;

            _torture.VictimHealthInstantDamageKoeff = DialogueLua.GetActorField(name, "TortureVictimHealthInstantDamageKoeff").AsFloat;

            _torture.VictimMentalInstantDamageKoeff = DialogueLua.GetActorField(name, "TortureVictimMentalInstantDamageKoeff").AsFloat;

            _torture.VictimHealthDamageOverTimeKoeff = DialogueLua.GetActorField(name, "TortureVictimHealthDamageOverTimeKoeff").AsFloat;

            _torture.VictimMentalDamageOverTimeKoeff = DialogueLua.GetActorField(name, "TortureVictimMentalDamageOverTimeKoeff").AsFloat;

            _torture.TimeCostKoeff = DialogueLua.GetActorField(name, "TortureTimeCostKoeff").AsFloat;

            _torture.TimeMaxKoeff = DialogueLua.GetActorField(name, "TortureTimeMaxKoeff").AsFloat;

            _torture.VictimHealthHealingKoeff = DialogueLua.GetActorField(name, "TortureVictimHealthHealingKoeff").AsFloat;

            _torture.VictimMentalHealingKoeff = DialogueLua.GetActorField(name, "TortureVictimMentalHealingKoeff").AsFloat;

            return _torture;
        }

        /// <summary>
        /// Fills a damage-over-time info record from the item entry named name. The state is forced
        /// to Info, and health, mental and timeToEnd come from the DoTinfoHealth, DoTinfoMental and
        /// DoTinfoTimeToEnd fields.
        /// </summary>
        public static TortureChamberManager.DOTinfo GetFromBaseItem(this TortureChamberManager.DOTinfo _dotinfo, string name)
        {
            // The state is assigned before the reads, so the record is marked Info whatever the
            // fields contain.
            _dotinfo.state = TortureChamberManager.DOTinfo.State.Info;
            _dotinfo.health = DialogueLua.GetItemField(name, "DoTinfoHealth").AsInt;
            _dotinfo.mental = DialogueLua.GetItemField(name, "DoTinfoMental").AsInt;
            _dotinfo.timeToEnd = DialogueLua.GetItemField(name, "DoTinfoTimeToEnd").AsInt;
            return _dotinfo;
        }
        /// <summary>
        /// Actor-table counterpart of the item loader above, using the same three keys and the same
        /// Info state.
        /// </summary>
        public static TortureChamberManager.DOTinfo GetFromBaseActor(this TortureChamberManager.DOTinfo _dotinfo, string name)
        {
            _dotinfo.state = TortureChamberManager.DOTinfo.State.Info;
            _dotinfo.health = DialogueLua.GetActorField(name, "DoTinfoHealth").AsInt;
            _dotinfo.mental = DialogueLua.GetActorField(name, "DoTinfoMental").AsInt;
            _dotinfo.timeToEnd = DialogueLua.GetActorField(name, "DoTinfoTimeToEnd").AsInt;
            return _dotinfo;
        }
    }
}
