/*
 * Drives the main screen: Switcher shows one page, the Change methods write the header numbers,
 * and ChangeTip lists a closed fragment's changes with localized names. The torture chamber part
 * hangs off TortureChamberManager events subscribed in Awake. "ActionsAdded" builds one row per
 * action, the victim events refresh the victim's numbers and helper marks, and the end events open
 * the end pop-up. A row click opens the pop-up for that action and stores its id, which
 * DoTortureAction then sends to the manager as either a question or an action.
 */
using System.Collections.Generic;
using System.Linq;
using MellaVia.Engine.Variables;
using TMPro;
using UnityEngine;

namespace MellaVia.Engine
{
    /// <summary>
    /// Shows one main page at a time and writes the header values, the change tip and the lie
    /// text.
    /// </summary>
    public class ManagerUI : MonoBehaviour
    {
        /// <summary>
        /// Switcher casts these values to indexes into Pages, so the order must match the page
        /// array.
        /// </summary>
        public enum MainPages
        {
            Diary,
            Map,
            Torture,
            Battle,
            GameOver
        }

        public GameObject startScreen;

        /// <summary>
        /// One page per MainPages value, in the enum's order.
        /// </summary>
        public GameObject[] Pages;

        public TextMeshProUGUI HealthText;
        public TextMeshProUGUI SanityText;
        public TextMeshProUGUI StaminaText;
        public TextMeshProUGUI MoneyText;
        public TextMeshProUGUI WorldviewText;
        public TextMeshProUGUI PoliticsText;
        public TextMeshProUGUI ConscienceText;
        public TextMeshProUGUI ChaosLevelText;
        public TextMeshProUGUI TipText;
        public TextMeshProUGUI LieText;

        public TortureSelect TortureSelectPrefab;
        public Transform TortureRows;
        public TorturePopUpWindow TorturePopUp;
        public TorturePopUpWindowDeath TorturePopUpDeath;
        public TextMeshProUGUI VictimMentalText;
        public TextMeshProUGUI VictimPhysicText;
        public TextMeshProUGUI VictimTimeText;
        private TortureChamberManager _tcm;
        /// <summary>
        /// Kept so ShowVictim can switch the helper mark on every row.
        /// </summary>
        private List<TortureSelect> _tortureRows = new List<TortureSelect>();
        /// <summary>
        /// Id of the action whose pop-up is open; DoTortureAction reads it.
        /// </summary>
        private int _tortureActionId;

        /// <summary>
        /// The start screen's buttons: each raises "LevelLoad" (the loading screen) before
        /// GameManager starts the game.
        /// </summary>
        public void NewGame()
        {
            EventManager.TriggerEvent("LevelLoad");
            GameManager.Instance.NewLoadGame();
        }

        public void ContinueGame()
        {
            EventManager.TriggerEvent("LevelLoad");
            GameManager.Instance.LoadLastGame();
        }

        public void StartDay(int day)
        {
            EventManager.TriggerEvent("LevelLoad");
            GameManager.Instance.StartGame(day);
        }

        public void Switcher(MainPages page)
        {
            for (int i = 0; i < Pages.Length; i++)
            {
                // Every page but the chosen one is hidden, so only one is active after the call.
                Pages[i].SetActive(i == (int)page);
            }
            // The Battle page's BattleUI starts listening each time Battle is switched to.
            if (page == MainPages.Battle) Pages[(int)page].GetComponent<BattleUI>().StartListeningEvent();
        }

        public void ChangeHealth(int value)
        {
            HealthText.text = value.ToString();
        }

        public void ChangeSanity(int value)
        {
            SanityText.text = value.ToString();
        }

        public void ChangeStamina(int value)
        {
            StaminaText.text = value.ToString();
        }

        public void ChangeMoney(int value)
        {
            MoneyText.text = value.ToString();
        }

        public void ChangeWorldview(int value)
        {
            WorldviewText.text = value.ToString();
        }

        public void ChangePolitics(int value)
        {
            PoliticsText.text = value.ToString();
        }

        public void ChangeConsience(int value)
        {
            ConscienceText.text = value.ToString();
        }

        public void ChangeChaosLevel(int value)
        {
            ChaosLevelText.text = value.ToString();
        }

        /// <summary>
        /// One line per value or item the closed fragment changed, e.g. "Money +15".
        /// </summary>
        public void ChangeTip(HistoryByDialogueFragment history)
        {
            // Zero values add no line, so a fragment that changed nothing leaves the tip empty.
            // With money 15 and health -3, the text is the money name plus " +15", a line break,
            // then the health name plus " -3".
            var changes = new List<string>();
            AddTipLine(changes, "HeaderVariables_Money_Name", history.money);
            AddTipLine(changes, "HeaderVariables_Health_Name", history.health);
            AddTipLine(changes, "HeaderVariables_Sanity_Name", history.sanity);
            AddTipLine(changes, "HeaderVariables_Stamina_Name", history.stamina);
            AddTipLine(changes, "HeaderVariables_Experience_Name", history.expirience);
            AddTipLine(changes, "HeaderVariables_Chaos_Name", history.chaosLevel);
            AddTipLine(changes, "HeaderVariables_Politics_Name", history.politics);
            AddTipLine(changes, "HeaderVariables_WorldView_Name", history.worldView);
            AddTipLine(changes, "HeaderVariables_Conscience_Name", history.conscience);
            for (int i = 0; i < history.items.Count; i++)
            {
                // Items pair with itemsCount by index, so itemsCount needs at least as many
                // entries as items. The key is "Items_" plus the technical name plus "_Name".
                AddTipLine(changes, "Items_" + history.items[i].technicalName + "_Name", history.itemsCount[i]);
            }
            TipText.text = string.Join("\n", changes);
        }

        private void AddTipLine(List<string> changes, string key, int value)
        {
            if (value != 0)
            {
                // The "+0;-0" format writes a sign in both cases: 15 gives "+15" and -3 gives
                // "-3".
                changes.Add(PersistentSingleton<LocalizationService>.Instance.GetTextByKey(key) + " " + value.ToString("+0;-0"));
            }
        }

        public void ChangeLie(string text)
        {
            LieText.text = text;
        }

        private void Awake()
        {
            // The manager is found once here; the handlers below assume it exists when their
            // events fire.
            _tcm = FindObjectOfType<TortureChamberManager>();
            EventManager.StartListening("ActionsAdded", AddTortureRows);
            EventManager.StartListening("TorturedStarted", ShowVictim);
            EventManager.StartListening("ApplyAction", ShowVictim);
            EventManager.StartListening("ApplyAnswer", ShowAnswer);
            // Both ends share ShowTortureEnd and differ only in the localized title key.
            EventManager.StartListening("VictimDead", () => ShowTortureEnd("Torture_VictimDead"));
            EventManager.StartListening("TimeVictimOff", () => ShowTortureEnd("Torture_TimeVictimOff"));
        }

        /// <summary>
        /// One row per torture action, its marks from the action's values; a click opens the pop-up.
        /// </summary>
        private void AddTortureRows()
        {
            foreach (TortureChamberManager.Action action in _tcm.actions)
            {
                // Copied to a local so each button's listener keeps its own action id.
                int id = action.id;
                TortureSelect row = Instantiate(TortureSelectPrefab);
                // Passing false keeps the prefab's local layout instead of its world position.
                row.transform.SetParent(TortureRows, false);
                row.name = "TortureRow" + id;
                row.SetmanUI(this);
                row.SetId(id);
                // Action names and descriptions are localization keys.
                row.Name.text = PersistentSingleton<LocalizationService>.Instance.GetTextByKey(action.name);
                row.RedCrossSwitcher(action.physicResult);
                row.BlueCrossSwitcher(action.mentalResult);
                row.TimeSwitcher(action.time);
                row.YellowDashSwitcher(action.fatigue);
                row.BlueDashSwitcher(action.sanity);
                row.HelperSwitcher(action.canHelperDoThis, action.isNeedHelper);
                row.button.onClick.AddListener(() => OpenTorturePopUp(id));
                _tortureRows.Add(row);
            }
        }

        private void ShowVictim()
        {
            VictimMentalText.text = _tcm.victimNow.mental.ToString();
            VictimPhysicText.text = _tcm.victimNow.physic.ToString();
            VictimTimeText.text = _tcm.victimNow.time.ToString();
            foreach (TortureSelect row in _tortureRows)
                row.HelperTurner(_tcm.Helper.isAvailable && !_tcm.Helper.isBusy);
        }

        private void ShowAnswer()
        {
            ShowVictim();
            // Shows the text for the victim's latest answer under the key "Torture_Answer_" plus
            // that answer. Last throws if the history is empty, so this event must follow an added
            // entry.
            ChangeLie(PersistentSingleton<LocalizationService>.Instance.GetTextByKey("Torture_Answer_" + _tcm.victimNow.History.Last().Answer));
        }

        private void ShowTortureEnd(string key)
        {
            // Refreshing first puts the final numbers behind the end pop-up.
            ShowVictim();
            TorturePopUpDeath.gameObject.SetActive(true);
            TorturePopUpDeath.Name.text = PersistentSingleton<LocalizationService>.Instance.GetTextByKey(key);
            TorturePopUpDeath.SetCloseButton();
            TorturePopUpDeath.SetBackButtons(true);
        }

        /// <summary>
        /// Talks ask one of the victim's available questions; other actions are done by the hero
        /// (Self), the helper, or both.
        /// </summary>
        private void OpenTorturePopUp(int id)
        {
            // Clicks do nothing unless a torture run is in process.
            if (_tcm.TortureState != TortureChamberManager.TortureStates.InProcess) return;
            TortureChamberManager.Action action = _tcm.actions.Find(x => x.id == id);
            List<TortureChamberManager.Question> questions = _tcm.victimNow.questions;
            bool talks = action.actionType == TortureChamberManager.ActionType.Talks;
            _tortureActionId = id;
            TorturePopUp.gameObject.SetActive(true);
            TorturePopUp.Name.text = PersistentSingleton<LocalizationService>.Instance.GetTextByKey(action.name);
            TorturePopUp.Description.text = PersistentSingleton<LocalizationService>.Instance.GetTextByKey(action.description);
            // Talks show the question list and the rest show the performer toggles.
            // DoTortureAction later tests Questions.activeSelf to choose between asking and
            // acting.
            TorturePopUp.Toggles.SetActive(!talks);
            TorturePopUp.Questions.SetActive(talks);
            TorturePopUp.NewSelfArray(3);
            // Each opening resets the performer choice to Self alone.
            TorturePopUp.Helper.isOn = TorturePopUp.HelperSelf.isOn = false;
            TorturePopUp.Self.isOn = true;
            TorturePopUp.SetSelfTrue(0);
            for (int i = 0; i < TorturePopUp.QuesToggle.Length; i++)
            {
                TorturePopUp.QuesToggle[i].isOn = false;
                // A toggle shows only if the victim has a question at its index that is available
                // at the start. With five toggles and three questions, where the second is not
                // available at the start, toggles 0 and 2 show. Texts are set for every existing
                // question, hidden or not.
                TorturePopUp.QuesToggle[i].gameObject.SetActive(i < questions.Count && questions[i].isAvailableOnStart);
                if (i < questions.Count) TorturePopUp.QuesValue[i].text = PersistentSingleton<LocalizationService>.Instance.GetTextByKey(questions[i].name);
            }
        }

        public void DoTortureAction()
        {
            if (TorturePopUp.Questions.activeSelf)
                _tcm.AskQuestion(_tortureActionId, TorturePopUp.QuesToggle.Select(x => x.isOn).ToArray());
            else
                _tcm.ApplyAction(_tortureActionId, TorturePopUp.IsSelf);
            TorturePopUp.Close();
        }

        /// <summary>
        /// Leaving writes the victim's fate, unless the run already finished, then closes the chamber.
        /// </summary>
        public void LeaveTorture()
        {
            // Only a run still in process is finished here, so the fate is not written a second
            // time.
            if (_tcm.TortureState == TortureChamberManager.TortureStates.InProcess) _tcm.FinishTorture();
            _tcm.CloseTorture();
        }
    }
}
