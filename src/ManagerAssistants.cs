/*
 * RefreshData copies the hero's assistant from ManagerVariables into _assistant, then raises the
 * static OnAssistantStateChanged with this instance, so listeners read the fresh value.
 * TakeCharacterBattleVariables builds a Character.BattleVariables for one actor, reading each stat
 * from that actor's field in the dialogue system's Lua data.
 */
using System;
using MellaVia.Engine;
using MellaVia.Engine.Variables;
using PixelCrushers.DialogueSystem;
using UnityEngine;

/// <summary>
/// Holds the hero's current assistant for the UI and reads battle stats from actor fields.
/// </summary>
public class ManagerAssistants : MonoBehaviour
{
    /// <summary>
    /// The event is static, so subscriptions outlive any one instance; with no subscriber, the ?.
    /// call does nothing.
    /// </summary>
    public static event Action<ManagerAssistants> OnAssistantStateChanged;

    public Assistant _assistant;

    public void RefreshData()
    {
        _assistant = PersistentSingleton<ManagerVariables>.Instance.character.assistant;
        OnAssistantStateChanged?.Invoke(this);
    }

    public static Character.BattleVariables TakeCharacterBattleVariables(string actorName)
    {
        // Field names follow the stats, e.g. physicMeleeAttack reads "BattlePhysic_Melee_Attack"
        // and its triumph form reads "BattleTriumphPhysic_Melee_Attack"; penaltyKoeff is the one
        // value read as a float.
        var v = new Character.BattleVariables();
        v.mentalAttack = DialogueLua.GetActorField(actorName, "BattleMental_Attack").AsInt;
        v.intimidationAttack = DialogueLua.GetActorField(actorName, "BattleIntimidation_Attack").AsInt;
        v.physicAttack = DialogueLua.GetActorField(actorName, "BattlePhysic_Attack").AsInt;
        v.physicMeleeAttack = DialogueLua.GetActorField(actorName, "BattlePhysic_Melee_Attack").AsInt;
        v.mentalArmor = DialogueLua.GetActorField(actorName, "BattleMental_Armor").AsInt;
        v.intimidationArmor = DialogueLua.GetActorField(actorName, "BattleIntimidation_Armor").AsInt;
        v.physicArmor = DialogueLua.GetActorField(actorName, "BattlePhysic_Armor").AsInt;
        v.physicMeleeArmor = DialogueLua.GetActorField(actorName, "BattlePhysic_Melee_Armor").AsInt;
        v.penalty = DialogueLua.GetActorField(actorName, "BattlePenalty").AsInt;
        v.penaltyKoeff = DialogueLua.GetActorField(actorName, "BattlePenaltyKoeff").AsFloat;
        v.mentalTriumphAttack = DialogueLua.GetActorField(actorName, "BattleTriumphMental_Attack").AsInt;
        v.intimidationTriumphAttack = DialogueLua.GetActorField(actorName, "BattleTriumphIntimidation_Attack").AsInt;
        v.physicMeleeTriumphAttack = DialogueLua.GetActorField(actorName, "BattleTriumphPhysic_Melee_Attack").AsInt;
        v.physicTriumphAttack = DialogueLua.GetActorField(actorName, "BattleTriumphPhysic_Attack").AsInt;
        return v;
    }
}
