/*
 * Drives one selectable torture entry. Rows of up to three marker objects show banded values, and
 * an NA marker appears when neither the first red nor the first blue mark is lit. A helper object
 * and an "or" label reflect whether a helper can or must take part, and pressing the entry plays a
 * click sound. Each switcher turns its three markers off and then lights a prefix of them, so
 * every marker array needs at least three elements.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MellaVia.Engine
{
    public class TortureSelect : MonoBehaviour, IPointerEnterHandler, IPointerDownHandler
    {
        /// <summary>
        /// Can be written only through SetId.
        /// </summary>
        public int Id { get; private set; }
        public GameObject[] RedCross;
        public GameObject[] BlueCross;
        public GameObject NA;
        public TextMeshProUGUI Name;
        public GameObject[] Time;
        public GameObject[] BlueDash;
        /// <summary>
        /// Set by HelperSwitcher; HelperTurner does nothing while it is false.
        /// </summary>
        private bool isHelperCanDoThis = false;
        private bool isNowHelperCanDoThis = false;
        public UnityEngine.UI.Image InActive;
        public GameObject Helper;
        public TextMeshProUGUI or;
        public GameObject[] YellowDash;
        public UnityEngine.UI.Button button;
        public string nameSoundClick;
        private bool haveRedCross = false;
        private bool haveBlueCross = false;

        /// <summary>
        /// Set by HelperSwitcher; a required helper hides the "or" label in both helper methods.
        /// </summary>
        private bool isNeedHelper = false;
        private ManagerUI manUI;
        private SoundManagerComponent _soundManagerComponent;

        public void SetmanUI(ManagerUI value)
        {
            manUI = value;
        }

        private void OnEnable()
        {
            // The sound manager is looked up again each time the entry is enabled, and
            // OnPointerDown plays through it.
            _soundManagerComponent = FindObjectOfType<SoundManagerComponent>();
            haveRedCross = false;
            haveBlueCross = false;
        }

        internal void HelperTurner(bool value)
        {
            if (isHelperCanDoThis)
            {
                Helper.SetActive(value);
                // The "or" label appears only when the first yellow mark is lit, the helper is
                // being shown and the helper is optional: value true, a lit first yellow mark and
                // isNeedHelper false shows it, and any other mix hides it.
                if (YellowDash[0].activeSelf && value != false && !isNeedHelper)
                    or.gameObject.SetActive(true);
                else
                    or.gameObject.SetActive(false);
            }

        }

        internal void HelperSwitcher(bool value, bool _isneed)
        {
            bool isOn = false;
            // The helper object is visible when a helper can do this or is required; either flag
            // is enough.
            if (value || _isneed)
                isOn = true;
            isNeedHelper = _isneed;
            isHelperCanDoThis = value;
            Helper.SetActive(isOn);

            // YellowDash[0] is read as it is at call time, so the label follows the last
            // YellowDashSwitcher call; calling this before the dashes are set uses the old dashes.
            if (YellowDash[0].activeSelf && value != false && !_isneed)
                or.gameObject.SetActive(true);
            else
                or.gameObject.SetActive(false);

        }

        /// <summary>
        /// Redraws the red marks, then shows or hides the not-available marker.
        /// </summary>
        internal void RedCrossSwitcher(int value)
        {
            SetActiveACross(value, RedCross);
            CheckReDlueCross();
        }

        internal void BlueCrossSwitcher(int value)
        {
            // Blue marks use the same 1–15, 16–30 and 31–100 bands as red ones.
            SetActiveACross(value, BlueCross);
            CheckReDlueCross();
        }

        private void SetActiveACross(int value, GameObject[] go)
        {
            // All three are cleared first so that a lower value turns off marks left by a higher
            // one.
            for (int i = 0; i < 3; i++)
            {
                go[i].SetActive(false);
            }
            // The bands map values to mark counts: 10 lights one, 20 lights two and 50 lights
            // three, while 0, negatives and values above 100 light none.
            if (value >= 1 && value <= 15)
            {
                go[0].SetActive(true);
            }
            else if (value >= 16 && value <= 30)
            {
                go[0].SetActive(true);
                go[1].SetActive(true);
            }
            else if (value >= 31 && value <= 100)
            {
                go[0].SetActive(true);
                go[1].SetActive(true);
                go[2].SetActive(true);
            }
        }

        /// <summary>
        /// Shows NA while both first marks are off and hides it once either is lit.
        /// </summary>
        internal void CheckReDlueCross()
        {
            if (!RedCross[0].activeSelf && !BlueCross[0].activeSelf)
            {
                NA.SetActive(true);
            }
            else
            {
                NA.SetActive(false);
            }
        }

        internal void BlueDashSwitcher(int value)
        {
            for (int i = 0; i < 3; i++)
            {
                BlueDash[i].SetActive(false);
            }
            // Blue dashes use narrower bands: 3 lights one, 8 lights two, and 11 up to 100 lights
            // three, while 0, negatives and values above 100 leave all off.
            if (value >= 1 && value <= 5)
            {
                BlueDash[0].SetActive(true);
            }
            else if (value >= 6 && value <= 10)
            {
                BlueDash[0].SetActive(true);
                BlueDash[1].SetActive(true);
            }
            else if (value >= 11 && value <= 100)
            {
                BlueDash[0].SetActive(true);
                BlueDash[1].SetActive(true);
                BlueDash[2].SetActive(true);
            }
        }

        internal void YellowDashSwitcher(int value)
        {
            for (int i = 0; i < 3; i++)
            {
                YellowDash[i].SetActive(false);
            }
            // Yellow dashes share the cross bands, and the first one also gates the "or" label in
            // the helper methods.
            if (value >= 1 && value <= 15)
            {
                YellowDash[0].SetActive(true);
            }
            else if (value >= 16 && value <= 30)
            {
                YellowDash[0].SetActive(true);
                YellowDash[1].SetActive(true);
            }
            else if (value >= 31 && value <= 100)
            {
                YellowDash[0].SetActive(true);
                YellowDash[1].SetActive(true);
                YellowDash[2].SetActive(true);
            }
        }

        /// <summary>
        /// Cases 1-3 light that many marks and turn the rest off; any value above 3 or below 0
        /// lights all three.
        /// </summary>
        internal void TimeSwitcher(int value)
        {
            switch (value)
            {
                case 0:
                    {
                        for (int i = 0; i < 3; i++)
                        {
                            Time[i].SetActive(false);
                        }
                        break;
                    }
                case 1:
                    {
                        Time[0].SetActive(true);
                        Time[1].SetActive(false);
                        Time[2].SetActive(false);
                        break;
                    }
                case 2:
                    {
                        Time[0].SetActive(true);
                        Time[1].SetActive(true);
                        Time[2].SetActive(false);
                        break;
                    }
                case 3:
                    {
                        Time[0].SetActive(true);
                        Time[1].SetActive(true);
                        Time[2].SetActive(true);
                        break;
                    }
                default:
                    {
                        for (int i = 0; i < 3; i++)
                        {
                            Time[i].SetActive(true);
                        }
                        break;
                    }
            }
        }

        internal void SetId(int value)
        {
            Id = value;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (InActive.gameObject.activeSelf)
                return;


        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // An empty or missing sound name makes the press silent.
            if (string.IsNullOrEmpty(nameSoundClick))
                return;
            _soundManagerComponent.PlaySound(nameSoundClick);
        }

    }
}
