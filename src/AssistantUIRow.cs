/*
 * Fills one stat row with a label, given as text or as a sprite, plus an optional value text. Both
 * Construct overloads share the value rule: a null value leaves StatValue untouched without any
 * error, while a value with no StatValue field logs an error.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class AssistantUIRow : MonoBehaviour
{
    public GameObject RowPrefab;
    public TextMeshProUGUI UIMainText;
    public TextMeshProUGUI StatValue;
    public Image UISKillImage;

    void Start()
    {
    }
	
	public void Construct(string textForLabel, string textForField)
    {
        // A null label or a missing label field skips the label and logs an error, but the value
        // is still handled below.
        if (UIMainText != null && textForLabel != null)
        {
            UIMainText.text = textForLabel;
        }
        else
        {
            Debug.LogError("AssitantUI row for main text field or data to show is null", this);
        }
        if (StatValue == null && textForField != null)
        {
            Debug.LogError("AssitantUI row for main text field or data to show is null", this);
        }
        if (StatValue != null && textForField != null)
        {
            StatValue.text = textForField;
        }
    }

    public void Construct(Sprite spriteForLabel, string textForField)
    {
        if (UISKillImage != null && spriteForLabel != null)
        {
            UISKillImage.sprite = spriteForLabel;
        }
        else
        {
            Debug.LogError("AssitantUI row for main image field or spriteForLabel to show is null", this);
        }
        if (StatValue == null && textForField != null)
        {
            Debug.LogError("AssitantUI row for main text field or data to show is null", this);
        }
        if (StatValue != null && textForField != null)
        {
            StatValue.text = textForField;
        }
    }
}
