/*
 * Holds the question and label text fields of a torture target for other code to set.
 */
using TMPro;
using UnityEngine;

namespace MellaVia.Engine
{
    public class TortureTarget : MonoBehaviour
    {
        public TextMeshProUGUI Question;
        public TextMeshProUGUI Label;
    }
}
