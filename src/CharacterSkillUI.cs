using System.Collections;
using TMPro;
using MellaVia.Engine;
using MellaVia.Engine.Variables;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

    /// <summary>
    /// Represents a single skill in the character skill tree UI.
    /// </summary>
    public class CharacterSkillUI : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, ISelectHandler  {

        /// <summary>
        /// Enables debugging for this object.
        /// </summary>
        public bool Debugging = false;

        /// <summary>
        /// The tree this skill belongs to (e.g. Reason, Mystery etc.)
        /// </summary>
        public Tree Tree;

        /// <summary>
        /// Whether to check the character's worldview before allowing learning.
        /// </summary>
        public bool CheckForCharacterWorldview = false;

        /// <summary>
        /// Reference to the Character Skill Screen UI.
        /// </summary>
        [SerializeField]
        [Space]
        private CharacterSkillsScreenUI _cSSUI = null;
        
        /// <summary>
        /// The image to activate when this skill has been learned.
        /// </summary>
        public Image ImageActivated;

        /// <summary>
        /// The technical name of the skill to display (e.g. "humanism")
        /// </summary>
        [Tooltip("а другой элемент дерева навыков")]
        [Header("Оставьте пустым если это не навык")]
        public string SkillTechnicalName = string.Empty;

        /// <summary>
        /// The button component for this skill.
        /// </summary>
        public Button SkillButton;
        /// <summary>
        /// The evnet trigger for this skill button.
        /// </summary>
        [SerializeField]
        private EventTrigger _trigger;
        /// <summary>
        /// Whether the mouse is currently hovering this button.
        /// </summary>
        [SerializeField]
        private bool _buttonHovered = false;
        /// <summary>
        /// Whether the mouse was just here.
        /// </summary>
        [SerializeField]
        private bool _buttonMaybeHovered = false;
        /// <summary>
        /// Reference to the skill data.
        /// </summary>
        [SerializeField]
        private Skill _Skill = null;

        [Range(1f, 4f)]
        [Space]
        /// <summary>
        /// The skill tier in the tree (e.g. 1 for basic, 2 for advanced etc.)
        /// </summary>
        public int TreeTier = 1;
        /// <summary>
        /// The treed stat this skill requires for character learning.
        /// </summary>
        public int requiredTreeValue = -1;

        /// <summary>
        /// Called when activated.
        /// </summary>
        private void OnEnable () {

            // On enable only the learned highlight is refreshed; the click listener is wired once
            // in Initiliaze, so enabling never adds listeners.
            Construct();
        }

        /// <summary>
        /// Initializes the skill UI.
        /// </summary>
        public void Initiliaze () {

            // Get required values from parent skill tree level
            if (requiredTreeValue == -2) {}
            else if (requiredTreeValue == -1) {
                // -1 means "take the threshold from the screen for this tier", with TreeTier 1
                // reading index 0. -2 keeps whatever value is set, so -2 itself becomes the
                // threshold.
                requiredTreeValue = _cSSUI.GetTreeTierValue (TreeTier - 1);
            }

            // Entries with no technical name are decorative parts of the tree; they still resolve
            // their threshold above but never get a skill or a click action.
            if (SkillTechnicalName == null || SkillTechnicalName == string.Empty) {
                return;
            }

            // Looks the skill up by technical name among the character's skill keys;
            // FirstOrDefault gives null when no key matches.
            _Skill = ManagerVariables.Instance.character.skillsHave.Keys.FirstOrDefault (x => x.technicalName == SkillTechnicalName);
            // A matched key with an empty technical name is treated as no skill at all.
            if (_Skill != null && _Skill.technicalName == string.Empty) {
                _Skill = null;
            }
            if (_Skill == null) {
                Construct();
                return;
            }

            if (SkillButton == null) {
                SkillButton = GetComponent <Button>();
            }
            if (SkillButton != null) { SkillButton.onClick.RemoveAllListeners(); }

            // Only setup the action if the button exists and the skill should be displayed
            if (SkillButton != null && CheckIfCharacterStatesAllow() == true) {

                // The listener is added only if the worldview scores allow it at this moment (any
                // earlier one is removed above), so a skill locked during Initiliaze stays
                // unclickable until it is called again.
                SkillButton.onClick.AddListener(delegate { LearnSkill(); });
            }
            Construct();
        }

        private void Construct() {
            // Without a skill or a name the highlight is always hidden, whatever the character has
            // learned.
            if (_Skill == null || 
            SkillTechnicalName == null || SkillTechnicalName == string.Empty) {
                if (ImageActivated == null) { return; }
                ImageActivated.enabled = false;
                return;
            }
            if (ImageActivated == null) { return; }
            if (CheckIfSkillLearned() == true) {
                ImageActivated.enabled = true;
            }
            else {
                ImageActivated.enabled = false;
            }

            
        }

        /// <summary>
        /// A tree value equal to the threshold passes. Neutral skills always pass, and any tree not
        /// listed here always fails.
        /// </summary>
        private bool CheckIfCharacterStatesAllow() {
            
            // Check if treated stats are fulfilled
            if (Tree == Tree.Rationalism && _cSSUI.RationalismTreeValue >= requiredTreeValue) { return true; }
            if (Tree == Tree.Mysticism && _cSSUI.MysticismTreeValue >= requiredTreeValue) { return true; }
            if (Tree == Tree.Monarchy && _cSSUI.MonarchyTreeValue >= requiredTreeValue) { return true; }
            if (Tree == Tree.Revolution && _cSSUI.RevolutionTreeValue >= requiredTreeValue) { return true; }
            if (Tree == Tree.Humanity && _cSSUI.HumanityTreeValue >= requiredTreeValue) { return true; }
            if (Tree == Tree.Sociopathy && _cSSUI.SociopathyTreeValue >= requiredTreeValue) { return true; }
            if (Tree == Tree.Neutral) { return true; }

            return false;
        }

        private bool CheckIfSkillLearned() {
            // When no key matches, skill is null; this relies on ContainsKey handling that lookup.
            Skill skill = ManagerVariables.Instance.character.skillsHave.Keys.FirstOrDefault (x => x.technicalName == SkillTechnicalName);
            
            return ManagerVariables.Instance.character.skillsHave.ContainsKey (skill) && ManagerVariables.Instance.character.skillsHave[skill];
        }

        /// <summary>
        /// Learn this skill.
        /// </summary>
        public void LearnSkill() {

            // CanLearnSkill returns a nullable bool: null means the skill is unknown, false means
            // it cannot be learned yet, true means it can.
            bool shouldBeTrue = true;

            // Does the skill exist?
            bool? canLearnResult = ManagerSkills.Instance.CanLearnSkill(SkillTechnicalName);
            // An unknown skill ends the click here with no dialog.
            if (canLearnResult == null) { 
                return;
            }

            // If we need stats check!
            if (CheckForCharacterWorldview == true && CheckIfCharacterStatesAllow() == false) { return; }

            // Learn skill
            if (ManagerSkills.Instance.CanLearnSkill(SkillTechnicalName) == shouldBeTrue) {
                // Modal Window about the skill
                _cSSUI._PopUpWindow.Container.gameObject.SetActive(false);
                // The stat popup is hidden first so it does not stay over the confirmation dialog;
                // this component is passed along so the dialog can call SKillLearned back.
                _cSSUI.ShowModalWindow(_Skill, this);
            }
            else {
                // Modal Window to spend more experience      
                _cSSUI.ShowNotEnoughExperience();
            }

        }

        /// <summary>
        /// Called when the skill is learned.
        /// </summary>
        public void SKillLearned() {
            // Screen values are refreshed before Construct so the highlight reads the updated
            // skill state.
            _cSSUI.UpdateValues();
            Construct();
        }
   
        /// <summary>
        /// Show the skill description popup.
        /// </summary>
        public void ShowPopupSkillStats() {
            _cSSUI._PopUpWindow.Construct(_Skill, gameObject);
        }

        /// <summary>
        /// Hide the skill description popup.
        /// </summary>
        public void HidePopupSkillStats() {
            _cSSUI._PopUpWindow.HidePopupSkillStats();
        }

        /// <summary>
        /// Start a timer to hide the popup.
        /// </summary>
        private IEnumerator startDisappearTimer()
        {
            _buttonMaybeHovered = false;
            // Waits about one frame so a selection or hover that arrives right after leaving can
            // set _buttonMaybeHovered before the check.
            yield return new WaitForSeconds(0.000001f);

            // Correct case - we aren't currently hovering and NOT hovering recently
            if (EventSystem.current.currentSelectedGameObject != gameObject && _buttonMaybeHovered == false) {               
                _buttonHovered = false;
                HidePopupSkillStats();
            }
            // Okay - we are possibly hovering in moment, behaviour shouldn't be changed
            else {
                _buttonMaybeHovered = true;
            }
        }

        /// <summary>
        /// Called when hovering over the skill button.
        /// </summary>
        public void OnPointerEnter (PointerEventData eventData) {

            if (Debugging && _Skill != null) { Debug.Log("Mouse over", this); }
            ShowPopupSkillStats();
        }
         
        /// <summary>
        /// Called when no longer hovering the skill button.
        /// </summary>
        public void OnPointerExit (PointerEventData eventData) {

            // The popup is hidden at once on exit.
            HidePopupSkillStats();
        }

        /// <summary>
        /// Called when selected.
        /// </summary>
        public void OnSelect (BaseEventData data) {
        }
    }
