/*
 * Builds the character screen panel, hung from a header button, together with a scene-level
 * ManagerAssistants that the assistant sheet is given. Row prefabs for both parameter and
 * assistant sheets are made by one local helper under an inactive root. The icon members are then
 * filled by name through Set, one sprite per stat, each sprite named after its stat.
 */
using MellaVia.Engine;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scene
    {
        /// <summary>
        /// The character page, shown and hidden by a header button: the hero's parameter rows and
        /// the assistant sheet, with the ManagerAssistants it reads. Icons are blank placeholder
        /// sprites named after their stat (no art ships).
        /// </summary>
        static partial void BuildCharacter(Transform scene, GameManager gameManager)
        {
            GameObject panel = Panel("CharacterScreen", _managerUI.transform, "CharacterButton", _managerUI.HealthText.transform.parent);
            ManagerAssistants managerAssistants = Add("ManagerAssistants", scene).AddComponent<ManagerAssistants>();
            GameObject prefabs = Add("CharacterPrefabs", scene);
            // Inactive root, so row prefabs stay hidden and GameObject.Find cannot reach them.
            prefabs.SetActive(false);
            // Makes a UIRow with an icon Image, adding a value text only when withValue; the perk
            // row is built without one.
            UIRow Row(string name, bool withValue)
            {
                UIRow row = Add(name, prefabs.transform).AddComponent<UIRow>();
                row.UIImage = Add(name + "Icon", row.transform).AddComponent<Image>();
                if (withValue) row.StatValue = Text(name + "Value", row.transform);
                return row;
            }

            CharacterScreenParametersUI parameters = Add("CharacterParameters", panel.transform).AddComponent<CharacterScreenParametersUI>();
            parameters.TitleText = Text("CharacterParametersTitle", parameters.transform);
            parameters.RowsContainer = Add("CharacterParameterRows", parameters.transform).AddComponent<RectTransform>();
            parameters.ImageRowPrefab = Row("ParameterRow", true);
            // Each stat gets a sprite named after it, assigned through Set to the member
            // "UIImageFor" plus the stat, e.g. UIImageForMaxHealth.
            foreach (string stat in new[] { "MaxHealth", "MaxStamina", "MaxMental", "BattleMentalArmor", "RestoreStaminaKoeff",
                "RestoreMentalKoeff", "BattleMentalAttack", "BattleIntimidationAttack", "BattlePhysicAttack", "BattlePhysicMeleeAttack" })
                Set(parameters, "UIImageFor" + stat, new Sprite { name = stat });

            AssistantUICharacterScreen assistant = Add("AssistantSheet", panel.transform).AddComponent<AssistantUICharacterScreen>();
            Transform sheet = assistant.transform;
            // The sheet reads the ManagerAssistants created above and gets the panel as its
            // CharacterScreen.
            assistant._managerAssistants = managerAssistants;
            assistant.CharacterScreen = panel;
            assistant.UILabelAssistant = Text("AssistantLabel", sheet);
            assistant.AssistantNameText = Text("AssistantName", sheet);
            assistant.AssistantPortraitImage = Add("AssistantPortrait", sheet).AddComponent<Image>();
            assistant.AssistantTrustLevelImage = Add("AssistantTrustIcon", sheet).AddComponent<Image>();
            assistant.AssistantTrustLevelValue = Text("AssistantTrust", sheet);
            assistant.ContainerStats = Add("AssistantRows", sheet);
            assistant.UiRowStatPrefab = Row("AssistantStatRow", true);
            assistant.UiRowPerkPrefab = Row("AssistantPerkRow", false);
            foreach (string stat in new[] { "MentalKoeff", "Persuasion", "Intimidation", "SpendLessStaminaInTorture", "PhysicAttack",
                "PhysicMeleeAttack", "PhysicMeleeTriumphAttack", "CanPersuade", "DoesntPlayWithVictims" })
                Set(assistant, "UIImageFor" + stat, new Sprite { name = stat });
        }
    }
}
