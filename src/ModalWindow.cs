/*
 * Shows a modal dialog with a question, an optional icon and buttons whose click handlers are
 * rebuilt on each call. Both EnableModalUsingDescription overloads activate the panel container,
 * bind each used button to the caller's action followed by HideWindow, and hide unused buttons, so
 * a configured button runs its action and then closes the panel. The array overload pairs events
 * and labels by index; the description overload fills buttons 0 to 2 from Button1 to Button3.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ModalWindow : MonoBehaviour
{
    public Text HeaderQuestion;
    public Image Icon;
    public Button[] Buttons;
    public GameObject ModalPanelContainer;
    public Button TransparentBack;

    private void Start()
    {
        // This hides the whole object once at startup, while showing the dialog later only
        // activates ModalPanelContainer.
        gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        // The last sibling renders above the other children of the same parent.
        transform.SetAsLastSibling();
    }

    public void EnableModalUsingDescription(string question, UnityAction[] events, string[] buttonText, Sprite icon = null)
    {
        ModalPanelContainer.SetActive(true);

        int pLenght = Buttons.Length;

        // Events beyond Buttons.Length are skipped; buttonText is indexed alongside events, so it
        // needs at least events.Length entries.
        for (int i = 0; i < events.Length; i++)
        {
            if (i < pLenght)
            {
                // Clearing first keeps handlers from earlier calls from stacking.
                Buttons[i].onClick.RemoveAllListeners();

                Buttons[i].onClick.AddListener(events[i]);
                Buttons[i].onClick.AddListener(HideWindow);
                Buttons[i].gameObject.SetActive(true);

                Text btnText = Buttons[i].GetComponentInChildren<Text>();
                btnText.text = buttonText[i];
            }
        }

        // For example, with 3 buttons and 2 events, index 2 is hidden.
        for (int i = events.Length; i < Buttons.Length; i++)
            Buttons[i].gameObject.SetActive(false);

        HeaderQuestion.text = question;

        if (icon != null)
        {
            Icon.sprite = icon;
            Icon.gameObject.SetActive(true);
        }
        else
            Icon.gameObject.SetActive(false);

    }

    public void EnableModalUsingDescription(ModalWindowDescription description)
    {
        ModalPanelContainer.SetActive(true);
        

        // With fewer than three buttons, the container is already active but nothing else is
        // updated.
        if(Buttons.Length<3)
        {
            Debug.Log("Modal panel requires 3 + buttons");
            return;
        }
        
        if (Buttons.Length >= 3)
        {
            SetButtonDetails(0, ref description.Button1);
            SetButtonDetails(1, ref description.Button2);
            SetButtonDetails(2, ref description.Button3);
        }
        
        HeaderQuestion.text = description.Context;

        if (description.IconImage != null)
        {
            Icon.sprite = description.IconImage;
            Icon.gameObject.SetActive(true);
        }
        else
            Icon.gameObject.SetActive(false);

    }

    private void SetButtonDetails(int index, ref EventButtonDescription button)
    {
        // A null description hides the button rather than leaving its old handlers and label.
        if(button !=null)
        {
            Buttons[index].onClick.RemoveAllListeners();

            Buttons[index].onClick.AddListener(button._Action);
            Buttons[index].onClick.AddListener(HideWindow);
            Buttons[index].gameObject.SetActive(true);

            Text btnText = Buttons[index].GetComponentInChildren<Text>();
            btnText.text = button._ButtonTitle;
        }
        else
            Buttons[index].gameObject.SetActive(false);
    }

    public void HideWindow()
    {
        ModalPanelContainer.SetActive(false);
    }
}
