/*
 * Handles an item dropped on a battle cell. When the cell is a drag zone, the item's data goes to
 * BattleManager.UseItem, the item object is snapped to the cell and parented under it, and it is
 * destroyed after delayDestroy seconds.
 */
using System.Collections;
using UnityEngine;

namespace MellaVia.Engine
{
    public class BattleCell : Cell
    {
        public enum TypeOutfit1
        {
            ItemConsumable,
            DragZone,
            None
        }

        public float delayDestroy = 2f;
        private BattleManager _batMan;
        public TypeOutfit1 typeOutfit1;

        private void Awake()
        {
            _batMan = FindObjectOfType<BattleManager>();
        }

        internal override void TakeItem(GameObject GO)
        {
            var item = GO.GetComponent<ItemHandler>();
            if (item == null) return;

            // ItemConsumable and None cells ignore the item.
            if (typeOutfit1 == TypeOutfit1.DragZone)
            {
                _batMan.UseItem(item.item);

                item.transform.position = transform.position;
                item.transform.SetParent(transform, true);

                StartCoroutine(DelayDestroy(GO));
            }
        }

        private IEnumerator DelayDestroy(GameObject GO)
        {
            // Deactivating the cell's GameObject stops this coroutine before Destroy runs.
            yield return new WaitForSeconds(delayDestroy);

            Destroy(GO);
        }
    }
}
