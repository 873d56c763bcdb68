using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MellaVia.Engine
{
    /// <summary>
    /// Empty component, kept so scene objects that reference it still load; it holds no state.
    /// </summary>
    public class TorturePopUpWindowWithQuestion : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
