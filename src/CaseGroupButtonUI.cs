/*
 * Bookmark button for one case group. Construct links it to CasesUI, writes a localized label,
 * picks normal and pressed sprites by whether the suspect is dead, and plays the Pressed trigger
 * if this group is the one CasesUI has selected. A click reports the group's technicalName to
 * CasesUI and plays Pressed, and CasesUI can reset the button through Deselect, which plays
 * Normal.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class CaseGroupButtonUI : MonoBehaviour
{
    [SerializeField]
    private MellaVia.Engine.CaseGroup _caseGroup;
    private CasesUI _casesUI;

    [Space]
    public Animator _Animator;
    public GameObject VisualRepresentation;
    public Button _Button;
    public Image ButtonImage;
    public Sprite NotPressedNotDead;
    public Sprite PressedNotDead;
    public Sprite NotPressedDead;
    public Sprite PressedDead;
    [SerializeField]
    private bool Selected;

    void Start()
    {
        if (VisualRepresentation == null)
        {
            Debug.LogError("No Visual Representation object", this);
        }
    }

    public void DeselectAll()
    {
        _casesUI.DeselectAllBookmarks(this);
    }

    public void Deselect()
    {
        if (_Animator == null)
        {
            // When no Animator was assigned, one is looked up on VisualRepresentation on first
            // use; AnimateSelectedCaseGroup does the same lazy lookup.
            _Animator = VisualRepresentation.GetComponent<Animator>();
        }
        _Animator.SetTrigger("Normal");
    }

    public void ChangeSelectedCaseGroup()
    {
        _casesUI.ChangeSelectedCaseGroup(_caseGroup.technicalName);

        AnimateSelectedCaseGroup();
    }

    public void Construct(CasesUI casesUI, MellaVia.Engine.CaseGroup caseGroup, bool suspectIsDead)
    {
        _casesUI = casesUI;
        _caseGroup = caseGroup;

        DebugLogging.LogError(caseGroup.technicalName);
        string buttonLabel = MellaVia.Engine.PersistentSingleton<MellaVia.Engine.LocalizationService>.Instance.GetTextByKey(caseGroup.technicalName);
        // A group with several cases shows its count: with three cases the label becomes the
        // localized name followed by " (3)", while a single case shows the name alone.
        if (caseGroup.Cases.Count > 1)
        {
            buttonLabel = buttonLabel + " (" + caseGroup.Cases.Count + ")";
        }

        Text text = VisualRepresentation.GetComponentInChildren<Text>();
        if (text != null)
        {
            text.text = buttonLabel;
        }
        else
        {
            TextMeshProUGUI textTMPro = VisualRepresentation.GetComponentInChildren<TextMeshProUGUI>();
            if (textTMPro != null)
            {
                textTMPro.text = buttonLabel;
            }
        }

        // Only pressedSprite is set on the fresh SpriteState, so the button's highlighted,
        // selected and disabled sprites are replaced by null.
        SpriteState newSpriteState = new SpriteState();
        if (suspectIsDead)
        {
            ButtonImage.sprite = NotPressedDead;
            newSpriteState.pressedSprite = PressedDead;
        }
        else
        {
            ButtonImage.sprite = NotPressedNotDead;
            newSpriteState.pressedSprite = PressedNotDead;
        }
        _Button.spriteState = newSpriteState;

        // The selected group is found by indexing the manager's CaseGroups with
        // CasesUI.SelectedCaseGroup and comparing that entry with this group.
        if (casesUI._managerCases.CaseGroups[casesUI.SelectedCaseGroup] == caseGroup)
        {
            AnimateSelectedCaseGroup();
        }
    }

    private void AnimateSelectedCaseGroup()
    {
        if (_Animator == null)
        {
            _Animator = VisualRepresentation.GetComponent<Animator>();
        }
        _Animator.SetTrigger("Pressed");
    }
}
