using System.Collections.Generic;
using MellaVia.Engine;

using UnityEngine;
using TMPro;
using System.Text;

/// <summary>
/// Shows one clue: the main text, optionally prefixed with coloured text, plus up to three update
/// blocks that are each shown or hidden.
/// </summary>
public class ClueDescriptionUI : MonoBehaviour {

    /// <summary>
    /// Use debugging logs for this object.
    /// </summary>
    public bool Debugging = false;

    [Space]
    /// <summary>
    /// Text object displaying the main clue description.
    /// </summary>
    public TextMeshProUGUI ClueDescription;

    [Space]
    /// <summary>
    /// Parent container for the first clue update barrel.
    /// </summary>
    public GameObject ContainerClueUpdate1;
    /// <summary>
    /// Text object for the update 1 header ("UILabelClueUpdate").
    /// </summary>
    public TextMeshProUGUI UILabelClueUpdate1;          // For Header "UILabelClueUpdate"
    /// <summary>
    /// Text object for the first clue update description.
    /// </summary>
    public TextMeshProUGUI ClueUpdate1;
    /// <summary>
    /// Parent container for the second clue update barrel.
    /// </summary>
    public GameObject ContainerClueUpdate2;
    /// <summary>
    /// Text object for the update 2 header ("UILabelClueUpdate").
    /// </summary>
    public TextMeshProUGUI UILabelClueUpdate2;          // For Header "UILabelClueUpdate"
    /// <summary>
    /// Text object for the second clue update description.
    /// </summary>
    public TextMeshProUGUI ClueUpdate2;
    /// <summary>
    /// Parent container for the third clue update barrel.
    /// </summary>
    public GameObject ContainerClueUpdate3;
    /// <summary>
    /// Text object for the update 3 header ("UILabelClueUpdate").
    /// </summary>
    public TextMeshProUGUI UILabelClueUpdate3;          // For Header "UILabelClueUpdate"
    /// <summary>
    /// Text object for the third clue update description.
    /// </summary>
    public TextMeshProUGUI ClueUpdate3;

    /// <summary>
    /// Whether to prepend extra text to the main clue description (usually a branch update)
    /// </summary>
    public bool PrependString = true;
    /// <summary>
    /// List of rich text strings to append with enriching. Preferably colored Hex.
    /// </summary>
    public List<string> RichTextsToAppend = new List<string> { string.Empty };

    /// <summary>
    /// Populates this UI with the given clue's description, prepends optional text, and updates up to three update fields.
    /// </summary>
    /// <param name="clue">Clue to display.</param>
    /// <param name="prependString">Optional prefix text for the main description.</param>
    public void ContstructClue(Clue clue, string prependString) {
        if (Debugging) { Debug.Log(clue); }

        // Missing links are only logged; the method goes on and can still throw on a null
        // container further down.
        if (ContainerClueUpdate1 == null || ContainerClueUpdate2 == null || ClueUpdate1 == null || ClueUpdate2 == null) {
            Debug.LogError("Some ClueUI links are null", this);
        }
        // Main Clue Description
        if (ClueDescription != null) {
            if (PrependString == true) {
                // The prefix is wrapped in RichTextsToAppend tags; the clue text that follows
                // stays outside those tags.
                ClueDescription.text = EnrichText (prependString, RichTextsToAppend) + clue.ClueDescription;
            }
            else {
                ClueDescription.text = clue.ClueDescription;
            }
            
        }
        // Update #1
        if (clue.ClueUpdate1IsActive == true && ClueUpdate1 != null && clue.ClueUpdate1 != string.Empty) {
            // A block is shown only when its update is active, its text object exists and the text
            // is not empty; otherwise its container is hidden so stale text from an earlier clue
            // disappears.
            ContainerClueUpdate1.SetActive(true);
            ClueUpdate1.text = clue.ClueUpdate1;
            UILabelClueUpdate1.text = PersistentSingleton<LocalizationService>.Instance.GetTextByKey("UILabelClueUpdate");
        }
        else {  ContainerClueUpdate1.SetActive(false); }
        // Update #2
        if (clue.ClueUpdate2IsActive == true && ClueUpdate2 != null && clue.ClueUpdate2 != string.Empty) {
            ContainerClueUpdate2.SetActive(true);
            ClueUpdate2.text = clue.ClueUpdate2;
            UILabelClueUpdate2.text = PersistentSingleton<LocalizationService>.Instance.GetTextByKey("UILabelClueUpdate");
        }
        else {  ContainerClueUpdate2.SetActive(false); }
        // Update #3
        if (clue.ClueUpdate3IsActive == true && ClueUpdate3 != null && clue.ClueUpdate3 != string.Empty) {
            ContainerClueUpdate3.SetActive(true);
            ClueUpdate3.text = clue.ClueUpdate3;
            UILabelClueUpdate3.text = PersistentSingleton<LocalizationService>.Instance.GetTextByKey("UILabelClueUpdate");
        }
        else {  ContainerClueUpdate3.SetActive(false); }
    }

    /// <summary>
    /// Wraps the given string with rich text tags, adding closing tags at the end.
    /// </summary>
    /// <param name="targetedString">Original string to wrap.</param>
    /// <param name="richTexts">List of rich text prefixes (with "=" sign before color, e.g. "=#FF0000").</param>
    /// <returns>Formatted string with rich text applied.</returns>
    public static string EnrichText (string targetedString, List<string> richTexts) {

        // Each closing tag inserts "/" after the first character of its opening tag, e.g.
        // "<color=#FF0000>" becomes "</color=#FF0000>". An empty entry (the default list) adds no
        // tag and no closing tag.
        List<string> closingStrings = new List<string>();
        for (int i = 0; i < richTexts.Count; i++) {
            closingStrings.Add(richTexts[i] == string.Empty ? string.Empty : richTexts[i].Substring(0, 1) + "/" + richTexts[i].Substring(1));
        }
        StringBuilder stringBuilder = new StringBuilder(targetedString);
        for (int i = 0; i < richTexts.Count; i++) {
            // Each tag is inserted at the front and its closing tag appended at the end, so later
            // tags wrap the earlier ones and the tags nest correctly.
            stringBuilder.Insert(0, richTexts[i]);
            stringBuilder.Append(closingStrings[i]);
        }
        return stringBuilder.ToString();

    }

}
