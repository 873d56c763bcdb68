using System.Collections.Generic;

using UnityEngine;
using System.Linq; // Needed for converting enumerables to LINQ easier.
using DG.Tweening;
using MellaVia.Engine;

using UnityEngine.UI;
using TMPro;

namespace MellaVia.Engine {
    public class GlossaryUI : MonoBehaviour
    {
        /// <summary>
        /// Enables debugging.
        /// </summary>
        public bool Debugging;
        /// <summary>
        /// A UI reference.
        /// </summary>
        [SerializeField]
        [Space]
        ManagerGlossary _managerGlossary;

        [Space]
        /// <summary>
        /// Main glossary screen to control all visibility for.
        /// </summary>
        public GameObject ContainerGlossary;
        /// <summary>
        /// Section buttons container.
        /// </summary>
        public GameObject ContainerBookmarks;

        [Space]
        /// <summary>
        /// Set as the container of scroll view newly created UI.
        /// </summary>
        public GameObject ContainerSectionsBookmarks;
        /// <summary>
        /// A list of buttons used to select section.
        /// </summary>
        /// <remarks>
        /// To make things pretty, 3 to 4 buttons should be used.
        /// </remarks>
        public List<GlossarySectionButtonUI> SectionButtonPrefabs;
        /// <summary>
        /// Reference to the UI that controls selected section.
        /// </summary>
        public GlossarySectionUI GlossarySectionUI;

        /// <summary>
        /// Not used in this class.
        /// </summary>
        int indexBookmarks;

        void OnEnable() {

            // Subscriptions follow the enabled state, so a disabled glossary ignores changes and
            // panel switches.
            ManagerGlossary.OnChangedGlossary += GlossaryStateChanged;
            PanelManager.OnPanelActivated += ConstructGlossaryUI;
        }


        void OnDisable() {
            ManagerGlossary.OnChangedGlossary -= GlossaryStateChanged;
            PanelManager.OnPanelActivated -= ConstructGlossaryUI;
        }

        void Awake() {
            _managerGlossary = FindObjectOfType<ManagerGlossary>();
        }

        /// <summary>
        /// Called when a panel has been activated.
        /// </summary>
        /// <param name="panel">The panel just activated.</param>
        public void ConstructGlossaryUI (GameObject panel) {
            // PanelActivated fires for every panel, so only activations of this glossary's own
            // panel trigger a rebuild.
            if (panel != ContainerGlossary) {
                return;
            }
            Construct();
        }

        /// <summary>
        /// Build glossary UI
        /// </summary>
        private void Construct() {
            // Create glossary instance
            Glossary glossary = _managerGlossary.CreateGlossary();

            // Destroy all UI before building anything.
            ClearGlossaryUI();

            // Change screen if sections are presented
            if (glossary.Sections != null && glossary.Sections.Count > 0) {
                // ConstructBookmarks reads _managerGlossary.Glossary, not the local glossary, so
                // it relies on CreateGlossary having updated that property.
                ConstructBookmarks();
                // Sections are checked for null and empty here; ConstructBookmarks only checks
                // Count.
                GlossarySectionUI.Construct (_managerGlossary, glossary.Sections[0]);
            }
            // Do nothing if no sections are presented
        }
        /// <summary>
        /// Build bookmarks glossary objects
        /// </summary>
        public void ConstructBookmarks() {
            // If list is empty, quit. Nothign to be constructed
            if (_managerGlossary.Glossary.Sections.Count == 0 || SectionButtonPrefabs.Count == 0) {
                return;
            }

            // Create sections buttons
            int indexPrefabs = 0;
            foreach (Glossary.Section section in _managerGlossary.Glossary.Sections) {

                // Prefabs are cycled, so with 3 prefabs and 5 sections the sections get prefabs
                // 0,1,2,0,1.
                GlossarySectionButtonUI createdSectionButton = Instantiate<GlossarySectionButtonUI> (SectionButtonPrefabs[indexPrefabs]);
                indexPrefabs++;
                if (indexPrefabs >= SectionButtonPrefabs.Count) {
                    indexPrefabs = 0;
                }
                createdSectionButton.transform.SetParent (ContainerSectionsBookmarks.transform, false);
                createdSectionButton.Construct (_managerGlossary, section);
            }
        }
        /// <summary>
        /// Destroy all the sections from the parent UI.
        /// </summary>
        public void ClearGlossaryUI() {
            // Section buttons are added under ContainerSectionsBookmarks, so that is what is
            // cleared.
            Transform container = ContainerSectionsBookmarks.transform;
            for (int i = 0; i < container.childCount; i++) {
                Destroy(container.GetChild(i).gameObject);
            }
        }

        public void GlossaryStateChanged (ManagerGlossary managerGlossary, Glossary.Section section) {
            _managerGlossary = managerGlossary;
            Construct();
            // The section view is rebuilt only while it is visible.
            if (GlossarySectionUI.gameObject.activeInHierarchy) {
                GlossarySectionUI.Construct (_managerGlossary, section);
            }
        }
    }
}
