/*
 * Builds the inventory panel on the Diary page with a ManagerAnatomy that owns one Cell per outfit
 * place. The anatomy's item, house-upgrade and stat-row prefabs sit under an inactive root. An
 * item card, whose row prefab is that stat row, is added along with a hidden corpse menu. The
 * corpse menu's four part buttons each call ApplyPart with their own index.
 */
using System.Collections.Generic;
using BelvoVia.Engine;
using DG.Tweening;
using MellaVia.Engine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scene
    {
        /// <summary>
        /// The inventory panel on the Diary page, shown and hidden by the InventoryTab button: one
        /// cell per place, the item card, the corpse menu and the item prefabs.
        /// </summary>
        static partial void BuildInventory(Transform scene, GameManager gameManager)
        {
            Transform diary = _managerUI.Pages[(int)ManagerUI.MainPages.Diary].transform;
            GameObject panel = Panel("Inventory", diary, "InventoryTab", diary);

            ManagerAnatomy anatomy = panel.AddComponent<ManagerAnatomy>();
            anatomy.cells = new List<Cell>();
            // Parallel to places: index i pairs a name with a place, e.g. index 3 makes
            // "Consumable1Cell" of type Misc1, so both arrays must keep the same length and order.
            string[] names = { "Armor", "MainWeapon", "SecondWeapon", "Consumable1", "Consumable2", "Consumable3", "Backpack", "House", "Basement", "Pushcart" };
            Cell.TypeOutfit[] places =
            {
                Cell.TypeOutfit.Armor, Cell.TypeOutfit.Weapon1, Cell.TypeOutfit.Weapon2, Cell.TypeOutfit.Misc1, Cell.TypeOutfit.Misc2,
                Cell.TypeOutfit.Misc3, Cell.TypeOutfit.Inventory, Cell.TypeOutfit.House, Cell.TypeOutfit.Basement, Cell.TypeOutfit.Pushcart
            };
            for (int i = 0; i < names.Length; i++)
            {
                Cell cell = Add(names[i] + "Cell", panel.transform).AddComponent<Cell>();
                cell.typeOutfit = places[i];
                // anatomy.cells follows the same order as the arrays above.
                anatomy.cells.Add(cell);
            }

            GameObject prefabs = Add("InventoryPrefabs", scene);
            // Inactive root, so the item, house and row prefabs stay hidden and out of reach of
            // GameObject.Find.
            prefabs.SetActive(false);
            anatomy.itemPrefab = Add("ItemWidget", prefabs.transform).AddComponent<InventoryItemHandler>();
            anatomy.itemPrefab.rectTransform = anatomy.itemPrefab.gameObject.AddComponent<RectTransform>();
            anatomy.itemPrefab.main1 = Add("Full", anatomy.itemPrefab.transform);
            anatomy.itemPrefab.main1.AddComponent<RectTransform>();
            anatomy.itemPrefab.image11 = Add("FullImage", anatomy.itemPrefab.main1.transform).AddComponent<Image>();
            anatomy.itemPrefab.text11 = Text("ItemName", anatomy.itemPrefab.main1.transform);
            anatomy.itemPrefab.text12 = Text("ItemDescription", anatomy.itemPrefab.main1.transform);
            anatomy.itemPrefab.main2 = Add("Compact", anatomy.itemPrefab.transform);
            anatomy.itemPrefab.main2.AddComponent<RectTransform>();
            anatomy.itemPrefab.image21 = Add("CompactImage", anatomy.itemPrefab.main2.transform).AddComponent<Image>();
            // Starts as an empty list; nothing is added here.
            anatomy.itemPrefab.Count = new List<TextMeshProUGUI>();
            anatomy.houseItemPrefab = Add("HouseWidget", prefabs.transform).AddComponent<HouseItemHandler>();
            anatomy.houseItemPrefab.text = Text("UpgradeName", anatomy.houseItemPrefab.transform);
            UIRow row = Add("StatRow", prefabs.transform).AddComponent<UIRow>();
            row.UIMainText = Text("StatName", row.transform);
            row.StatValue = Text("StatValue", row.transform);

            GameObject card = Add("ItemCard", panel.transform);
            // A DOTweenAnimation with zero duration on the card.
            card.AddComponent<DOTweenAnimation>().duration = 0f;
            PopUpWindowItemLua popUp = card.AddComponent<PopUpWindowItemLua>();
            popUp.Container = Add("ItemCardContainer", card.transform).transform;
            popUp.HeaderText = Text("ItemCardName", popUp.Container);
            popUp.DescriptionText = Text("ItemCardDescription", popUp.Container);
            popUp.RowsContainer = Add("ItemCardRows", popUp.Container).AddComponent<RectTransform>();
            popUp.TextRowPrefab = row;
            popUp.UseText = true;
            // Only the card's container starts hidden; the card object itself stays active.
            popUp.Container.gameObject.SetActive(false);

            anatomy.corpseMenu = Add("CorpseMenu", panel.transform).AddComponent<InventoryCorpseMenu>();
            // The corpse menu starts inactive, so its part buttons cannot be clicked by name until
            // it is shown.
            anatomy.corpseMenu.gameObject.SetActive(false);
            anatomy.corpseMenu.action = Text("CorpseName", anatomy.corpseMenu.transform);
            anatomy.corpseMenu.info = Text("CorpseGrease", anatomy.corpseMenu.transform);
            anatomy.corpseMenu.buttons = new TextMeshProUGUI[4];
            for (int i = 0; i < 4; i++)
            {
                // A per-iteration copy for the lambda: capturing i would make every part button
                // call ApplyPart(4).
                int index = i;
                // Names are 1-based while the index is 0-based: clicking CorpsePart1 calls
                // ApplyPart(0).
                Button part = Button("CorpsePart" + (i + 1), anatomy.corpseMenu.transform, () => anatomy.corpseMenu.ApplyPart(index));
                anatomy.corpseMenu.buttons[i] = Text("CorpsePart" + (i + 1) + "Name", part.transform);
            }
        }
    }
}
