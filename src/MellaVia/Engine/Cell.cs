using UnityEngine;

namespace MellaVia.Engine
{
    /// <summary>
    /// A slot that takes dropped items: worn, consumable, backpack, house, basement or push-cart.
    /// </summary>
    public class Cell : MonoBehaviour
    {
        public enum TypeOutfit
        {
            None,
            Armor,
            Weapon1,
            Weapon2,
            Misc1,
            Misc2,
            Misc3,
            Inventory,
            Basement,
            House,
            Pushcart
        }

        public TypeOutfit typeOutfit;
        public bool isBusy;

        /// <summary>
        /// The place code of the hero's InventoryitemPlace_N fields; 7 means not in the inventory.
        /// </summary>
        public static int TypeOutfitToArticy(TypeOutfit typeOutfit)
        {
            switch (typeOutfit)
            {
                case TypeOutfit.Armor: return 0;
                case TypeOutfit.Weapon1: return 1;
                case TypeOutfit.Weapon2: return 2;
                case TypeOutfit.Misc1: return 3;
                case TypeOutfit.Inventory: return 5;
                case TypeOutfit.Misc2: return 8;
                case TypeOutfit.Misc3: return 9;
                default: return 7;
            }
        }

        public void BusySet(bool value)
        {
            isBusy = value;
        }

        /// <summary>
        /// Moves the dropped item from the cell it sits in to this one, then the inventory screen
        /// is filled again. A drop that does not fit this cell is ignored.
        /// </summary>
        internal virtual void TakeItem(GameObject item)
        {
            if (!Fits(item.GetComponent<ItemHandler>().item)) return;
            ManagerInventory.ChangePlace(item.transform.parent.GetComponent<Cell>(), this, item.GetComponent<ItemHandler>().item);
            FindObjectOfType<ManagerAnatomy>().Fill();
        }

        /// <summary>
        /// Weapons go to their weapon cell, armor to the armor cell, consumables to the consumable
        /// cells, corpses to the basement and push-cart, anything but corpses and upgrades to the
        /// backpack. A busy worn place takes nothing.
        /// </summary>
        private bool Fits(ItemLua item)
        {
            switch (typeOutfit)
            {
                case TypeOutfit.Armor: return !isBusy && item.Type == ItemType.Armor;
                case TypeOutfit.Weapon1: return !isBusy && item.Type == ItemType.WeaponMain;
                case TypeOutfit.Weapon2: return !isBusy && item.Type == ItemType.WeaponSecond;
                case TypeOutfit.Misc1:
                case TypeOutfit.Misc2:
                case TypeOutfit.Misc3: return !isBusy && item.Type == ItemType.Misc;
                case TypeOutfit.Basement:
                case TypeOutfit.Pushcart: return item.Type == ItemType.Corpse;
                case TypeOutfit.Inventory: return item.Type != ItemType.Corpse && !(item is HouseUpgrade);
                default: return false;
            }
        }
    }
}
