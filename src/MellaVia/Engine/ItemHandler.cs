using UnityEngine;
using UnityEngine.EventSystems;

namespace MellaVia.Engine
{
    /// <summary>
    /// Base of the item widgets: the item, the kind of cell it sits in, and its texts. Dropped on
    /// a cell, the item is handed to that cell.
    /// </summary>
    public class ItemHandler : MonoBehaviour, IBeginDragHandler, IEndDragHandler
    {
        public ItemLua item;
        public Cell.TypeOutfit typeOutfit;

        public void SetItem(ItemLua itemLua)
        {
            item = itemLua;
        }

        public void Initilization()
        {
        }

        public void SetTypeCell(Cell.TypeOutfit cell)
        {
            typeOutfit = cell;
        }

        protected virtual void Localize()
        {
        }

        /// <summary>
        /// Literal backslash-n sequences become line breaks; null or empty gives an empty string.
        /// </summary>
        protected string SetTextValue(string text)
        {
            return string.IsNullOrEmpty(text) ? string.Empty : text.Replace("\\n", System.Environment.NewLine);
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            var cell = eventData.pointerEnter != null ? eventData.pointerEnter.GetComponent<Cell>() : null;
            if (cell != null)
            {
                cell.TakeItem(gameObject);
            }
        }
    }
}
