/*
 * Shows an inventory item in one of two layouts: main1 with image, name and description, or the
 * compact main2 image. SetUIType switches layouts and gives the root rect the chosen layout's
 * size. Outside the backpack it also marks the parent Cell busy. A drag always shows main1, and
 * ending it restores the layout from typeOutfit.
 */
using DG.Tweening;
using MellaVia.Engine;
using PixelCrushers;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MellaVia.Engine
{
    public class InventoryItemHandler : ItemHandler
    {
        public GameObject main1;
        public Image image11;
        public TextMeshProUGUI text11;
        public TextMeshProUGUI text12;

        public GameObject Dropdown1;


        public GameObject main2;
        public Image image21;

        public RectTransform rectTransform;

        public List<TextMeshProUGUI> Count;


        void Start()
        {
        }

        public override void OnBeginDrag(PointerEventData eventData)
        {
            base.OnBeginDrag(eventData);
            main1.SetActive(true);
            main2.SetActive(false);
        }

        /// <summary>
        /// Each count label shows only for counts above 1. For example, 3 shows "3" and 1 hides the
        /// labels.
        /// </summary>
        private void SetCount(int value)
        {

            foreach (var item in Count)
            {
                if (value > 1)
                {
                    item.enabled = true;
                    item.text = value.ToString();
                }
                else item.enabled = false;
            }
        }
        public override void OnEndDrag(PointerEventData eventData)
        {
            base.OnEndDrag(eventData);
            // Only the Inventory cell type gets the backpack layout. No cell is passed here, so no
            // cell is marked busy.
            if (typeOutfit == Cell.TypeOutfit.Inventory)
            {
                SetUIType(true);
            }
            else
            {
                SetUIType(false);
            }
        }
        protected override void Localize()
        {
            if (item != null)
            {
                text11.text = SetTextValue(PersistentSingleton<LocalizationService>.Instance.GetTextByKey("Items_" + item.technicalName + "_Name"));
                text12.text = SetTextValue(PersistentSingleton<LocalizationService>.Instance.GetTextByKey("Items_" + item.technicalName + "_Description"));
            }
        }

        public void InitializedItemUI(Transform parent, ItemLua itemLua, Cell.TypeOutfit cellType, bool isBackpack)
        {
            transform.SetParent(parent, false);
            SetItem(itemLua);
            Initilization();
            SetTypeCell(cellType);
            SetUIType(isBackpack, parent.GetComponent<Cell>());
            transform.localPosition = Vector3.zero;
            // Both images load the sprite from "Items/<technicalName>" in Resources.
            image11.sprite = Resources.Load<Sprite>("Items/" + itemLua.technicalName);

            Localize();

            image21.sprite = Resources.Load<Sprite>("Items/" + itemLua.technicalName);
        }

        public void SetUIType(bool isBackpack, Cell cell = null)
        {
            if (isBackpack)
            {
                main1.SetActive(true);

                // The root takes main1's sizeDelta so its rect fits the backpack layout.
                rectTransform.sizeDelta = main1.GetComponent<RectTransform>().sizeDelta;
                main2.SetActive(false);
            }
            else
            {
                main1.SetActive(false);
                rectTransform.sizeDelta = main2.GetComponent<RectTransform>().sizeDelta;

                // Unity's bool conversion skips a null or destroyed cell. Items whose
                // technicalName contains "Null" never mark a cell busy.
                if (cell && !item.technicalName.Contains("Null"))
                {
                    cell.BusySet(true);
                }

                main2.SetActive(true);
            }
        }

    }
}
