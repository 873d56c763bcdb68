/*
 * Builds and animates a popup that lists an item's localized name, description and stat modifiers
 * as rows under RowsContainer. Construct is the entry point: it activates Container, destroys the
 * previous rows, resolves localized labels, asks ManagerVariables for the item's data and adds one
 * row per stat that differs from its neutral value, then plays the DOTween animation forward.
 * HidePopupSkillStats plays the same tween backwards in a coroutine and deactivates Container once
 * the tween's duration has passed. The fadeOff handle is shared by show and hide, so showing again
 * cancels a pending hide. SetPopUpWindowPosition, reached here through StartPositioningTimer,
 * moves the popup above and to the right of another UI element.
 */
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MellaVia.Engine
{
    public class PopUpWindowItemLua : MonoBehaviour
    {
        /// <summary>
        /// Construct activates this object before filling it, and startDisappearTimer deactivates
        /// it after the backwards tween. Its active state is therefore what decides whether the
        /// popup is visible.
        /// </summary>
        public Transform Container;
        [SerializeField]
        Animator _animator;
        [SerializeField]
        GameObject _relativeElement;
        [SerializeField]
        RectTransform _itemRect;
        [SerializeField]
        Vector3 PopUpWindowposition;
        /// <summary>
        /// Parent for the generated stat rows. Clear destroys every child under it, so anything
        /// else placed here is removed on the next Construct.
        /// </summary>
        public RectTransform RowsContainer;
        public TextMeshProUGUI HeaderText;
        public TextMeshProUGUI DescriptionText;
        /// <summary>
        /// One row is instantiated per shown stat. TextRowPrefab receives a localized label string
        /// and ImageRowPrefab receives a sprite; UseText decides which prefab is used.
        /// </summary>
        public UIRow ImageRowPrefab;
        public UIRow TextRowPrefab;
        /// <summary>
        /// Looked up on this same GameObject in Awake. ShowPopupSkillStats and startDisappearTimer
        /// use it directly, so the component must be present there.
        /// </summary>
        private DOTweenAnimation tweenAnimation;

        /// <summary>
        /// Starts as an empty ItemLua and is replaced in SetPopUpWindowContent by the object that
        /// ManagerVariables returns. The stat rows are read from that returned object, not from the
        /// argument passed to Construct.
        /// </summary>
        public ItemLua item = new ItemLua();

        [Space]
        public bool UseText;
        [SerializeField]
        [Header("UISprites")]
        [Space]
        private Sprite UIImageForExperience;
        [SerializeField]
        private Sprite UIImageForWorldView;
        [SerializeField]
        private Sprite UIImageForMaxHealth;
        [SerializeField]
        private Sprite UIImageForMaxStamina;
        [SerializeField]
        private Sprite UIImageForMaxMental;
        [SerializeField]
        private Sprite UIImageForArmorHealthKoeff;
        [SerializeField]
        private Sprite UIImageForArmorMentalKoeff;
        [SerializeField]
        private Sprite UIImageForArmorStaminaKoeff;
        [SerializeField]
        private Sprite UIImageForRestoreHealthKoeff;
        [SerializeField]
        private Sprite UIImageForRestoreMentalKoeff;
        [SerializeField]
        private Sprite UIImageForRestoreStaminaKoeff;
        [SerializeField]
        private Sprite UIImageForGRestoreHealth;
        [SerializeField]
        private Sprite UIImageForGRestoreMental;
        [SerializeField]
        private Sprite UIImageForGRestoreStamina;
        [SerializeField]
        private Sprite UIImageForTortureSanityCost;
        [SerializeField]
        private Sprite UIImageForTortureSanityCostKoeff;
        [SerializeField]
        private Sprite UIImageForBattleIntimidationArmor;
        [SerializeField]
        private Sprite UIImageForBattleIntimidationAttack;
        [SerializeField]
        private Sprite UIImageForBattleMentalArmor;
        [SerializeField]
        private Sprite UIImageForBattleMentalAttack;
        [SerializeField]
        private Sprite UIImageForBattlePhysicMeleeArmor;
        [SerializeField]
        private Sprite UIImageForBattlePhysicMeleeAttack;
        [SerializeField]
        private Sprite UIImageForBattlePhysicArmor;
        [SerializeField]
        private Sprite UIImageForBattlePhysicAttack;
        [SerializeField]
        private Sprite UIImageForBattleIntimidationTriumphAttack;
        [SerializeField]
        private Sprite UIImageForBattleMentalTriumphAttack;
        [SerializeField]
        private Sprite UIImageForBattlePhysicMeleeTriumphAttack;
        [SerializeField]
        private Sprite UIImageForBattlePhysicTriumphAttack;
        [SerializeField]
        private Sprite UIImageForBattlePenalty;
        [SerializeField]
        private Sprite UIImageForBattlePenaltyKoeff;

        /// <summary>
        /// Localization keys, one per stat label. Localize looks each key up and stores the result
        /// in the matching UITextFor field below.
        /// </summary>
        private string _UITextForExperience = "Experience";
        private string _UITextForWorldView = "WorldView";
        private string _UITextForMaxHealth = "MaxHealth";
        private string _UITextForMaxStamina = "MaxStamina";
        private string _UITextForMaxMental = "MaxMental";
        private string _UITextForArmorHealthKoeff = "ArmorHealthKoeff";
        private string _UITextForArmorMentalKoeff = "ArmorMentalKoeff";
        private string _UITextForArmorStaminaKoeff = "ArmorStaminaKoeff";
        private string _UITextForRestoreHealthKoeff = "ArmorRestoreHealthKoeff";
        private string _UITextForRestoreMentalKoeff = "ArmorRestoreMentalKoeff";
        private string _UITextForRestoreStaminaKoeff = "ArmorRestoreStaminaKoeff";
        private string _UITextForGRestoreHealth = "GRestoreHealth";
        private string _UITextForGRestoreMental = "GRestoreMental";
        private string _UITextForGRestoreStamina = "GRestoreStamina";
        private string _UITextForTortureSanityCost = "TortureSanityCost";
        private string _UITextForTortureSanityCostKoeff = "TortureSanityCostKoeff";
        private string _UITextForBattleIntimidationArmor = "BattleIntimidationArmor";
        private string _UITextForBattleIntimidationAttack = "BattleIntimidationAttack";
        private string _UITextForBattleMentalArmor = "BattleMentalArmor";
        private string _UITextForBattleMentalAttack = "BattleMentalAttack";
        private string _UITextForBattlePhysicMeleeArmor = "BattlePhysicMeleeArmor";
        private string _UITextForBattlePhysicMeleeAttack = "BattlePhysicMeleeAttack";
        private string _UITextForBattlePhysicArmor = "BattlePhysicArmor";
        private string _UITextForBattlePhysicAttack = "BattlePhysicAttack";
        private string _UITextForBattleIntimidationTriumphAttack = "BattleIntimidationTriumphAttack";
        private string _UITextForBattleMentalTriumphAttack = "BattleMentalTriumphAttack";
        private string _UITextForBattlePhysicMeleeTriumphAttack = "BattlePhysicMeleeTriumphAttack";
        private string _UITextForBattlePhysicTriumphAttack = "BattlePhysicTriumphAttack";
        private string _UITextForBattlePenalty = "BattlePenalty";
        private string _UITextForBattlePenaltyKoeff = "BattlePenaltyKoeff";

        /// <summary>
        /// Label texts used in text-row mode. Each starts equal to its key, so a row would show the
        /// raw key if Localize had not run; Construct always calls Localize before building rows.
        /// </summary>
        string UITextForExperience = "Experience";
        string UITextForWorldView = "WorldView";
        string UITextForMaxHealth = "MaxHealth";
        string UITextForMaxStamina = "MaxStamina";
        string UITextForMaxMental = "MaxMental";
        string UITextForArmorHealthKoeff = "ArmorHealthKoeff";
        string UITextForArmorMentalKoeff = "ArmorMentalKoeff";
        string UITextForArmorStaminaKoeff = "ArmorStaminaKoeff";
        string UITextForRestoreHealthKoeff = "ArmorRestoreHealthKoeff";
        string UITextForRestoreMentalKoeff = "ArmorRestoreMentalKoeff";
        string UITextForRestoreStaminaKoeff = "ArmorRestoreStaminaKoeff";
        string UITextForGRestoreHealth = "GRestoreHealth";
        string UITextForGRestoreMental = "GRestoreMental";
        string UITextForGRestoreStamina = "GRestoreStamina";
        string UITextForTortureSanityCost = "TortureSanityCost";
        string UITextForTortureSanityCostKoeff = "TortureSanityCostKoeff";
        string UITextForBattleIntimidationArmor = "BattleIntimidationArmor";
        string UITextForBattleIntimidationAttack = "BattleIntimidationAttack";
        string UITextForBattleMentalArmor = "BattleMentalArmor";
        string UITextForBattleMentalAttack = "BattleMentalAttack";
        string UITextForBattlePhysicMeleeArmor = "BattlePhysicMeleeArmor";
        string UITextForBattlePhysicMeleeAttack = "BattlePhysicMeleeAttack";
        string UITextForBattlePhysicArmor = "BattlePhysicArmor";
        string UITextForBattlePhysicAttack = "BattlePhysicAttack";
        string UITextForBattleIntimidationTriumphAttack = "BattleIntimidationTriumphAttack";
        string UITextForBattleMentalTriumphAttack = "BattleMentalTriumphAttack";
        string UITextForBattlePhysicMeleeTriumphAttack = "BattlePhysicMeleeTriumphAttack";
        string UITextForBattlePhysicTriumphAttack = "BattlePhysicTriumphAttack";
        string UITextForBattlePenalty = "BattlePenalty";
        string UITextForBattlePenaltyKoeff = "BattlePenaltyKoeff";

        /// <summary>
        /// Handle of the most recently started hide coroutine, used so that a show or a repeated
        /// hide can stop it. It is not set back to null when the coroutine finishes on its own, and
        /// stopping an already finished coroutine has no effect.
        /// </summary>
        Coroutine fadeOff;

        void Awake()
        {
            // Cached in Awake rather than Start, so it is ready even when Construct is called in
            // the same frame the object is instantiated, before Start has run.
            tweenAnimation = GetComponent<DOTweenAnimation>();
        }

        // Use this for initialization
        void Start()
        {

        }

        /// <summary>
        /// The order of calls matters. Container is switched on first, Clear removes the previous
        /// item's rows, and Localize refreshes labels so a language change since the last popup is
        /// picked up. SetPopUpWindowContent then builds the new rows, and the tween restarts last
        /// so it animates the finished content.
        /// </summary>
        public void Construct(ItemLua _item)
        {
            Container.gameObject.SetActive(true);
            Clear();
            Localize();
            SetPopUpWindowContent(_item);
            ShowPopupSkillStats();
        }

        /// <summary>
        /// Cancels any pending hide before restarting the tween. Without that step, the earlier
        /// hide coroutine would still deactivate Container when its wait ended, even though the
        /// popup had just been shown again.
        /// </summary>
        public void ShowPopupSkillStats()
        {
            if (fadeOff != null)
            {
                StopCoroutine(fadeOff);
                fadeOff = null;
            }
            // DORestart rewinds the tween and plays it again from the beginning, and DOPlay then
            // starts playback. A popup caught halfway through hiding jumps back to its start state
            // and animates in again.
            tweenAnimation.DORestart();
            tweenAnimation.DOPlay();
        }

        public void HidePopupSkillStats()
        {
            // Hides only while this GameObject is active, because Unity cannot start a coroutine
            // on an inactive object. Any earlier hide coroutine is stopped first, so only the
            // latest timer switches Container off.
            if (gameObject.activeSelf)
            {
                if (fadeOff != null)
                    StopCoroutine(fadeOff);
                fadeOff = StartCoroutine(startDisappearTimer());
            }

        }

        /// <summary>
        /// Plays the show tween in reverse, waits the tween's configured duration, then deactivates
        /// Container. With a duration of 0.3, Container goes inactive about 0.3 seconds after the
        /// hide call. WaitForSeconds counts scaled time, so while Time.timeScale is 0 the
        /// deactivation does not happen.
        /// </summary>
        IEnumerator startDisappearTimer()
        {
            // Reversing the same tween that shows the popup makes the hide animation the mirror of
            // the show animation.
            tweenAnimation.DOPlayBackwards();
            yield return new WaitForSeconds(tweenAnimation.duration);
            Container.gameObject.SetActive(false);
        }

        /// <summary>
        /// Destroys every row under RowsContainer. Destroy is deferred to the end of the frame, so
        /// childCount does not shrink during the loop and index i reaches every child. The old rows
        /// stay children for the rest of that frame while the new rows are added after them.
        /// </summary>
        public void Clear()
        {
            Transform row_container = RowsContainer.transform;
            for (int i = 0; i < row_container.childCount; i++)
            {
                Destroy(row_container.GetChild(i).gameObject);
            }
        }

        /// <summary>
        /// Resolves each key through LocalizationService into the label field used for text rows.
        /// Because it runs on every Construct, labels follow the language that is current when the
        /// popup opens.
        /// </summary>
        void Localize()
        {
            UITextForExperience = LocalizationService.Instance.GetTextByKey(_UITextForExperience);
            UITextForMaxHealth = LocalizationService.Instance.GetTextByKey(_UITextForMaxHealth);
            UITextForMaxStamina = LocalizationService.Instance.GetTextByKey(_UITextForMaxStamina);
            UITextForMaxMental = LocalizationService.Instance.GetTextByKey(_UITextForMaxMental);
            UITextForArmorHealthKoeff = LocalizationService.Instance.GetTextByKey(_UITextForArmorHealthKoeff);
            UITextForArmorMentalKoeff = LocalizationService.Instance.GetTextByKey(_UITextForArmorMentalKoeff);
            UITextForArmorStaminaKoeff = LocalizationService.Instance.GetTextByKey(_UITextForArmorStaminaKoeff);
            UITextForRestoreHealthKoeff = LocalizationService.Instance.GetTextByKey(_UITextForRestoreHealthKoeff);
            UITextForRestoreMentalKoeff = LocalizationService.Instance.GetTextByKey(_UITextForRestoreMentalKoeff);
            UITextForRestoreStaminaKoeff = LocalizationService.Instance.GetTextByKey(_UITextForRestoreStaminaKoeff);
            UITextForGRestoreHealth = LocalizationService.Instance.GetTextByKey(_UITextForGRestoreHealth);
            UITextForGRestoreMental = LocalizationService.Instance.GetTextByKey(_UITextForGRestoreMental);
            UITextForGRestoreStamina = LocalizationService.Instance.GetTextByKey(_UITextForGRestoreStamina);
            UITextForTortureSanityCost = LocalizationService.Instance.GetTextByKey(_UITextForTortureSanityCost);
            UITextForTortureSanityCostKoeff = LocalizationService.Instance.GetTextByKey(_UITextForTortureSanityCostKoeff);
            UITextForBattleIntimidationArmor = LocalizationService.Instance.GetTextByKey(_UITextForBattleIntimidationArmor);
            UITextForBattleIntimidationAttack = LocalizationService.Instance.GetTextByKey(_UITextForBattleIntimidationAttack);
            UITextForBattleMentalArmor = LocalizationService.Instance.GetTextByKey(_UITextForBattleMentalArmor);
            UITextForBattleMentalAttack = LocalizationService.Instance.GetTextByKey(_UITextForBattleMentalAttack);
            UITextForBattlePhysicMeleeArmor = LocalizationService.Instance.GetTextByKey(_UITextForBattlePhysicMeleeArmor);
            UITextForBattlePhysicMeleeAttack = LocalizationService.Instance.GetTextByKey(_UITextForBattlePhysicMeleeAttack);
            UITextForBattlePhysicArmor = LocalizationService.Instance.GetTextByKey(_UITextForBattlePhysicArmor);
            UITextForBattlePhysicAttack = LocalizationService.Instance.GetTextByKey(_UITextForBattlePhysicAttack);
            UITextForBattleIntimidationTriumphAttack = LocalizationService.Instance.GetTextByKey(_UITextForBattleIntimidationTriumphAttack);
            UITextForBattleMentalTriumphAttack = LocalizationService.Instance.GetTextByKey(_UITextForBattleMentalTriumphAttack);
            UITextForBattlePhysicMeleeTriumphAttack = LocalizationService.Instance.GetTextByKey(_UITextForBattlePhysicMeleeTriumphAttack);
            UITextForBattlePhysicTriumphAttack = LocalizationService.Instance.GetTextByKey(_UITextForBattlePhysicTriumphAttack);
            UITextForBattlePenalty = LocalizationService.Instance.GetTextByKey(_UITextForBattlePenalty);
            UITextForBattlePenaltyKoeff = LocalizationService.Instance.GetTextByKey(_UITextForBattlePenaltyKoeff);
        }

        /// <summary>
        /// Places the popup beside relativeElement using world-space coordinates. It also stores
        /// the element's RectTransform in _itemRect and the result in PopUpWindowposition.
        /// </summary>
        void SetPopUpWindowPosition(GameObject relativeElement)
        {
            _itemRect = relativeElement.GetComponent<RectTransform>();
            // Starting from the current position keeps z unchanged; only x and y are replaced
            // below.
            PopUpWindowposition = transform.position;
            Vector3[] corners = new Vector3[4];
            // GetWorldCorners fills the array as bottom-left, top-left, top-right, bottom-right,
            // so corners[2] is the element's top-right corner.
            _itemRect.GetWorldCorners(corners);
            PopUpWindowposition.x = corners[2].x;
            // The y value is the top-right corner's y plus half the element's rect height plus
            // half the popup's rect height. Example: a corner at y 300, an element height of 40
            // and a popup height of 120 give 300 + 20 + 60 = 380. The popup's x lines up with the
            // element's right edge.
            PopUpWindowposition.y = corners[2].y + _itemRect.rect.height / 2 + gameObject.GetComponent<RectTransform>().rect.height / 2;
            transform.position = PopUpWindowposition;
        }

        /// <summary>
        /// Fills the header, description and stat rows for one item. The header and description
        /// keys come from the argument's technicalName, while the stats come from the object
        /// returned by the ManagerVariables lookup.
        /// </summary>
        void SetPopUpWindowContent(ItemLua _item)
        {
            // TakeItemByType receives the whole ItemLua and returns the item whose stats are
            // shown. The returned item replaces the item field for later reads.
            item = PersistentSingleton<ManagerVariables>.Instance.TakeItemByType(_item);
            // Keys are built as Items_, then technicalName, then _Name or _Description. For
            // technicalName Sword, the lookups are Items_Sword_Name and Items_Sword_Description.
            HeaderText.text = LocalizationService.Instance.GetTextByKey("Items_" + _item.technicalName + "_Name");
            DescriptionText.text = LocalizationService.Instance.GetTextByKey("Items_" + _item.technicalName + "_Description");

            // Additive stats such as the maximums get a row only when they are non-zero, and a
            // null max group adds no rows at all. Rows are appended in the order of these checks,
            // so this order is the display order. A negative value such as -2 is non-zero and is
            // shown.
            if (item.max != null && item.max.Health != 0)
            {
                if (UseText)
                {
                    // Text mode builds a row from the localized label and the value's string form.
                    // SetParent with worldPositionStays set to false lets the row take its
                    // placement from RowsContainer instead of keeping the prefab's world position.
                    UIRow row = Instantiate(TextRowPrefab);
                    row.Construct(UITextForMaxHealth, item.max.Health.ToString());
                    row.transform.SetParent(RowsContainer, false);
                }
                else
                {
                    // Image mode uses the same value text, but the row shows the stat's sprite
                    // instead of a label.
                    UIRow image_row = Instantiate(ImageRowPrefab);
                    image_row.Construct(UIImageForMaxHealth, item.max.Health.ToString());
                    image_row.transform.SetParent(RowsContainer, false);
                }
            }
            if (item.max != null && item.max.Stamina != 0)
            {
                if (UseText)
                {
                    UIRow row = Instantiate(TextRowPrefab);
                    row.Construct(UITextForMaxStamina, item.max.Stamina.ToString());
                    row.transform.SetParent(RowsContainer, false);
                }
                else
                {
                    UIRow image_row = Instantiate(ImageRowPrefab);
                    image_row.Construct(UIImageForMaxStamina, item.max.Stamina.ToString());
                    image_row.transform.SetParent(RowsContainer, false);
                }
            }
            if (item.max != null && item.max.Mental != 0)
            {
                if (UseText)
                {
                    UIRow row = Instantiate(TextRowPrefab);
                    row.Construct(UITextForMaxMental, item.max.Mental.ToString());
                    row.transform.SetParent(RowsContainer, false);
                }
                else
                {
                    UIRow image_row = Instantiate(ImageRowPrefab);
                    image_row.Construct(UIImageForMaxMental, item.max.Mental.ToString());
                    image_row.transform.SetParent(RowsContainer, false);
                }
            }
            // Coefficient fields treat 1 as their neutral value, so they are hidden only at
            // exactly 1. Example: HealthKoeff 1.25 adds a row, HealthKoeff 1 adds none, and
            // HealthKoeff 0 still adds a row showing 0.
            if (item.armor != null && item.armor.HealthKoeff != 1)
            {
                if (UseText)
                {
                    UIRow row = Instantiate(TextRowPrefab);
                    row.Construct(UITextForArmorHealthKoeff, item.armor.HealthKoeff.ToString());
                    row.transform.SetParent(RowsContainer, false);
                }
                else
                {
                    UIRow image_row = Instantiate(ImageRowPrefab);
                    image_row.Construct(UIImageForArmorHealthKoeff, item.armor.HealthKoeff.ToString());
                    image_row.transform.SetParent(RowsContainer, false);
                }
            }
            if (item.armor != null && item.armor.MentalKoeff != 1)
            {
                if (UseText)
                {
                    UIRow row = Instantiate(TextRowPrefab);
                    row.Construct(UITextForArmorMentalKoeff, item.armor.MentalKoeff.ToString());
                    row.transform.SetParent(RowsContainer, false);
                }
                else
                {
                    UIRow image_row = Instantiate(ImageRowPrefab);
                    image_row.Construct(UIImageForArmorMentalKoeff, item.armor.MentalKoeff.ToString());
                    image_row.transform.SetParent(RowsContainer, false);
                }
            }
            if (item.armor != null && item.armor.StaminaKoeff != 1)
            {
                if (UseText)
                {
                    UIRow row = Instantiate(TextRowPrefab);
                    row.Construct(UITextForArmorStaminaKoeff, item.armor.StaminaKoeff.ToString());
                    row.transform.SetParent(RowsContainer, false);
                }
                else
                {
                    UIRow image_row = Instantiate(ImageRowPrefab);
                    image_row.Construct(UIImageForArmorStaminaKoeff, item.armor.StaminaKoeff.ToString());
                    image_row.transform.SetParent(RowsContainer, false);
                }
            }

            // Restore coefficients follow the same rule as the armor ones, hidden at 1. They read
            // from the restore group and use the restore labels and sprites.
            if (item.restore != null && item.restore.HealthKoeff != 1)
            {
                if (UseText)
                {
                    UIRow row = Instantiate(TextRowPrefab);
                    row.Construct(UITextForRestoreHealthKoeff, item.restore.HealthKoeff.ToString());
                    row.transform.SetParent(RowsContainer, false);
                }
                else
                {
                    UIRow image_row = Instantiate(ImageRowPrefab);
                    image_row.Construct(UIImageForRestoreHealthKoeff, item.restore.HealthKoeff.ToString());
                    image_row.transform.SetParent(RowsContainer, false);
                }
            }

            if (item.restore != null && item.restore.MentalKoeff != 1)
            {
                if (UseText)
                {
                    UIRow row = Instantiate(TextRowPrefab);
                    row.Construct(UITextForRestoreMentalKoeff, item.restore.MentalKoeff.ToString());
                    row.transform.SetParent(RowsContainer, false);
                }
                else
                {
                    UIRow image_row = Instantiate(ImageRowPrefab);
                    image_row.Construct(UIImageForRestoreMentalKoeff, item.restore.MentalKoeff.ToString());
                    image_row.transform.SetParent(RowsContainer, false);
                }
            }
            if (item.restore != null && item.restore.StaminaKoeff != 1)
            {
                if (UseText)
                {
                    UIRow row = Instantiate(TextRowPrefab);
                    row.Construct(UITextForRestoreStaminaKoeff, item.restore.StaminaKoeff.ToString());
                    row.transform.SetParent(RowsContainer, false);
                }
                else
                {
                    UIRow image_row = Instantiate(ImageRowPrefab);
                    image_row.Construct(UIImageForRestoreStaminaKoeff, item.restore.StaminaKoeff.ToString());
                    image_row.transform.SetParent(RowsContainer, false);
                }
            }
            // The torture group mixes both rules: SanityCost is hidden at 0 and SanityCostKoeff is
            // hidden at 1. A null torture group skips both checks.
            if (item.torture != null && item.torture.SanityCost != 0)
            {
                if (UseText)
                {
                    UIRow row = Instantiate(TextRowPrefab);
                    row.Construct(UITextForTortureSanityCost, item.torture.SanityCost.ToString());
                    row.transform.SetParent(RowsContainer, false);
                }
                else
                {
                    UIRow image_row = Instantiate(ImageRowPrefab);
                    image_row.Construct(UIImageForTortureSanityCost, item.torture.SanityCost.ToString());
                    image_row.transform.SetParent(RowsContainer, false);
                }
            }
            if (item.torture != null && item.torture.SanityCostKoeff != 1)
            {
                if (UseText)
                {
                    UIRow row = Instantiate(TextRowPrefab);
                    row.Construct(UITextForTortureSanityCostKoeff, item.torture.SanityCostKoeff.ToString());
                    row.transform.SetParent(RowsContainer, false);
                }
                else
                {
                    UIRow image_row = Instantiate(ImageRowPrefab);
                    image_row.Construct(UIImageForTortureSanityCostKoeff, item.torture.SanityCostKoeff.ToString());
                    image_row.transform.SetParent(RowsContainer, false);
                }
            }
            // Battle values are additive and hidden at 0, except penaltyKoeff near the end, which
            // is hidden at 1. A null battle group skips all fourteen battle checks.
            if (item.battle != null && item.battle.intimidationArmor != 0)
            {
                if (UseText)
                {
                    UIRow row = Instantiate(TextRowPrefab);
                    row.Construct(UITextForBattleIntimidationArmor, item.battle.intimidationArmor.ToString());
                    row.transform.SetParent(RowsContainer, false);
                }
                else
                {
                    UIRow image_row = Instantiate(ImageRowPrefab);
                    image_row.Construct(UIImageForBattleIntimidationArmor, item.battle.intimidationArmor.ToString());
                    image_row.transform.SetParent(RowsContainer, false);
                }
            }
            if (item.battle != null && item.battle.intimidationAttack != 0)
            {
                if (UseText)
                {
                    UIRow row = Instantiate(TextRowPrefab);
                    row.Construct(UITextForBattleIntimidationAttack, item.battle.intimidationAttack.ToString());
                    row.transform.SetParent(RowsContainer, false);
                }
                else
                {
                    UIRow image_row = Instantiate(ImageRowPrefab);
                    image_row.Construct(UIImageForBattleIntimidationAttack, item.battle.intimidationAttack.ToString());
                    image_row.transform.SetParent(RowsContainer, false);
                }
            }
            if (item.battle != null && item.battle.mentalArmor != 0)
            {
                if (UseText)
                {
                    UIRow row = Instantiate(TextRowPrefab);
                    row.Construct(UITextForBattleMentalArmor, item.battle.mentalArmor.ToString());
                    row.transform.SetParent(RowsContainer, false);
                }
                else
                {
                    UIRow image_row = Instantiate(ImageRowPrefab);
                    image_row.Construct(UIImageForBattleMentalArmor, item.battle.mentalArmor.ToString());
                    image_row.transform.SetParent(RowsContainer, false);
                }
            }
            if (item.battle != null && item.battle.mentalAttack != 0)
            {
                if (UseText)
                {
                    UIRow row = Instantiate(TextRowPrefab);
                    row.Construct(UITextForBattleMentalAttack, item.battle.mentalAttack.ToString());
                    row.transform.SetParent(RowsContainer, false);
                }
                else
                {
                    UIRow image_row = Instantiate(ImageRowPrefab);
                    image_row.Construct(UIImageForBattleMentalAttack, item.battle.mentalAttack.ToString());
                    image_row.transform.SetParent(RowsContainer, false);
                }
            }
            // Melee values are checked separately from the general physic values below, so an item
            // with both gets two distinct rows.
            if (item.battle != null && item.battle.physicMeleeArmor != 0)
            {
                if (UseText)
                {
                    UIRow row = Instantiate(TextRowPrefab);
                    row.Construct(UITextForBattlePhysicMeleeArmor, item.battle.physicMeleeArmor.ToString());
                    row.transform.SetParent(RowsContainer, false);
                }
                else
                {
                    UIRow image_row = Instantiate(ImageRowPrefab);
                    image_row.Construct(UIImageForBattlePhysicMeleeArmor, item.battle.physicMeleeArmor.ToString());
                    image_row.transform.SetParent(RowsContainer, false);
                }
            }
            if (item.battle != null && item.battle.physicMeleeAttack != 0)
            {
                if (UseText)
                {
                    UIRow row = Instantiate(TextRowPrefab);
                    row.Construct(UITextForBattlePhysicMeleeAttack, item.battle.physicMeleeAttack.ToString());
                    row.transform.SetParent(RowsContainer, false);
                }
                else
                {
                    UIRow image_row = Instantiate(ImageRowPrefab);
                    image_row.Construct(UIImageForBattlePhysicMeleeAttack, item.battle.physicMeleeAttack.ToString());
                    image_row.transform.SetParent(RowsContainer, false);
                }
            }
            if (item.battle != null && item.battle.physicArmor != 0)
            {
                if (UseText)
                {
                    UIRow row = Instantiate(TextRowPrefab);
                    row.Construct(UITextForBattlePhysicArmor, item.battle.physicArmor.ToString());
                    row.transform.SetParent(RowsContainer, false);
                }
                else
                {
                    UIRow image_row = Instantiate(ImageRowPrefab);
                    image_row.Construct(UIImageForBattlePhysicArmor, item.battle.physicArmor.ToString());
                    image_row.transform.SetParent(RowsContainer, false);
                }
            }
            if (item.battle != null && item.battle.physicAttack != 0)
            {
                if (UseText)
                {
                    UIRow row = Instantiate(TextRowPrefab);
                    row.Construct(UITextForBattlePhysicAttack, item.battle.physicAttack.ToString());
                    row.transform.SetParent(RowsContainer, false);
                }
                else
                {
                    UIRow image_row = Instantiate(ImageRowPrefab);
                    image_row.Construct(UIImageForBattlePhysicAttack, item.battle.physicAttack.ToString());
                    image_row.transform.SetParent(RowsContainer, false);
                }
            }
            // Triumph attack rows come after all the regular armor and attack rows, one per kind,
            // each added only when its value is non-zero.
            if (item.battle != null && item.battle.intimidationTriumphAttack != 0)
            {
                if (UseText)
                {
                    UIRow row = Instantiate(TextRowPrefab);
                    row.Construct(UITextForBattleIntimidationTriumphAttack, item.battle.intimidationTriumphAttack.ToString());
                    row.transform.SetParent(RowsContainer, false);
                }
                else
                {
                    UIRow image_row = Instantiate(ImageRowPrefab);
                    image_row.Construct(UIImageForBattleIntimidationTriumphAttack, item.battle.intimidationTriumphAttack.ToString());
                    image_row.transform.SetParent(RowsContainer, false);
                }
            }
            if (item.battle != null && item.battle.mentalTriumphAttack != 0)
            {
                if (UseText)
                {
                    UIRow row = Instantiate(TextRowPrefab);
                    row.Construct(UITextForBattleMentalTriumphAttack, item.battle.mentalTriumphAttack.ToString());
                    row.transform.SetParent(RowsContainer, false);
                }
                else
                {
                    UIRow image_row = Instantiate(ImageRowPrefab);
                    image_row.Construct(UIImageForBattleMentalTriumphAttack, item.battle.mentalTriumphAttack.ToString());
                    image_row.transform.SetParent(RowsContainer, false);
                }
            }
            if (item.battle != null && item.battle.physicMeleeTriumphAttack != 0)
            {
                if (UseText)
                {
                    UIRow row = Instantiate(TextRowPrefab);
                    row.Construct(UITextForBattlePhysicMeleeTriumphAttack, item.battle.physicMeleeTriumphAttack.ToString());
                    row.transform.SetParent(RowsContainer, false);
                }
                else
                {
                    UIRow image_row = Instantiate(ImageRowPrefab);
                    image_row.Construct(UIImageForBattlePhysicMeleeTriumphAttack, item.battle.physicMeleeTriumphAttack.ToString());
                    image_row.transform.SetParent(RowsContainer, false);
                }
            }
            if (item.battle != null && item.battle.physicTriumphAttack != 0)
            {
                if (UseText)
                {
                    UIRow row = Instantiate(TextRowPrefab);
                    row.Construct(UITextForBattlePhysicTriumphAttack, item.battle.physicTriumphAttack.ToString());
                    row.transform.SetParent(RowsContainer, false);
                }
                else
                {
                    UIRow image_row = Instantiate(ImageRowPrefab);
                    image_row.Construct(UIImageForBattlePhysicTriumphAttack, item.battle.physicTriumphAttack.ToString());
                    image_row.transform.SetParent(RowsContainer, false);
                }
            }
            // penalty is additive and hidden at 0. The coefficient checked next uses the
            // hidden-at-1 rule instead.
            if (item.battle != null && item.battle.penalty != 0)
            {
                if (UseText)
                {
                    UIRow row = Instantiate(TextRowPrefab);
                    row.Construct(UITextForBattlePenalty, item.battle.penalty.ToString());
                    row.transform.SetParent(RowsContainer, false);
                }
                else
                {
                    UIRow image_row = Instantiate(ImageRowPrefab);
                    image_row.Construct(UIImageForBattlePenalty, item.battle.penalty.ToString());
                    image_row.transform.SetParent(RowsContainer, false);
                }
            }
            // This is the last row added. With penaltyKoeff 0.5, a row with that value's string
            // form appears at the bottom of the list; at 1, nothing is added.
            if (item.battle != null && item.battle.penaltyKoeff != 1)
            {
                if (UseText)
                {
                    UIRow row = Instantiate(TextRowPrefab);
                    row.Construct(UITextForBattlePenaltyKoeff, item.battle.penaltyKoeff.ToString());
                    row.transform.SetParent(RowsContainer, false);
                }
                else
                {
                    UIRow image_row = Instantiate(ImageRowPrefab);
                    image_row.Construct(UIImageForBattlePenaltyKoeff, item.battle.penaltyKoeff.ToString());
                    image_row.transform.SetParent(RowsContainer, false);
                }
            }
        }

        /// <summary>
        /// Waits 0.025 seconds of scaled time before positioning, so the element's corners are read
        /// after that delay rather than at the moment the coroutine starts. The coroutine has to be
        /// started on an active object.
        /// </summary>
        IEnumerator StartPositioningTimer(GameObject relativeElement)
        {
            yield return new WaitForSeconds(0.025f);
            SetPopUpWindowPosition(relativeElement);
        }
    }
}
