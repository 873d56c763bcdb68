using MellaVia.Engine;

using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class GlossaryEntryUI : MonoBehaviour {
    /// <summary>
    /// Stored reference to the entry data.
    /// </summary>
    [SerializeField]
    Glossary.Entry _entry;

    /// <summary>
    /// Text object showing the entry description.
    /// </summary>
    public TextMeshProUGUI EntryDescription;
    /// <summary>
    /// Text object showing the entry source.
    /// </summary>
    public TextMeshProUGUI EntrySource;

    /// <summary>
    /// Populates the UI with the given glossary entry data.
    /// </summary>
    /// <param name="entry">The glossary entry to display.</param>
    public void Construct (Glossary.Entry entry) {
        // On a null entry the stored entry is used again, which the context-menu overload depends
        // on.
        if (entry != null) {
            _entry = entry;
        }
        else {
            DebugLogging.LogError("Entry is null");
        }
        // Updating visual
        EntryDescription.text = _entry.Text;
        // The marker value "GlossarySource_NotSet", or no source at all, hides the source line.
        if ("GlossarySource_NotSet" == _entry.Source || string.IsNullOrEmpty(_entry.Source)) {
            EntrySource.enabled = false;
        }
        else {
            EntrySource.enabled = true;
            EntrySource.text = _entry.Source;
        }
    }


    /// <summary>
    /// Editor-only method - constructs the UI using the stored entry values (for debugging).
    /// </summary>
    [ContextMenu("Construct with Entry values")]
    private void Construct() {
        Construct(null);
    }
}
