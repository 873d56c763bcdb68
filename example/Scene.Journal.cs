/*
 * Adds a ManagerCases and the Diary page's PanelManager, then builds the case journal panel. The
 * panel is registered with that manager and opened by its JournalTab button. The journal's main
 * area has three fixed case tabs, texts, the clues scrollbar and the verdict and conclusion
 * blocks. Bookmark and clue prefabs live under an inactive root. The PanelManager is kept in a
 * static field, because the glossary registers its panel with the same manager.
 */
using System.Collections.Generic;
using MellaVia.Engine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scene
    {
        /// <summary>
        /// Set only by BuildJournal and read by BuildGlossary, so the journal must be built first.
        /// </summary>
        static PanelManager _panelManager;

        /// <summary>
        /// The case journal: a panel of the Diary page opened by its tab, with the clues scroll bar
        /// and the bookmark and clue prefabs.
        /// </summary>
        static partial void BuildJournal(Transform scene, GameManager gameManager)
        {
            Add("ManagerCases", scene).AddComponent<ManagerCases>();
            Transform diary = _managerUI.Pages[(int)ManagerUI.MainPages.Diary].transform;
            _panelManager = Add("PanelManager", diary).AddComponent<PanelManager>();

            GameObject journal = Add("Journal", diary);
            journal.SetActive(false);
            // Registered with the manager, then opened through ActivatePanel; it starts inactive.
            _panelManager.Panels.Add(journal);
            Button("JournalTab", diary, () => _panelManager.ActivatePanel(journal));
            CasesUI cases = journal.AddComponent<CasesUI>();
            cases.ContainerCase = journal;
            cases.Main = Add("CaseMain", journal.transform);
            Transform main = cases.Main.transform;
            cases.ContainerCaseGroupsNames = Add("CaseBookmarks", main);
            // Three tabs built directly in the scene, each wired to its own ChangeSelectedCase by
            // CaseTab.
            cases.CaseButtonUI1 = CaseTab("CaseTab1", main);
            cases.CaseButtonUI2 = CaseTab("CaseTab2", main);
            cases.CaseButtonUI3 = CaseTab("CaseTab3", main);
            cases.CaseDescription = Text("CaseDescription", main);
            cases.UILabelSuspect = Text("UILabelSuspect", main);
            cases.CaseSuspect = Text("CaseSuspect", main);
            cases.UILabelClues = Text("UILabelClues", main);
            cases.ContainersClues = Add("Clues", main);
            GameObject cluesBar = Add("CluesScrollbar", main);
            Scrollbar scrollbar = cluesBar.AddComponent<Scrollbar>();
            cases.CluesScrollbarUI = cluesBar.AddComponent<ScrollbarUI>();
            // Hands the Scrollbar added above to the ScrollbarUI through Set under the member name
            // "_scrollbar".
            Set(cases.CluesScrollbarUI, "_scrollbar", scrollbar);
            cluesBar.AddComponent<ScrollbarGlitchCrutch>();
            cases.ContainerVerdict = Add("Verdict", main);
            cases.UILabelVerdict = Text("UILabelVerdict", cases.ContainerVerdict.transform);
            cases.VerdictSeal = Text("VerdictSeal", cases.ContainerVerdict.transform);
            cases.VerdictDescription = Text("VerdictDescription", cases.ContainerVerdict.transform);
            cases.ContainerConclusion = Add("Conclusion", main);
            cases.UILabelConclusion = Text("UILabelConclusion", cases.ContainerConclusion.transform);
            cases.CaseConclusion = Text("CaseConclusion", cases.ContainerConclusion.transform);

            Transform prefabs = Add("JournalPrefabs", scene).transform;
            prefabs.gameObject.SetActive(false);
            GameObject bookmark = Add("Bookmark", prefabs);
            CaseGroupButtonUI bookmarkUI = bookmark.AddComponent<CaseGroupButtonUI>();
            bookmarkUI._Button = bookmark.AddComponent<Button>();
            bookmarkUI.ButtonImage = bookmark.AddComponent<Image>();
            bookmarkUI.VisualRepresentation = Add("BookmarkVisual", bookmark.transform);
            bookmarkUI.VisualRepresentation.AddComponent<Animator>();
            Text("CaseGroup", bookmarkUI.VisualRepresentation.transform);
            // Clones send DeselectAll and then ChangeSelectedCaseGroup to their own object, in
            // that order, because PrefabButton adds one listener per method in array order.
            bookmark.AddComponent<PrefabButton>().Methods = new[] { "DeselectAll", "ChangeSelectedCaseGroup" };
            cases.BookmarksPrefabs = new List<CaseGroupButtonUI> { bookmarkUI };

            GameObject clue = Add("Clue", prefabs);
            ClueDescriptionUI clueUI = clue.AddComponent<ClueDescriptionUI>();
            // The one rich-text tag this clue prefab is given.
            clueUI.RichTextsToAppend = new List<string> { "<b>" };
            clueUI.ClueDescription = Text("ClueText", clue.transform);
            // Three update blocks of the same shape, each a container holding a label and a text.
            clueUI.ContainerClueUpdate1 = Add("ClueUpdate1", clue.transform);
            clueUI.UILabelClueUpdate1 = Text("ClueUpdate1Label", clueUI.ContainerClueUpdate1.transform);
            clueUI.ClueUpdate1 = Text("ClueUpdate1Text", clueUI.ContainerClueUpdate1.transform);
            clueUI.ContainerClueUpdate2 = Add("ClueUpdate2", clue.transform);
            clueUI.UILabelClueUpdate2 = Text("ClueUpdate2Label", clueUI.ContainerClueUpdate2.transform);
            clueUI.ClueUpdate2 = Text("ClueUpdate2Text", clueUI.ContainerClueUpdate2.transform);
            clueUI.ContainerClueUpdate3 = Add("ClueUpdate3", clue.transform);
            clueUI.UILabelClueUpdate3 = Text("ClueUpdate3Label", clueUI.ContainerClueUpdate3.transform);
            clueUI.ClueUpdate3 = Text("ClueUpdate3Text", clueUI.ContainerClueUpdate3.transform);
            cases.ClueDescriptionUIPrefab = clueUI;
        }

        /// <summary>A case tab: its label on the button itself.</summary>
        static CaseButtonUI CaseTab(string name, Transform parent)
        {
            GameObject tab = Add(name, parent);
            // The tab's label is a TextMeshProUGUI on the tab object itself, not on a child.
            tab.AddComponent<TextMeshProUGUI>();
            tab.AddComponent<Animator>();
            CaseButtonUI caseButton = tab.AddComponent<CaseButtonUI>();
            // These tabs are built in the scene rather than cloned from a prefab, so the listener
            // is added directly instead of through PrefabButton.
            tab.AddComponent<Button>().onClick.AddListener(caseButton.ChangeSelectedCase);
            return caseButton;
        }
    }
}
