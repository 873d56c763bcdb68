using System;
using UnityEngine;

namespace MellaVia.Engine
{
    /// <summary>
    /// Tells the journal screens which panel has just been opened.
    /// </summary>
    public class PanelManager : MonoBehaviour
    {
        public static event Action<GameObject> OnPanelActivated;
    }
}
