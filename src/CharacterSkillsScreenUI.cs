/*
 * Shows the skills screen: current experience, localized labels for the six worldview trees, and a
 * yes/no prompt for learning a skill. UpdateValues pulls experience from ManagerSkills, the
 * Dialogue System Lua variables World.Worldview, World.Politics and World.Conscience, and the
 * character's skills. It then re-initializes each CharacterSkillUI found in the scene.
 * ShowModalWindow remembers a skill and its UI element so that ModalYesFunction can learn it and
 * refresh the experience shown.
 */
using MellaVia.Engine.Variables;
using MellaVia.Engine;
using UnityEngine;
using TMPro;
using PixelCrushers.DialogueSystem;
using System.Collections.Generic;
using System.Linq;


public class CharacterSkillsScreenUI : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI ExperienceValue;
    [SerializeField] private TextMeshProUGUI UILabelSkills;
    [SerializeField] private TextMeshProUGUI UILabelExperience;
    [SerializeField] private TextMeshProUGUI UILabelRationality;
    [SerializeField] private TextMeshProUGUI UILabelMysticism;
    [SerializeField] private TextMeshProUGUI UILabelMonarchy;
    [SerializeField] private TextMeshProUGUI UILabelRevolution;
    [SerializeField] private TextMeshProUGUI UILabelHumanity;
    [SerializeField] private TextMeshProUGUI UILabelSociopathy;
    /// <summary>
    /// Starts empty so UpdateValues can loop over it during the first OnEnable, which runs before
    /// Start fills it.
    /// </summary>
    CharacterSkillUI[] skillUIElements = new CharacterSkillUI[0];
    /// <summary>
    /// Tier thresholds are indexed from 0: GetTreeTierValue(2) returns 5, and a tier of 4 or more
    /// throws.
    /// </summary>
    [Space]
    public List<int> TreeTiersValues = new List<int>() {1,3,5,10};
    public int Experience;
    public int RationalismTreeValue;
    public int MysticismTreeValue;
    public int MonarchyTreeValue;
    public int RevolutionTreeValue;
    public int HumanityTreeValue;
    public int SociopathyTreeValue;
    private Skill _skill;
    private CharacterSkillUI _skillUI;
    [Space]
    public PopUpWindowSkill _PopUpWindow;
    public ModalWindow ModalWindow;
    private List<Skill> _skillsHave =new List<Skill>();
    /// <summary>
    /// _SkillsHaveNames and _SkillsHaveBools are parallel lists built from the keys and values of
    /// skillsHave, so the same index describes the same skill.
    /// </summary>
    public List<string> _SkillsHaveNames = new List<string>();
    public List<bool> _SkillsHaveBools = new List<bool>();

    string SkillsText = "Skills";
    string ExperienceText = "Experience";
    string RationalityText = "Rationality";
    string MysticismText = "Mysticism";
    string MonarchyText = "Monarchy";
    string RevolutionText = "Revolution";
    string HumanityText = "Humanity";
    string SociopathyText = "Sociopathy";

    /// <summary>
    /// These are localization keys for the modal text; the keys themselves are never shown.
    /// </summary>
    string _yes = "Yes", _no = "No";
    string _question = "Do you want to learn skill";//from localization
    /// <summary>
    /// On the first activation OnEnable runs before Start, so UpdateValues and Construct run twice.
    /// Only the second pass, after the FindObjectsOfType lookup, initializes the skill UIs.
    /// </summary>
    private void Start()
    {
        // The lookup finds components on active objects only, and it runs only once, so skill UIs
        // added later are not initialized by UpdateValues.
        skillUIElements = FindObjectsOfType<CharacterSkillUI>();
        UpdateValues();
        Construct();

    }
    private void OnEnable()
    {
        UpdateValues();
        Construct();
    }

    public int GetTreeTierValue(int tier)
    {
        return TreeTiersValues[tier];
    }

    [ContextMenu("UpdateValues")]
    public void UpdateValues()
    {

        Experience = PersistentSingleton<ManagerSkills>.Instance.GetCharacterExperience();
        // Each pair of opposing trees shares one Lua variable with the sign flipped: a
        // World.Worldview of 4 gives Rationalism 4 and Mysticism -4.
        RationalismTreeValue = DialogueLua.GetVariable("World.Worldview").AsInt;
        MysticismTreeValue = -1 * DialogueLua.GetVariable("World.Worldview").AsInt;
        MonarchyTreeValue = DialogueLua.GetVariable("World.Politics").AsInt;
        RevolutionTreeValue = -1 * DialogueLua.GetVariable("World.Politics").AsInt;
        HumanityTreeValue = DialogueLua.GetVariable("World.Conscience").AsInt;
        SociopathyTreeValue = -1 * DialogueLua.GetVariable("World.Conscience").AsInt;
        foreach (var item in skillUIElements) item.Initiliaze();

        _SkillsHaveNames.Clear();

        _skillsHave = PersistentSingleton<ManagerVariables>.Instance.character.skillsHave.Keys.ToList();
        for (int i = 0; i < _skillsHave.Count; i++)
        {
            _SkillsHaveNames.Add(_skillsHave[i].technicalName);
        }
        // Replaced by a new list on each call, while the names list is cleared and refilled.
        _SkillsHaveBools = PersistentSingleton<ManagerVariables>.Instance.character.skillsHave.Values.ToList();
    }
    void Construct()
    {
        ExperienceValue.text = Experience.ToString();
        UILabelSkills.text = PersistentSingleton<LocalizationService>.Instance.GetTextByKey(SkillsText);
        // Only the experience label gets a trailing ": " before the number in ExperienceValue.
        UILabelExperience.text = PersistentSingleton<LocalizationService>.Instance.GetTextByKey(ExperienceText) + ": ";
        UILabelRationality.text = PersistentSingleton<LocalizationService>.Instance.GetTextByKey(RationalityText);
        UILabelMysticism.text = PersistentSingleton<LocalizationService>.Instance.GetTextByKey(MysticismText);
        UILabelMonarchy.text = PersistentSingleton<LocalizationService>.Instance.GetTextByKey(MonarchyText);
        UILabelRevolution.text = PersistentSingleton<LocalizationService>.Instance.GetTextByKey(RevolutionText);
        UILabelHumanity.text = PersistentSingleton<LocalizationService>.Instance.GetTextByKey(HumanityText);
        UILabelSociopathy.text = PersistentSingleton<LocalizationService>.Instance.GetTextByKey(SociopathyText);

    }
    public void ShowNotEnoughExperience()
    {
        // Both objects need an Animator with a TextBlinkingRed bool, and nothing in this class
        // sets it back to false.
        UILabelExperience.gameObject.GetComponent<Animator>().SetBool("TextBlinkingRed", true);
        ExperienceValue.gameObject.GetComponent<Animator>().SetBool("TextBlinkingRed", true);

    }
    public void ShowModalWindow(Skill skill, CharacterSkillUI skillUI)
    {
        // The skill and its UI are kept in fields because the modal callbacks take no arguments; a
        // second call before an answer overwrites them.
        _skill = skill;
        _skillUI = skillUI;
        // Callbacks and option labels are parallel arrays, with index 0 for Yes and index 1 for
        // No. The prompt is the localized question, a space, the localized skill name and "?".
        UnityEngine.Events.UnityAction[] Functions = new UnityEngine.Events.UnityAction[2] { ModalYesFunction, ModalNoFunction };
        string[] Options = new string[2] { PersistentSingleton<LocalizationService>.Instance.GetTextByKey(_yes), PersistentSingleton<LocalizationService>.Instance.GetTextByKey(_no)};
        string newSkillName = PersistentSingleton<LocalizationService>.Instance.GetTextByKey(skill.technicalName);
        string question = PersistentSingleton<LocalizationService>.Instance.GetTextByKey(_question);
        ModalWindow.EnableModalUsingDescription(question + " " + newSkillName + "?", Functions, Options);
    
    }
    void ModalYesFunction()
    {
        PersistentSingleton<ManagerSkills>.Instance.AddSkillToMan(_skill.technicalName);
        _skillUI.SKillLearned();
        // Experience is reread after AddSkillToMan so the display shows the manager's value after
        // the skill is learned.
        Experience = PersistentSingleton<ManagerSkills>.Instance.GetCharacterExperience();
        ExperienceValue.text = Experience.ToString();

    }
    /// <summary>
    /// Choosing No leaves this screen's state unchanged.
    /// </summary>
    void ModalNoFunction()
    {

    }
}
