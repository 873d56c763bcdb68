/*
 * Drives the case journal panel: ManagerCases supplies case groups, and CasesUI turns the selected
 * group into bookmark buttons, up to three case tabs and a page for one case. When PanelManager
 * activates ContainerCase, ManagerCases is asked to build the group list. A later
 * OnCasesStateChanged rebuilds the bookmarks and the page, but only while ContainerCase is active.
 * The string overloads select a group or case by technical name, turning it into an index first.
 * ConstructCasesPanel checks the group index, then ConstructCasePage fills in the suspect,
 * verdict, conclusion and numbered clues, rebuilding the clue rows on each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MellaVia.Engine;
using MellaVia.Engine.Variables;
using PixelCrushers.DialogueSystem;
using TMPro;
using UnityEngine;

/// <summary>
/// SelectedCaseGroup and SelectedCase are indices into ManagerCases.CaseGroups and into that
/// group's Cases, with -1 meaning nothing is selected. The page methods read these fields, so they
/// must be set before ConstructCasePage or DisplayTabs runs.
/// </summary>
public class CasesUI : MonoBehaviour
{
    //Cases
    public int SelectedCaseGroup = -1;
    public int SelectedCase = -1;
    public bool Debugging = false;
    [Space]
    public ManagerCases _managerCases;
    //Bookmarks
    [Space]
    public GameObject ContainerCaseGroupsNames;
    /// <summary>
    /// Bookmark prefabs are used in rotation, one per active group. An empty list makes
    /// DisplayBookmarks log an error and build nothing.
    /// </summary>
    public List<CaseGroupButtonUI> BookmarksPrefabs;
    [Space]

    public CaseButtonUI CaseButtonUI1;
    public CaseButtonUI CaseButtonUI2;
    public CaseButtonUI CaseButtonUI3;
    [Space]
    public GameObject ContainerCase;
    public GameObject Main;
    public TextMeshProUGUI CaseDescription;

    public TextMeshProUGUI UILabelSuspect;
    public TextMeshProUGUI CaseSuspect;

    [Space]
    public TextMeshProUGUI UILabelClues;
    public GameObject ContainersClues;

    public ScrollbarUI CluesScrollbarUI;
    public ClueDescriptionUI ClueDescriptionUIPrefab;
    [Space]
    public GameObject ContainerVerdict;
    public TextMeshProUGUI UILabelVerdict;
    public UnityEngine.UI.Image Seal;
    public TextMeshProUGUI VerdictSeal;
    public TextMeshProUGUI VerdictDescription;
    [Space]
    public GameObject ContainerConclusion;
    public TextMeshProUGUI UILabelConclusion;
    public TextMeshProUGUI CaseConclusion;

    /// <summary>
    /// Holds the bookmarks spawned by DisplayBookmarks so DeselectAllBookmarks can reach them;
    /// ClearBookmarks empties it.
    /// </summary>
    List<CaseGroupButtonUI> ListCaseGroupButtonUI = new List<CaseGroupButtonUI>();
    List<CaseButtonUI> ListCaseButtonUI = new List<CaseButtonUI>();
    /// <summary>
    /// Subscriptions last only while the component is enabled. OnDisable removes the same handlers
    /// and tears down the bookmarks, so a re-enabled panel has none until the next rebuild.
    /// </summary>
    private void OnEnable()
    {
        PanelManager.OnPanelActivated += HandleOnPanelActivated;
        ManagerCases.OnCasesStateChanged += HandleOnCasesStateChanged;
    }

    private void OnDisable()
    {
        PanelManager.OnPanelActivated -= HandleOnPanelActivated;
        ManagerCases.OnCasesStateChanged -= HandleOnCasesStateChanged;
        ClearBookmarks();
    }
    private void Awake()
    {
        // Replaces any reference assigned in the Inspector with a ManagerCases found in the scene;
        // every method assumes this lookup succeeded.
        _managerCases = FindObjectOfType<ManagerCases>();

    }

    private void HandleOnPanelActivated(GameObject panel)
    {
        // Only the case panel triggers a rebuild request, passing the current group; activating
        // any other panel drops the bookmarks.
        if (panel == ContainerCase) _managerCases.CreateCaseGroupList(SelectedCaseGroup);
        else ClearBookmarks();
    }
    //Progress changed
    public void HandleOnCasesStateChanged(int selectedCaseGroup)
    {
        // State changes are ignored while the case panel is hidden. ConstructCasePage hides
        // ContainerCase when the case index is out of range, which also blocks these rebuilds
        // until the panel is shown again.
        if (ContainerCase.activeInHierarchy)
        {
            ConstructCasesPanel(true, selectedCaseGroup);
        }
    }
    public void ChangeSelectedCaseGroup(string caseGroupName)
    {
        // When no group has that technical name, Find yields null and IndexOf gives -1, so
        // ConstructCasesPanel hides Main.
        var caseGroup = _managerCases.CaseGroups.Find(x => x.technicalName == caseGroupName);
        int caseGroupIndex = _managerCases.CaseGroups.IndexOf(caseGroup);
        ChangeSelectedCaseGroup(caseGroupIndex);


    }
    //Change selected name
    public void ChangeSelectedCaseGroup(int caseGroupIndex)
    {
        // Passes false, so the existing bookmarks stay and only the tabs and page are rebuilt.
        ConstructCasesPanel(false, caseGroupIndex);
    }
    public void ChangeSelectedCase(string caseName)
    {
        // Searches within SelectedCaseGroup, so a group must be selected first. An unknown name
        // gives -1, which ConstructCasePage turns into the first case when the group has any.
        var caseInCaseGroup = _managerCases.CaseGroups[SelectedCaseGroup].Cases.Find(x => x.technicalName == caseName);
        int caseIndex = _managerCases.CaseGroups[SelectedCaseGroup].Cases.IndexOf(caseInCaseGroup);
        ConstructCasePage(caseIndex);
    }
    //Main fnctions
    public void ConstructCasesPanel(bool newBookmarks, int selectedCaseGroup)
    {
        SelectedCaseGroup = selectedCaseGroup;
        // The index is stored before this check, so an invalid index stays in SelectedCaseGroup
        // while Main is hidden.
        if (_managerCases.CaseGroups.Count == 0 || SelectedCaseGroup < 0 || SelectedCaseGroup >= _managerCases.CaseGroups.Count)
        {
            Main.SetActive(false);
            return;
        }
        Main.SetActive(true);
        if (newBookmarks)
        {
            ClearBookmarks();
            DisplayBookmarks();
        }
        // Every group change resets the page. The -1 makes ConstructCasePage open the group's
        // first case, or hide the page when the group has no cases.
        SelectedCase = -1;
        ConstructCasePage(SelectedCase);
        // Forces the layout to be recalculated now, so freshly spawned bookmarks and clue rows are
        // positioned in the same frame.
        Canvas.ForceUpdateCanvases();
    }
    //Instantiate
    public void DisplayTabs(int selectedCase)
    {
        if (_managerCases.CaseGroups.Count == 0)
        {
            Debug.Log("No cases to show", this);

            return;
        }
        // All three tabs are switched on first, then hidden from the third down to match the
        // group's case count. For a group with two cases, the third tab is hidden and tabs one and
        // two are built, with the one matching SelectedCase marked as selected. Cases past the
        // third get no tab.
        CaseButtonUI1.gameObject.SetActive(true);
        CaseButtonUI2.gameObject.SetActive(true);
        CaseButtonUI3.gameObject.SetActive(true);
        if (_managerCases.CaseGroups[SelectedCaseGroup].Cases.Count >= 3)
        {
            CaseButtonUI3.Construct(this, _managerCases.CaseGroups[SelectedCaseGroup].Cases[2], SelectedCase == 2);
        }
        else
        {
            CaseButtonUI3.gameObject.SetActive(false);
        }
        if (_managerCases.CaseGroups[SelectedCaseGroup].Cases.Count >= 2)
        {
            CaseButtonUI2.Construct(this, _managerCases.CaseGroups[SelectedCaseGroup].Cases[1], SelectedCase == 1);
        }
        else
        {
            CaseButtonUI2.gameObject.SetActive(false);
        }
        if (_managerCases.CaseGroups[SelectedCaseGroup].Cases.Count >= 1)
        {
            CaseButtonUI1.Construct(this, _managerCases.CaseGroups[SelectedCaseGroup].Cases[0], SelectedCase == 0);
        }
        else
        {
            CaseButtonUI1.gameObject.SetActive(false);
        }
    }
    public void DisplayBookmarks()
    {
        if (_managerCases.CaseGroups.Count == 0)
        {
            Debug.Log("No CaseGroups to show", this);

            return;
        }

        if (BookmarksPrefabs.Count == 0)
        {
            Debug.LogError("No prefabs to construct CaseGroups bookmarks", this);
            return;
        }
        // prefabIndex wraps around the prefab list: with three prefabs, the first five active
        // groups get prefabs 0, 1, 2, 0, 1. Inactive groups are skipped without advancing it.
        int prefabIndex = 0;
        foreach (var caseGroup in _managerCases.CaseGroups)
        {

            if (caseGroup.IsActive)
            {
                
                //Spawn new instance
                CaseGroupButtonUI caseGpoupButton = Instantiate(BookmarksPrefabs[prefabIndex]);
                ListCaseGroupButtonUI.Add(caseGpoupButton);
                //Change prefab to other one
                prefabIndex++;
                if (prefabIndex >= BookmarksPrefabs.Count) prefabIndex = 0;

                // Passing false keeps the prefab's local layout values instead of preserving its
                // world position under the new parent.
                caseGpoupButton.transform.SetParent(ContainerCaseGroupsNames.transform, false);
                bool browsed;
                //Check for browsed cases
                Case caseB = _managerCases.CaseGroups.Find(x => x == caseGroup).Cases.Find(y => y.CaseState == CaseStates.Resloved);
                // A bookmark counts as browsed when at least one case in its group is in the
                // Resloved state.
                if (caseB != null) browsed = true;
                else browsed = false;
                caseGpoupButton.Construct(this, caseGroup, browsed);

            }
        }
      
    }
    public void ClearBookmarks()
    {
        Transform t = ContainerCaseGroupsNames.transform;
        // Destroy takes effect only at the end of the frame, so childCount and the indices stay
        // stable through this loop. The old children still exist while same-frame code adds new
        // ones.
        for (int i = 0; i < t.childCount; i++)
        {
            Destroy(t.GetChild(i).gameObject);
        }
        ListCaseGroupButtonUI.Clear();
    }
    public void ConstructCasePage(int selectedCase)
    {
        // A value of -1 becomes 0 when the selected group has cases, so the page opens on the
        // first case.
        if (selectedCase == -1 && _managerCases.CaseGroups[SelectedCaseGroup].Cases.Count > 0) selectedCase = 0;
        SelectedCase = selectedCase;
        // An out-of-range index hides ContainerCase and leaves the tabs and clue rows as they
        // were.
        if (_managerCases.Cases.Count == 0 || SelectedCase == -1 || SelectedCase >= _managerCases.Cases.Count)
        {
            ContainerCase.SetActive(false);
            return;
        }
        Case currentCase = _managerCases.CaseGroups[SelectedCaseGroup].Cases[SelectedCase];
        
        DisplayTabs(SelectedCase);
        ContainerCase.SetActive(true);

        //Description
        if (CaseDescription != null) CaseDescription.text = currentCase.CaseDescription;

        //Personage
        UILabelSuspect.text = PersistentSingleton<LocalizationService>.Instance.GetTextByKey("UILabelSuspect");
		CaseSuspect.text = currentCase.CaseSuspect;

        // Verdict and conclusion start hidden and are shown only for Resloved (Guilty) and Broken
        // (NotGuilty) cases. Any other state shows only the description, suspect and clues.
        ContainerVerdict.SetActive(false);
        ContainerConclusion.SetActive(false);
        UILabelVerdict.text = PersistentSingleton<LocalizationService>.Instance.GetTextByKey("UILabelVerdict");


        // The verdict description key is the outcome plus the case's technical name, for example
        // "Guilty_" followed by technicalName.
        if (currentCase.CaseState == CaseStates.Resloved)
        {
            //Vetrdict

            ContainerVerdict.SetActive(true);

            ContainerConclusion.SetActive(true);

            VerdictSeal.text = PersistentSingleton<LocalizationService>.Instance.GetTextByKey("Guilty");
            VerdictDescription.text = LocalizationService.Instance.GetTextByKey("Guilty_" + currentCase.technicalName);

            UILabelConclusion.text = PersistentSingleton<LocalizationService>.Instance.GetTextByKey("UILabelConclusion");

            CaseConclusion.text = currentCase.CaseConclusion;
        }
        if (currentCase.CaseState == CaseStates.Broken)
        {
            //Vetrdict


            ContainerConclusion.SetActive(true);

            UILabelConclusion.text = PersistentSingleton<LocalizationService>.Instance.GetTextByKey("UILabelConclusion");

            CaseConclusion.text = currentCase.CaseConclusion;
            ContainerVerdict.SetActive(true);

            VerdictSeal.text = PersistentSingleton<LocalizationService>.Instance.GetTextByKey("NotGuilty");
            VerdictDescription.text = LocalizationService.Instance.GetTextByKey("NotGuilty_"+ currentCase.technicalName);
        }

		//Clues

		for (int i = 0; i < ContainersClues.transform.childCount; i++)
        {
            Destroy(ContainersClues.transform.GetChild(i).gameObject);
        }
		// This return happens after the old clue rows are destroyed, so a missing prefab leaves
		// the clue area empty and skips the scrollbar refresh.
		if (ClueDescriptionUIPrefab == null)
		{
			Debug.LogError("Can't construct ClueDescriptionUI because there is no prefab selected", this);
			return;
		}

		Dictionary<Clue, bool> caseClues = currentCase.Clues;

		// The container is shown whenever the dictionary has entries, even if none is active and
		// no row gets spawned.
		ContainersClues.SetActive(false);
		if (caseClues.Count > 0)
        {
            UILabelClues.text = PersistentSingleton<LocalizationService>.Instance.GetTextByKey("UILabelClues");
			ContainersClues.SetActive(true);
		}
		// Numbering counts only active clues. Entries A active, B inactive and C active produce
		// "1) " for A and "2) " for C, in the dictionary's enumeration order.
		int clueID = 1;
		foreach (KeyValuePair<Clue, bool> CluePair in caseClues)
		{
			//Only active
			if (CluePair.Value == false) continue;

			ClueDescriptionUI newClueUI = Instantiate(ClueDescriptionUIPrefab);

			newClueUI.transform.SetParent(ContainersClues.transform, false);
            //Add # of clue description
            newClueUI.ContstructClue(CluePair.Key, clueID++ + ") ");

			if (Debugging) Debug.Log("Constructing ClueDescriptionUI for " + CluePair.Key, this);
		}
		// The scrollbar is rebuilt only after all new clue rows have been parented.
		if (CluesScrollbarUI != null)
		{
            CluesScrollbarUI.Construct();
		}

	}

	/// <summary>
	/// Called with the bookmark being selected; every other bookmark in ListCaseGroupButtonUI is
	/// deselected, so the list must match what DisplayBookmarks spawned.
	/// </summary>
	public void DeselectAllBookmarks(CaseGroupButtonUI selectedBookmark)
	{
		foreach (var bookmark in ListCaseGroupButtonUI)
		{
			if (selectedBookmark != bookmark) bookmark.Deselect();
		}
	}
}
