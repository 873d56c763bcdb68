/*
 * Runs the battle screen once StartListeningEvent has subscribed it. "BattleStarted" resets the
 * stage graphics, fills the enemy, objective and equipment panels, draws the stat and percentage
 * tables and unlocks the stage buttons. "BattleStageCalculated" redraws the tables, and
 * "BattleFinnished" removes the event handlers. All figures come from the BattleManager found in
 * Awake. Picking a stage goes through SetActiveStage, which has the BattleManager calculate and
 * then plays a timed reveal that re-enables Accept and Remind. HideResultStage plays that reveal
 * backwards and recolours the stage buttons for the new stage.
 */
using DG.Tweening;
using TMPro;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Linq;

namespace MellaVia.Engine
{
    /// <summary>
    /// Needs a BattleManager in the scene when Awake runs, because every drawing method reads
    /// through it. The hard-coded loops assume at least four stage slots in each stage array.
    /// </summary>
    public class BattleUI : MonoBehaviour {
        /// <summary>
        /// Awake replaces whatever was assigned here with this component's own GameObject.
        /// </summary>
        public GameObject main;
        public TextMeshProUGUI AcceptText;
        public TextMeshProUGUI AcceptShadowText;

        public Button AcceptButton;
        public Button RemindButton;

        public TextMeshProUGUI RemindText;
        public TextMeshProUGUI DoItText;

        public TextMeshProUGUI TipText;

        public TextMeshProUGUI FirstGroupItemsText;
        public TextMeshProUGUI SecondGroupItemsText;
        public TextMeshProUGUI Stats1Text;
        public TextMeshProUGUI Stats2Text;
        public TextMeshProUGUI GotText;
        public TextMeshProUGUI GotValueText;
        public TextMeshProUGUI NeedText;
        public TextMeshProUGUI NeedValueText;
        public TextMeshProUGUI DragAreaText;
        public TextMeshProUGUI ObjectiveName;

        public TextMeshProUGUI[] Objectives;
        public TextMeshProUGUI[] StageNames;
        /// <summary>
        /// Appended to a stat value when a stage's current success chance is above (upArrow) or
        /// below (downArrow) its startSuccess value.
        /// </summary>
        private string upArrow = "ˆ";
        private string downArrow = "ˇ";

        /// <summary>
        /// RefreshStageButtons uses this tint for past stages and the current one. Only
        /// ReshowStageImage turns the stage, icon and arrow images white again.
        /// </summary>
        public Color StageUnactiveColor;
        public Image[] StageImageArrow;
        public Image[] StageImageIcon;
        public Image[] StageImage;
        public CanvasGroup[] StageGroupCanvas;
        public CanvasGroup ResultValuesCanvas;
        /// <summary>
        /// In the reveal, every move animator plays, but the fade animator at the chosen stage's
        /// index is skipped, so that stage stays visible.
        /// </summary>
        public DOTweenAnimation[] StageMoveAnimators;
        public DOTweenAnimation[] StageFadeAnimators;
        public Image[] StageActiveImage;
        public Button[] StagesButton;

        public TextMeshProUGUI[] Success;
        /// <summary>
        /// Indices 0..3 hold each stage's figures. Index 4 shows the current stage once one has
        /// been chosen; the same layout holds for TriumphValue and FailValue.
        /// </summary>
        public TextMeshProUGUI[] SuccessValue;

        public TextMeshProUGUI[] Triumph;
        public TextMeshProUGUI[] TriumphValue;

        public TextMeshProUGUI[] Fail;
        public TextMeshProUGUI[] FailValue;

        public DOTweenAnimation ResultGroup;
        public TextMeshProUGUI[] ResultValue;
        public TextMeshProUGUI ResultText;

        public GameObject ButtonGuillotine;
        public Animator ButtonGuillotineAnimator;

        public TextMeshProUGUI StatInfimidationName;
        public TextMeshProUGUI StatForceName;
        public TextMeshProUGUI StatWeaponName;

        public TextMeshProUGUI[] StatUpName;
        /// <summary>
        /// Each stat array has five rows. Row 0 is a success chance with its change marker, row 1
        /// the hero's own value, row 2 the enemy total, row 3 the assistant-plus-gear sum and row 4
        /// the scaled penalty.
        /// </summary>
        public TextMeshProUGUI[] StatInfimidationValue;
        public TextMeshProUGUI[] StatForceValue;
        public TextMeshProUGUI[] StatWeaponValue;

        public TextMeshProUGUI EnemyName;
        public Image EnemyImage;

        public TextMeshProUGUI EnemyPenText;
        public TextMeshProUGUI EnemyPenValue;

        public TextMeshProUGUI MainText;

        public Image LocationBackground;

        public Image[] BigItems;
        public Image[] LittleItems;

        private BattleManager _bm;
        public string _key;

        /// <summary>
        /// Setting the key redraws the enemy panel at once. SetTextValue also compares localized
        /// text against an error string built from this key.
        /// </summary>
        public string Key
        {
            get { return _key; }
            set
            {
                _key = value;
                ShowEnemyInfo();
            }
        }

        /// <summary>
        /// Setting up the BattleManager reference here, before any event arrives, is what lets the
        /// handlers dereference _bm without looking it up again.
        /// </summary>
        private void Awake()
        {
            main = gameObject;
            _bm = FindObjectOfType<BattleManager>();
        }

        private void OnEnable()
        {
        }

        /// <summary>
        /// OnEnable does nothing, so the screen reacts to battle events only after another
        /// component calls this. It must run before "BattleStarted" is raised, or the first
        /// ShowBattle is missed.
        /// </summary>
        public void StartListeningEvent()
        {
            LocalizationService.Instance.OnChangeLocalization += OnChangeLocalization;
            EventManager.StartListening("BattleStarted", ShowBattle);
            EventManager.StartListening("BattleStageCalculated", RefreshBattle);
            EventManager.StartListening("BattleFinnished", StopBattle);
        }

        /// <summary>
        /// Called from StopBattle when "BattleFinnished" fires, so after a battle the three
        /// EventManager handlers stay off until StartListeningEvent runs again.
        /// </summary>
        private void StopListeningEvent()
        {
            EventManager.StopListening("BattleStarted", ShowBattle);
            EventManager.StopListening("BattleFinnished", StopBattle);
            EventManager.StopListening("BattleStageCalculated", RefreshBattle);
        }

        private void OnDisable()
        {
        }

        /// <summary>
        /// Only the enemy name, penalty label and objectives are re-localized here. Descriptions
        /// and result text pick up the new language the next time ShowStatInfo or the reveal writes
        /// them.
        /// </summary>
        void OnChangeLocalization()
        {
            ShowEnemyInfo();
        }


        private void RefreshBattle()
        {
            ShowStatInfo();
        }


        /// <summary>
        /// Order matters here. ReshowStageImage first clears grey tints left from an earlier
        /// battle, and ShowStageImage sets which buttons may be pressed. SetActiveStage(-1) then
        /// marks no stage as current and has the BattleManager calculate with -1.
        /// </summary>
        private void ShowBattle()
        {
            ReshowStageImage();
            ShowEnemyInfo();
            ShowStatInfo();
            ShowStageImage();
            SetActiveStage(-1);
        }

        /// <summary>
        /// Locks all four stage buttons, then unlocks stages 1..3. Stage 0 is unlocked only when
        /// the assistant is "assistant_girl" and the "confidence" skill is active.
        /// </summary>
        private void ShowStageImage()
        {
            for (int i = 0;i < 4;i++)
            {
                StagesButton[i].interactable = false;
            }

            int startCount = 1;

            // проверка на наличие скила Уверенности
            if (ManagerVariables.Instance.character.assistant.TechnicalName == "assistant_girl")
            {
                // If no skill matches, FirstOrDefault yields a default pair whose Value is not
                // true, so stage 0 stays locked.
                if (ManagerVariables.Instance.character.skillsActive.FirstOrDefault(x => x.Key.technicalName == "confidence").Value == true)
                {
                    startCount = 0;
                }
            }
            for (int i = startCount; i < 4;i++)
            {
                StagesButton[i].interactable = true;
            }
        }

        private void ShowEnemyInfo()
        {
            // The localization key is built from the enemy's technicalName; for example, a name
            // "wolf" gives "BattleEnemy_wolf_Name".
            EnemyName.text = SetTextValue(LocalizationService.Instance.GetTextByKey("BattleEnemy_" + _bm.battleInfo.enemy.technicalName + "_Name"));

            EnemyImage.sprite = Resources.Load<Sprite>("Battle/" + _bm.battleInfo.artEnemyName);
            LocationBackground.sprite = Resources.Load<Sprite>("Battle/" + _bm.battleInfo.artBackgroundName);

            EnemyPenText.text = SetTextValue(LocalizationService.Instance.GetTextByKey("ExelationPenalty"));
            // Unity's Mathf.Round sends halves to the even integer, so a penalty of 12.5 shows as
            // "12" and 13.5 shows as "14".
            EnemyPenValue.text = Mathf.Round(_bm.battleInfo.enemy.battleVariables.penalty).ToString();

            for (int i = 0; i < 4; i++)
            {
                // Reads four objective keys ending in _0.._3 for the battle's technicalName.
                // Objectives must hold at least four labels.
                Objectives[i].text = SetTextValue(LocalizationService.Instance.GetTextByKey("BattleObjectives_" + _bm.battleInfo.technicalName + "_" + i));
            }

            // Placeholder names mark empty slots. Empty slots get a null sprite and a fully
            // transparent colour so no white box is drawn; a filled slot gets its colour back.
            if (_bm.man.inventory.weaponMain.technicalName == "nullweapon")
            {
                // The slot mapping is BigItems[0] for the main weapon, [1] for armor and [2] for
                // the second weapon, not the order of the checks.
                BigItems[0].sprite = null;
                BigItems[0].color = new Color(0,0,0,0);
            }
            else
            {
                BigItems[0].sprite = Resources.Load<Sprite>("Items/" + _bm.man.inventory.weaponMain.technicalName);
                BigItems[0].color = new Color(1, 1, 1, 1);
            }

            if (_bm.man.inventory.weaponSecond.technicalName == "nullweapon")
            {
                BigItems[2].sprite = null;
                BigItems[2].color = new Color(0, 0, 0, 0);
            }
            else
            {
                BigItems[2].sprite = Resources.Load<Sprite>("Items/" + _bm.man.inventory.weaponSecond.technicalName);
                BigItems[2].color = new Color(1, 1, 1, 1);
            }

            if (_bm.man.inventory.armor.technicalName == "nullarmor")
            {
                BigItems[1].sprite = null;
                BigItems[1].color = new Color(0, 0, 0, 0);
            }
            else
            {
                BigItems[1].sprite = Resources.Load<Sprite>("Items/" + _bm.man.inventory.armor.technicalName);
                BigItems[1].color = new Color(1, 1, 1, 1);
            }

            for (int i = 0; i < 3; i++)
            {
                // The ItemHandler gets every consumable, placeholders included, so its state
                // always matches the slot. The inventory must hold at least three consumables.
                LittleItems[i].GetComponent<ItemHandler>().SetItem(_bm.man.inventory.consumables[i]);
                if (_bm.man.inventory.consumables[i].technicalName == "nullconsumable")
                {
                    LittleItems[i].sprite = null;
                    LittleItems[i].color = new Color(0, 0, 0, 0);
                }
                else
                {
                    LittleItems[i].sprite = Resources.Load<Sprite>("Items/" + _bm.man.inventory.consumables[i].technicalName);
                    LittleItems[i].color = new Color(1, 1, 1, 1);
                }
            }
        }

        /// <summary>
        /// Redraws the roll, the target, the description and all stat tables from the
        /// BattleManager's current state, and always returns true.
        /// </summary>
        private bool ShowStatInfo()
        {
            // Stage values below 2 mean no stage has been played yet and give a negative index;
            // for example, stage 2 maps to index 0 and stage 5 to index 3.
            int _stageInt = (int)_bm.stage - 2;

            if (_stageInt >= 0)
            {
                GotValueText.text = _bm.resultCubic.ToString();
                // Shows the roll to beat for at least a success at this stage, e.g. success 30 and
                // triumph 10 means 100 - 30 - 10 = 60, clamped at "0" as below.
                NeedValueText.text = (Mathf.Round(100 - _bm.battleInfo.success[_stageInt] - _bm.battleInfo.triumph[_stageInt]) <= 0)
                ? "0" : Mathf.Round(100 - _bm.battleInfo.success[_stageInt] - _bm.battleInfo.triumph[_stageInt]).ToString();
            }
            else
            {
                // Before any stage there is no roll to show, so the target is taken from stage 0's
                // figures.
                GotValueText.text = string.Empty;
                NeedValueText.text = (Mathf.Round(100 - _bm.battleInfo.success[0] - _bm.battleInfo.triumph[0]) <= 0)
                ? "0" : Mathf.Round(100 - _bm.battleInfo.success[0] - _bm.battleInfo.triumph[0]).ToString();
            }

            // Picks the description variant: triumph 0, success 1, negative 2. Any other result
            // type keeps 0, the same as triumph.
            int n = 0;
            switch (_bm.resultType)
            {
                case BattleManager.ResultType.Success:
                    n = 1;
                    break;
                case BattleManager.ResultType.Triumph:
                    n = 0;
                    break;
                case BattleManager.ResultType.Negative:
                    n = 2;
                    break;
            }

            // For example, battle "forest" at index 1 with a success reads
            // "BattleDescription_forest_1_1_a". Before any stage the index part is "-1".
            // ForceMeshUpdate rebuilds the text geometry straight away instead of at the next
            // canvas update.
            MainText.text = SetTextValue(LocalizationService.Instance.GetTextByKey("BattleDescription_" + _bm.battleInfo.technicalName + "_" + _stageInt + "_" + n + "_" + "a"));
            MainText.ForceMeshUpdate();

            // The per-stage tables read indices 0..3 of failed, success and triumph, so each of
            // these arrays needs at least four entries.
            for (int i = 0; i < 4; i++)
            {
                FailValue[i].text = Mathf.Round(_bm.battleInfo.failed[i]).ToString()+ "%";
            }

            for (int i = 0; i < 4; i++)
            {
                SuccessValue[i].text = Mathf.Round(_bm.battleInfo.success[i]).ToString()+ "%";
            }

            for (int i = 0; i < 4; i++)
            {
                TriumphValue[i].text = Mathf.Round(_bm.battleInfo.triumph[i]).ToString()+ "%";
            }
            // Slot 4 is written only once a stage index exists. Before that it keeps whatever text
            // it had.
            if(_bm.battleInfo != null && _stageInt > -1)
            {
                SuccessValue[4].text = Mathf.Round(_bm.battleInfo.success[_stageInt]).ToString() + "%";
                Debug.LogError(Mathf.Round(_bm.battleInfo.success[_stageInt]).ToString() + "%");
                SuccessValue[4].ForceMeshUpdate();

                FailValue[4].text = Mathf.Round(_bm.battleInfo.failed[_stageInt]).ToString() + "%";
                FailValue[4].ForceMeshUpdate();

                TriumphValue[4].text = Mathf.Round(_bm.battleInfo.triumph[_stageInt]).ToString() + "%";
                TriumphValue[4].ForceMeshUpdate();
            }

            #region MON-9089
            // Row 0 of each stat column is the success chance of stages 1, 2 and 3 in turn. For
            // example, success[1] = 45 against startSuccess[1] = 40 shows "45" with upArrow.
            string _textValue = string.Empty;


            if (_bm.battleInfo.success[1] > _bm.battleInfo.startSuccess[1])
                _textValue = upArrow;
            else if (_bm.battleInfo.success[1] < _bm.battleInfo.startSuccess[1])
                _textValue = downArrow;
            else
                _textValue = string.Empty;
            StatInfimidationValue[0].text = Mathf.Round(_bm.battleInfo.success[1]).ToString() + _textValue;

            if (_bm.battleInfo.success[2] > _bm.battleInfo.startSuccess[2])
                _textValue = upArrow;
            else if (_bm.battleInfo.success[2] < _bm.battleInfo.startSuccess[2])
                _textValue = downArrow;
            else
                _textValue = string.Empty;
            StatForceValue[0].text = Mathf.Round(_bm.battleInfo.success[2]).ToString() + _textValue;

            if (_bm.battleInfo.success[3] > _bm.battleInfo.startSuccess[3])
                _textValue = upArrow;
            else if (_bm.battleInfo.success[3] < _bm.battleInfo.startSuccess[3])
                _textValue = downArrow;
            else
                _textValue = string.Empty;
            StatWeaponValue[0].text = Mathf.Round(_bm.battleInfo.success[3]).ToString() + _textValue;


            // Row 1 shows the hero's own battle variables, without gear.
            StatInfimidationValue[1].text = Mathf.Round(_bm.man.battleVariables.intimidationAttack).ToString();
            StatForceValue[1].text = Mathf.Round(_bm.man.battleVariables.physicMeleeAttack).ToString();
            StatWeaponValue[1].text = Mathf.Round(_bm.man.battleVariables.physicAttack).ToString();


            // Row 2 is the enemy total. Intimidation adds the armor's intimidationArmor and the
            // weapon's bonus, while force and weapon add only the weapon's bonus.
            StatInfimidationValue[2].text = Mathf.Round(_bm.battleInfo.enemy.battleVariables.intimidationAttack + _bm.battleInfo.enemy.armor.battle.intimidationArmor + _bm.battleInfo.enemy.weapon.battle.intimidationAttack).ToString();
            StatForceValue[2].text = Mathf.Round(_bm.battleInfo.enemy.battleVariables.physicMeleeAttack + _bm.battleInfo.enemy.weapon.battle.physicMeleeAttack).ToString();
            StatWeaponValue[2].text = Mathf.Round(_bm.battleInfo.enemy.battleVariables.physicAttack + _bm.battleInfo.enemy.weapon.battle.physicAttack).ToString();

            // Row 3 sums the assistant, the hero's armor, the main weapon and the three applied
            // consumables; the second weapon is not counted. Intimidation takes the assistant's
            // figures from GetEffectiveBattle, while force and weapon read its Armor and Weapon
            // directly.
            StatInfimidationValue[3].text = Mathf.Round(_bm.man.assistant.GetEffectiveBattle().intimidationAttack + _bm.man.assistant.GetEffectiveBattle().intimidationArmor + _bm.man.inventory.armor.battle.intimidationArmor + _bm.man.inventory.weaponMain.battle.intimidationAttack + _bm.man.inventory.consumablesApplied[0].battle.intimidationAttack + _bm.man.inventory.consumablesApplied[1].battle.intimidationAttack + _bm.man.inventory.consumablesApplied[2].battle.intimidationAttack).ToString();
            StatForceValue[3].text = Mathf.Round(_bm.man.assistant.Armor.battle.physicMeleeArmor + _bm.man.assistant.Weapon.battle.physicMeleeAttack + _bm.man.inventory.armor.battle.physicMeleeArmor + _bm.man.inventory.weaponMain.battle.physicMeleeAttack + _bm.man.inventory.consumablesApplied[0].battle.physicMeleeAttack + _bm.man.inventory.consumablesApplied[1].battle.physicMeleeAttack + _bm.man.inventory.consumablesApplied[2].battle.physicMeleeAttack).ToString();
            StatWeaponValue[3].text = Mathf.Round(_bm.man.assistant.Armor.battle.physicArmor + _bm.man.assistant.Weapon.battle.physicAttack + _bm.man.inventory.armor.battle.physicArmor + _bm.man.inventory.weaponMain.battle.physicAttack + _bm.man.inventory.consumablesApplied[0].battle.physicAttack + _bm.man.inventory.consumablesApplied[1].battle.physicAttack + _bm.man.inventory.consumablesApplied[2].battle.physicAttack).ToString();

            // All three columns show the same figure. For example, a penalty of 7.5 with
            // penaltyCount 2 shows "15".
            StatInfimidationValue[4].text = Mathf.Round(_bm.battleInfo.enemy.battleVariables.penalty * _bm.penaltyCount).ToString();
            StatForceValue[4].text = Mathf.Round(_bm.battleInfo.enemy.battleVariables.penalty * _bm.penaltyCount).ToString();
            StatWeaponValue[4].text = Mathf.Round(_bm.battleInfo.enemy.battleVariables.penalty * _bm.penaltyCount).ToString();
            #endregion MON-9089
            return true;
        }

        /// <summary>
        /// Hands the accepted result to the BattleManager first, then reports the BattleClose
        /// analytics event with no parameters.
        /// </summary>
        public void AcceptResult() 
        {
            _bm.AcceptBattle();
            AnalyticManager.Instance.ReportCustomEvent(AnalyticManager.AnalyticEventName.BattleClose, null);
        }

        private void StopBattle()
        {
            StopListeningEvent();
        }

        /// <summary>
        /// -1 is the reset path: both action buttons lock and no stage is marked current. For a
        /// real stage the calculation must come before the coroutine, because the reveal reads the
        /// new resultType, resultCubic and stage.
        /// </summary>
        public void SetActiveStage(int value)
        {
            if (value == -1)
            {
                AcceptButton.interactable = false;
                RemindButton.interactable = false;

                RefreshStageButtons(value);
                _bm.CalculateResult(value);
            }
            else
            {
                _bm.CalculateResult(value);
                StartCoroutine(ShowResultStageCor(value));
            }
        }

        /// <summary>
        /// Takes about 3.3 seconds in total (1.2 + 0.5 + 1 + 0.3 + 0.3) plus a frame. The stage
        /// buttons are locked first so a second stage cannot be picked while the reveal is running.
        /// </summary>
        private IEnumerator ShowResultStageCor(int value)
        {
            InactiveStageButtons();

            for (int i = 0; i < StageMoveAnimators.Length; i++)
            {
                // DORestart(false) rewinds each tween without playing it, and DOPlayForward then
                // runs it from the start.
                StageMoveAnimators[i].DORestart(false);
                StageMoveAnimators[i].DOPlayForward();
            }

            for (int i = 0; i < StageFadeAnimators.Length; i++)
            {
                if (value == i)
                    continue;

                StageFadeAnimators[i].DORestart(false);
                StageFadeAnimators[i].DOPlayForward();
            }
            MainText.DOFade(0, 0.4f);
            // MainText fades out over 0.4 s, and its new description is written only after this
            // 1.2 s wait, so the text swap happens while it is invisible.
            yield return new WaitForSeconds(1.2f);

            // For a result type other than these three, ResultText keeps its previous text.
            switch (_bm.resultType)
            {
                case BattleManager.ResultType.Success:
                    ResultText.text = SetTextValue(LocalizationService.Instance.GetTextByKey("BattleSuccess"));
                    break;
                case BattleManager.ResultType.Triumph:
                    ResultText.text = SetTextValue(LocalizationService.Instance.GetTextByKey("BattleTriumph"));
                    break;
                case BattleManager.ResultType.Negative:
                    ResultText.text = SetTextValue(LocalizationService.Instance.GetTextByKey("BattleFail"));
                    break;
            }
            // Redraws the tables with the new roll and result while MainText is faded out.
            ShowStatInfo();

            yield return new WaitForEndOfFrame();
            ResultValuesCanvas.DOFade(1, 0.7f);
            ResultGroup.DORestart(false);
            ResultGroup.DOPlayForward();

            yield return new WaitForSeconds(0.5f);
            ButtonGuillotine.SetActive(true);
            // The near-zero duration makes the button image opaque at once, undoing the fade to
            // transparent that HideResultStageCor leaves on it.
            ButtonGuillotine.GetComponent<Image>().DOColor(new Color(1, 1, 1, 1), 0.0001f);
            yield return new WaitForSeconds(1f);
            MainText.DOFade(1, 0.6f);
            GotValueText.enabled = true;
            GotValueText.GetComponent<DOTweenAnimation>().DORestart(false);
            GotValueText.GetComponent<DOTweenAnimation>().DOPlayForward();

            yield return new WaitForSeconds(0.3f);

            // The result values canvas is shown for only about 0.6 s before it fades out again.
            ResultValuesCanvas.DOFade(0, 0.34f);
            yield return new WaitForSeconds(0.3f);

            ResultText.DOFade(1, 0.4f);

            // Remind unlocks only while the stage value is below 5, which is index 2 or less after
            // the offset of 2. Accept always unlocks.
            if ((int)_bm.stage < 5)
                RemindButton.interactable = true;
            AcceptButton.interactable = true;
        }

        /// <summary>
        /// Starts the reverse of the reveal. Any coroutine still running from ShowResultStageCor is
        /// not stopped here.
        /// </summary>
        public void HideResultStage()
        {
            StartCoroutine(HideResultStageCor());
        }

        /// <summary>
        /// Both action buttons lock before anything moves. The guillotine's 0.3 s fade finishes
        /// before it is deactivated, and the stage tweens reverse 0.5 s later. Finally the buttons
        /// are recoloured for the stage the BattleManager now holds.
        /// </summary>
        private IEnumerator HideResultStageCor()
        {
            RemindButton.interactable = false;
            AcceptButton.interactable = false;
            GotValueText.enabled = true;
            GotValueText.GetComponent<DOTweenAnimation>().DOPlayBackwards();
            ButtonGuillotine.GetComponent<Image>().DOColor(new Color(1, 1, 1, 0), 0.3f);
            ResultGroup.DOPlayBackwards();
            ResultText.DOFade(0, 0.5f);
            yield return new WaitForSeconds(0.3f);
            ButtonGuillotine.SetActive(false);

            yield return new WaitForSeconds(0.5f);
            for (int i = 0; i < StageMoveAnimators.Length; i++)
            {
                StageMoveAnimators[i].DOPlayBackwards();
            }

            for (int i = 0; i < StageFadeAnimators.Length; i++)
            {

                StageFadeAnimators[i].DOPlayBackwards();
            }
            RefreshStageButtons((int)_bm.stage - 2);
        }

        /// <summary>
        /// For each stage, first resets it to white and pressable, then overrides it. Stages before
        /// value are tinted and locked; the stage equal to value is tinted, locked and shows its
        /// active image. Later stages stay open; for example, value 1 greys stage 0, marks stage 1
        /// and leaves 2 and 3 pressable.
        /// </summary>
        private void RefreshStageButtons(int value)
        {
            for (int i = 0; i < StageActiveImage.Length; i++)
            {
                if (i == 0)
                {
                    // проверка на наличие скила Уверенности
                     if (!ManagerVariables.Instance.character.skillsActive.FirstOrDefault(x => x.Key.technicalName == "confidence").Value
                         || ManagerVariables.Instance.character.assistant.TechnicalName != "assistant_girl")
                     {
                        // Without the confidence skill and that assistant, stage 0 is skipped
                        // entirely, so it keeps the locked state set by ShowStageImage or
                        // InactiveStageButtons.
                        continue;
                     }
                }

                StageImage[i].enabled = true;

                StageActiveImage[i].enabled = false;
                StagesButton[i].interactable = true;
                StageNames[i].color = new Color(1, 1, 1, 1);
                Triumph[i].color = new Color(1, 1, 1, 1);
                Success[i].color = new Color(1, 1, 1, 1);
                Fail[i].color = new Color(1, 1, 1, 1);
                TriumphValue[i].color = new Color(1, 1, 1, 1);
                SuccessValue[i].color = new Color(1, 1, 1, 1);
                FailValue[i].color = new Color(1, 1, 1, 1);
                if (i < value)
                {
                    StageImage[i].color = StageUnactiveColor;
                    StageImageIcon[i].color = StageUnactiveColor;
                    StageImageArrow[i].color = StageUnactiveColor;
                    StageNames[i].color = StageUnactiveColor;
                    StagesButton[i].interactable = false;
                    StageImage[i].enabled = false;
                    Triumph[i].color = StageUnactiveColor;
                    Success[i].color = StageUnactiveColor;
                    Fail[i].color = StageUnactiveColor;
                    TriumphValue[i].color = StageUnactiveColor;
                    SuccessValue[i].color = StageUnactiveColor;
                    FailValue[i].color = StageUnactiveColor;
                }
                if (i == value)
                {
                    StagesButton[i].interactable = false;
                    StageImage[i].enabled = false;
                    StageActiveImage[i].enabled = true;
                    // The current stage's icon and arrow keep their colour here; only the other
                    // visuals take the tint.
                    StageImage[i].color = StageUnactiveColor;
                    Triumph[i].color = StageUnactiveColor;
                    Success[i].color = StageUnactiveColor;
                    Fail[i].color = StageUnactiveColor;
                    StageNames[i].color = StageUnactiveColor;
                    TriumphValue[i].color = StageUnactiveColor;
                    SuccessValue[i].color = StageUnactiveColor;
                    FailValue[i].color = StageUnactiveColor;
                }
            }
        }

        /// <summary>
        /// Loops by the length of StageActiveImage but indexes StagesButton, so the two arrays must
        /// be the same length.
        /// </summary>
        private void InactiveStageButtons()
        {
            for (int i = 0; i < StageActiveImage.Length; i++)
            {
                StagesButton[i].interactable = false;
            }
        }

        /// <summary>
        /// Resets arrow colours for one fewer index than the stages, and resets the stage images,
        /// icons and active markers for all of them. This is the only place those image colours go
        /// back to white.
        /// </summary>
        private void ReshowStageImage()
        {
            for (int i = 0; i < StageActiveImage.Length - 1; i++)
            {
                StageImageArrow[i].color = new Color(1, 1, 1, 1);
            }
            for (int i = 0; i < StageActiveImage.Length; i++)
            {
                StageImageIcon[i].color = new Color(1, 1, 1, 1);
                StageImage[i].color = new Color(1, 1, 1, 1);
                StageImage[i].enabled = true;
                StageActiveImage[i].enabled = false;
            }

        }

        /// <summary>
        /// The returned value is always the output of ParceText; the comparisons below leave it
        /// unchanged.
        /// </summary>
        private string SetTextValue(string text)
        {
            string result = string.Empty;

            text = ParceText(text);

            result = text;
            if (text == @"[EMPTY]")
            {
            }
            else if (text == string.Format("[ERROR KEY {0}]", _key))
            {
            }

            return result;
        }

        /// <summary>
        /// Null or empty input gives an empty string. Otherwise the two-character sequence
        /// backslash-n in a localized string becomes Environment.NewLine; for example, "A\nB"
        /// written that way becomes A and B on separate lines.
        /// </summary>
        private string ParceText(string text)
        {
            if (string.IsNullOrEmpty(text))
                return string.Empty;
            return text.Replace("\\n", System.Environment.NewLine);
        }
    }
}
