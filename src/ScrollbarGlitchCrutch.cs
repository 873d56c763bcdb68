/*
 * Each time the object is enabled, sets the scrollbar to value 1 and makes it interactable, first
 * falling back to this object's own Scrollbar if none is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollbarGlitchCrutch : MonoBehaviour
{
    [SerializeField] private Scrollbar _scrollbar;
    
    private void Start()
    {
        if (_scrollbar == null)
        {
            _scrollbar = gameObject.GetComponent<Scrollbar>();
        }
    }

    private void OnEnable()
    {
        // OnEnable runs before Start on first activation, so the fallback lookup is needed here
        // too.
        if (_scrollbar == null)
        {
            _scrollbar = gameObject.GetComponent<Scrollbar>();
        }
        _scrollbar.value = 1;
        _scrollbar.interactable = true;
    }
}
