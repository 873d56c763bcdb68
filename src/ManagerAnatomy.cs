using System.Collections.Generic;
using BelvoVia.Engine;
using MellaVia.Engine;
using UnityEngine;

/// <summary>
/// The inventory screen: the hero's places, the backpack, the house, the basement and the
/// push-cart as cells. While shown, the cells hold one item widget per item the hero has, filled
/// again after each rebuild of the hero ("InventoryAdded").
/// </summary>
public class ManagerAnatomy : MonoBehaviour
{
    public List<Cell> cells;
    public InventoryItemHandler itemPrefab;
    public HouseItemHandler houseItemPrefab;
    public InventoryCorpseMenu corpseMenu;

    private void OnEnable()
    {
        EventManager.StartListening("InventoryAdded", Fill);
        Fill();
    }

    private void OnDisable()
    {
        EventManager.StopListening("InventoryAdded", Fill);
    }

    /// <summary>
    /// Empty places (the Null items) get no widget. A corpse in the push-cart is shown there, else
    /// in the basement while the hero has it; only owned house upgrades are shown.
    /// </summary>
    public void Fill()
    {
        for (int i = 0; i < cells.Count; i++)
        {
            for (int k = 0; k < cells[i].transform.childCount; k++)
            {
                Destroy(cells[i].transform.GetChild(k).gameObject);
            }
            cells[i].BusySet(false);
        }

        var manVar = PersistentSingleton<ManagerVariables>.Instance;
        var inventory = manVar.character.inventory;
        Put(Cell.TypeOutfit.Armor, inventory.armor);
        Put(Cell.TypeOutfit.Weapon1, inventory.weaponMain);
        Put(Cell.TypeOutfit.Weapon2, inventory.weaponSecond);
        Put(Cell.TypeOutfit.Misc1, inventory.consumables[0]);
        Put(Cell.TypeOutfit.Misc2, inventory.consumables[1]);
        Put(Cell.TypeOutfit.Misc3, inventory.consumables[2]);
        foreach (var item in inventory.backpack)
        {
            Put(Cell.TypeOutfit.Inventory, item);
        }
        for (int i = 0; i < manVar.house.houseUpgrades.Count; i++)
        {
            if (manVar.house.isHouseUpgradesHave[i]) Put(Cell.TypeOutfit.House, manVar.house.houseUpgrades[i]);
        }
        for (int i = 0; i < manVar.basement.corpses.Count; i++)
        {
            if (manVar.basement.isCorpsePushcart[i]) Put(Cell.TypeOutfit.Pushcart, manVar.basement.corpses[i]);
            else if (manVar.basement.isCorpseHave[i]) Put(Cell.TypeOutfit.Basement, manVar.basement.corpses[i]);
        }
    }

    private void Put(Cell.TypeOutfit place, ItemLua item)
    {
        if (item.technicalName.Contains("Null")) return;
        int index = cells.FindIndex(x => x.typeOutfit == place);
        ItemHandler handler;
        if (place == Cell.TypeOutfit.House)
        {
            HouseItemHandler house = Instantiate(houseItemPrefab);
            house.InitializedItemUI(cells[index].transform, item, place);
            handler = house;
        }
        else
        {
            InventoryItemHandler widget = Instantiate(itemPrefab);
            widget.InitializedItemUI(cells[index].transform, item, place, place == Cell.TypeOutfit.Inventory);
            handler = widget;
        }
        handler.gameObject.name = item.technicalName;
    }
}
