/*
 * Builds the assistant character panel from the assistant held by a ManagerAssistants. It shows a
 * header, the localized name, a portrait loaded from Resources, the trust level, and one UIRow
 * instance for each perk or stat that passes its check, all placed under ContainerStats. Awake
 * finds the manager when none is assigned. OnEnable subscribes to the static
 * OnAssistantStateChanged event and asks the manager to refresh, and each event rebuilds the panel
 * while CharacterScreen is active in the hierarchy. Every rebuild first destroys the previous
 * rows, then either fills the panel or switches it to a placeholder for a missing assistant.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AssistantUICharacterScreen : MonoBehaviour
{
    /// <summary>
    /// Folder under a Resources directory; the portrait path is this plus "/" plus the assistant's
    /// TechnicalName, for example "Assistants/" followed by the name.
    /// </summary>
    public string ResourcePath = "Assistants";

    public bool Debugging;

    public ManagerAssistants _managerAssistants;

    [Space]
    public GameObject CharacterScreen;

    public CanvasGroup AssistantBlock;

    [Space]
    public TextMeshProUGUI UILabelAssistant;
    public TextMeshProUGUI AssistantNameText;
    public Image AssistantPortraitImage;

    [Space]
    public GameObject ContainerStats;
    public UIRow UiRowStatPrefab;
    public UIRow UiRowPerkPrefab;
    public float AssistantTrustMax = 10f;
    public TextMeshProUGUI AssistantTrustLevelValue;
    public Image AssistantTrustLevelImage;

    [SerializeField]
    private Sprite UIImageForMentalKoeff;
    [SerializeField]
    private Sprite UIImageForPersuasion;
    [SerializeField]
    private Sprite UIImageForIntimidation;
    [SerializeField]
    private Sprite UIImageForSpendLessStaminaInTorture;
    [SerializeField]
    private Sprite UIImageForPhysicAttack;
    [SerializeField]
    private Sprite UIImageForPhysicMeleeAttack;
    [SerializeField]
    private Sprite UIImageForPhysicMeleeTriumphAttack;
    [SerializeField]
    private Sprite UIImageForCanPersuade;
    [SerializeField]
    private Sprite UIImageForDoesntPlayWithVictims;

    /// <summary>
    /// Assistant shown by the last Construct call; both properties below read it, so they are only
    /// valid after Construct has set a non-null assistant.
    /// </summary>
    private MellaVia.Engine.Assistant _assistant;
    private string UITextAssistant = "UITextAssistant";
    [Space]
    private string UITextForMentalKoeff = "MentalKoeff";
    private string UITextForPersuasion = "Persuasion";
    private string UITextForIntimidation = "intimidationAttack";
    private string UITextForSpendLessStaminaInTorture = "SpendLessStaminaInTorture";
    private string UITextForPhysicAttack = "physicAttack";
    private string UITextForPhysicMeleeAttack = "physicMeleeAttack";
    private string UITextForPhysicMeleeTriumphAttack = "physicMeleeTriumphAttack";
    [Space]
    private string UITextForCanPersuade = "CanPersuade";
    private string UITextForDoesntPlayWithVictims = "UITextForDoesntPlayWithVictims";

    public bool SpendLessStaminaInTorture
    {
        // True whenever the effective torture stamina cost is above zero; a cost of 0 or below
        // gives no row.
        get { return _assistant.GetEffectiveTorture().StaminaCost > 0; }
    }

    public bool CanPersuade
    {
        get { return _assistant.CanPersuade; }
    }

    private void Awake()
    {
        if (_managerAssistants == null)
        {
            // The field is assigned only when exactly one manager exists in the loaded scenes;
            // zero or several leaves it null and logs an error.
            var managerAssistants = FindObjectsOfType<ManagerAssistants>();
            if (managerAssistants.Length == 1)
            {
                _managerAssistants = managerAssistants[0];
            }
            else
            {
                Debug.LogError("UI ManagerAssistant search error", this);
            }
        }
    }

    public void OnEnable()
    {
        // Awake has already run, so the manager lookup is done before this refresh; subscribing
        // first lets any state change event raised during the refresh reach this screen.
        ManagerAssistants.OnAssistantStateChanged += AssistantStateChanged;
        _managerAssistants.RefreshData();
    }
    public void OnDisable()
    {
        // The event is static, so without this the screen would keep being invoked after it is
        // disabled.
        ManagerAssistants.OnAssistantStateChanged -= AssistantStateChanged;
    }

    public void AssistantStateChanged(ManagerAssistants managerAssistants)
    {
        // The manager passed with the event replaces the stored one; a null manager is stored too
        // and stops the rebuild.
        _managerAssistants = managerAssistants;
        if (_managerAssistants == null)
            return;

        // While the screen is hidden nothing is rebuilt, so the panel keeps the old data until an
        // event arrives while it is visible.
        if (CharacterScreen.activeInHierarchy)
            Construct(_managerAssistants._assistant);
    }

    public void Construct(MellaVia.Engine.Assistant assistant)
    {
        _assistant = assistant;

        // Old rows go first so that both the filled panel and the placeholder panel start from an
        // empty container.
        ClearAssistantParameters();

        // A null assistant and the special technical name both take the placeholder path, and the
        // stat rows stay cleared.
        if (_assistant == null || _assistant.TechnicalName == "assistant_nullassistant")
        {
            ConstructNullAssistant();
            return;
        }

        UILabelAssistant.text = MellaVia.Engine.PersistentSingleton<MellaVia.Engine.LocalizationService>.Instance.GetTextByKey(UITextAssistant);
        AssistantNameText.text = MellaVia.Engine.PersistentSingleton<MellaVia.Engine.LocalizationService>.Instance.GetTextByKey(_assistant.TechnicalName);
        string spritePath = ResourcePath + "/" + _assistant.TechnicalName;
        AssistantPortraitImage.enabled = true;
        // Resources.Load returns null when no sprite exists at that path, which leaves the image
        // enabled with no sprite.
        AssistantPortraitImage.sprite = Resources.Load<Sprite>(spritePath);

        if (ContainerStats == null)
        {
            Debug.LogError("UI needs Container for Assistant's Stats", this);
            return;
        }

        AssistantTrustLevelValue.text = _assistant.TrustLevel.ToString();
        AssistantTrustLevelImage.enabled = true;
        AssistantTrustLevelValue.enabled = true;

        // Rows appear in the order of these checks: persuasion perk and value, torture stamina,
        // intimidation, mental coefficient, mental restore, then the three physical attacks.
        if (CanPersuade)
        {
            UIRow Perk = Instantiate(UiRowPerkPrefab);
            Perk.Construct(UIImageForCanPersuade, null);
            // Passing false to SetParent keeps the prefab's local layout values instead of
            // preserving its world position.
            Perk.transform.SetParent(ContainerStats.transform, false);

            UIRow stat = Instantiate(UiRowStatPrefab);
            stat.Construct(UIImageForPersuasion, _assistant.GetEffectiveBattle().mentalAttack.ToString());
            stat.transform.SetParent(ContainerStats.transform, false);
        }
        if (SpendLessStaminaInTorture)
        {
            UIRow stat = Instantiate(UiRowStatPrefab);
            stat.Construct(UIImageForSpendLessStaminaInTorture, _assistant.GetEffectiveTorture().StaminaCost.ToString());
            stat.transform.SetParent(ContainerStats.transform, false);
        }
        if (assistant.GetEffectiveBattle().intimidationAttack != 0)
        {
            UIRow stat = Instantiate(UiRowStatPrefab);
            stat.Construct(UIImageForIntimidation, assistant.GetEffectiveBattle().intimidationAttack.ToString());
            stat.transform.SetParent(ContainerStats.transform, false);
        }
        // The coefficient gets a row only when it differs from exactly 1.0f by float comparison;
        // 1.0f itself is not listed.
        if (assistant.GetEffectiveRestore().MentalKoeff != 1.0f)
        {
            UIRow stat = Instantiate(UiRowStatPrefab);
            stat.Construct(UIImageForMentalKoeff, assistant.GetEffectiveRestore().MentalKoeff.ToString());
            stat.transform.SetParent(ContainerStats.transform, false);
        }
        if (assistant.GetEffectiveRestore().Mental != 0)
        {
            UIRow stat = Instantiate(UiRowStatPrefab);
            stat.Construct(UIImageForMentalKoeff, assistant.GetEffectiveRestore().Mental.ToString());
            stat.transform.SetParent(ContainerStats.transform, false);
        }


        if (assistant.GetEffectiveBattle().physicAttack != 0)
        {
            UIRow stat = Instantiate(UiRowStatPrefab);
            stat.Construct(UIImageForPhysicAttack, assistant.GetEffectiveBattle().physicAttack.ToString());
            stat.transform.SetParent(ContainerStats.transform, false);
        }
        if (assistant.GetEffectiveBattle().physicMeleeAttack != 0)
        {
            UIRow stat = Instantiate(UiRowStatPrefab);
            stat.Construct(UIImageForPhysicMeleeAttack, assistant.GetEffectiveBattle().physicMeleeAttack.ToString());
            stat.transform.SetParent(ContainerStats.transform, false);
        }
        if (assistant.GetEffectiveBattle().physicMeleeTriumphAttack != 0)
        {
            UIRow stat = Instantiate(UiRowStatPrefab);
            stat.Construct(UIImageForPhysicMeleeTriumphAttack, assistant.GetEffectiveBattle().physicMeleeTriumphAttack.ToString());
            stat.transform.SetParent(ContainerStats.transform, false);
        }
    }

    private void ConstructNullAssistant()
    {
        // The placeholder hides the portrait and both trust widgets and shows the localized
        // placeholder name; the header label keeps whatever text it had.
        AssistantPortraitImage.enabled = false;
        AssistantNameText.text = MellaVia.Engine.PersistentSingleton<MellaVia.Engine.LocalizationService>.Instance.GetTextByKey("assistant_nullassistant");
        AssistantTrustLevelImage.enabled = false;
        AssistantTrustLevelValue.enabled = false;
    }

    public void ClearAssistantParameters()
    {
        Transform transformStats = ContainerStats.transform;
        // Destroy is deferred until the end of the frame, so childCount and the child indices stay
        // unchanged while this loop runs.
        for (int i = 0; i < transformStats.childCount; i++)
        {
            Destroy(transformStats.GetChild(i).gameObject);
        }
    }
}
