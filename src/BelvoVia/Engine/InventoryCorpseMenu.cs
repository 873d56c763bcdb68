using MellaVia.Engine;
using PixelCrushers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


namespace BelvoVia.Engine
{
    /// <summary>
    /// Holds text references only; there is no behaviour here.
    /// </summary>
    public class InventoryCorpseMenu : MonoBehaviour
    {
        public TextMeshProUGUI action;
        public TextMeshProUGUI info;
        public TextMeshProUGUI[] buttons;
        
    }
}
