/*
 * Builds the skills screen as a hidden panel that a SkillsButton in the header shows and hides.
 * Its CharacterSkillsScreenUI gets the texts, hover card and modal, many of them through Set,
 * which writes fields by reflection. The hover card keeps its row template under an inactive
 * SkillPrefabs object. Two local functions make the tier blocks and skills, and each block and
 * skill points back to the screen through its _cSSUI field.
 */
using DG.Tweening;
using MellaVia.Engine;
using MellaVia.Engine.Variables;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scene
    {
        /// <summary>
        /// The skills screen, shown and hidden by a header button: experience and tree labels, two
        /// tier blocks with a skill each, two neutral skills, the hover card and the learn modal.
        /// </summary>
        static partial void BuildSkills(Transform scene, GameManager gameManager)
        {
            GameObject panel = Panel("SkillsScreen", _managerUI.transform, "SkillsButton", _managerUI.HealthText.transform.parent);
            CharacterSkillsScreenUI screen = panel.AddComponent<CharacterSkillsScreenUI>();
            // Each name serves as both the object name and the screen field that Set writes; a
            // name with no matching field makes GetField return null and the build fail.
            foreach (string field in new[] { "ExperienceValue", "UILabelExperience" })
            {
                TMPro.TextMeshProUGUI text = Text(field, panel.transform);
                text.gameObject.AddComponent<Animator>();
                Set(screen, field, text);
            }
            // The field names are "UILabel" plus the word, e.g. "UILabelRationality".
            foreach (string label in new[] { "Skills", "Rationality", "Mysticism", "Monarchy", "Revolution", "Humanity", "Sociopathy" })
                Set(screen, "UILabel" + label, Text("UILabel" + label, panel.transform));

            GameObject card = Add("SkillCard", panel.transform);
            card.AddComponent<RectTransform>();
            card.AddComponent<DOTweenAnimation>().duration = 0.3f;
            // The chained assignment stores the card both on the screen and in popUp.
            PopUpWindowSkill popUp = screen._PopUpWindow = card.AddComponent<PopUpWindowSkill>();
            popUp.Container = Add("SkillCardContainer", card.transform).transform;
            popUp.Container.gameObject.SetActive(false);
            popUp.HeaderText = Text("SkillCardHeader", popUp.Container);
            popUp.DescriptionText = Text("SkillCardDescription", popUp.Container);
            popUp.WorldViewText = Text("SkillCardTree", popUp.Container);
            popUp.RowsContainer = Add("SkillCardRows", popUp.Container).AddComponent<RectTransform>();
            popUp.UseText = true;
            GameObject prefabs = Add("SkillPrefabs", scene);
            // SkillPrefabs is inactive before the root is switched on, so the row template never
            // shows and its components do not wake with the scene.
            prefabs.SetActive(false);
            popUp.TextRowPrefab = Add("SkillCardRow", prefabs.transform).AddComponent<UIRow>();
            popUp.TextRowPrefab.UIMainText = Text("SkillCardStat", popUp.TextRowPrefab.transform);
            popUp.TextRowPrefab.StatValue = Text("SkillCardValue", popUp.TextRowPrefab.transform);

            ModalWindow modal = screen.ModalWindow = Add("SkillModal", panel.transform).AddComponent<ModalWindow>();
            modal.ModalPanelContainer = modal.gameObject;
            // Written out in full because inside Scene the name Text refers to the helper method.
            modal.HeaderQuestion = Add("SkillModalQuestion", modal.transform).AddComponent<UnityEngine.UI.Text>();
            modal.Icon = Add("SkillModalIcon", modal.transform).AddComponent<Image>();
            modal.Buttons = new Button[2];
            string[] buttons = { "SkillModalYes", "SkillModalNo" };
            // Makes SkillModalYes at index 0 and SkillModalNo at index 1, each with a child label
            // named after it.
            for (int i = 0; i < buttons.Length; i++)
            {
                modal.Buttons[i] = Add(buttons[i], modal.transform).AddComponent<Button>();
                Add(buttons[i] + "Label", modal.Buttons[i].transform).AddComponent<UnityEngine.UI.Text>();
            }

            // Returns the block's transform so that a skill can be placed inside it; the block's
            // CanvasGroup goes to _canvasGroup.
            Transform Tier(string name, Tree tree)
            {
                GameObject block = Add(name, panel.transform);
                CharacterWorldviewLevelUI level = block.AddComponent<CharacterWorldviewLevelUI>();
                level._canvasGroup = block.AddComponent<CanvasGroup>();
                level.Tree = tree;
                Set(level, "_cSSUI", screen);
                return block.transform;
            }
            // The button and the skill component share one object; the lit image is a child named
            // after the skill, e.g. "SkillAnatomyLit".
            void Skill(string name, Transform parent, Tree tree, string technicalName)
            {
                GameObject go = Add(name, parent);
                go.AddComponent<RectTransform>();
                CharacterSkillUI skill = go.AddComponent<CharacterSkillUI>();
                skill.SkillButton = go.AddComponent<Button>();
                skill.ImageActivated = Add(name + "Lit", go.transform).AddComponent<Image>();
                skill.Tree = tree;
                skill.SkillTechnicalName = technicalName;
                Set(skill, "_cSSUI", screen);
            }
            Skill("SkillAnatomy", Tier("RationalismTier1", Tree.Rationalism), Tree.Rationalism, "skill_anatomy");
            Skill("SkillPrayer", Tier("MysticismTier1", Tree.Mysticism), Tree.Mysticism, "skill_prayer");
            // Neutral skills sit directly on the panel, with no tier block.
            Skill("SkillEndurance", panel.transform, Tree.Neutral, "skill_endurance");
            Skill("SkillHeadsman", panel.transform, Tree.Neutral, "skill_headsman");
        }
    }
}
