using UnityEngine;

namespace MellaVia.Engine
{
    /// <summary>
    /// The map page: shown for a look, or for travel. The map issue fills both.
    /// </summary>
    public class MapManager : MonoBehaviour
    {
        public void MapJustShow()
        {
        }

        public void MapStart()
        {
        }
    }
}
