using MellaVia.Engine;
using PixelCrushers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


namespace BelvoVia.Engine
{
    /// <summary>
    /// A corpse from the basement: its name, the grease left, and one button per part (the texts
    /// in buttons sit on the part buttons, whose click calls ApplyPart with the part's index).
    /// </summary>
    public class InventoryCorpseMenu : MonoBehaviour
    {
        public TextMeshProUGUI action;
        public TextMeshProUGUI info;
        public TextMeshProUGUI[] buttons;
        
        private Corpse _corpse;

        public void Construct(Corpse corpse)
        {
            _corpse = corpse;
            gameObject.SetActive(true);
            action.text = LocalizationService.Instance.GetTextByKey("Items_" + corpse.technicalName + "_Name");
            info.text = LocalizationService.Instance.GetTextByKey("InventoryCorpseMenu_Grease") + " " + corpse.GreaseCount;
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].transform.parent.gameObject.SetActive(i < corpse.corpsepart.Count);
                if (i < corpse.corpsepart.Count)
                {
                    buttons[i].text = LocalizationService.Instance.GetTextByKey("Items_" + corpse.corpsepart[i].technicalName + "_Name") +
                                      (corpse.isCorpsePartUsed[i] ? " " + LocalizationService.Instance.GetTextByKey("InventoryCorpseMenu_Used") : string.Empty);
                }
            }
        }

        public void ApplyPart(int index)
        {
            PersistentSingleton<ManagerVariables>.Instance.ApplyCorpsePart(_corpse.corpsepart[index], _corpse);
            Construct(_corpse);
            FindObjectOfType<ManagerAnatomy>().Fill();
        }
    }
}
