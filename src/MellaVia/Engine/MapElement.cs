using UnityEngine;

namespace MellaVia.Engine
{
    /// <summary>
    /// A location on the map, named by its GameObject: the localization key of its description
    /// and the time a visit costs (0 hides the cost on the description panel).
    /// </summary>
    public class MapElement : MonoBehaviour
    {
        public string DescriptionKey;
        public int TimeCost;
    }
}
