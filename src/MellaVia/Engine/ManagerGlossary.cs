/*
 * Builds a glossary tree of sections, subsections and entries from the Dialogue System database
 * items, with optional localization. CreateGlossary first collects every item flagged as a
 * section. It then collects every item flagged as a subsection and attaches each one to its
 * section by technicalName, which is why sections must exist first. Each subsection resolves up to
 * five entry ids to entries read straight from the item fields. ChangeSelectedSection records a
 * section index and raises the static OnChangedGlossary event.
 */
using System.Collections.Generic;
using UnityEngine;
using PixelCrushers.DialogueSystem;
using System;
using System.Linq;

namespace MellaVia.Engine
{
    public class ManagerGlossary : MonoBehaviour
    {
        public bool Debugging = false;


        public string ResourcePath = "Glossary";


        /// <summary>
        /// When false, CreateGlossary returns the raw database names and technical keys without
        /// lookup.
        /// </summary>
        public bool LocalizationOn = true;
        public Glossary Glossary = new Glossary();

        [Space]
        DialogueSystemController _dsc;

        /// <summary>
        /// Holds the index that ChangeSelectedSection stores, or -1 when the requested section was
        /// not found.
        /// </summary>
        [SerializeField] private int _selectedSection;
        public int SelectedSection
        {
            get { return _selectedSection; }
        }


        void Start()
        {
            _dsc = GameObject.FindGameObjectWithTag("Dialogue Manager Custom").GetComponent<DialogueSystemController>();
        }

        /// <summary>
        /// Replaces the whole Glossary, so any references to the previous tree stop reflecting this
        /// manager.
        /// </summary>
        public Glossary CreateGlossary()
        {
            Glossary = new Glossary();

            CreateSectionsList(Glossary);
            CreateSubsectionsList(Glossary);

            if (LocalizationOn)
            {
                Glossary = Localize(Glossary);
            }
            return Glossary;

        }

        /// <summary>
        /// Tests every database item; items not flagged as glossary sections give null and are
        /// skipped.
        /// </summary>
        private void CreateSectionsList(Glossary glossary)
        {
            for (int i = 0; i < _dsc.initialDatabase.items.Count; i++)
            {
                Glossary.Section section = TakeSectionFromBase(_dsc.initialDatabase.items[i].Name);
                if (section != null)
                {
                    glossary.Sections.Add(section);
                }

            }
        }

        /// <summary>
        /// Every subsection item is matched against the sections already built, so it must run
        /// after CreateSectionsList.
        /// </summary>
        private void CreateSubsectionsList(Glossary glossary)
        {
            for (int i = 0; i < _dsc.initialDatabase.items.Count; i++)
            {
                string nameGlossarySubsection = _dsc.initialDatabase.items[i].Name;
                Glossary.Subsection subsection = TakeSubsectionFromBase(nameGlossarySubsection);
                if (subsection != null)
                {
                    string sectionID = DialogueLua.GetItemField(nameGlossarySubsection, "Section").AsString;
                    // The subsection's Section field holds an Articy Id. It is resolved to the
                    // item carrying that id and then to that item's technicalName, which is the
                    // link to a built section.
                    string sectionName = _dsc.initialDatabase.items.Find(x => x.fields.Find(y => y.title == "Articy Id").value == sectionID)?.fields.Find(x => x.title == "technicalName")?.value;

                    // If two sections share a technicalName, all matching subsections go to the
                    // first one.
                    Glossary.Section section = glossary.Sections.Find(x => x.technicalName == sectionName);
                    // A subsection whose Section is not a built section is left out.
                    if (section == null)
                    {
                        continue;
                    }

                    DebugLogging.LogError("sectionName - " + sectionName);
                    DebugLogging.LogError(" section " + section.technicalName);
                    section.SubsectionsList.Add(subsection);

                }

            }
        }

        /// <summary>
        /// Returns null for items without the IsGlossarySection flag, so callers can use null to
        /// mean "not a section".
        /// </summary>
        private Glossary.Section TakeSectionFromBase(string sectionName)
        {
            Glossary.Section section = new Glossary.Section();
            if (DialogueLua.GetItemField(sectionName, "IsGlossarySection").AsBool)
            {
                section.Name = DialogueLua.GetItemField(sectionName, "Name").AsString;
                section.technicalName = DialogueLua.GetItemField(sectionName, "technicalName").AsString;

                return section;
            }
            else
            {
                return null;
            }

        }

        private Glossary.Subsection TakeSubsectionFromBase(string subsectionName)
        {
            Glossary.Subsection subsection = new Glossary.Subsection();
            if (DialogueLua.GetItemField(subsectionName, "IsGlossarySubsection").AsBool)
            {
                subsection.Name = DialogueLua.GetItemField(subsectionName, "Name").AsString;
                subsection.technicalName = DialogueLua.GetItemField(subsectionName, "technicalName").AsString;
                // The picture key is simply the subsection's technicalName.
                subsection.Picture = subsection.technicalName;
                for (int i = 1; i <= 5; i++)
                {
                    string entryArticyID = DialogueLua.GetItemField(subsectionName, "Entry" + i).AsString;
                    // The zero id ends the slot list, while an id with no matching item only skips
                    // that slot: Entry1 valid, Entry2 unknown, Entry3 zero gives one entry.
                    if (entryArticyID == "0x0000000000000000")
                    {
                        break;
                    }
                    int index = _dsc.initialDatabase.items.FindIndex(x => x.fields.Exists(y => y.title == "Articy Id" && y.value == entryArticyID));
                    if (index < 0)
                    {
                        continue;
                    }

                    // The active flag belongs to the subsection's slot, not to the entry item, so
                    // the same entry can be active in one subsection and inactive in another.
                    Boolean isActive = DialogueLua.GetItemField(subsectionName, "Entry" + i + "IsActive").AsBool;


                    Glossary.Entry entry = TakeEntryFromBase(entryArticyID);
                    if (entry == null)
                    {
                        continue;
                    }
                    entry.IsActive = isActive;
                    // Both collections hold the same Entry objects; Subsection.Localize rebuilds
                    // the list from the dictionary keys.
                    subsection.EntriesDict.Add(entry, isActive);
                    subsection.EntriesList.Add(entry);

                }
                return subsection;
            }
            else
            {
                return null;
            }

        }

        /// <summary>
        /// Reads the entry directly from the item's field list rather than through Lua, and returns
        /// null when no item carries the id.
        /// </summary>
        private Glossary.Entry TakeEntryFromBase(string entryArticyID)
        {
            Glossary.Entry entry = new Glossary.Entry();

            PixelCrushers.DialogueSystem.Item item = _dsc.initialDatabase.items.Find(x => x.fields.Exists(y => y.title == "Articy Id" && y.value == entryArticyID));
            if (item == null)
            {
                return null;
            }
            entry.Name = item.fields.Find(x => x.title == "Name").value;
            entry.technicalName = item.fields.Find(x => x.title == "technicalName").value;
            entry.Text = item.fields.Find(x => x.title == "GlossaryEntryText").value;
            // Text and technicalText start with the same raw value; technicalText keeps it as the
            // key because Localize overwrites Text.
            entry.technicalText = item.fields.Find(x => x.title == "GlossaryEntryText").value;

            string sourceID = item.fields.Find(x => x.title == "GlossaryEntrySource").value;
            if (sourceID != "0x0000000000000000")
            {
                Actor actor = _dsc.initialDatabase.actors.Find(x => x.fields.Exists(y => y.title == "Articy Id" && y.value == sourceID));
                if (actor != null)
                {
                    string itemName = actor.fields.Find(x => x.title == "technicalName").value;
                    DebugLogging.LogError("itemName - " + itemName);
                    if (!string.IsNullOrEmpty(itemName))
                    {
                        // The source key is built from the actor's technicalName, e.g. "inspector"
                        // gives "GlossarySource_inspector".
                        entry.technicalSource = "GlossarySource_" + itemName;
                    }
                }

            }
            else
            {
                entry.Source = "GlossarySource_NotSet";
            }

            return entry;
        }


        public delegate void GlossaryDelegate(ManagerGlossary managerGlossary, Glossary.Section section);
        /// <summary>
        /// Static, so listeners subscribe on the class and receive the manager and the chosen
        /// section.
        /// </summary>
        public static event GlossaryDelegate OnChangedGlossary;

        /// <summary>
        /// With an unknown name Find returns null, IndexOf then gives -1, and listeners receive a
        /// null section.
        /// </summary>
        public void ChangeSelectedSection(string sectionTechnicalName)
        {
            Glossary.Section selectedSection = Glossary.Sections.Find(x => x.technicalName == sectionTechnicalName);
            _selectedSection = Glossary.Sections.IndexOf(selectedSection);

            OnChangedGlossary?.Invoke(this, selectedSection);
        }
        /// <summary>
        /// Localizes in place and returns the same object; sections pass the call down to
        /// subsections and entries.
        /// </summary>
        Glossary Localize(Glossary glossary)
        {
            foreach (Glossary.Section item in glossary.Sections)
            {
                item.Localize();
            }
            return glossary;
        }



    }


    [System.Serializable]
    public class Glossary
    {
        public List<Section> Sections = new List<Section>();

        [System.Serializable]
        public class Section
        {
            public string Name;
            public string technicalName;
            public List<Subsection> SubsectionsList = new List<Subsection>();

            public void Localize()
            {

                Name = LocalizationService.Instance.GetTextByKey(technicalName);

                foreach (Subsection item in SubsectionsList)
                {

                    item.Localize();
                }
            }
        }

        [System.Serializable]
        public class Subsection
        {
            public string Name;
            public string technicalName;
            public string Picture;
            public List<Entry> EntriesList = new List<Entry>();
            /// <summary>
            /// The value is the slot's active flag, copied from the same isActive that is written
            /// to Entry.IsActive.
            /// </summary>
            public Dictionary<Entry, Boolean> EntriesDict = new Dictionary<Entry, Boolean>();

            public void Localize()
            {
                Name = LocalizationService.Instance.GetTextByKey(technicalName);
                foreach (KeyValuePair<Entry, Boolean> EntryPair in EntriesDict)
                {
                    EntryPair.Key.Localize();
                }
                // After this, EntriesList follows the dictionary's key order.
                EntriesList = EntriesDict.Keys.ToList(); //This creates a list of keys from the dictionary.
            }
        }

        [System.Serializable]
        public class Entry
        {
            public string Name;
            public string technicalName;

            public string technicalText;
            public string technicalSource;
            public string Text;
            public string Source;
            public Boolean IsActive;

            /// <summary>
            /// An empty technicalSource makes Source empty rather than looking up a key.
            /// </summary>
            public void Localize()
            {
                Name = LocalizationService.Instance.GetTextByKey(technicalName);


                Text = LocalizationService.Instance.GetTextByKey(technicalText);

                if (!string.IsNullOrEmpty(technicalSource))
                {
                    Source = LocalizationService.Instance.GetTextByKey(technicalSource);
                }
                else
                {
                    Source = string.Empty;
                }

            }

        }

    }
}
