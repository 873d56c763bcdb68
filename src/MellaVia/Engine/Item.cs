using System;
using MellaVia.Engine.Variables;
using static MellaVia.Engine.Variables.Character;
using Object = UnityEngine.Object;
using PixelCrushers.DialogueSystem;

namespace MellaVia.Engine
{
    /// <summary>
    /// Основной класс для создания предметов.
    /// </summary>
    public class Item
    {
        /// <summary>
        /// Articy id of the source database entry; skills match on this value to find their slot.
        /// </summary>
        public string articyId;
    }
}
