/*
 * Fills a character sheet with one icon row per stat of the current character, taken from
 * ManagerVariables. Rows are built from ImageRowPrefab under RowsContainer. Clear removes the old
 * rows and Construct adds new ones, and in this class the two are always called as a pair. The
 * first build happens in Start, and later ones run each time the object is re-enabled, so values
 * changed while the sheet was hidden are picked up.
 */
using MellaVia.Engine.Variables;
using MellaVia.Engine;
using UnityEngine;
using TMPro;

public class CharacterScreenParametersUI : MonoBehaviour
{
    public RectTransform RowsContainer;
    public TextMeshProUGUI TitleText;
    public UIRow ImageRowPrefab;
    
    /// <summary>
    /// Each sprite switches its row on; leaving one unassigned in the Inspector drops that stat
    /// from the sheet.
    /// </summary>
    [Header("UISprites")]
    [SerializeField] [Space] private Sprite UIImageForMaxHealth;
    [SerializeField] private Sprite UIImageForMaxStamina;
    [SerializeField] private Sprite UIImageForMaxMental;

    [SerializeField] private Sprite UIImageForBattleMentalArmor;
    [SerializeField] private Sprite UIImageForRestoreStaminaKoeff;
    [SerializeField] private Sprite UIImageForRestoreMentalKoeff;

    [SerializeField] private Sprite UIImageForBattleMentalAttack;
    [SerializeField] private Sprite UIImageForBattleIntimidationAttack;
    [SerializeField] private Sprite UIImageForBattlePhysicAttack;
    [SerializeField] private Sprite UIImageForBattlePhysicMeleeAttack;
    
    
    /// <summary>
    /// This is a localization key for the title, not the displayed text.
    /// </summary>
    string UITextForCharacterParameters = "UITextForCharacterParameters";
    /// <summary>
    /// Stays false until the first OnEnable, which Unity runs before Start. That first call is
    /// skipped and Start does the first build instead.
    /// </summary>
    private bool _created = false;
   
    Character _character;
    
    private void OnEnable()
    {

        if (!_created)
        {
            //For skipping first initilization because in managerDataPersistence set state is not happen yet
            _created = true;
        }
        else
        {
            Clear();
            Construct(PersistentSingleton<ManagerVariables>.Instance.character);
        }
        
    }
    /// <summary>
    /// Reads ManagerVariables.Instance.character, so the character must be available by the time
    /// Start runs.
    /// </summary>
    private void Start()
    {
        Clear();
        Construct(PersistentSingleton<ManagerVariables>.Instance.character);
   

    }
    public void Clear()

    {
        // Destroy is deferred to the end of the frame, so the loop's indices are not disturbed and
        // the old rows still exist while Construct adds the new ones.
        Transform t = RowsContainer.transform;
        for (int i = 0; i < t.childCount; i++)
        {
            Destroy(t.GetChild(i).gameObject);
        }
      
    }
    /// <summary>
    /// Rows are added in a fixed order: max health, stamina and mental, then mental armor and the
    /// two restore coefficients, then the four attack values, each shown through ToString.
    /// </summary>
    public void Construct(Character character)
    {
        _character = character;

        Localize();
        
        if (UIImageForMaxHealth != null)
        {
            var newRow = Instantiate(ImageRowPrefab);
            newRow.Construct(UIImageForMaxHealth, _character.max.Health.ToString());
            // Passing false keeps the prefab's local layout under RowsContainer.
            newRow.transform.SetParent(RowsContainer, false);
        }
        if (UIImageForMaxStamina != null)
        {
            var newRow = Instantiate(ImageRowPrefab);
            newRow.Construct(UIImageForMaxStamina, _character.max.Stamina.ToString());
            newRow.transform.SetParent(RowsContainer, false);
        }
        if (UIImageForMaxMental != null)
        {
            var newRow = Instantiate(ImageRowPrefab);
            newRow.Construct(UIImageForMaxMental, _character.max.Mental.ToString());
            newRow.transform.SetParent(RowsContainer, false);
        }
        

        if (UIImageForBattleMentalArmor != null)
        {
            var newRow = Instantiate(ImageRowPrefab);
            newRow.Construct(UIImageForBattleMentalArmor, _character.battleVariables.mentalArmor.ToString());
            newRow.transform.SetParent(RowsContainer, false);
        }
        if (UIImageForRestoreStaminaKoeff != null)
        {
            var newRow = Instantiate(ImageRowPrefab);
            newRow.Construct(UIImageForRestoreStaminaKoeff, _character.restore.StaminaKoeff.ToString());
            newRow.transform.SetParent(RowsContainer, false);
        }
        if (UIImageForRestoreMentalKoeff != null)
        {
            var newRow = Instantiate(ImageRowPrefab);
            newRow.Construct(UIImageForRestoreMentalKoeff, _character.restore.MentalKoeff.ToString());
            newRow.transform.SetParent(RowsContainer, false);
        }
        

        if (UIImageForBattleMentalAttack != null)
        {
            var newRow = Instantiate(ImageRowPrefab);
            newRow.Construct(UIImageForBattleMentalAttack, _character.battleVariables.mentalAttack.ToString());
            newRow.transform.SetParent(RowsContainer, false);
        }
        if (UIImageForBattleIntimidationAttack != null)
        {
            var newRow = Instantiate(ImageRowPrefab);
            newRow.Construct(UIImageForBattleIntimidationAttack, _character.battleVariables.intimidationAttack.ToString());
            newRow.transform.SetParent(RowsContainer, false);
        }
        if (UIImageForBattlePhysicAttack != null)
        {
            var newRow = Instantiate(ImageRowPrefab);
            newRow.Construct(UIImageForBattlePhysicAttack, _character.battleVariables.physicAttack.ToString());
            newRow.transform.SetParent(RowsContainer, false);
        }
        if (UIImageForBattlePhysicMeleeAttack != null)
        {
            var newRow = Instantiate(ImageRowPrefab);
            newRow.Construct(UIImageForBattlePhysicMeleeAttack, _character.battleVariables.physicMeleeAttack.ToString());
            newRow.transform.SetParent(RowsContainer, false);
        }
    }
    /// <summary>
    /// Only the title is localized; row values are shown as raw numbers.
    /// </summary>
    void Localize()
    {
        TitleText.text = PersistentSingleton<LocalizationService>.Instance.GetTextByKey(UITextForCharacterParameters);
    }
}
