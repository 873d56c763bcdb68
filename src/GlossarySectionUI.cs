using MellaVia.Engine;

using UnityEngine;

public class GlossarySectionUI : MonoBehaviour
{
    /// <summary>
    /// Enables debugging.
    /// </summary>
    public bool Debugging;
    /// <summary>
    /// A UI reference.
    /// </summary>
    [Space]
    ManagerGlossary _managerGlossary;

    [Space]
    /// <summary>
    /// Reference to the UI that controls selected subsection.
    /// </summary>
    public GlossarySubsectionUI SubsectionUI;

    [Space]
    /// <summary>
    /// Set the subsection bookmarks button as the container of scroll view newly created UI.
    /// </summary>
    public GameObject ContainerGlossarySubsection;
    /// <summary>
    /// Reference to the prefab in the library.
    /// </summary>
    public GlossarySubsectionButtonUI SubsectionButtonPrefab;
    /// <summary>
    /// Internal section data.
    /// </summary>
    [SerializeField]
    Glossary.Section _section = new Glossary.Section();

    /// <summary>
    /// Render the glossary section
    /// </summary>
    public void Construct (ManagerGlossary managerGlossary, Glossary.Section section) {
        // On null the previously stored section is used and only an error is logged.
        if (section != null) {
            _section = section;
        }
        else {
            Debug.LogError("Subsection is null");
        }
        // Old subsection buttons are destroyed first so a rebuild does not duplicate them.
        Clear();
        _managerGlossary = managerGlossary;
        // Create subsection buttons and render the firs subsection
        foreach (Glossary.Subsection subsection in _section.SubsectionsList) {
            GlossarySubsectionButtonUI createdSubsectionButton = Instantiate<GlossarySubsectionButtonUI> (SubsectionButtonPrefab);
            createdSubsectionButton.transform.SetParent (ContainerGlossarySubsection.transform, false);
            createdSubsectionButton.Construct (this, subsection);
        }

        // Default subsection
        Glossary.Subsection defaultSubsection = _section.SubsectionsList[0];
        SubsectionUI.Construct (_managerGlossary, defaultSubsection);
    }

    /// <summary>
    /// Destroy all the sections from the parent UI.
    /// </summary>
    public void Clear() {
        Transform container = ContainerGlossarySubsection.transform;
        // Destroy takes effect at the end of the frame, so childCount does not shrink during this
        // loop and every child is reached.
        for (int i = 0; i < container.childCount; i++) {
            Destroy(container.GetChild(i).gameObject);
        }
    }
    public void ChangeSelectedSubsection (Glossary.Subsection subsection) {
        SubsectionUI.Construct (_managerGlossary, subsection);
    }

}
