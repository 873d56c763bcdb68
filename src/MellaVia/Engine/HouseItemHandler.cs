/*
 * An ItemHandler for house cells that shows the item's localized name. InitializedItemUI parents
 * the handler, sets the item and cell type, centers it in the parent, then localizes.
 */
using PixelCrushers;

using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;


namespace MellaVia.Engine
{
    public class HouseItemHandler : ItemHandler
    {
        public TextMeshProUGUI text;


        protected override void Localize()
        {
            // With no item set, the text stays as it was.
            if (item != null)
            {
                text.text = SetTextValue(PersistentSingleton<LocalizationService>.Instance.GetTextByKey("Items_" + item.technicalName + "_Name"));
            }
        }

        public void InitializedItemUI(Transform parent, ItemLua itemLua, Cell.TypeOutfit cellType)
        {
            transform.SetParent(parent, false);
     
            SetItem(itemLua);
            Initilization();
            SetTypeCell(cellType);
            transform.localPosition = Vector3.zero;

            Localize();
        }


    }
}
