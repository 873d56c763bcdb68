using MellaVia.Engine;
using UnityEngine;
using UnityEngine.UI;

using TMPro;

public class GlossarySectionButtonUI : MonoBehaviour {
    /// <summary>
    /// Stored reference to the section data.
    /// </summary>
    [SerializeField]
    Glossary.Section _section;
    /// <summary>
    /// Stored reference to the glossary manager.
    /// </summary>
    [SerializeField]
    ManagerGlossary _managerGlossary;

    /// <summary>
    /// Labels the button with the localized section name, preferring a legacy Text child over a
    /// TextMeshPro one.
    /// </summary>
    public void Construct (ManagerGlossary managerGlossary, Glossary.Section section) {
        _managerGlossary = managerGlossary;
        _section = section;
    
        if (GetComponentInChildren<Text>() != null) {
            GetComponentInChildren<Text>().text = PersistentSingleton<LocalizationService>.Instance.GetTextByKey(section.technicalName);
            
        }
        else if (GetComponentInChildren<TextMeshProUGUI>() != null) {
            TextMeshProUGUI textMeshProUGUI = GetComponentInChildren<TextMeshProUGUI>();
            textMeshProUGUI.text = PersistentSingleton<LocalizationService>.Instance.GetTextByKey(section.technicalName);
        }
    }

    /// <summary>
    /// Requests the glossary manager to switch to this section.
    /// </summary>
    public void ChangeSelectedSection() {
        // The section is passed to the manager by its technical name, not as an object.
        _managerGlossary.ChangeSelectedSection (_section.technicalName);
    }
}
