/*
 * Builds and animates a skill tooltip. Given a skill and the UI element it belongs to, it destroys
 * the previous stat rows, resolves the localized row labels and fills the header, description and
 * world-view texts. It then adds one row for each stat that differs from 0, or from 1 for the
 * factor fields, places itself above the element's top-right corner and plays a DOTween show
 * animation. Hiding plays the same tween backwards in a coroutine and then deactivates Container;
 * the coroutine handle is shared so that showing again cancels a pending hide. Construct runs
 * these steps in the needed order, while ShowPopupSkillStats on its own only replays the animation
 * over the content already built.
 */
namespace MellaVia.Engine
{
    using System;
    using System.Collections;
    using DG.Tweening;
    using TMPro;    
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Tooltip component that expects a DOTweenAnimation on the same GameObject, because Awake
    /// fetches it from there and the show and hide paths use it without a null check.
    /// </summary>
    public class PopUpWindowSkill : MonoBehaviour
    {
        /// <summary>
        /// Object that is switched on at the start of Construct and switched off when the fade-out
        /// coroutine ends, so it controls whether the popup is visible at all.
        /// </summary>
        public Transform Container;
        [SerializeField] private Animator _animator;
        /// <summary>
        /// The anchor element from the latest Construct call; it is stored here and also passed
        /// straight to SetPopUpWindowPosition.
        /// </summary>
        [SerializeField] private GameObject _relativeElement;
        /// <summary>
        /// RectTransform of the anchor, fetched again on every positioning, so a value set in the
        /// Inspector is replaced the first time the popup is placed.
        /// </summary>
        [SerializeField] private RectTransform _itemRect;
        /// <summary>
        /// Holds the last world position computed by SetPopUpWindowPosition; any Inspector value is
        /// overwritten on each positioning, and its z is copied from the popup's own position.
        /// </summary>
        [SerializeField] private Vector3 PopUpWindowposition;
        /// <summary>
        /// Replaced by the skill passed to Construct, so this default instance is only seen if the
        /// fields are read before the first Construct.
        /// </summary>
        public Skill _skill = new Skill();

        /// <summary>
        /// Parent of every stat row; Clear destroys all of its children, so anything else placed
        /// under it would be removed too.
        /// </summary>
        public RectTransform RowsContainer;
        public TextMeshProUGUI HeaderText;
        public TextMeshProUGUI DescriptionText;
        public TextMeshProUGUI WorldViewText;
        /// <summary>
        /// Row prefab built from a sprite plus a value string; used when UseText is false.
        /// </summary>
        public UIRow ImageRowPrefab;
        /// <summary>
        /// Row prefab built from a localized label plus a value string; used when UseText is true.
        /// </summary>
        public UIRow TextRowPrefab;
        /// <summary>
        /// Taken from this GameObject in Awake, and used to restart, replay and reverse the show
        /// animation and to read its duration for the hide delay.
        /// </summary>
        private DOTweenAnimation tweenAnimation;

        [Space]
        public bool UseText;

        /// <summary>
        /// One sprite for each stat row, assigned in the Inspector and read only when UseText is
        /// false.
        /// </summary>
        [SerializeField, Header("UISprites"), Space] private Sprite UIImageForExperience;
        [SerializeField] private Sprite UIImageForWorldView;
        [SerializeField] private Sprite UIImageForMaxHealth;
        [SerializeField] private Sprite UIImageForMaxStamina;
        [SerializeField] private Sprite UIImageForMaxMental;
        [SerializeField] private Sprite UIImageForArmorHealthKoeff;
        [SerializeField] private Sprite UIImageForArmorMentalKoeff;
        [SerializeField] private Sprite UIImageForArmorStaminaKoeff;
        [SerializeField] private Sprite UIImageForRestoreHealthKoeff;
        [SerializeField] private Sprite UIImageForRestoreMentalKoeff;
        [SerializeField] private Sprite UIImageForRestoreStaminaKoeff;
        [SerializeField] private Sprite UIImageForGRestoreHealth;
        [SerializeField] private Sprite UIImageForGRestoreMental;
        [SerializeField] private Sprite UIImageForGRestoreStamina;
        [SerializeField] private Sprite UIImageForTortureSanityCost;
        [SerializeField] private Sprite UIImageForTortureSanityCostKoeff;
        [SerializeField] private Sprite UIImageForBattleIntimidationArmor;
        [SerializeField] private Sprite UIImageForBattleIntimidationAttack;
        [SerializeField] private Sprite UIImageForBattleMentalArmor;
        [SerializeField] private Sprite UIImageForBattleMentalAttack;
        [SerializeField] private Sprite UIImageForBattlePhysicMeleeArmor;
        [SerializeField] private Sprite UIImageForBattlePhysicMeleeAttack;
        [SerializeField] private Sprite UIImageForBattlePhysicArmor;
        [SerializeField] private Sprite UIImageForBattlePhysicAttack;
        [SerializeField] private Sprite UIImageForBattleIntimidationTriumphAttack;
        [SerializeField] private Sprite UIImageForBattleMentalTriumphAttack;
        [SerializeField] private Sprite UIImageForBattlePhysicMeleeTriumphAttack;
        [SerializeField] private Sprite UIImageForBattlePhysicTriumphAttack;
        [SerializeField] private Sprite UIImageForBattlePenalty;
        [SerializeField] private Sprite UIImageForBattlePenaltyKoeff;

        /// <summary>
        /// Localization keys, one for each row label; Localize reads these and writes the results
        /// into the matching UITextFor fields without underscores, so the keys themselves never
        /// change.
        /// </summary>
        private string _UITextForExperience = "Experience";
        private string _UITextForWorldView = "WorldView";
        private string _UITextForMaxHealth = "MaxHealth";
        private string _UITextForMaxStamina = "MaxStamina";
        private string _UITextForMaxMental = "MaxMental";
        private string _UITextForArmorHealthKoeff = "ArmorHealthKoeff";
        private string _UITextForArmorMentalKoeff = "ArmorMentalKoeff";
        private string _UITextForArmorStaminaKoeff = "ArmorStaminaKoeff";
        /// <summary>
        /// The three restore-factor keys start with ArmorRestore, so the localization table has to
        /// contain that exact spelling for these labels to resolve.
        /// </summary>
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
        /// Localized labels; they start out equal to their keys, so a label shows the raw key until
        /// Localize has run, which Construct does before any rows are built.
        /// </summary>
        private string UITextForExperience = "Experience";
        private string UITextForWorldView = "WorldView";
        private string UITextForMaxHealth = "MaxHealth";
        private string UITextForMaxStamina = "MaxStamina";
        private string UITextForMaxMental = "MaxMental";
        private string UITextForArmorHealthKoeff = "ArmorHealthKoeff";
        private string UITextForArmorMentalKoeff = "ArmorMentalKoeff";
        private string UITextForArmorStaminaKoeff = "ArmorStaminaKoeff";
        private string UITextForRestoreHealthKoeff = "ArmorRestoreHealthKoeff";
        private string UITextForRestoreMentalKoeff = "ArmorRestoreMentalKoeff";
        private string UITextForRestoreStaminaKoeff = "ArmorRestoreStaminaKoeff";
        private string UITextForGRestoreHealth = "GRestoreHealth";
        private string UITextForGRestoreMental = "GRestoreMental";
        private string UITextForGRestoreStamina = "GRestoreStamina";
        private string UITextForTortureSanityCost = "TortureSanityCost";
        private string UITextForTortureSanityCostKoeff = "TortureSanityCostKoeff";
        private string UITextForBattleIntimidationArmor = "BattleIntimidationArmor";
        private string UITextForBattleIntimidationAttack = "BattleIntimidationAttack";
        private string UITextForBattleMentalArmor = "BattleMentalArmor";
        private string UITextForBattleMentalAttack = "BattleMentalAttack";
        private string UITextForBattlePhysicMeleeArmor = "BattlePhysicMeleeArmor";
        private string UITextForBattlePhysicMeleeAttack = "BattlePhysicMeleeAttack";
        private string UITextForBattlePhysicArmor = "BattlePhysicArmor";
        private string UITextForBattlePhysicAttack = "BattlePhysicAttack";
        private string UITextForBattleIntimidationTriumphAttack = "BattleIntimidationTriumphAttack";
        private string UITextForBattleMentalTriumphAttack = "BattleMentalTriumphAttack";
        private string UITextForBattlePhysicMeleeTriumphAttack = "BattlePhysicMeleeTriumphAttack";
        private string UITextForBattlePhysicTriumphAttack = "BattlePhysicTriumphAttack";
        private string UITextForBattlePenalty = "BattlePenalty";
        private string UITextForBattlePenaltyKoeff = "BattlePenaltyKoeff";

        /// <summary>
        /// Handle of the running fade-out coroutine, or null when none has been started since the
        /// last show; Show and Hide both stop it so that only one fade-out can be pending.
        /// </summary>
        private Coroutine fadeOff;

        private void Awake()
        {
            // Taken in Awake so that it is ready before any external call to Construct or
            // ShowPopupSkillStats on an object that has already woken.
            tweenAnimation = GetComponent<DOTweenAnimation>();
        }

        // Start is called before the first frame update
        void Start()
        {
        }

        /// <summary>
        /// Entry point for opening the tooltip on a skill; each step depends on the ones before it,
        /// so the order of the calls below matters.
        /// </summary>
        public void Construct(Skill skill, GameObject relativeElement)
        {
            _relativeElement = relativeElement;
            // Turned on first so that a Container left inactive by an earlier fade-out is visible
            // again before the content is rebuilt.
            Container.gameObject.SetActive(true);
            // Clears the old rows before new ones are added; otherwise rows from the previous
            // skill would stay under the new ones.
            Clear();
            // Runs before SetPopUpWindowContent because the text rows read the UITextFor fields
            // that this fills in.
            Localize();
            SetPopUpWindowContent(skill);
            // Positioning comes after the content, using the popup's own rect height as it stands
            // at this moment.
            SetPopUpWindowPosition(relativeElement);
            // Starts the show animation last and cancels any fade-out that is still waiting to
            // hide Container.
            ShowPopupSkillStats();
        }

        /// <summary>
        /// Makes the popup appear, and can be called on its own to replay the show animation
        /// without rebuilding the rows.
        /// </summary>
        public void ShowPopupSkillStats()
        {
            // A pending fade-out would otherwise switch Container off after the tween duration,
            // hiding a popup that was just reopened.
            if (fadeOff != null)
            {
                StopCoroutine(fadeOff);
                fadeOff = null;
            }
            // DORestart rewinds the tween to its start, so a popup caught halfway through fading
            // out plays the whole show animation again; DOPlay then makes sure it is running.
            tweenAnimation.DORestart();
            tweenAnimation.DOPlay();
        }

        /// <summary>
        /// Starts the fade-out; calling it is ignored when this GameObject is inactive, because
        /// Unity cannot start a coroutine on an inactive object.
        /// </summary>
        public void HidePopupSkillStats()
        {
            if (gameObject.activeSelf)
            {
                // A second call while a fade-out is already running stops the first one, so
                // ShowPopupSkillStats has only the latest to stop.
                if (fadeOff != null)
                    StopCoroutine(fadeOff);
                // The handle is kept so that ShowPopupSkillStats can cancel this fade-out before
                // it deactivates Container.
                fadeOff = StartCoroutine(startDisappearTimer());
            }
        }

        /// <summary>
        /// Fade-out sequence: reverses the show tween, waits as long as the tween's set duration,
        /// then switches Container off.
        /// </summary>
        private IEnumerator startDisappearTimer()
        {
            tweenAnimation.DOPlayBackwards();
            // WaitForSeconds runs on scaled time, so with Time.timeScale at 0 the wait does not
            // finish and Container stays active; a tween duration of 0 deactivates it on the next
            // frame.
            yield return new WaitForSeconds(tweenAnimation.duration);
            // Deactivates Container rather than this GameObject, so HidePopupSkillStats can still
            // start a coroutine on its next call.
            Container.gameObject.SetActive(false);
        }

        /// <summary>
        /// Removes every stat row under RowsContainer; Construct calls it before building the new
        /// rows.
        /// </summary>
        public void Clear()
        {
            var t = RowsContainer.transform;
            for (int i = 0; i < t.childCount; i++)
            {
                // Destroy is deferred to the end of the frame, so childCount stays fixed during
                // this loop and each index reaches a child; the old rows are still present,
                // alongside the new ones, until the frame ends.
                Destroy(t.GetChild(i).gameObject);
            }
        }

        /// <summary>
        /// Resolves each label key through the shared LocalizationService, so every opening uses
        /// whatever text the service returns at that moment; for example, the key BattlePenalty
        /// becomes the service's text for that key.
        /// </summary>
        private void Localize()
        {
            UITextForExperience = PersistentSingleton<LocalizationService>.Instance.GetTextByKey(_UITextForExperience);
            UITextForMaxHealth  = PersistentSingleton<LocalizationService>.Instance.GetTextByKey(_UITextForMaxHealth);
            UITextForMaxStamina = PersistentSingleton<LocalizationService>.Instance.GetTextByKey(_UITextForMaxStamina);
            UITextForMaxMental  = PersistentSingleton<LocalizationService>.Instance.GetTextByKey(_UITextForMaxMental);
            UITextForArmorHealthKoeff = PersistentSingleton<LocalizationService>.Instance.GetTextByKey(_UITextForArmorHealthKoeff);
            UITextForArmorMentalKoeff  = PersistentSingleton<LocalizationService>.Instance.GetTextByKey(_UITextForArmorMentalKoeff);
            UITextForArmorStaminaKoeff   = PersistentSingleton<LocalizationService>.Instance.GetTextByKey(_UITextForArmorStaminaKoeff);
            UITextForRestoreHealthKoeff  = PersistentSingleton<LocalizationService>.Instance.GetTextByKey(_UITextForRestoreHealthKoeff);
            UITextForRestoreMentalKoeff  = PersistentSingleton<LocalizationService>.Instance.GetTextByKey(_UITextForRestoreMentalKoeff);
            UITextForRestoreStaminaKoeff = PersistentSingleton<LocalizationService>.Instance.GetTextByKey(_UITextForRestoreStaminaKoeff);
            UITextForGRestoreHealth  = PersistentSingleton<LocalizationService>.Instance.GetTextByKey(_UITextForGRestoreHealth);
            UITextForGRestoreMental  = PersistentSingleton<LocalizationService>.Instance.GetTextByKey(_UITextForGRestoreMental);
            UITextForGRestoreStamina = PersistentSingleton<LocalizationService>.Instance.GetTextByKey(_UITextForGRestoreStamina);
            UITextForTortureSanityCost     = PersistentSingleton<LocalizationService>.Instance.GetTextByKey(_UITextForTortureSanityCost);
            UITextForTortureSanityCostKoeff = PersistentSingleton<LocalizationService>.Instance.GetTextByKey(_UITextForTortureSanityCostKoeff);
            UITextForBattleIntimidationArmor = PersistentSingleton<LocalizationService>.Instance.GetTextByKey(_UITextForBattleIntimidationArmor);
            UITextForBattleIntimidationAttack = PersistentSingleton<LocalizationService>.Instance.GetTextByKey(_UITextForBattleIntimidationAttack);
            UITextForBattleMentalArmor  = PersistentSingleton<LocalizationService>.Instance.GetTextByKey(_UITextForBattleMentalArmor);
            UITextForBattleMentalAttack = PersistentSingleton<LocalizationService>.Instance.GetTextByKey(_UITextForBattleMentalAttack);
            UITextForBattlePhysicMeleeArmor  = PersistentSingleton<LocalizationService>.Instance.GetTextByKey(_UITextForBattlePhysicMeleeArmor);
            UITextForBattlePhysicMeleeAttack = PersistentSingleton<LocalizationService>.Instance.GetTextByKey(_UITextForBattlePhysicMeleeAttack);
            UITextForBattlePhysicArmor  = PersistentSingleton<LocalizationService>.Instance.GetTextByKey(_UITextForBattlePhysicArmor);
            UITextForBattlePhysicAttack = PersistentSingleton<LocalizationService>.Instance.GetTextByKey(_UITextForBattlePhysicAttack);
            UITextForBattleIntimidationTriumphAttack = PersistentSingleton<LocalizationService>.Instance.GetTextByKey(_UITextForBattleIntimidationTriumphAttack);
            UITextForBattleMentalTriumphAttack = PersistentSingleton<LocalizationService>.Instance.GetTextByKey(_UITextForBattleMentalTriumphAttack);
            UITextForBattlePhysicMeleeTriumphAttack = PersistentSingleton<LocalizationService>.Instance.GetTextByKey(_UITextForBattlePhysicMeleeTriumphAttack);
            UITextForBattlePhysicTriumphAttack  = PersistentSingleton<LocalizationService>.Instance.GetTextByKey(_UITextForBattlePhysicTriumphAttack);
            UITextForBattlePenalty  = PersistentSingleton<LocalizationService>.Instance.GetTextByKey(_UITextForBattlePenalty);
            UITextForBattlePenaltyKoeff = PersistentSingleton<LocalizationService>.Instance.GetTextByKey(_UITextForBattlePenaltyKoeff);
        }

        /// <summary>
        /// Places the popup above the anchor's top-right corner, using the anchor's world corners
        /// and the heights of both rects.
        /// </summary>
        private void SetPopUpWindowPosition(GameObject relativeElement)
        {
            // Taking the RectTransform assumes the anchor is a UI element; a GameObject without
            // one gives a null here and the corner lookup below fails.
            _itemRect = relativeElement.GetComponent<RectTransform>();
            // Starts from the current position so that z is kept; only x and y are replaced.
            PopUpWindowposition = transform.position;
            Vector3[] corners = new Vector3[4];
            // GetWorldCorners fills bottom-left, top-left, top-right and bottom-right in that
            // order, so index 2 is the top-right corner in world space.
            _itemRect.GetWorldCorners(corners);
            PopUpWindowposition.x = corners[2].x;
            // Adds half the anchor height and half the popup height to the top edge; for example,
            // top-right at (400, 300), anchor height 60 and popup height 200 give y = 300 + 30 +
            // 100 = 430, which with a centred pivot puts the popup's bottom 30 units above the
            // anchor's top. Rect heights are in local units and are added to world y unchanged.
            PopUpWindowposition.y = corners[2].y + _itemRect.rect.height / 2 + gameObject.GetComponent<RectTransform>().rect.height / 2;
            transform.position = PopUpWindowposition;
        }

        /// <summary>
        /// Fills the texts and adds one row per stat, in the order of the checks below; additive
        /// stats are skipped when they are 0 and factor fields when they are 1.
        /// </summary>
        private void SetPopUpWindowContent(Skill skill)
        {
            _skill = skill;
            // The header uses the skill's technicalName as its localization key, and the
            // description uses that key with Description appended; a technicalName of Fencing
            // looks up Fencing and FencingDescription.
            HeaderText.text = PersistentSingleton<LocalizationService>.Instance.GetTextByKey(skill.technicalName);
            DescriptionText.text = PersistentSingleton<LocalizationService>.Instance.GetTextByKey(skill.technicalName + "Description");
            // The world-view text is looked up with the string form of skill.tree as its key.
            WorldViewText.text = PersistentSingleton<LocalizationService>.Instance.GetTextByKey(skill.tree.ToString());

            // Example of the rule used by every block: with exp 5, max.Health 0 and
            // armor.HealthKoeff 1.5, only two rows appear, experience with 5 and armor health
            // factor with 1.5, in that order.
            if (_skill.exp != 0)
            {
                if (UseText)
                {
                    // Each row is instantiated unparented, given its label or sprite and its value
                    // string, then moved under RowsContainer.
                    var ExperienceRow = UnityEngine.Object.Instantiate(TextRowPrefab);
                    ExperienceRow.Construct(UITextForExperience, _skill.exp.ToString());
                    // Passing false to SetParent keeps the prefab's local position, rotation and
                    // scale instead of preserving its world placement, so the row is laid out as
                    // authored inside the container.
                    ExperienceRow.transform.SetParent(RowsContainer, false);
                }
                else
                {
                    var ExperienceRow = UnityEngine.Object.Instantiate(ImageRowPrefab);
                    ExperienceRow.Construct(UIImageForExperience, _skill.exp.ToString());
                    ExperienceRow.transform.SetParent(RowsContainer, false);
                }
            }
            // The three maximum-value rows appear only when their value differs from 0, so a skill
            // that leaves a maximum unchanged adds no row for it.
            if (_skill.max.Health != 0)
            {
                if (UseText)
                {
                    var MaxHealthRow = UnityEngine.Object.Instantiate(TextRowPrefab);
                    MaxHealthRow.Construct(UITextForMaxHealth, _skill.max.Health.ToString());
                    MaxHealthRow.transform.SetParent(RowsContainer, false);
                }
                else
                {
                    var MaxHealthRow = UnityEngine.Object.Instantiate(ImageRowPrefab);
                    MaxHealthRow.Construct(UIImageForMaxHealth, _skill.max.Health.ToString());
                    MaxHealthRow.transform.SetParent(RowsContainer, false);
                }
            }
            if (_skill.max.Stamina != 0)
            {
                if (UseText)
                {
                    var MaxStaminaRow = UnityEngine.Object.Instantiate(TextRowPrefab);
                    MaxStaminaRow.Construct(UITextForMaxStamina, _skill.max.Stamina.ToString());
                    MaxStaminaRow.transform.SetParent(RowsContainer, false);
                }
                else
                {
                    var MaxStaminaRow = UnityEngine.Object.Instantiate(ImageRowPrefab);
                    MaxStaminaRow.Construct(UIImageForMaxStamina, _skill.max.Stamina.ToString());
                    MaxStaminaRow.transform.SetParent(RowsContainer, false);
                }
            }
            if (_skill.max.Mental != 0)
            {
                if (UseText)
                {
                    var MaxMentalRow = UnityEngine.Object.Instantiate(TextRowPrefab);
                    MaxMentalRow.Construct(UITextForMaxMental, _skill.max.Mental.ToString());
                    MaxMentalRow.transform.SetParent(RowsContainer, false);
                }
                else
                {
                    var MaxMentalRow = UnityEngine.Object.Instantiate(ImageRowPrefab);
                    MaxMentalRow.Construct(UIImageForMaxMental, _skill.max.Mental.ToString());
                    MaxMentalRow.transform.SetParent(RowsContainer, false);
                }
            }
            // Armor factors are compared with 1, not 0, so a factor of 0 still produces a row
            // showing 0.
            if (_skill.armor.HealthKoeff != 1)
            {
                if (UseText)
                {
                    var ArmorHealthKoeffRow = UnityEngine.Object.Instantiate(TextRowPrefab);
                    ArmorHealthKoeffRow.Construct(UITextForArmorHealthKoeff, _skill.armor.HealthKoeff.ToString());
                    ArmorHealthKoeffRow.transform.SetParent(RowsContainer, false);
                }
                else
                {
                    var ArmorHealthKoeffRow = UnityEngine.Object.Instantiate(ImageRowPrefab);
                    ArmorHealthKoeffRow.Construct(UIImageForArmorHealthKoeff, _skill.armor.HealthKoeff.ToString());
                    ArmorHealthKoeffRow.transform.SetParent(RowsContainer, false);
                }
            }
            if (_skill.armor.MentalKoeff != 1)
            {
                if (UseText)
                {
                    var ArmorMentalKoeffRow = UnityEngine.Object.Instantiate(TextRowPrefab);
                    ArmorMentalKoeffRow.Construct(UITextForArmorMentalKoeff, _skill.armor.MentalKoeff.ToString());
                    ArmorMentalKoeffRow.transform.SetParent(RowsContainer, false);
                }
                else
                {
                    var ArmorMentalKoeffRow = UnityEngine.Object.Instantiate(ImageRowPrefab);
                    ArmorMentalKoeffRow.Construct(UIImageForArmorMentalKoeff, _skill.armor.MentalKoeff.ToString());
                    ArmorMentalKoeffRow.transform.SetParent(RowsContainer, false);
                }
            }
            if (_skill.armor.StaminaKoeff != 1)
            {
                if (UseText)
                {
                    var ArmorStaminaKoeffRow = UnityEngine.Object.Instantiate(TextRowPrefab);
                    ArmorStaminaKoeffRow.Construct(UITextForArmorStaminaKoeff, _skill.armor.StaminaKoeff.ToString());
                    ArmorStaminaKoeffRow.transform.SetParent(RowsContainer, false);
                }
                else
                {
                    var ArmorStaminaKoeffRow = UnityEngine.Object.Instantiate(ImageRowPrefab);
                    ArmorStaminaKoeffRow.Construct(UIImageForArmorStaminaKoeff, _skill.armor.StaminaKoeff.ToString());
                    ArmorStaminaKoeffRow.transform.SetParent(RowsContainer, false);
                }
            }
            // The restore factors follow the same rule as the armor factors: a row appears for any
            // value other than 1.
            if (_skill.restore.HealthKoeff != 1)
            {
                if (UseText)
                {
                    var ArmorRestoreHealthKoeffRow = UnityEngine.Object.Instantiate(TextRowPrefab);
                    ArmorRestoreHealthKoeffRow.Construct(UITextForRestoreHealthKoeff, _skill.restore.HealthKoeff.ToString());
                    ArmorRestoreHealthKoeffRow.transform.SetParent(RowsContainer, false);
                }
                else
                {
                    var ArmorRestoreHealthKoeffRow = UnityEngine.Object.Instantiate(ImageRowPrefab);
                    ArmorRestoreHealthKoeffRow.Construct(UIImageForRestoreHealthKoeff, _skill.restore.HealthKoeff.ToString());
                    ArmorRestoreHealthKoeffRow.transform.SetParent(RowsContainer, false);
                }
            }
            if (_skill.restore.MentalKoeff != 1)
            {
                if (UseText)
                {
                    var ArmorRestoreMentalKoeffRow = UnityEngine.Object.Instantiate(TextRowPrefab);
                    ArmorRestoreMentalKoeffRow.Construct(UITextForRestoreMentalKoeff, _skill.restore.MentalKoeff.ToString());
                    ArmorRestoreMentalKoeffRow.transform.SetParent(RowsContainer, false);
                }
                else
                {
                    var ArmorRestoreMentalKoeffRow = UnityEngine.Object.Instantiate(ImageRowPrefab);
                    ArmorRestoreMentalKoeffRow.Construct(UIImageForRestoreMentalKoeff, _skill.restore.MentalKoeff.ToString());
                    ArmorRestoreMentalKoeffRow.transform.SetParent(RowsContainer, false);
                }
            }
            if (_skill.restore.StaminaKoeff != 1)
            {
                if (UseText)
                {
                    var ArmorRestoreStaminaKoeffRow = UnityEngine.Object.Instantiate(TextRowPrefab);
                    ArmorRestoreStaminaKoeffRow.Construct(UITextForRestoreStaminaKoeff, _skill.restore.StaminaKoeff.ToString());
                    ArmorRestoreStaminaKoeffRow.transform.SetParent(RowsContainer, false);
                }
                else
                {
                    var ArmorRestoreStaminaKoeffRow = UnityEngine.Object.Instantiate(ImageRowPrefab);
                    ArmorRestoreStaminaKoeffRow.Construct(UIImageForRestoreStaminaKoeff, _skill.restore.StaminaKoeff.ToString());
                    ArmorRestoreStaminaKoeffRow.transform.SetParent(RowsContainer, false);
                }
            }
            // The grestore values are additive, so here a row appears for any value other than 0,
            // negatives included.
            if (_skill.grestore.Health != 0)
            {
                if (UseText)
                {
                    var GRestoreHealthRow = UnityEngine.Object.Instantiate(TextRowPrefab);
                    GRestoreHealthRow.Construct(UITextForGRestoreHealth, _skill.grestore.Health.ToString());
                    GRestoreHealthRow.transform.SetParent(RowsContainer, false);
                }
                else
                {
                    var GRestoreHealthRow = UnityEngine.Object.Instantiate(ImageRowPrefab);
                    GRestoreHealthRow.Construct(UIImageForGRestoreHealth, _skill.grestore.Health.ToString());
                    GRestoreHealthRow.transform.SetParent(RowsContainer, false);
                }
            }
            if (_skill.grestore.Mental != 0)
            {
                if (UseText)
                {
                    var GRestoreMentalRow = UnityEngine.Object.Instantiate(TextRowPrefab);
                    GRestoreMentalRow.Construct(UITextForGRestoreMental, _skill.grestore.Mental.ToString());
                    GRestoreMentalRow.transform.SetParent(RowsContainer, false);
                }
                else
                {
                    var GRestoreMentalRow = UnityEngine.Object.Instantiate(ImageRowPrefab);
                    GRestoreMentalRow.Construct(UIImageForGRestoreMental, _skill.grestore.Mental.ToString());
                    GRestoreMentalRow.transform.SetParent(RowsContainer, false);
                }
            }
            if (_skill.grestore.Stamina != 0)
            {
                if (UseText)
                {
                    var GRestoreStaminaRow = UnityEngine.Object.Instantiate(TextRowPrefab);
                    GRestoreStaminaRow.Construct(UITextForGRestoreStamina, _skill.grestore.Stamina.ToString());
                    GRestoreStaminaRow.transform.SetParent(RowsContainer, false);
                }
                else
                {
                    var GRestoreStaminaRow = UnityEngine.Object.Instantiate(ImageRowPrefab);
                    GRestoreStaminaRow.Construct(UIImageForGRestoreStamina, _skill.grestore.Stamina.ToString());
                    GRestoreStaminaRow.transform.SetParent(RowsContainer, false);
                }
            }
            // The torture sanity cost is shown for any value other than 0.
            if (_skill.torture.SanityCost != 0)
            {
                if (UseText)
                {
                    var TortureSanityCostRow = UnityEngine.Object.Instantiate(TextRowPrefab);
                    TortureSanityCostRow.Construct(UITextForTortureSanityCost, _skill.torture.SanityCost.ToString());
                    TortureSanityCostRow.transform.SetParent(RowsContainer, false);
                }
                else
                {
                    var TortureSanityCostRow = UnityEngine.Object.Instantiate(ImageRowPrefab);
                    TortureSanityCostRow.Construct(UIImageForTortureSanityCost, _skill.torture.SanityCost.ToString());
                    TortureSanityCostRow.transform.SetParent(RowsContainer, false);
                }
            }
            // The torture sanity cost factor is tested against 1 rather than 0, like the other
            // factor fields.
            if (_skill.torture.SanityCostKoeff != 1)
            {
                if (UseText)
                {
                    var TortureSanityCostKoeffRow = UnityEngine.Object.Instantiate(TextRowPrefab);
                    TortureSanityCostKoeffRow.Construct(UITextForTortureSanityCostKoeff, _skill.torture.SanityCostKoeff.ToString());
                    TortureSanityCostKoeffRow.transform.SetParent(RowsContainer, false);
                }
                else
                {
                    var TortureSanityCostKoeffRow = UnityEngine.Object.Instantiate(ImageRowPrefab);
                    TortureSanityCostKoeffRow.Construct(UIImageForTortureSanityCostKoeff, _skill.torture.SanityCostKoeff.ToString());
                    TortureSanityCostKoeffRow.transform.SetParent(RowsContainer, false);
                }
            }
            // The battle armor and attack values each add a row when they are not 0; the value is
            // shown through its ToString, with no sign or unit added.
            if (_skill.battle.intimidationArmor != 0)
            {
                if (UseText)
                {
                    var BattleIntimidationArmorRow = UnityEngine.Object.Instantiate(TextRowPrefab);
                    BattleIntimidationArmorRow.Construct(UITextForBattleIntimidationArmor, _skill.battle.intimidationArmor.ToString());
                    BattleIntimidationArmorRow.transform.SetParent(RowsContainer, false);
                }
                else
                {
                    var BattleIntimidationArmorRow = UnityEngine.Object.Instantiate(ImageRowPrefab);
                    BattleIntimidationArmorRow.Construct(UIImageForBattleIntimidationArmor, _skill.battle.intimidationArmor.ToString());
                    BattleIntimidationArmorRow.transform.SetParent(RowsContainer, false);
                }
            }
            if (_skill.battle.intimidationAttack != 0)
            {
                if (UseText)
                {
                    var BattleIntimidationAttackRow = UnityEngine.Object.Instantiate(TextRowPrefab);
                    BattleIntimidationAttackRow.Construct(UITextForBattleIntimidationAttack, _skill.battle.intimidationAttack.ToString());
                    BattleIntimidationAttackRow.transform.SetParent(RowsContainer, false);
                }
                else
                {
                    var BattleIntimidationAttackRow = UnityEngine.Object.Instantiate(ImageRowPrefab);
                    BattleIntimidationAttackRow.Construct(UIImageForBattleIntimidationAttack, _skill.battle.intimidationAttack.ToString());
                    BattleIntimidationAttackRow.transform.SetParent(RowsContainer, false);
                }
            }
            if (_skill.battle.mentalArmor != 0)
            {
                if (UseText)
                {
                    var BattleMentalArmorRow = UnityEngine.Object.Instantiate(TextRowPrefab);
                    BattleMentalArmorRow.Construct(UITextForBattleMentalArmor, _skill.battle.mentalArmor.ToString());
                    BattleMentalArmorRow.transform.SetParent(RowsContainer, false);
                }
                else
                {
                    var BattleMentalArmorRow = UnityEngine.Object.Instantiate(ImageRowPrefab);
                    BattleMentalArmorRow.Construct(UIImageForBattleMentalArmor, _skill.battle.mentalArmor.ToString());
                    BattleMentalArmorRow.transform.SetParent(RowsContainer, false);
                }
            }
            if (_skill.battle.mentalAttack != 0)
            {
                if (UseText)
                {
                    var BattleMentalAttackRow = UnityEngine.Object.Instantiate(TextRowPrefab);
                    BattleMentalAttackRow.Construct(UITextForBattleMentalAttack, _skill.battle.mentalAttack.ToString());
                    BattleMentalAttackRow.transform.SetParent(RowsContainer, false);
                }
                else
                {
                    var BattleMentalAttackRow = UnityEngine.Object.Instantiate(ImageRowPrefab);
                    BattleMentalAttackRow.Construct(UIImageForBattleMentalAttack, _skill.battle.mentalAttack.ToString());
                    BattleMentalAttackRow.transform.SetParent(RowsContainer, false);
                }
            }
            if (_skill.battle.physicMeleeArmor != 0)
            {
                if (UseText)
                {
                    var BattlePhysicMeleeArmorRow = UnityEngine.Object.Instantiate(TextRowPrefab);
                    BattlePhysicMeleeArmorRow.Construct(UITextForBattlePhysicMeleeArmor, _skill.battle.physicMeleeArmor.ToString());
                    BattlePhysicMeleeArmorRow.transform.SetParent(RowsContainer, false);
                }
                else
                {
                    var BattlePhysicMeleeArmorRow = UnityEngine.Object.Instantiate(ImageRowPrefab);
                    BattlePhysicMeleeArmorRow.Construct(UIImageForBattlePhysicMeleeArmor, _skill.battle.physicMeleeArmor.ToString());
                    BattlePhysicMeleeArmorRow.transform.SetParent(RowsContainer, false);
                }
            }
            if (_skill.battle.physicMeleeAttack != 0)
            {
                if (UseText)
                {
                    var BattlePhysicMeleeAttackRow = UnityEngine.Object.Instantiate(TextRowPrefab);
                    BattlePhysicMeleeAttackRow.Construct(UITextForBattlePhysicMeleeAttack, _skill.battle.physicMeleeAttack.ToString());
                    BattlePhysicMeleeAttackRow.transform.SetParent(RowsContainer, false);
                }
                else
                {
                    var BattlePhysicMeleeAttackRow = UnityEngine.Object.Instantiate(ImageRowPrefab);
                    BattlePhysicMeleeAttackRow.Construct(UIImageForBattlePhysicMeleeAttack, _skill.battle.physicMeleeAttack.ToString());
                    BattlePhysicMeleeAttackRow.transform.SetParent(RowsContainer, false);
                }
            }
            if (_skill.battle.physicArmor != 0)
            {
                if (UseText)
                {
                    var BattlePhysicArmorRow = UnityEngine.Object.Instantiate(TextRowPrefab);
                    BattlePhysicArmorRow.Construct(UITextForBattlePhysicArmor, _skill.battle.physicArmor.ToString());
                    BattlePhysicArmorRow.transform.SetParent(RowsContainer, false);
                }
                else
                {
                    var BattlePhysicArmorRow = UnityEngine.Object.Instantiate(ImageRowPrefab);
                    BattlePhysicArmorRow.Construct(UIImageForBattlePhysicArmor, _skill.battle.physicArmor.ToString());
                    BattlePhysicArmorRow.transform.SetParent(RowsContainer, false);
                }
            }
            if (_skill.battle.physicAttack != 0)
            {
                if (UseText)
                {
                    var BattlePhysicAttackRow = UnityEngine.Object.Instantiate(TextRowPrefab);
                    BattlePhysicAttackRow.Construct(UITextForBattlePhysicAttack, _skill.battle.physicAttack.ToString());
                    BattlePhysicAttackRow.transform.SetParent(RowsContainer, false);
                }
                else
                {
                    var BattlePhysicAttackRow = UnityEngine.Object.Instantiate(ImageRowPrefab);
                    BattlePhysicAttackRow.Construct(UIImageForBattlePhysicAttack, _skill.battle.physicAttack.ToString());
                    BattlePhysicAttackRow.transform.SetParent(RowsContainer, false);
                }
            }
            // The four triumph attack values follow the same zero test as the plain battle attacks
            // and are listed after them.
            if (_skill.battle.intimidationTriumphAttack != 0)
            {
                if (UseText)
                {
                    var BattleIntimidationTriumphAttackRow = UnityEngine.Object.Instantiate(TextRowPrefab);
                    BattleIntimidationTriumphAttackRow.Construct(UITextForBattleIntimidationTriumphAttack, _skill.battle.intimidationTriumphAttack.ToString());
                    BattleIntimidationTriumphAttackRow.transform.SetParent(RowsContainer, false);
                }
                else
                {
                    var BattleIntimidationTriumphAttackRow = UnityEngine.Object.Instantiate(ImageRowPrefab);
                    BattleIntimidationTriumphAttackRow.Construct(UIImageForBattleIntimidationTriumphAttack, _skill.battle.intimidationTriumphAttack.ToString());
                    BattleIntimidationTriumphAttackRow.transform.SetParent(RowsContainer, false);
                }
            }
            if (_skill.battle.mentalTriumphAttack != 0)
            {
                if (UseText)
                {
                    var BattleMentalTriumphAttackRow = UnityEngine.Object.Instantiate(TextRowPrefab);
                    BattleMentalTriumphAttackRow.Construct(UITextForBattleMentalTriumphAttack, _skill.battle.mentalTriumphAttack.ToString());
                    BattleMentalTriumphAttackRow.transform.SetParent(RowsContainer, false);
                }
                else
                {
                    var BattleMentalTriumphAttackRow = UnityEngine.Object.Instantiate(ImageRowPrefab);
                    BattleMentalTriumphAttackRow.Construct(UIImageForBattleMentalTriumphAttack, _skill.battle.mentalTriumphAttack.ToString());
                    BattleMentalTriumphAttackRow.transform.SetParent(RowsContainer, false);
                }
            }
            if (_skill.battle.physicMeleeTriumphAttack != 0)
            {
                if (UseText)
                {
                    var BattlePhysicMeleeTriumphAttackRow = UnityEngine.Object.Instantiate(TextRowPrefab);
                    BattlePhysicMeleeTriumphAttackRow.Construct(UITextForBattlePhysicMeleeTriumphAttack, _skill.battle.physicMeleeTriumphAttack.ToString());
                    BattlePhysicMeleeTriumphAttackRow.transform.SetParent(RowsContainer, false);
                }
                else
                {
                    var BattlePhysicMeleeTriumphAttackRow = UnityEngine.Object.Instantiate(ImageRowPrefab);
                    BattlePhysicMeleeTriumphAttackRow.Construct(UIImageForBattlePhysicMeleeTriumphAttack, _skill.battle.physicMeleeTriumphAttack.ToString());
                    BattlePhysicMeleeTriumphAttackRow.transform.SetParent(RowsContainer, false);
                }
            }
            if (_skill.battle.physicTriumphAttack != 0)
            {
                if (UseText)
                {
                    var BattlePhysicTriumphAttackRow = UnityEngine.Object.Instantiate(TextRowPrefab);
                    BattlePhysicTriumphAttackRow.Construct(UITextForBattlePhysicTriumphAttack, _skill.battle.physicTriumphAttack.ToString());
                    BattlePhysicTriumphAttackRow.transform.SetParent(RowsContainer, false);
                }
                else
                {
                    var BattlePhysicTriumphAttackRow = UnityEngine.Object.Instantiate(ImageRowPrefab);
                    BattlePhysicTriumphAttackRow.Construct(UIImageForBattlePhysicTriumphAttack, _skill.battle.physicTriumphAttack.ToString());
                    BattlePhysicTriumphAttackRow.transform.SetParent(RowsContainer, false);
                }
            }
            // The battle penalty is additive and is shown when it is not 0.
            if (_skill.battle.penalty != 0)
            {
                if (UseText)
                {
                    var BattlePenaltyRow = UnityEngine.Object.Instantiate(TextRowPrefab);
                    BattlePenaltyRow.Construct(UITextForBattlePenalty, _skill.battle.penalty.ToString());
                    BattlePenaltyRow.transform.SetParent(RowsContainer, false);
                }
                else
                {
                    var BattlePenaltyRow = UnityEngine.Object.Instantiate(ImageRowPrefab);
                    BattlePenaltyRow.Construct(UIImageForBattlePenalty, _skill.battle.penalty.ToString());
                    BattlePenaltyRow.transform.SetParent(RowsContainer, false);
                }
            }
            // The penalty factor is the last row and uses the test against 1, so it always comes
            // after every other stat when it appears.
            if (_skill.battle.penaltyKoeff != 1)
            {
                if (UseText)
                {
                    var BattlePenaltyKoeffRow = UnityEngine.Object.Instantiate(TextRowPrefab);
                    BattlePenaltyKoeffRow.Construct(UITextForBattlePenaltyKoeff, _skill.battle.penaltyKoeff.ToString());
                    BattlePenaltyKoeffRow.transform.SetParent(RowsContainer, false);
                }
                else
                {
                    var BattlePenaltyKoeffRow = UnityEngine.Object.Instantiate(ImageRowPrefab);
                    BattlePenaltyKoeffRow.Construct(UIImageForBattlePenaltyKoeff, _skill.battle.penaltyKoeff.ToString());
                    BattlePenaltyKoeffRow.transform.SetParent(RowsContainer, false);
                }
            }

        }

        /// <summary>
        /// Waits 0.025 seconds of scaled time and then repositions the popup against the given
        /// element, the same as calling SetPopUpWindowPosition after that delay.
        /// </summary>
        private IEnumerator StartPositioningTimer(GameObject relativeElement)
        {
            yield return new WaitForSeconds(0.025f);
            SetPopUpWindowPosition(relativeElement);
        }
    }
}
