/*
 * Shows a tooltip popup for one header element with a delay. On pointer enter it refreshes the
 * popup text from the localization key for the current headerVariable and starts a coroutine.
 * After 2 seconds for Settings, Map and Diary, or 0.1 seconds for the others, the coroutine shows
 * the popup and places it below the element. Pointer exit stops that coroutine and hides the
 * popup. Pointer down swaps Map and Diary, so one element alternates between the two keys. Start
 * caches the RectTransforms that positioning relies on.
 */
using PixelCrushers;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HeaderVariableHandler : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
{
    public enum HeaderVariable {
        Money,
        Assistant,
        Time,
        Health,
        Sanity,
        Stamina,
        Chaos,
        Politics,
        WorldView,
        Conscience,
        Settings,
        Map,
        Diary
    }

    public string Key
    {
        // The setter calls Localize at once, so assigning Key refreshes the popup text. Localize
        // builds its key from headerVariable, not from this value.
        get { return _key; }
        set { _key = value; Localize(); }
    }

    Coroutine startPopUpWindow;

    RectTransform _itemRect;

    //Popup

    Vector3 PopUpWindowposition;
    public MellaVia.Engine.PopUpWindow _popUpWindow;
    RectTransform PopUpWindowTrans;

    void OnChangeLocalization()
    {
        Localize();
    }

    public HeaderVariable headerVariable;
    public string _key;


    protected void Localize()
    {
        // The key is built from the enum name. For example, Health gives
        // "HeaderVariables_Health_Name". The text goes through SetTextValue and then ParceText.
        _popUpWindow._text.text = SetTextValue(MellaVia.Engine.PersistentSingleton<MellaVia.Engine.LocalizationService>.Instance.GetTextByKey("HeaderVariables_" + headerVariable + "_Name"));
    }


    void Start()
    {
        // Start caches the popup's RectTransform and hides the popup. SetPopUpWindowsPosition
        // moves the popup through that cached transform and reads _itemRect.
        PopUpWindowTrans = _popUpWindow.GetComponent<RectTransform>();
        _popUpWindow.gameObject.SetActive(false);
        _itemRect = GetComponent<RectTransform>();
    }

    void StartPopUpWindow(float timeDelay)
    {
        startPopUpWindow = StartCoroutine(StartPopUpWindowCor(timeDelay));
    }

    IEnumerator StartPopUpWindowCor(float timeDelay)
    {
        yield return new WaitForSeconds(timeDelay);
        _popUpWindow.gameObject.SetActive(true);
        SetPopUpWindowsPosition();
    }

    public virtual void OnPointerEnter(PointerEventData eventData)
    {
        Localize();
        switch (headerVariable)
        {
            case HeaderVariable.Settings:
            case HeaderVariable.Map:
            case HeaderVariable.Diary:
                StartPopUpWindow(2f);
                break;
            default:
                StartPopUpWindow(0.1f);
                break;
        }
    }

    public virtual void OnPointerExit(PointerEventData eventData)
    {
        // Stopping the pending coroutine means a popup still waiting out its delay never appears
        // after the pointer has left.
        StopCoroutine(startPopUpWindow);
        _popUpWindow.gameObject.SetActive(false);
    }




    private void SetPopUpWindowsPosition()
    {
        PopUpWindowposition = transform.position;
        PopUpWindowposition.x -= 0;
        // The popup goes below the element by the element's rect height plus 5. For example, an
        // element of height 40 at y 500 puts the popup at y 455.
        PopUpWindowposition.y -= _itemRect.rect.height+5;
        PopUpWindowTrans.position = PopUpWindowposition;
        // CheckBorder runs after the move, so it works on the final position.
        _popUpWindow.CheckBorder();
    }


    protected string SetTextValue(string text)
    {
        var result = string.Empty;

        text = ParceText(text);

        result = text;

        if (text == "[EMPTY]")
        {
        }
        else
        {
            if (text == string.Format("[ERROR KEY {0}]", _key))
            {
            }
        }

        return result;
    }

    string ParceText(string text)
    {
        // Null or empty text becomes an empty string. Otherwise each literal backslash-n pair in
        // the localized text becomes the platform newline.
        if (string.IsNullOrEmpty(text)) return string.Empty;
        else return text.Replace("\\n", System.Environment.NewLine);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Clicking toggles Map and Diary, so the next hover reads the other key. Both values share
        // the 2-second delay. Other values are left unchanged.
        switch (headerVariable)
        {
            case HeaderVariable.Map:
                headerVariable = HeaderVariable.Diary;
                break;
            case HeaderVariable.Diary:
                headerVariable = HeaderVariable.Map;
                break;
            default:
                break;
        }
    }
}
