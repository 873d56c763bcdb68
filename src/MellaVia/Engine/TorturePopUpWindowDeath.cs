/*
 * Drives a pop-up window that its close, back and ground buttons hide. SetBackButtons and
 * SetCloseButton each remove existing listeners before adding one, so repeated calls do not stack
 * handlers.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MellaVia.Engine
{
    public class TorturePopUpWindowDeath : MonoBehaviour
    {
        public TextMeshProUGUI Name;
        public TextMeshProUGUI Description;
        public Button CloseButton;
        public Button BackButton;
        public Button GroundButton;
        public Button Left;
        public Button Right;


        /// <summary>
        /// When value is false, the back button is hidden and both the back and ground buttons lose
        /// their listeners, so ground clicks do nothing.
        /// </summary>
        public void SetBackButtons(bool value)
        {
            BackButton.onClick.RemoveAllListeners();
            GroundButton.onClick.RemoveAllListeners();
            BackButton.gameObject.SetActive(value);
            if (value)
            {
                BackButton.onClick.AddListener(() => { Close(); });
                GroundButton.onClick.AddListener(() => { Close(); });
            }
        }
        public void SetCloseButton()
        {
            CloseButton.onClick.RemoveAllListeners();
            CloseButton.onClick.AddListener(() => { Close(); });
        }

        /// <summary>
        /// Only deactivates the object, so the window stays in the scene and can be shown again.
        /// </summary>
        private void Close()
        {
            gameObject.SetActive(false);
        }





        // Start is called before the first frame update
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
