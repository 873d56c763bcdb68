using UnityEngine;
using UnityEngine.EventSystems;

namespace MellaVia.Engine
{
    /// <summary>
    /// Base of the item widgets: the item, the kind of cell it sits in, and its texts. Dropped on
    /// a cell, the item is handed to that cell. Hovered, it shows the item card; a corpse pressed
    /// opens the corpse menu.
    /// </summary>
    public class ItemHandler : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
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

        public void SetTypeCell(Cell.TypeOutfit cellType)
        {
            typeOutfit = cellType;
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

        public void OnPointerEnter(PointerEventData eventData)
        {
            FindObjectOfType<PopUpWindowItemLua>()?.Construct(item);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            FindObjectOfType<PopUpWindowItemLua>()?.HidePopupSkillStats();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (item is Corpse corpse)
            {
                FindObjectOfType<ManagerAnatomy>().corpseMenu.Construct(corpse);
            }
        }
    }
}
