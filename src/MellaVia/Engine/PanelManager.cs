using System;
using System.Collections.Generic;
using UnityEngine;

namespace MellaVia.Engine
{
    /// <summary>
    /// Tells the journal screens which panel has just been opened.
    /// </summary>
    public class PanelManager : MonoBehaviour
    {
        /// <summary>
        /// The Diary page's panels, one shown at a time.
        /// </summary>
        public List<GameObject> Panels = new List<GameObject>();

        public static event Action<GameObject> OnPanelActivated;

        /// <summary>
        /// Wired to the Diary page's tabs: shows the panel, hides the others, then raises the event.
        /// </summary>
        public void ActivatePanel(GameObject panel)
        {
            foreach (GameObject p in Panels) p.SetActive(p == panel);
            OnPanelActivated?.Invoke(panel);
        }
    }
}
