/*
 * Fills one UI row with a label, either text or a sprite, and an optional value text. When a
 * target field or the label data is null, it logs an error instead of throwing.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIRow : MonoBehaviour 
{
    public GameObject RowPrefab;
    public TextMeshProUGUI UIMainText;

    public Image UIImage;

    public TextMeshProUGUI StatValue;
	// Use this for initialization
	void Start () {
		
	}
	
	

    /// <summary>
    /// A null textForField leaves StatValue untouched without any log. A null StatValue is reported
    /// only when there was text to show.
    /// </summary>
    public void Construct(string textForLabel, string textForField)
    {
        if (UIMainText != null && textForLabel != null)
        {
            UIMainText.text = textForLabel;
           
        }
        else
        {
            Debug.LogError("In UI row MainText's data to show or field is null", this);
            
        }

        if (StatValue == null&& textForField != null)
        {
            Debug.LogError("In UI row MainText's data to show or field is null", this);
        }

        if (StatValue != null && textForField != null)
        {
            StatValue.text = textForField;
        }
    }

    /// <summary>
    /// Works like the text version, but the label is a sprite assigned to UIImage.
    /// </summary>
    public void Construct(Sprite spriteForLabel, string textForField)
    {
        if (UIImage != null && spriteForLabel != null)
        {
            UIImage.sprite = spriteForLabel;
        }
        else
        {
            Debug.LogError("In UI row SpriteForLabel's data to show or field is null", this);
        }
        
        if (StatValue == null && textForField != null)
        {
            Debug.LogError("In UI row MainText's data to show or field is null", this);
        }

        if (StatValue != null && textForField != null)
        {
            
            StatValue.text = textForField;
        }
    }
}
