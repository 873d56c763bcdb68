using MellaVia.Engine;

using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MapLocationDecriptionUI : MonoBehaviour
{
    /// <summary>
    /// Text component for displaying the current location's activity description.
    /// </summary>
    public TextMeshProUGUI LocationActivityDescription;

    /// <summary>
    /// GameObject for the location time cost block. Shows/hides depending on timeCost.
    /// </summary>
    [Space]
    public GameObject LocationTimeCostBlock;
    /// <summary>
    /// Text component for the "Time Cost" label ("UILabelLocTimeCost").
    /// </summary>
    public TextMeshProUGUI UILabelLocTimeCost;
    /// <summary>
    /// Text component displaying the associated time cost value.
    /// </summary>
    public TextMeshProUGUI LocationTimeCost;

    /// <summary>
    /// Tracks whether Show ran before Start, so Start does not hide a panel that was just shown.
    /// </summary>
    private bool _showed;
    
    /// <summary>
    /// Localization key for the time cost label (default "UITextForUILabelLocTimeCost").
    /// </summary>
    private string UITextForUILabelLocTimeCost = "UITextForUILabelLocTimeCost";

    /// <summary>
    /// Hides the panel on Start if it hasn't been shown yet.
    /// </summary>
    private void Start () {
        if (_showed == false) {
            Hide();
        }
    }

    /// <summary>
    /// Shows the panel.
    /// </summary>
    public void Show() {
        _showed = true;
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides the panel.
    /// </summary>
    public void Hide() {
        _showed = false;
        gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Displays the description for a location, and the associated time cost (if available).
    /// </summary>
    /// <param name="locationDescription">Text description for this location's activities.</param>
    /// <param name="timeCost">Time cost for performing this activity.</param>
    public void DisplayLocationDescription(string locationDescription, int timeCost) {

        LocationActivityDescription.text = locationDescription;

        // A cost of 0 hides the cost block; any other value, negative included, is shown.
        if (timeCost == 0) {
            LocationTimeCostBlock.SetActive(false);
        }
        else {
            LocationTimeCostBlock.SetActive(true);
            LocationTimeCost.text = timeCost.ToString();
            UILabelLocTimeCost.text = PersistentSingleton<LocalizationService>.Instance.GetTextByKey(UITextForUILabelLocTimeCost);
        }
        // Shows the panel even when it was inactive, so calling this alone is enough to open it.
        Show ();
    }
}
