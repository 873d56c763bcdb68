using MellaVia.Engine.Variables;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// UI for displaying a character worldview level and locking it based on character stats.
/// </summary>
public class CharacterWorldviewLevelUI : MonoBehaviour {

    /// <summary>
    /// Reference to the main Character Skill Screen UI. Used to access tree values.
    /// </summary>
    [SerializeField]
    private CharacterSkillsScreenUI _cSSUI = null;

    /// <summary>
    /// CanvasGroup for fade effects. Adjusts alpha to lock/unlock UI visually.
    /// </summary>
    public CanvasGroup _canvasGroup;

    /// <summary>
    /// Tree selects which of the screen's tree values is compared against requiredTreeValue.
    /// </summary>
    [Space]
    /// <summary>
    /// The character tree this level belongs to (e.g., Rationalism, Mysticism). Determines which tree value is used for locking.
    /// </summary>
    public Tree Tree;

    /// <summary>
    /// Lets the first OnEnable be skipped, because Start has not resolved the threshold or the
    /// canvas group yet at that point.
    /// </summary>
    private bool _created = false;

    /// <summary>
    /// Tier in the tree (1–4+). Used to look up the tree value threshold for unlocking.
    /// </summary>
    [Range(1f,4f)]
    public int TreeTier = 1;

    /// <summary>
    /// Required tree value to unlock this level. -1 = use the value from CharacterSkillsScreenUI for the current tier.
    /// </summary>
    public int requiredTreeValue = -1;

    /// <summary>
    /// Update UI when the GameObject becomes active.
    /// </summary>
    private void OnEnable () {
        if (_created == false) {
            _created = true;
            return;
        }


        // Later activations recompute the alpha, since the tree values may have changed while
        // hidden.
        Construct();
    }

    /// <summary>
    /// Initialize required values from the parent tree.
    /// </summary>
    private void Start () {
            // Get required values from parent skill tree level
            if (requiredTreeValue < 0) {
                // Any negative value, not just -1, is replaced by the screen's value for this tier
                // (TreeTier 1 reads index 0).
                requiredTreeValue = _cSSUI.GetTreeTierValue (TreeTier - 1);
            }

            // Falls back to a CanvasGroup on the same object when none is assigned; Construct
            // needs it.
            if (_canvasGroup == null) {
                _canvasGroup = gameObject.GetComponent<CanvasGroup>();
            }

            Construct();
    }

    /// <summary>
    /// Update the UI alpha based on character state.
    /// </summary>
    private void Construct() {

                    // Locked levels stay visible at half opacity instead of being hidden.
                    if (CheckIfCharacterStatesAllow() == true) {
                        _canvasGroup.alpha = 1f;
                    }
                    else {
                        _canvasGroup.alpha = 0.5f;
                    }
    }

    /// <summary>
    /// Check if the character meets the requirements for this level.
    /// </summary>
    /// <returns>True if allowed, false otherwise.</returns>
    private bool CheckIfCharacterStatesAllow() {
        // Check if treated stats are fulfilled
        if (Tree == Tree.Rationalism && _cSSUI.RationalismTreeValue >= requiredTreeValue) { return true; }
        if (Tree == Tree.Mysticism && _cSSUI.MysticismTreeValue >= requiredTreeValue) { return true; }
        if (Tree == Tree.Monarchy && _cSSUI.MonarchyTreeValue >= requiredTreeValue) { return true; }
        if (Tree == Tree.Revolution && _cSSUI.RevolutionTreeValue >= requiredTreeValue) { return true; }
        if (Tree == Tree.Humanity && _cSSUI.HumanityTreeValue >= requiredTreeValue) { return true; }
        if (Tree == Tree.Sociopathy && _cSSUI.SociopathyTreeValue >= requiredTreeValue) { return true; }
        // No Neutral case here, so a Neutral level always shows as locked.
        return false;
    }
}
