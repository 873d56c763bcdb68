/*
 * Holds the text fields, toggles and buttons of a pop-up window, and tracks in the IsSelf array
 * which one of several choices is selected. NewSelfArray must run before any setter, because each
 * setter first clears every entry and then writes a single index. The three toggle handlers write
 * indices 0, 1 and 2, so those handlers need an array of length three or more. Close only hides
 * the window.
 */
using MellaVia.Engine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MellaVia.Engine
{
    public class TorturePopUpWindow : MonoBehaviour
    {
        #region In Game TMPs
        public TextMeshProUGUI Name;
        public TextMeshProUGUI Description;
        #endregion

        #region Gameobjects
        public GameObject Toggles;
        public ToggleGroup SelfToggleGroup;
        public Toggle Self;
        public Toggle Helper;
        public Toggle HelperSelf;

        public GameObject Questions;
        public Toggle[] QuesToggle;
        public ToggleGroup QuesToggleGroup;
        #endregion

        #region For Changing TMP
        public TextMeshProUGUI Ques1Desc;
        public TextMeshProUGUI Ques23Desc;
        public TextMeshProUGUI[] QuesValue;

        public TextMeshProUGUI SelfDesc;
        public TextMeshProUGUI HelperDesc;
        public TextMeshProUGUI HelperSelfDesc;

        public TextMeshProUGUI PhysResultDesc;
        public TextMeshProUGUI MentalResultDesc;
        public TextMeshProUGUI TimeDesc;
        public TextMeshProUGUI StaminaDesc;
        public TextMeshProUGUI MentalDesc;

        public TextMeshProUGUI PhysResultValue;
        public TextMeshProUGUI MentalResultValue;
        public TextMeshProUGUI TimeValue;
        public TextMeshProUGUI StaminaValue;
        public TextMeshProUGUI MentalValue;

        public Button DoButton;
        public Button BackButton;
        #endregion

        /// <summary>
        /// After any setter, at most one entry is true; every entry is false when a toggle handler
        /// receives false.
        /// </summary>
        public bool[] IsSelf { get; private set; }

        private void OnEnable()
        {
        }

        /// <summary>
        /// Replaces any earlier array, so earlier selections are lost; the length must cover every
        /// index later passed to the setters.
        /// </summary>
        public void NewSelfArray(int length)
        {
            IsSelf = new bool[length];
            
        }

        private void SetFalseBool()
        {
            for (int i = 0; i < IsSelf.Length; i++)
            {
                IsSelf[i] = false;
            }
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// With length 3 and value 1, the array becomes false, true, false; a negative or too-large
        /// value throws IndexOutOfRangeException after the clear has already run.
        /// </summary>
        public void SetSelfTrue(int value)
        {
            SetFalseBool();
            IsSelf[value] = true; ;
        }

        /// <summary>
        /// Passing false leaves nothing selected, since the clear runs before the write.
        /// </summary>
        public void SetSelfToggle(bool value)
        {
            SetFalseBool();
            IsSelf[0] = value; ;
        }
        public void SetHelperToggle(bool value)
        {
            SetFalseBool();
            IsSelf[1] = value; ;
        }
        public void SetHelperSelfToggle(bool value)
        {
            SetFalseBool();
            IsSelf[2] = value; ;
            
        }
    }
}
