/*
 * Builds an in-memory list of case groups, cases and clues from the items of the Dialogue System
 * database, and then localizes their texts. CreateCaseGroupList clears the three lists and scans
 * every item. Each item whose first case slot holds an id becomes a group. TakeCaseGroupFromBase
 * resolves the group's slots to cases, and TakeCaseFromBase resolves each case's slots to clues,
 * adding each result both to its parent and to the manager's flat lists. Afterwards Localize swaps
 * technical keys for localized text, and the static OnCasesStateChanged event reports the selected
 * group index to listeners.
 */
using System.Collections.Generic;
using UnityEngine;
using PixelCrushers.DialogueSystem;
using System;

namespace MellaVia.Engine
{
    public class ManagerCases : MonoBehaviour
    {
        public bool Debugging = false;

        /// <summary>
        /// Refilled from scratch by CreateCaseGroupList; Cases and Clues hold the same objects that
        /// are nested inside the groups and cases.
        /// </summary>
        public List<CaseGroup> CaseGroups = new List<CaseGroup>();

        public List<Case> Cases = new List<Case>();
        public List<Clue> Clues = new List<Clue>();


        /// <summary>
        /// Set in Start, and read by every builder method through initialDatabase, so
        /// CreateCaseGroupList needs Start to have run first.
        /// </summary>
        DialogueSystemController _dsc;

        public void Start()
        {
            _dsc = GameObject.FindGameObjectWithTag("Dialogue Manager Custom").GetComponent<DialogueSystemController>();
        }

        /// <summary>
        /// Clearing first keeps repeated calls from piling up duplicates, because the builders
        /// append to Cases and Clues as they go.
        /// </summary>
        public void CreateCaseGroupList(int selectedCaseGroup)
        {
            CaseGroups.Clear();
            Cases.Clear();
            Clues.Clear();

            for (int i = 0; i < _dsc.initialDatabase.items.Count; i++)
            {
                Boolean IsCaseGroupOptions = false;

                // Only the first slot decides whether an item is a group; an item with slot 1
                // empty is not treated as a group even if slots 2 or 3 are set.
                string caseGroupOptions = DialogueLua.GetItemField(_dsc.initialDatabase.items[i].Name, "CaseGroup_CaseSlot1").AsString;
                if (caseGroupOptions != string.Empty && caseGroupOptions != "0x0000000000000000")
                {
                    IsCaseGroupOptions = true;
                }

                if (IsCaseGroupOptions)
                {
                    CaseGroup cg = TakeCaseGroupFromBase(_dsc.initialDatabase.items[i].Name);
                    CaseGroups.Add(cg);
                    // A negative selection is raised to 0 only once a group is found: with
                    // selectedCaseGroup -1 and at least one group the event gets 0, and with no
                    // groups it still gets -1.
                    if (selectedCaseGroup < 0)
                    {
                        selectedCaseGroup = 0;
                    }
                }
            }
            Localize();
            // Fires after Localize, so listeners read the final localized texts.
            OnCasesStateChanged?.Invoke(selectedCaseGroup);
        }

        /// <summary>
        /// Besides returning the group, this appends each accepted case to the manager's flat Cases
        /// list.
        /// </summary>
        private CaseGroup TakeCaseGroupFromBase(string namecaseGroup)
        {
            if (Debugging)
            {
                Debug.Log("Reading CaseGroup: " + namecaseGroup, this);
            }
            CaseGroup caseGroup = new CaseGroup();

            caseGroup.Name = DialogueLua.GetItemField(namecaseGroup, "Name").AsString;
            caseGroup.technicalName = DialogueLua.GetItemField(namecaseGroup, "CaseGroup_TechnicalName").AsString;

            // Reads slots CaseGroup_CaseSlot1 to CaseGroup_CaseSlot3. Empty or all-zero slots, and
            // ids that match no item, are skipped, and reading continues with the next slot.
            for (int counter = 1; counter < 4; counter++)
            {
                string caseID = DialogueLua.GetItemField(namecaseGroup, "CaseGroup_CaseSlot" + counter).AsString;
                if (caseID != string.Empty && caseID != "0x0000000000000000")
                {
                    // Resolves an id by searching every database item for an "Articy Id" field
                    // equal to it and taking the first match's Name.
                    string nameCase = _dsc.initialDatabase.items.Find(x => x.fields.Exists(y => y.title == "Articy Id" && y.value == caseID))?.Name;
                    if (nameCase == null)
                    {
                        continue;
                    }
                    Boolean isCase = DialogueLua.GetItemField(nameCase, "IsCase").AsBool;
                    int caseState = DialogueLua.GetItemField(nameCase, "CaseState").AsInt;
                    // Items not flagged as cases, and cases whose CaseState is 3, are left out of
                    // the group entirely.
                    if (isCase && caseState != 3)
                    {
                        Case newCase = TakeCaseFromBase(nameCase);
                        caseGroup.Cases.Add(newCase);
                        Cases.Add(newCase);
                    }

                }
            }

            return caseGroup;
        }

        /// <summary>
        /// Reads one case item and resolves its clue slots Clue1 to Clue5, appending each clue to
        /// both the case and the manager's Clues list.
        /// </summary>
        Case TakeCaseFromBase(string nameCase)
        {

            if (Debugging)
            {
                Debug.Log("Reading Case: " + nameCase, this);
            }
            Case _case = new Case();
            _case.Name = DialogueLua.GetItemField(nameCase, "Name").AsString;
            _case.technicalName = DialogueLua.GetItemField(nameCase, "technicalName").AsString;
            _case.CaseDescription = DialogueLua.GetItemField(nameCase, "CaseDescription").AsString;
            // The technicalName fallback means Case.Localize later uses technicalName as the
            // description key.
            if (_case.CaseDescription == string.Empty)
            {
                _case.CaseDescription = _case.technicalName;
            }
            _case.CaseState = DialogueLua.GetItemField(nameCase, "CaseState").AsInt;
            _case.CaseConclusion = DialogueLua.GetItemField(nameCase, "CaseConclusion").AsString;
            _case.Clues = new Dictionary<Clue, bool>();
            // Unlike case slots, clue slots stop at the first one that resolves to no item, so
            // later slots are ignored: if Clue2 fails, Clue3 to Clue5 are never read.
            for (int i = 1; i <= 5; i++)
            {
                int index = _dsc.initialDatabase.items.FindIndex(x => x.fields.Exists(y => y.title == "Articy Id" && y.value == DialogueLua.GetItemField(nameCase, "Clue" + i).AsString && y.value != "0x0000000000000000"));
                if (index < 0)
                {
                    break;
                }
                // The clue item's Name field value is the name that the Lua lookups in
                // TakeClueFromBase use.
                string nameClue = _dsc.initialDatabase.items[index].fields.Find(x => x.title == "Name").value;
                if (Debugging)
                {
                    Debug.Log("#" + i + "Clue name: " + nameClue, this);
                }

                Clue clue = TakeClueFromBase(nameClue);
                // Each call builds a new Clue, so keys never collide here; the value is a copy of
                // IsActive taken when the clue was read.
                _case.Clues.Add(clue, clue.IsActive);
                Clues.Add(clue);
                if (Debugging)
                {
                    Debug.Log("Added clue" + clue, this);
                }
            }
            return _case;
        }

        /// <summary>
        /// Copies the clue's flags and description key. The update texts are prefixes that
        /// Clue.Localize completes with technicalName.
        /// </summary>
        Clue TakeClueFromBase(string nameClue)
        {
            if (Debugging)
            {
                Debug.Log("Reading Clue with name: " + nameClue);
            }

            Clue clue = new Clue();
            clue.IsActive = DialogueLua.GetItemField(nameClue, "IsActive").AsBool;
            clue.Name = DialogueLua.GetItemField(nameClue, "Name").AsString;
            clue.technicalName = DialogueLua.GetItemField(nameClue, "technicalName").AsString;
            clue.ClueDescription = DialogueLua.GetItemField(nameClue, "ClueDescription").AsString;
            if (clue.ClueDescription == string.Empty)
            {
                // With an empty description the key becomes the prefix alone, so for technicalName
                // "knife" Localize looks up "ClueDescription_knife".
                clue.ClueDescription = "ClueDescription_";
            }
            clue.ClueUpdate1IsActive = DialogueLua.GetItemField(nameClue, "ClueUpdate1IsActive").AsBool;
            clue.ClueUpdate1 = "ClueUpdate1_";
            clue.ClueUpdate2IsActive = DialogueLua.GetItemField(nameClue, "ClueUpdate2IsActive").AsBool;
            clue.ClueUpdate2 = "ClueUpdate2_";

            clue.ClueUpdate3IsActive = DialogueLua.GetItemField(nameClue, "ClueUpdate3IsActive").AsBool;
            clue.ClueUpdate3 = "ClueUpdate3_";
            return clue;
        }

        /// <summary>
        /// Receives the selected group index that CreateCaseGroupList passes on.
        /// </summary>
        public delegate void CasesDelegate(int selectedCaseGroup);
        /// <summary>
        /// Static, so listeners subscribe on the class and are notified by any instance.
        /// </summary>
        public static event CasesDelegate OnCasesStateChanged;

        /// <summary>
        /// Localizing the cases also localizes their clues, through Case.Localize.
        /// </summary>
        public void Localize()
        {
            foreach (Case item in Cases)
            {
                item.Localize();
            }

            foreach (CaseGroup item in CaseGroups)
            {
                item.Localize();
            }
        }
    }

    [System.Serializable]
    public class CaseGroup
    {
        public string Name;
        public string technicalName;
        public List<Case> Cases = new List<Case>();
        /// <summary>
        /// True once the group holds at least one case.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return Cases.Count == 0 ? false : true;
            }
        }

        public void Localize()
        {
            Name = LocalizationService.Instance.GetTextByKey(technicalName);
        }
    }
    [System.Serializable]
    public class Case
    {
        public string NameOriginal;
        public string Name;
        public string technicalName;
        public string CaseDescription;
        public string CaseConclusion;
        public string CaseSuspect;
        /// <summary>
        /// The case builder filters only on value 3; the other values are copied through unchanged.
        /// </summary>
        [Tooltip("1 - CaseGuilty, 2 - CaseNotGuilty, 3 - Inactive, 4 - Active")]
        public int CaseState;


        public Dictionary<Clue, Boolean> Clues;
        /// <summary>
        /// Uses the current field values as keys, so it expects freshly read data; NameOriginal
        /// keeps the database Name before it is overwritten.
        /// </summary>
        public void Localize()
        {
            NameOriginal = Name;
            Name = LocalizationService.Instance.GetTextByKey(technicalName);
            CaseDescription = LocalizationService.Instance.GetTextByKey(CaseDescription);
            CaseConclusion = LocalizationService.Instance.GetTextByKey(CaseConclusion);
            // The suspect key is derived: technicalName "theft" looks up "CaseSuspect_theft".
            CaseSuspect = LocalizationService.Instance.GetTextByKey("CaseSuspect_" + technicalName);
            foreach (Clue clue in Clues.Keys)
            {
                clue.Localize();
            }
        }

    }

    [System.Serializable]
    public class Clue
    {
        public Boolean IsActive;
        public string Name;
        public string technicalName;
        public string ClueDescription;
        public Boolean ClueUpdate1IsActive;
        public string ClueUpdate1;
        public Boolean ClueUpdate2IsActive;
        public string ClueUpdate2;
        public Boolean ClueUpdate3IsActive;
        public string ClueUpdate3;


        public void Localize()
        {
            // Each key is the stored prefix plus technicalName, e.g. "ClueUpdate1_" and "knife"
            // give "ClueUpdate1_knife"; the update flags are left untouched.
            ClueDescription = LocalizationService.Instance.GetTextByKey(ClueDescription + technicalName);
            ClueUpdate1 = LocalizationService.Instance.GetTextByKey(ClueUpdate1 + technicalName);
            ClueUpdate2 = LocalizationService.Instance.GetTextByKey(ClueUpdate2 + technicalName);
            ClueUpdate3 = LocalizationService.Instance.GetTextByKey(ClueUpdate3 + technicalName);
            Name = LocalizationService.Instance.GetTextByKey(technicalName);
        }
    }


}
