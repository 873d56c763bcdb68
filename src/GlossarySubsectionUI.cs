using System.Collections.Generic;
using MellaVia.Engine;

using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GlossarySubsectionUI : MonoBehaviour
{
    /// <summary>
    /// Enables debugging.
    /// </summary>
    public bool Debugging;
    [Space]
    /// <summary>
    /// Text object displaying the subsection name.
    /// </summary>
    public TextMeshProUGUI GlossarySubsectionName;
    /// <summary>
    /// Image component used for the subsection header image.
    /// </summary>
    public Image GlossarySubsectionImage;
    /// <summary>
    /// Reference to the world objects.
    /// </summary>
    public GameObject ContainerGlossarySubsection;
    /// <summary>
    /// A set of UI that builds this UI.
    /// </summary>
    public GlossaryEntryUI EntryPrefab;
    /// <summary>
    /// Loaded sprite for the subsection image (if found in Resources).
    /// </summary>
    Sprite sprite;

    /// <summary>
    /// Stored internal subsection data.
    /// </summary>
    [SerializeField]
    Glossary.Subsection _subsection = new Glossary.Subsection();

    /// <summary>
    /// Populates the UI with the given glossary subsection and its entries.
    /// </summary>
    /// <param name="managerGlossary">The glossary manager, used to resolve resource paths.</param>
    /// <param name="subsection">The subsection data to display.</param>
    public void Construct (ManagerGlossary managerGlossary, Glossary.Subsection subsection) {
        if (subsection != null) {
            _subsection = subsection;
        }
        else {
            Debug.LogError("Subsection is null");
        }
        // Entries from the previous subsection are removed before the new ones are built.
        Clear();

        // Static data
        GlossarySubsectionName.text = _subsection.Name;

        // Image source management
        string path = managerGlossary.ResourcePath + "/" + _subsection.Picture;
        
        // The path is ResourcePath + "/" + Picture, resolved under Resources.
        sprite = Resources.Load<Sprite>(path);
        if (sprite != null) {
            GlossarySubsectionImage.sprite = Resources.Load<Sprite>(path);
            GlossarySubsectionImage.enabled = true;
        }
        else {
            // When the picture is missing the image is disabled until a subsection with a picture
            // is shown.
            GlossarySubsectionImage.enabled = false;
        }

        Debug.Log(_subsection.EntriesDict.Count);
        // For each entry, check its relevance & create a UI button
        foreach (KeyValuePair<Glossary.Entry, bool> entry in _subsection.EntriesDict) {
            // Only entries flagged true in EntriesDict are created.
            if (entry.Value == true) {
                GlossaryEntryUI createdEntryButton = Instantiate<GlossaryEntryUI> (EntryPrefab);
                createdEntryButton.transform.SetParent (ContainerGlossarySubsection.transform, false);
                DebugLogging.LogError(ContainerGlossarySubsection.name);
                createdEntryButton.Construct (entry.Key);
            }
        }
    }

    /// <summary>
    /// Destroy all the children objects.
    /// </summary>
    public void Clear() {
        Transform container = ContainerGlossarySubsection.transform;
        for (int i = 0; i < container.childCount; i++) {
            Destroy(container.GetChild(i).gameObject);
        }
    }
}
