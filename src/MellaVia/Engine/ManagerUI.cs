using System.Collections.Generic;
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

        public void Switcher(MainPages page)
        {
            for (int i = 0; i < Pages.Length; i++)
            {
                Pages[i].SetActive(i == (int)page);
            }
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
                AddTipLine(changes, "Items_" + history.items[i].technicalName + "_Name", history.itemsCount[i]);
            }
            TipText.text = string.Join("\n", changes);
        }

        private void AddTipLine(List<string> changes, string key, int value)
        {
            if (value != 0)
            {
                changes.Add(PersistentSingleton<LocalizationService>.Instance.GetTextByKey(key) + " " + value.ToString("+0;-0"));
            }
        }

        public void ChangeLie(string text)
        {
            LieText.text = text;
        }
    }
}
