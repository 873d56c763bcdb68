using System;
using TMPro;
using UnityEngine;

namespace MellaVia.Engine
{
    /// <summary>
    /// A tooltip with one text that CheckBorder keeps inside the screen.
    /// </summary>
    public class PopUpWindow : MonoBehaviour
    {
        public TextMeshProUGUI _text;

        public void CheckBorder()
        {
            var rectTransform = GetComponent<RectTransform>();
            var rect = rectTransform.rect;
            var position = rectTransform.position;
            // rect is relative to the pivot, so its edges are position + rect.x and + rect.width.
            position.x = Math.Max(-rect.x, Math.Min(position.x, Screen.width - rect.x - rect.width));
            position.y = Math.Max(-rect.y, Math.Min(position.y, Screen.height - rect.y - rect.height));
            rectTransform.position = position;
        }
    }
}
