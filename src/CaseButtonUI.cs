/*
 * Button for one case: Construct stores the CasesUI and the case, then writes the case Name into
 * the first child Text or, failing that, the first child TextMeshProUGUI, and sets the selection
 * animation. The click handler ChangeSelectedCase reports the case's technicalName back to
 * CasesUI.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CaseButtonUI : MonoBehaviour
{
    [SerializeField]
    private MellaVia.Engine.Case m_case;
    [SerializeField]
    private Animator _animator;
    private CasesUI _casesUI;

    public void ChangeSelectedCase()
    {
        _casesUI.ChangeSelectedCase(m_case.technicalName);
    }

    public void Construct(CasesUI casesUI, MellaVia.Engine.Case _case, bool caseSelected)
    {
        _casesUI = casesUI;
        m_case = _case;
        Text text = gameObject.GetComponentInChildren<Text>();
        if (text != null)
        {
            text.text = m_case.Name;
        }
        else
        {
            TextMeshProUGUI textTMPro = gameObject.GetComponentInChildren<TextMeshProUGUI>();
            if (textTMPro != null)
            {
                textTMPro.text = m_case.Name;
            }
        }
        Animate(caseSelected);
    }

    private void Animate(bool caseSelected)
    {
        if (_animator == null)
        {
            _animator = GetComponent<Animator>();
        }
        // The Selected and Default animator bools are always set as an opposite pair, so exactly
        // one is true after each call.
        if (caseSelected)
        {
            _animator.SetBool("Selected", true);
            _animator.SetBool("Default", false);
        }
        else
        {
            _animator.SetBool("Default", true);
            _animator.SetBool("Selected", false);
        }
    }
}
