/*
 * Adds a ManagerGlossary to the scene and builds a glossary panel on the Diary page. The panel is
 * registered with the shared panel manager and opened by a GlossaryTab button. Inside it sit a
 * section view and a subsection view. Section buttons, subsection buttons and entries are kept as
 * prefabs under an inactive root. The button prefabs use PrefabButton, so each clone sends its
 * selection message to its own object.
 */
using System.Collections.Generic;
using MellaVia.Engine;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scene
    {
        /// <summary>
        /// The glossary: a panel of the Diary page opened by its tab (PanelManager from the
        /// journal's part), with the section, subsection and entry prefabs.
        /// </summary>
        static partial void BuildGlossary(Transform scene, GameManager gameManager)
        {
            Add("ManagerGlossary", scene).AddComponent<ManagerGlossary>();
            Transform diary = _managerUI.Pages[(int)ManagerUI.MainPages.Diary].transform;

            GameObject panel = Add("Glossary", diary);
            panel.SetActive(false);
            // _panelManager is assigned only in BuildJournal, so that must run before this method.
            _panelManager.Panels.Add(panel);
            Button("GlossaryTab", diary, () => _panelManager.ActivatePanel(panel));
            GlossaryUI glossary = panel.AddComponent<GlossaryUI>();
            glossary.ContainerGlossary = panel;
            glossary.ContainerBookmarks = Add("GlossarySections", panel.transform);
            // Both bookmark fields refer to the same GlossarySections container.
            glossary.ContainerSectionsBookmarks = glossary.ContainerBookmarks;
            glossary.GlossarySectionUI = Add("SectionView", panel.transform).AddComponent<GlossarySectionUI>();
            Transform sectionView = glossary.GlossarySectionUI.transform;
            glossary.GlossarySectionUI.ContainerGlossarySubsection = Add("Subsections", sectionView);
            GlossarySubsectionUI subsection = Add("SubsectionView", sectionView).AddComponent<GlossarySubsectionUI>();
            glossary.GlossarySectionUI.SubsectionUI = subsection;
            subsection.GlossarySubsectionName = Text("SubsectionName", subsection.transform);
            subsection.GlossarySubsectionImage = Add("SubsectionImage", subsection.transform).AddComponent<Image>();
            subsection.ContainerGlossarySubsection = Add("Entries", subsection.transform);

            Transform prefabs = Add("GlossaryPrefabs", scene).transform;
            prefabs.gameObject.SetActive(false);
            GameObject sectionButton = Add("SectionButton", prefabs);
            sectionButton.AddComponent<Button>();
            Text("Section", sectionButton.transform);
            // Clones of this prefab send ChangeSelectedSection to their own object when clicked,
            // and rename themselves after their label so a click command can reach them.
            sectionButton.AddComponent<PrefabButton>().Methods = new[] { "ChangeSelectedSection" };
            glossary.SectionButtonPrefabs = new List<GlossarySectionButtonUI> { sectionButton.AddComponent<GlossarySectionButtonUI>() };

            GameObject subsectionButton = Add("SubsectionButton", prefabs);
            subsectionButton.AddComponent<Button>();
            GlossarySubsectionButtonUI subsectionButtonUI = subsectionButton.AddComponent<GlossarySubsectionButtonUI>();
            subsectionButtonUI.SubsectionName = Text("Subsection", subsectionButton.transform);
            // Likewise for subsection clones, which send ChangeSelectedSubsection.
            subsectionButton.AddComponent<PrefabButton>().Methods = new[] { "ChangeSelectedSubsection" };
            glossary.GlossarySectionUI.SubsectionButtonPrefab = subsectionButtonUI;

            GameObject entry = Add("Entry", prefabs);
            GlossaryEntryUI entryUI = entry.AddComponent<GlossaryEntryUI>();
            entryUI.EntryDescription = Text("EntryText", entry.transform);
            entryUI.EntrySource = Text("EntrySource", entry.transform);
            // The entry prefab has no button; it only carries the description and source texts.
            subsection.EntryPrefab = entryUI;
        }
    }
}
