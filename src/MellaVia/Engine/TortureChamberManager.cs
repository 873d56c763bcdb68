/*
 * Runs one interrogation session in a game as a sequence of ticks. StartTortureChamber builds a
 * Victim from Dialogue System actor and item fields. Each ApplyAction or AskQuestion call then
 * charges the executioner's stamina and sanity, lets the helper act or count down, moves the
 * victim's mental and physical values, and closes the tick through SetTick. Cost, time and damage
 * modifiers are summed afresh by GetSumModifiersTorture on every use. Each tick's effects collect
 * in one shared HistoryChange, which SetTick appends to the victim's History. When the victim dies
 * or runs out of time, results are written back to Lua actor fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MellaVia.Engine.Variables;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using static MellaVia.Engine.Variables.Character;
using System.Runtime.CompilerServices;

namespace MellaVia.Engine
{
    /// <summary>
    /// Must sit on a GameObject that also has a GameConfiguration component, because Start reads
    /// the action lists from it. A DialogueSystemController must exist in the scene, because Start
    /// looks it up with FindObjectOfType.
    /// </summary>
    public class TortureChamberManager : MonoBehaviour
    {
        public int TimeInternal { get; set; }
        public float _timeSecStart { get; private set; }
        public Victim victimNow { get; private set; }
        /// <summary>
        /// Action definitions taken from GameConfiguration in Start. Public methods receive an
        /// Action.id and translate it into a position in this list. The victim's actionsDeny
        /// entries are positions in this list too.
        /// </summary>
        public List<Action> actions { get; private set; }

        public List<ActionHelper> actionsHelper { get; private set; }
        /// <summary>
        /// New for every session: a GUID in "N" format, which gives 32 hexadecimal characters with
        /// no hyphens.
        /// </summary>
        public string Unique { get; private set; }
        public HelperC Helper { get; private set; }
        public TortureStates TortureState { get; private set; }
        private GameConfiguration _gameConfiguration;
        private DialogueSystemController _dsc;
        public bool isEducation = false;
        /// <summary>
        /// Collects everything that happens during the current tick. SetTick appends it to the
        /// victim's History and replaces it with a fresh record, so every tick's entry is a
        /// separate object.
        /// </summary>
        private HistoryChange _historyChangeByTick;
        /// <summary>
        /// Holds at most one damage-over-time effect. It persists across ticks and is reset only
        /// when a session starts.
        /// </summary>
        private DOTinfo nowDoTInfo;
        private Torture sumModificators;
        /// <summary>
        /// Start time of the session; CloseTorture subtracts it from Time.time to report the
        /// session length.
        /// </summary>
        public float _timeSec { get; private set; }
        /// <summary>
        /// Counts completed ticks from 0. It is incremented in SetTick after the history record is
        /// stored, so listeners of the tick event already see the new value.
        /// </summary>
        public int Tick { get; private set; }
        public bool isEducation1tree { get; private set; }
        /// <summary>
        /// Records positions in actions rather than Action.id values, unlike
        /// HistoryChange.ActionId, which stores the id.
        /// </summary>
        public List<int> ActionsHistorylist { get; private set; }

        /// <summary>
        /// Ends every action or question. On "VictimDead" or "TimeVictimOff" it first finishes the
        /// session, which writes victim results to Lua. Only then does it archive the tick's
        /// record, advance Tick and broadcast the event name, so listeners see the final state.
        /// </summary>
        private void SetTick(string _event)
        {
            if (_event != null)
            {

                switch (_event)
                {
                    case ("VictimDead"):
                        FinishTorture();
                        break;
                    case ("TimeVictimOff"):
                        FinishTorture();
                        break;
                }
            }
                // Runs for every event, including the session-ending ones, so the last tick is
                // also kept in History.
                victimNow.History.Add(_historyChangeByTick);
            _historyChangeByTick = new HistoryChange();
            Tick += 1;
            EventManager.TriggerEvent(_event);
        }

        /// <summary>
        /// Builds a comma-terminated list of each tick's ActionId. Ticks spent on questions keep
        /// the default -1; for example, history [action 3, question] gives "3,-1,".
        /// </summary>
        internal string HistoryVictimActionsToString()
        {
            string text = string.Empty;
            for (int i = 0; i < victimNow.History.Count; i++)
            {
                text += victimNow.History[i].ActionId;
                text += ",";
            }
            return text;
        }
        /// <summary>
        /// Produces one "question - answer" pair per tick, using the enum name of the answer. An
        /// action tick prints as "-1 - None," because both fields keep their defaults.
        /// </summary>
        internal string HistoryVictimQuestionsToString()
        {
            string text = string.Empty;
            for (int i = 0; i < victimNow.History.Count; i++)
            {
                text += victimNow.History[i].AskQuestion;
                text += " - ";
                text += System.Enum.GetName(typeof(TortureChamberManager.AnswerState), victimNow.History[i].Answer);
                text += ",";
            }
            return text;
        }

        /// <summary>
        /// Moves the session to Finish and exports the victim's outcome. It does not report
        /// analytics or fire "TortureClosed"; CloseTorture does that separately.
        /// </summary>
        public void FinishTorture()
        {
            TortureState = TortureStates.Finish;
            SetVictim();
        }


        /// <summary>
        /// Reports the session length and notifies ManagerVariables and listeners. It does not
        /// change TortureState.
        /// </summary>
        public void CloseTorture()
        {
            PersistentSingleton<AnalyticManager>.Instance.ReportCustomEvent(AnalyticManager.AnalyticEventName.TORTURE_END_TORTURE, 
                new Dictionary<string, object>
                { { "torture_time", Time.time - this._timeSec }
                });
            PersistentSingleton<ManagerVariables>.Instance.OnContentChanged();
            EventManager.TriggerEvent("TortureClosed");

        }

        private void Awake()
        {
            // Runs before Start and before any session, so the state is defined even when no
            // victim has been loaded.
            TortureState = TortureStates.WaitStart;
        }

        /// <summary>
        /// Must run before StartTortureChamber, because TakeVictim iterates over actions to build
        /// the deny list.
        /// </summary>
        private void AddActions()
        {
            actions = _gameConfiguration.Actions;
            EventManager.TriggerEvent("ActionsAdded");
        }

        private void AddActionsHelper()
        {
            actionsHelper = _gameConfiguration.ActionsHelper;
            EventManager.TriggerEvent("ActionsHelperAdded");
        }



        /// <summary>
        /// Resets all per-session state and loads the victim whose NumberVictim field equals value.
        /// isEducation is false while TakeVictim runs and becomes true afterwards only when value
        /// is 2000.
        /// </summary>
        public void StartTortureChamber(int value)
        {
            isEducation = false;
            ActionsHistorylist = new List<int>();
            victimNow = TakeVictim(value);
            TortureState = TortureStates.WaitStart;
            // The session is InProcess from here until SetTick ends it through FinishTorture.
            TortureState = TortureStates.InProcess;
            Tick = 0;
            isEducation1tree = false;
            _timeSecStart = Time.time;
            nowDoTInfo = new DOTinfo();
            if (value == 2000)
            {
                isEducation = true;
            }
            // A fresh helper starts available, not busy, with no pending relative errand.
            Helper = new HelperC();
            Unique = Guid.NewGuid().ToString("N");
            _historyChangeByTick = new HistoryChange();
            _timeSec = Time.time;
            EventManager.TriggerEvent("TorturedStarted");

        }

        //Помошник сам может сделать действие
        private void DoActionsHelper(int time)
        {
            // Helper mischief happens only when the assistant's effective torture data has
            // beNaughty set; otherwise the chosen action has no effect.
            if(!PersistentSingleton<ManagerVariables>.Instance.character.assistant.GetEffectiveTorture().beNaughty)
            {
                return;
            }
            // Picks one helper action at random, weighted by its chance. Any trauma it carries
            // lowers the victim's mental and physic caps through AddTraumaToHistory.
            int id = SetIdActionHelperByWeightRandom(actionsHelper);
            if (actionsHelper[id].traumaType != TraumaType.None)
            {
                victimNow.AddTraumaToHistory(actionsHelper[id].traumaType);
                _historyChangeByTick.VictimTrauma = ChangeState.Yes;
            }

            // Index 0 restores the victim instead of only harming them. With time 2, mentalHealing
            // (a rate used by later healing) rises by 20 and physic by 20, before that entry's own
            // physicResult and mentalResult are subtracted.
            if (id == 0)
            {
                victimNow.mentalHealing += 10 * time;
                victimNow.physic += 10 * time;
            }
            // The victim's setters clamp these values to the range 0 to the current cap, and they
            // mark the victim dead when a value reaches 0.
            victimNow.physic -= actionsHelper[id].physicResult;
            victimNow.mental -= actionsHelper[id].mentalResult;

            
            _historyChangeByTick.ActionHelperId = id;
            PersistentSingleton<AnalyticManager>.Instance.ReportCustomEvent(AnalyticManager.AnalyticEventName.TORTURE_HELPER_DO_ACTION,
            new Dictionary<string, object>
            { { "torture_victim_actionHelper", _historyChangeByTick.ActionHelperId }

            });
        }

        /// <summary>
        /// Adds each list position with its chance as weight and draws one position, so chances of
        /// 1 and 3 make position 1 three times as likely as position 0.
        /// </summary>
        private int SetIdActionHelperByWeightRandom(List<ActionHelper> list)
        {
            Weighted_Randomizer.IWeightedRandomizer<int> weightedRandomizer = new Weighted_Randomizer.DynamicWeightedRandomizer<int>();
            for (int i = 0; i < list.Count; i++)
            {

                weightedRandomizer.Add(i, list[i].chance);
            }
            return weightedRandomizer.NextWithReplacement();
        }

        /// <summary>
        /// Handles one question as a full tick. The chosen action is paid for and applied first;
        /// then the answer is judged against the victim's steps as they stand after that action.
        /// </summary>
        public void AskQuestion(int id, bool[] ques)
        {
            // An id that matches no action gives -1, and the later list indexing with -1 throws
            // ArgumentOutOfRangeException.
            id = actions.FindIndex(x => x.id == id);
            // The flags pass false for self[1] and self[2], so the helper takes the cost only when
            // the action has isNeedHelper set.
            CheckHelperActionAndChangeStamina(id, new[] { true, false, false });
            ChangeTimeAndVictimMentalPhysic(id);
            int physStep = 0, mentStep = 0;
            // The position in the action list shifts one threshold by one step. Position 1 lowers
            // the physic threshold, and position 2 lowers the mental threshold.
            switch (id)
            {
                case 0:
                    break;
                case 1:
                    mentStep = 1;
                    break;
                case 2:
                    physStep = 1;
                    break;
            }
            // Takes the last true flag. For example, [false, true, true] selects 2, and all-false
            // selects 0. The flags are matched by position against victimNow.questions.
            int quessindex = 0;
            for (int i = 0; i < ques.Length; i++)
            {
                if (ques[i] == true)
                {
                    quessindex = i;
                }
            }

            // The answer is positive when both of the question's steps reach the victim's current
            // steps minus the offsets. Example: victim steps mental 2 and physic 3, action
            // position 1 (mentStep 1), question steps 2 and 2: 2 >= 2 and 2 >= 3 - 1, so the
            // answer is Positive.
            if (victimNow.questions[quessindex].stepMental >= victimNow.StepMental - physStep && victimNow.questions[quessindex].stepPhysic >= victimNow.StepPhysic - mentStep)
            {
                victimNow.questions[quessindex].answerStateNow = AnswerState.Positive;
                if (victimNow.questions[quessindex].isOpenRelative)
                {
                    // Starts the relative chain that ApplyAction continues with action ids 14, 15
                    // and 16. The list can hold repeated entries.
                    victimNow.relative.Add(RelativeDo.Known);
                }
                if (victimNow.questions[quessindex].isHelperOut)
                {
                    // Once the helper is unavailable, CheckHelperActionAndChangeStamina skips all
                    // helper handling, including the countdown of timeGoing.
                    Helper.isAvailable = false;
                }
                _historyChangeByTick.Answer = AnswerState.Positive;
                _historyChangeByTick.AskQuestion = quessindex;

                // Positive answers cost the executioner sanity equal to the question's
                // mentalPunch.
                PersistentSingleton<ManagerVariables>.Instance.SetCharacterSanity(-victimNow.questions[quessindex].mentalPunch);

                // openQues is 1-based into the loaded question list, and -1 means it opens
                // nothing. For example, 3 makes questions[2] available.
                if (victimNow.questions[quessindex].openQues != -1)
                {
                    victimNow.questions[victimNow.questions[quessindex].openQues - 1].isAvailableOnStart = true;
                }
            }
            else
            {
                // Reached only when at least one comparison failed, so exactly one of the three
                // negative states below is always assigned.
                if (victimNow.questions[quessindex].stepMental < victimNow.StepMental - physStep && victimNow.questions[quessindex].stepPhysic < victimNow.StepPhysic - mentStep)
                {
                    victimNow.questions[quessindex].answerStateNow = AnswerState.Negative;
                    _historyChangeByTick.Answer = victimNow.questions[quessindex].answerStateNow;
                    _historyChangeByTick.AskQuestion = quessindex;
                }
                else
                {


                    if (victimNow.questions[quessindex].stepMental < victimNow.StepMental - physStep)
                    {
                        victimNow.questions[quessindex].answerStateNow = AnswerState.NegativeMental;
                        _historyChangeByTick.Answer = victimNow.questions[quessindex].answerStateNow;
                        _historyChangeByTick.AskQuestion = quessindex;
                    }
                    else
                    {
                        if (victimNow.questions[quessindex].stepPhysic < victimNow.StepPhysic - mentStep)
                        {
                            victimNow.questions[quessindex].answerStateNow = AnswerState.NegativePhysic;
                            _historyChangeByTick.Answer = victimNow.questions[quessindex].answerStateNow;
                            _historyChangeByTick.AskQuestion = quessindex;
                        }
                    }
                }

            }
            PersistentSingleton<AnalyticManager>.Instance.ReportCustomEvent(AnalyticManager.AnalyticEventName.TORTURE_VICTIM_ANSWER_QUESTION,
            new Dictionary<string, object>
            {
                { "torture_victim_question", victimNow.questions[quessindex].name },
                {"torture_victim_answer",System.Enum.GetName(typeof(TortureChamberManager.AnswerState), victimNow.questions[quessindex].answerStateNow) }
            });
            // Questions always close the tick with "ApplyAnswer". Death or time running out is not
            // checked here, so the session continues until the next action detects it.
            SetTick("ApplyAnswer");
        }

        /// <summary>
        /// Handles one action as a full tick. Costs and helper countdown come first, then the
        /// relative chain, then the victim's values. The trauma and history record follow, and the
        /// tick ends with an event that reflects death, time running out or a normal action.
        /// </summary>
        public void ApplyAction(int id, bool[] self)
        {
            //индекс
            id = actions.FindIndex(x => x.id == id);

            //Выносливость и помощник
            CheckHelperActionAndChangeStamina(id, self);
            ActionsHistorylist.Add(id);

            //Если упомянула отца
            if (actions[id].id == 14 && victimNow.relative.Contains(RelativeDo.Known))
            {
                // Setting a positive time also marks the helper busy through the timeGoing setter.
                // Later calls count it down in CheckHelperActionAndChangeStamina, which already
                // ran for this call, so the countdown starts with the next action.
                Helper.timeGoing = actions[id].timeHelperDoThis;
                Helper.helperRelativeActionNow = HelperRelativeAction.GoingRelative;
            }
            // Only one case runs per call. The call that switches GoingRelative to None cannot
            // also take a step of the id 15 and id 16 chain.
            switch (Helper.helperRelativeActionNow)
            {
                //ты сказал про отца, помошник пошел 
                case (HelperRelativeAction.GoingRelative):
                    // A timeHelperDoThis of 0 makes the helper arrive in the same call in which
                    // action 14 was chosen.
                    if (Helper.timeGoing <= 0)
                    {
                        victimNow.relative.Add(RelativeDo.HelperWent);
                        Helper.helperRelativeActionNow = HelperRelativeAction.None;
                    }
                    break;
                //ты завёл отца в комнату
                case (HelperRelativeAction.None):
                    {

                        if (actions[id].id == 15 && victimNow.relative.Contains(RelativeDo.HelperWent))
                        {
                            victimNow.relative.Add(RelativeDo.InChamber);
                        }

                        //если отец в камере
                        if (actions[id].id == 16 && victimNow.relative.Contains(RelativeDo.InChamber))
                        {
                            victimNow.relative.Add(RelativeDo.Killed);
                        }
                        break;
                    }
            }

            // In an education session, action id 13 after the eighth tick sets the
            // isEducation1tree flag.
            if (Tick > 8 && isEducation == true && actions[id].id == 13)
            {
                isEducation1tree = true;
            }

            ChangeTimeAndVictimMentalPhysic(id);

            //если действие является травмацией
            if (actions[id].traumaType != TraumaType.None)
            {
                victimNow.AddTraumaToHistory(actions[id].traumaType);
                _historyChangeByTick.VictimTrauma = ChangeState.Yes;
                PersistentSingleton<AnalyticManager>.Instance.ReportCustomEvent(AnalyticManager.AnalyticEventName.TORTURE_VICTIM_TRAUMA,
                    new Dictionary<string, object>
                   { { "torture_victim_trauma", actions[id].traumaType }
                });
            }
            // Stores the Action.id, not the list position that ActionsHistorylist keeps.
            _historyChangeByTick.ActionId = actions[id].id;
            PersistentSingleton<AnalyticManager>.Instance.ReportCustomEvent(AnalyticManager.AnalyticEventName.TORTURE_DO_ACTION,
                new Dictionary<string, object>
               { { "torture_victim_action", actions[id].name }
            });
            // Death is checked before time, so a victim who dies on the last unit of time ends
            // with "VictimDead".
            if (victimNow.isAlivePhysic == false || victimNow.isAliveMental == false)
            {
                SetTick("VictimDead");
            }
            else
            {
                if (victimNow.time <= 0)
                {
                    SetTick("TimeVictimOff");
                }
                else
                {
                    SetTick("ApplyAction");
                }
            }
        }

        /// <summary>
        /// Settles who pays for the action. self[1] or self[2] (self[0] is not read) asks the free
        /// helper to take over, and isNeedHelper forces it. When the helper is busy, unavailable or
        /// not allowed, the executioner pays stamina and sanity instead.
        /// </summary>
        private void CheckHelperActionAndChangeStamina(int id, bool[] self)
        {
            bool noActionStamina = false;

            Torture sum = GetSumModifiersTorture();
            int timeActual = GetActualActionTime(id);
            
            if (Helper.isAvailable)
            {
                // A busy helper only counts down. The timeGoing setter clamps at 0 and clears
                // isBusy, so the helper is free again on the call after it reaches zero.
                if (Helper.isBusy)
                {
                    Helper.timeGoing -= timeActual;
                }
                else if (Helper.isBusy == false && actions[id].canHelperDoThis)
                {
                    if (self[1] || self[2] || actions[id].isNeedHelper)
                    {
                        noActionStamina = true;
                        if (actions[id].isNeedHelper)
                        {
                            // The helper's cost is charged to the executioner's stamina. Example:
                            // fatigue 10, StaminaCost 2 and StaminaCostKoeff 1.5 give -round(12)
                            // plus the victim's strength, so -12 + strength.
                            PersistentSingleton<ManagerVariables>.Instance.SetCharacterStamina(-Mathf.RoundToInt((actions[id].fatigue - sum.StaminaCost) * sum.StaminaCostKoeff) + victimNow.strength);
                        }
                        // Letting the helper act on their own restores executioner stamina per
                        // unit of action time. With StaminaHealing 0, its coefficient 1 and actual
                        // time 2, the value passed is 25 * 2 = 50.
                        if (self[2] && actions[id].isWillHelperAction)
                        {

                            if (isEducation==false)
                            {
                                DoActionsHelper(timeActual);
                            }

                            PersistentSingleton<ManagerVariables>.Instance.SetCharacterStamina(Mathf.RoundToInt((25 + sum.StaminaHealing) * sum.StaminaHealingKoeff) * timeActual);
                        }
                        // Outside education, a tired assistant becomes busy for one time unit.
                        // This overwrites any errand countdown already set.
                        if (!isEducation)
                        { 
                            if (Helper.NotGoing == false)
                            {
                                if (PersistentSingleton<ManagerVariables>.Instance.character.assistant.GetEffectiveTorture().isTired == true)
                                {
                        
                                    Helper.timeGoing = 1;
                                }
                            }
                        }
                    }
                }
            }
            if (noActionStamina == false)
            {
                // The executioner pays when the helper did not take over. Example: fatigue 10,
                // StaminaCost 2, both coefficients 1 and staminaKoeffExec 1 give -8 +
                // stubbornness. A staminaKoeffExec of 0 leaves only the stubbornness term.
                PersistentSingleton<ManagerVariables>.Instance.SetCharacterStamina(Mathf.RoundToInt((-actions[id].fatigue + sum.StaminaCost) * sum.StaminaCostKoeff * victimNow.staminaKoeffExec) + victimNow.stubbornness);
                PersistentSingleton<ManagerVariables>.Instance.SetCharacterSanity(Mathf.RoundToInt((-actions[id].sanity + sum.SanityCost) * sum.SanityCostKoeff) + victimNow.innocence);
                
                // Checked after the change, so the tick records when this action brought stamina
                // down to exactly 0.
                if(PersistentSingleton<ManagerVariables>.Instance.character.Stamina==0)
                {
                    _historyChangeByTick.ExecStaminaZero = ChangeState.Yes;
                }
            }
        }


        /// <summary>
        /// Starts from a new Torture and folds in seven sources in turn: assistant, armor, main and
        /// second weapon, skills, house upgrades and the character's own values. The sum is rebuilt
        /// on every call, so equipment changes take effect at once, and each call logs the running
        /// TimeMaxKoeff.
        /// </summary>
        private Torture GetSumModifiersTorture()
        {
            Torture _sum = new Torture();

            _sum = ExtensionMehods.Add(_sum, PersistentSingleton<ManagerVariables>.Instance.character.assistant.GetEffectiveTorture());
            Debug.LogError("Assistant _sum.TimeMaxKoeff - " + _sum.TimeMaxKoeff);
            _sum = ExtensionMehods.Add(_sum, PersistentSingleton<ManagerVariables>.Instance.character.inventory.armor.torture);
            Debug.LogError("Armor _sum.TimeMaxKoeff - " + _sum.TimeMaxKoeff);
            _sum = ExtensionMehods.Add(_sum, PersistentSingleton<ManagerVariables>.Instance.character.inventory.weaponMain.torture);
            Debug.LogError("weaponMain _sum.TimeMaxKoeff - " + _sum.TimeMaxKoeff);
            _sum = ExtensionMehods.Add(_sum, PersistentSingleton<ManagerVariables>.Instance.character.inventory.weaponSecond.torture);
            Debug.LogError("weaponSecond _sum.TimeMaxKoeff - " + _sum.TimeMaxKoeff);
            _sum = ExtensionMehods.Add(_sum, PersistentSingleton<ManagerVariables>.Instance.character.skillSumVariables.torture);
            Debug.LogError("skill _sum.TimeMaxKoeff - " + _sum.TimeMaxKoeff);
            _sum = ExtensionMehods.Add(_sum, PersistentSingleton<ManagerVariables>.Instance.house.sumHouseUpgrade.torture);
            Debug.LogError("houseUpgrade _sum.TimeMaxKoeff - " + _sum.TimeMaxKoeff);
            _sum = ExtensionMehods.Add(_sum, PersistentSingleton<ManagerVariables>.Instance.character.tortureVariables);
            Debug.LogError("Character _sum.TimeMaxKoeff - " + _sum.TimeMaxKoeff);
            return _sum;
        }

        /// <summary>
        /// The action time after modifiers, rounded with Mathf.RoundToInt, which rounds halves to
        /// the even number. Example: time 3, TimeCost 0 and coefficient 0.5 give 1.5, which rounds
        /// to 2. The result can be 0 or negative.
        /// </summary>
        private int GetActualActionTime(int id)
        {
          return  Mathf.RoundToInt((actions[id].time - GetSumModifiersTorture().TimeCost) * GetSumModifiersTorture().TimeCostKoeff);
        }
        /// <summary>
        /// Applies one action to the victim in a fixed order. It computes instant damage reduced by
        /// armor, advances the single damage-over-time effect and chooses healing multipliers.
        /// Healing is applied before damage, then the step changes are recorded and victim time is
        /// spent.
        /// </summary>
        private void ChangeTimeAndVictimMentalPhysic(int id)
        {
            Torture _sum = GetSumModifiersTorture();
            int healingMental = 0;
            int healingPhysic = 0;

            int physReaction = -Mathf.RoundToInt((actions[id].physicResult + _sum.VictimHealthInstantDamage) * _sum.VictimHealthInstantDamageKoeff);
            int mentalReaction = -Mathf.RoundToInt((actions[id].mentalResult + _sum.VictimMentalInstantDamage) * _sum.VictimMentalInstantDamageKoeff);
            // Armor absorbs damage but never turns it into healing. Example: physicResult 10, no
            // modifiers, coefficient 1 and physicArmor 3 give -10 + 3 = -7. With physicArmor 12
            // the sum is positive, so the reaction becomes 0.
            physReaction = physReaction + victimNow.physicArmor < 0 ? physReaction + victimNow.physicArmor : 0;
            mentalReaction = mentalReaction + victimNow.mentalArmor < 0 ? mentalReaction + victimNow.mentalArmor : 0;
            
            // An effect added on the previous action becomes active now, so its first damage lands
            // on the action after the one that caused it.
            if (nowDoTInfo.state == TortureChamberManager.DOTinfo.State.Added)
            {
                nowDoTInfo.state = TortureChamberManager.DOTinfo.State.Continue;
            }
            if (actions[id].physicOTResult > 0 || actions[id].mentalOTResult > 0)
            {
                if (actions[id].DOTtime > 0)
                {
                    // Only one effect is tracked, and a new one is accepted only when none is
                    // running.
                    if (nowDoTInfo.state == TortureChamberManager.DOTinfo.State.Uninit || nowDoTInfo.state == TortureChamberManager.DOTinfo.State.Finish)
                    {
                        nowDoTInfo = new TortureChamberManager.DOTinfo();
                        nowDoTInfo.health = actions[id].physicOTResult;
                        nowDoTInfo.mental = actions[id].mentalOTResult;
                        nowDoTInfo.timeToEnd = actions[id].DOTtime;
                        nowDoTInfo.state = TortureChamberManager.DOTinfo.State.Added;
                    }
                }
            }

            if (nowDoTInfo.state == TortureChamberManager.DOTinfo.State.Continue)
            {
                if (nowDoTInfo.health != 0)
                {
                    // While an effect runs, the amount uses the stored effect's health and is
                    // scaled by the current action's actual time.
                    physReaction += -Mathf.RoundToInt(((nowDoTInfo.health + _sum.VictimHealthDamageOverTime)) * _sum.VictimHealthDamageOverTimeKoeff) * this.GetActualActionTime(id);
                }
                if (nowDoTInfo.mental != 0)
                {
                    mentalReaction += -Mathf.RoundToInt(((nowDoTInfo.mental + _sum.VictimMentalDamageOverTime)) * _sum.VictimMentalDamageOverTimeKoeff) * this.GetActualActionTime(id);
                }
                // The effect counts down by the action's actual time and ends at 0.
                nowDoTInfo.timeToEnd -= this.GetActualActionTime(id);
                if (nowDoTInfo.timeToEnd <= 0)
                {
                    nowDoTInfo.state = TortureChamberManager.DOTinfo.State.Finish;
                }
            }

            // The healing multiplier is 2 for a side that took no damage when neither side did, 1
            // when only that side was spared, and 0 for a side that took damage.
            if (physReaction == 0 && mentalReaction == 0)
            {
                healingPhysic = 2;
                healingMental = 2;
            }
            else
            {
                if(physReaction == 0)
                {
                    healingPhysic = 1;
                }
                if (mentalReaction == 0)
                {
                    healingMental = 1;
                }
            }

            // Action id 5 doubles mental healing and action id 4 doubles physic healing. Doubling
            // a multiplier of 0 still gives 0.
            if(actions[id].id == 5)
            {
                healingMental *= 2;
            }
            if (actions[id].id == 4)
            {
                healingPhysic *= 2;
            }

            // Steps are captured before any change so that the difference below shows the
            // direction of movement.
            int mentalHistory = this.victimNow.StepMental;
            int physicHistory = this.victimNow.StepPhysic;
            // Example: mentalHealing 2, no modifiers, coefficient 1, actual time 3, vivacity 1 and
            // multiplier 2 give (6 + 1) * 2 = 14. Because healing is applied first, the cap can
            // absorb it before damage is subtracted.
            this.victimNow.mental += (Mathf.RoundToInt((victimNow.mentalHealing + _sum.VictimMentalHealing) * _sum.VictimMentalHealingKoeff * GetActualActionTime(id)) + victimNow.vivacity) * healingMental;
            this.victimNow.physic += (Mathf.RoundToInt((victimNow.physicHealing + _sum.VictimHealthHealing) * _sum.VictimHealthHealingKoeff * GetActualActionTime(id)) + victimNow.stability) * healingPhysic;
            this.victimNow.physic += physReaction;
            this.victimNow.mental += mentalReaction;
            // In an education session, the victim's mental armor is set to 3 at tick 7.
            if (Tick == 7 && isEducation)
            {
                victimNow.mentalArmor = 3;
            }
            const int VictimStep25aInOldTorture = -2;
            const int VictimStep25aInOldTorture2 = -1;
            const int VictimStep50aInOldTorture = 0;
            const int VictimStep75aInOldTorture = 1;
            const int VictimStep75aInOldTorture2 = 2;


            // Old step minus new step: negative means the step rose (Up), positive means it fell
            // (Down). A jump of three steps matches no case, so the field keeps its default None.
            switch (mentalHistory - victimNow.StepMental)
            {
                case (VictimStep25aInOldTorture):
                    _historyChangeByTick.VictimMental = ChangeState.Up;
                    break;
                case (VictimStep25aInOldTorture2):
                    _historyChangeByTick.VictimMental = ChangeState.Up;
                    break;
                case (VictimStep50aInOldTorture):
                    _historyChangeByTick.VictimMental = ChangeState.No;
                    break;
                case (VictimStep75aInOldTorture):
                    _historyChangeByTick.VictimMental = ChangeState.Down;
                    break;
                case (VictimStep75aInOldTorture2):
                    _historyChangeByTick.VictimMental = ChangeState.Down;
                    break;

            }
                     switch (physicHistory - victimNow.StepPhysic)
            {
                case (VictimStep25aInOldTorture):
                    _historyChangeByTick.VictimPhysic = ChangeState.Up;
                    break;
                case (VictimStep25aInOldTorture2):
                    _historyChangeByTick.VictimPhysic = ChangeState.Up;
                    break;
                case (VictimStep50aInOldTorture):
                    _historyChangeByTick.VictimPhysic = ChangeState.No;
                    break;
                case (VictimStep75aInOldTorture):
                    _historyChangeByTick.VictimPhysic = ChangeState.Down;
                    break;
                case (VictimStep75aInOldTorture2):
                    _historyChangeByTick.VictimPhysic = ChangeState.Down;
                    break;
            }
            // Victim time falls by the action's actual time plus stubbornness and is clamped at 0;
            // ApplyAction then ends the session with "TimeVictimOff".
            victimNow.time -= GetActualActionTime(id) + victimNow.stubbornness;
        }

        /// <summary>
        /// Writes the outcome back into Dialogue System Lua actor fields, under the actor whose
        /// technicalName field matches the victim. isConfessionAchieved reads questions[0], so it
        /// needs at least one loaded question. Answer_i is set only to true, and i is the position
        /// in the loaded question list.
        /// </summary>
        private void SetVictim()
        {
            int victimIndex = _dsc.initialDatabase.actors.FindIndex(x => x.fields.Exists(y => y.title == "technicalName" && y.value == victimNow.technicalName));
            string name = _dsc.initialDatabase.actors[victimIndex].fields.Find(x => x.title == "Name").value;
            DialogueLua.SetActorField(name, "isAlive", victimNow.isAlivePhysic == true);
            DialogueLua.SetActorField(name, "isInsane", victimNow.isAliveMental == false);
            DialogueLua.SetActorField(name, "isBlind", victimNow.traumaHistory.Contains(TraumaType.Blinding) == true);
            DialogueLua.SetActorField(name, "isLimbCutOff", victimNow.traumaHistory.Contains(TraumaType.CuttingOffTheLimb) == true);
            DialogueLua.SetActorField(name, "isConfessionAchieved", victimNow.questions[0].answerStateNow == AnswerState.Positive);
            DialogueLua.SetActorField(name, "nowMentalStep", victimNow.StepMental);
            DialogueLua.SetActorField(name, "nowPhysicStep", victimNow.StepPhysic);
            DialogueLua.SetActorField(name, "wasInTorture", true);
            for (int i = 0; i < victimNow.questions.Count; i++)
            {
                if (victimNow.questions[i].answerStateNow == AnswerState.Positive)
                {
                    DialogueLua.SetActorField(name, "Answer_" + i, true);
                }
            }


        }

        /// <summary>
        /// Builds a Victim from the actor whose NumberVictim field equals idVictim, reading both
        /// the database fields and Lua actor fields. If no actor matches, FindIndex gives -1 and
        /// the indexing throws. vivacity, stability, strength and innocence are not read here, so
        /// they stay at 0.
        /// </summary>
        private Victim TakeVictim(int idVictim)
        {
            Victim _victim = new Victim();
            int victimIndex = _dsc.initialDatabase.actors.FindIndex(x => x.fields.Exists(y => y.title == "NumberVictim" && y.value == idVictim.ToString()));
            _victim.name = _dsc.initialDatabase.actors[victimIndex].fields.Find(x => x.title == "Name").value;
            _victim.technicalName = DialogueLua.GetActorField(_victim.name, "technicalName").AsString;

            _victim.actionsDeny.Clear();
            // Actions_j corresponds to position j in actions; a false value puts that position on
            // the deny list.
            for (int j = 0; j < actions.Count; j++)
            {
                if (DialogueLua.GetActorField(_victim.name, "Actions_" + j).AsBool == false)
                {
                    _victim.actionsDeny.Add(j);
                }
            }
            _victim.ClearTraumaHistory();
            _victim.mental = DialogueLua.GetActorField(_victim.name, "mental").AsInt;
            _victim.mentalHealing = DialogueLua.GetActorField(_victim.name, "mentalHealing").AsInt;
            _victim.physic = DialogueLua.GetActorField(_victim.name, "physic").AsInt;
            _victim.physicHealing = DialogueLua.GetActorField(_victim.name, "physicHealing").AsInt;
            Debug.LogError("GetSumModifiersTorture().TimeMax - "+ GetSumModifiersTorture().TimeMax);
            Debug.LogError("GetSumModifiersTorture().TimeMaxKoeff - " + GetSumModifiersTorture().TimeMaxKoeff);
            Debug.LogError("GetSumModifiersTorture().TimeMaxKoeff - " + GetSumModifiersTorture().TimeMaxKoeff);
            Debug.LogError("DialogueLua.GetActorField(_victim.name, \"time\").AsInt - " + DialogueLua.GetActorField(_victim.name, "time").AsInt);

            // Example: a Lua time of 20, TimeMax 5 and TimeMaxKoeff 1.2 give round(30) = 30 time
            // units for the session.
            _victim.time = Mathf.RoundToInt((DialogueLua.GetActorField(_victim.name, "time").AsInt + GetSumModifiersTorture().TimeMax) * GetSumModifiersTorture().TimeMaxKoeff);

            _victim.questions = TakeQuestions(victimIndex);
            _victim.stepMentalArr[0] = DialogueLua.GetActorField(_victim.name, "stepMental1").AsInt;
            _victim.stepMentalArr[1] = DialogueLua.GetActorField(_victim.name, "stepMental2").AsInt;
            _victim.stepPhysicArr[0] = DialogueLua.GetActorField(_victim.name, "stepPhysic1").AsInt;
            _victim.stepPhysicArr[1] = DialogueLua.GetActorField(_victim.name, "stepPhysic2").AsInt;
            _victim.wasInTorture = DialogueLua.GetActorField(_victim.name, "wasInTorture").AsBool;
            _victim.staminaKoeffExec = DialogueLua.GetActorField(_victim.name, "staminaKoeffExec").AsInt;
            _victim.mentalKoeffExec = DialogueLua.GetActorField(_victim.name, "mentalKoeffExec").AsInt;
            _victim.mentalArmor = DialogueLua.GetActorField(_victim.name, "mentalArmor").AsInt;
            _victim.physicArmor = DialogueLua.GetActorField(_victim.name, "physicArmor").AsInt;
            _victim.timeKoeffExec = DialogueLua.GetActorField(_victim.name, "timeKoeffExec").AsInt;
            _victim.stubbornness = DialogueLua.GetActorField(_victim.name, "Stubborness").AsInt;
            Lua.Result resulttrauma;
            // Reads trauma_1 to trauma_3, and each nonzero value adds a trauma and lowers the
            // caps. The traumas are added after mental and physic were set, so a value above the
            // new cap stays in place until its next assignment clamps it.
            for (int i = 1; i <= 3; i++)
            {
                resulttrauma = DialogueLua.GetActorField(_victim.name, "trauma_" + i);
                if (resulttrauma.AsInt != 0)
                {
                    _victim.AddTraumaToHistory((TraumaType)DialogueLua.GetActorField(_victim.name, "trauma_" + i).AsInt);
                }
            }

            return _victim;
        }

        /// <summary>
        /// Reads the five slots Question_1 to Question_5 from the actor. A slot whose value equals
        /// the skipped literal adds nothing, so later questions move up in the list. openQues and
        /// Answer_i refer to this compacted order.
        /// </summary>
        private List<Question> TakeQuestions(int _index)
        {
            List<Question> _questions = new List<Question>();

            for (int i = 1; i <= 5; i++)
            {
                string articyidques = _dsc.initialDatabase.actors[_index].fields.Find(x => x.title == "Question_" + i).value;
                if (articyidques != "0x0000000000000000")
                {
                    Question _question = new Question();
                    // The slot value is matched against each item's "Articy Id" field to find the
                    // question item whose Lua fields are read.
                    int QuestionIndex = _dsc.initialDatabase.items.FindIndex(x => x.fields.Exists(y => y.title == "Articy Id" && y.value == articyidques));
                    String _ques = _dsc.initialDatabase.items[QuestionIndex].fields.Find(x => x.title == "Name").value;
                    _question.name = _ques;
                    _question.isMain = DialogueLua.GetItemField(_ques, "isMain").AsBool;
                    _question.isAvailableOnStart = DialogueLua.GetItemField(_ques, "isAvailableOnStart").AsBool;
                    _question.isOpenRelative = DialogueLua.GetItemField(_ques, "isOpenRelative").AsBool;
                    _question.isHelperOut = DialogueLua.GetItemField(_ques, "isHelperOut").AsBool;
                    _question.stepMental = DialogueLua.GetItemField(_ques, "quesStepMental").AsInt;
                    _question.stepPhysic = DialogueLua.GetItemField(_ques, "quesStepPhysic").AsInt;
                    _question.mentalPunch = DialogueLua.GetItemField(_ques, "mentalPunch").AsInt;
                    _question.openQues = DialogueLua.GetItemField(_ques, "openQues").AsInt;
                    _question.answerStateNow = AnswerState.None;
                    _questions.Add(_question);

                }
            }
            return _questions;
        }

        /// <summary>
        /// Runs once after Awake and loads both action lists. It must run before any call to
        /// StartTortureChamber.
        /// </summary>
        private void Start()
        {
            _dsc = FindObjectOfType<DialogueSystemController>();
            _gameConfiguration = GetComponent<GameConfiguration>();
            AddActions();
            AddActionsHelper();
        }




        /// <summary>
        /// Steps of the relative chain. Entries accumulate in Victim.relative rather than replacing
        /// one another.
        /// </summary>
        public enum RelativeDo
        {
            None,
            Known,
            HelperWent,
            InChamber,
            Killed
        }
        public enum AnswerState
        {
            None,
            Positive,
            Negative,
            NegativeMental,
            NegativePhysic,
        }
        public enum HelperRelativeAction
        {
            GoingRelative,
            None
        }
        /// <summary>
        /// Awake sets WaitStart, StartTortureChamber sets InProcess, and FinishTorture sets Finish.
        /// </summary>
        public enum TortureStates
        {
            WaitStart,
            InProcess,
            Finish
        }
        public enum ActionType
        {
            Talks,
            Etc,
            Torture,
            Atrocity,
            Items,

        }
        public enum TraumaType
        {
            None,
            CuttingOffTheLimb,
            Blinding,
            MurderOfRelative,
            CrushingSkull,

        }

        public enum MadeBy
        {
            Self,
            Helper,
            HelperSelf,

        }

        /// <summary>
        /// None is the default for a fresh HistoryChange, and it stays None when nothing set the
        /// field during the tick.
        /// </summary>
        public enum ChangeState
        {
            None,
            Yes,
            No,
            Down,
            Up
        }

        /// <summary>
        /// Runtime state of the victim in the current session. Mental and physic are clamped to the
        /// range 0 to a cap that shrinks with each trauma, and the two alive flags are only ever
        /// cleared, never set back to true.
        /// </summary>
        public class Victim
        {

            public string name;
            public string technicalName;
            public string portraitName;


            public bool wasInTorture;
            private int _mental;
            private int _physic;
            public string crime;
            public string appearance;
            public string sentence;
            public string feature;

            public int timeKoeffExec;
            public int mentalKoeffExec;
            public int staminaKoeffExec;

            private int _time;

            public int mentalArmor;
            public int physicArmor;
            public int mentalHealing;
            public int physicHealing;
            public int stubbornness;
            public int vivacity;
            public int stability;
            public int strength;
            public int innocence;

            private int maxMental = 100;
            private int maxPhysic = 100;

            /// <summary>
            /// Two thresholds that SetStep uses to turn a value into a step from 0 to 3.
            /// </summary>
            public int[] stepMentalArr = new int[2];
            public int[] stepPhysicArr = new int[2];
            public bool isAlivePhysic = true;
            public bool isAliveMental = true;

            public int StepMental { get { return this.SetStep(this.mental, this.stepMentalArr); } private set { } }
            public int StepPhysic { get { return this.SetStep(this.physic, this.stepPhysicArr); } private set { } }
            public int mental
            {
                get { return _mental; }
                set
                {
                    // With the cap at 0 (four traumas), a value of 0 takes this branch, so _mental
                    // becomes 0 while isAliveMental stays true; only a negative value marks the
                    // victim dead.
                    if (value >= maxMental)
                    {
                        _mental = maxMental;
                    }
                    else
                    {
                        if (value <= 0)
                        {
                            _mental = 0;
                            this.isAliveMental = false;
                        }
                        else
                        {
                            _mental = value;
                        }
                    }
                }
            }
            public int physic
            {
                get { return _physic; }
                set
                {
                    if (value >= maxPhysic)
                    {
                        _physic = maxPhysic;
                    }
                    else
                    {
                        // Reaching 0 marks the victim physically dead. ApplyAction checks this
                        // flag after each action.
                        if (value <= 0)
                        {
                            _physic = 0;
                            this.isAlivePhysic = false;
                        }
                        else
                        {
                            _physic = value;
                        }
                    }
                }
            }
            public int time
            {
                get { return _time; }
                set
                {
                    // Negative results from subtraction are clamped to 0, which ApplyAction treats
                    // as time running out.
                    if (value <= 0)
                    {
                        _time = 0;
                    }
                    else
                    {
                        _time = value;
                    }
                }
            }

            public List<int> actionsDeny = new List<int>();
            public List<Question> questions = new List<Question>();
            public List<TraumaType> traumaHistory = new List<TraumaType>();
            public List<RelativeDo> relative = new List<RelativeDo>();
            public List<HistoryChange> History = new List<HistoryChange>();

            /// <summary>
            /// Maps value to a step using thresholds [a, b]. Example with a 30 and b 60: 45 gives
            /// 2, 10 gives 1, 0 or less gives 0, and 75 gives 3.
            /// </summary>
            public int SetStep(int value, int[] array)
            {
                int i = 3;
                if (value >= array[0] && value < array[1])
                {
                    i = 2;
                }
                else
                {
                    if (value < array[0] && value > 0)
                    {
                        i = 1;
                    }
                    else
                    {
                        if (value <= 0)
                        {
                            i = 0;
                        }
                    }
                }
                return i;
            }

            public void ClearTraumaHistory()
            {
                this.traumaHistory.Clear();
                maxMental = 100;
                maxPhysic = 100;
            }
            /// <summary>
            /// Each trauma lowers both caps by 25, from 100 down to 0 after four traumas. More than
            /// four matches no case and leaves the caps at 0. The current values are clamped only
            /// on their next assignment.
            /// </summary>
            public void AddTraumaToHistory(TraumaType value)
            {
                this.traumaHistory.Add(value);
                switch (this.traumaHistory.Count)
                {
                    case 0:
                        maxMental = 100;
                        maxPhysic = 100;
                        break;
                    case 1:
                        maxMental = 75;
                        maxPhysic = 75;
                        break;
                    case 2:
                        maxMental = 50;
                        maxPhysic = 50;
                        break;
                    case 3:
                        maxMental = 25;
                        maxPhysic = 25;
                        break;
                    case 4:
                        maxMental = 0;
                        maxPhysic = 0;
                        break;
                }
            }

        }
        public class Question
        {
            public string name;
            public string question;
            public string positiveAnswer;
            public string negativeAnswer;
            public int stepMental;
            public int stepPhysic;
            public bool isMain;
            public bool isAvailableOnStart;
            public int openQues;
            public bool isHelperOut;
            public bool isOpenRelative;
            public string openQuest;
            public int mentalPunch;
            private AnswerState _as;

            public AnswerState answerStateNow
            {
                get { return _as; }
                set { _as = value; }
            }
        }

        public class Action
        {
            public int id;
            public string name;
            public string description;
            public string enddescription;
            public ActionType actionType;
            public TraumaType traumaType;
            public int time;
            public int fatigue;
            public int sanity;
            public bool isWillHelperAction;
            public bool canHelperDoThis;
            public bool isNeedHelper;
            public int timeHelperDoThis;
            public bool isOnce;
            public int mentalResult;
            public int physicResult;

            public int mentalOTResult;
            public int physicOTResult;
            public int DOTtime;
        }
        public class ActionHelper
        {
            public string name;
            public string description;
            public int chance;
            public bool isOnce;
            public int physicResult;
            public int mentalResult;
            public TraumaType traumaType;
        }


        /// <summary>
        /// Helper state for one session. isBusy follows timeGoing through its setter, so anything
        /// that sets timeGoing also decides whether the helper can take over the next action.
        /// </summary>
        public class HelperC
        {
            public HelperRelativeAction helperRelativeActionNow = HelperRelativeAction.None;
            
            public bool isAvailable = true;
            public bool NotGoing = false;
            public bool isBusy;
            private int _timeGoing;
            public int timeGoing
            {
                get { return _timeGoing; }
                set
                {
                    // Zero or negative frees the helper and clamps to 0, so a countdown that
                    // overshoots still ends cleanly.
                    if (value <= 0)
                    {
                        _timeGoing = 0;
                        this.isBusy = false;
                    }
                    else
                    {
                        this.isBusy = true;
                        _timeGoing = value;
                    }
                }
            }

        }

        /// <summary>
        /// One tick's record. The -1 values mean that no question, action or helper action happened
        /// in that tick.
        /// </summary>
        public class HistoryChange
        {
            public int AskQuestion = -1;
            public int ActionId = -1;
            public int ActionHelperId = -1;

            public ChangeState VictimMental;
            public ChangeState VictimPhysic;
            public ChangeState VictimTrauma;
            public ChangeState ExecStaminaZero;
            public AnswerState Answer;
        }

        /// <summary>
        /// Tracks the single damage-over-time effect through Uninit, Added, Continue and Finish. A
        /// new effect is accepted only in Uninit or Finish.
        /// </summary>
        public class DOTinfo
        {
            public enum State
            {
                Info,
                Uninit,
                Added,
                Continue,
                Finish
            }

            public State state;
            public int mental;
            public int health;
            public int timeToEnd;

            public DOTinfo()
            {
                this.state = State.Uninit;
                this.mental = 0;
                this.health = 0;
                this.timeToEnd = 0;
            }
        }
    }
}
