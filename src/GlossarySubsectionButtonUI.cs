using MellaVia.Engine;

using UnityEngine;
using TMPro;

public class GlossarySubsectionButtonUI : MonoBehaviour
{
    /// <summary>
    /// Stored reference to the subsection data.
    /// </summary>
    [SerializeField]
    Glossary.Subsection _subsection;
    /// <summary>
    /// Text object used to display the subsection name.
    /// </summary>
    public TextMeshProUGUI SubsectionName;
    /// <summary>
    /// Stored reference to this button's parent data.
    /// </summary>
    [SerializeField]
    public GlossarySectionUI _sectionUI;

    /// <summary>
    /// Creates the button.
    /// </summary>
    public void Construct (GlossarySectionUI sectionUI, Glossary.Subsection subsection) {
        _sectionUI = sectionUI;
        _subsection = subsection;
        // The label shows the subsection's Name as is, with no localization lookup.
        SubsectionName.text = subsection.Name;
    }

    /// <summary>
    /// Switches the subsection that the section view is showing.
    /// </summary>
    public void ChangeSelectedSubsection() {
        _sectionUI.ChangeSelectedSubsection (_subsection);
    }
}
