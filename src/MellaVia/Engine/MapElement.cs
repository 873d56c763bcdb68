using UnityEngine;

namespace MellaVia.Engine
{
    /// <summary>
    /// A location on the map. The map issue fills it.
    /// </summary>
    public class MapElement : MonoBehaviour
    {
    }
}
