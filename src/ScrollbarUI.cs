using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScrollbarUI : MonoBehaviour 
{
    [SerializeField]
	private Scrollbar _scrollbar;
	public float TimeToWaitBeforeValueSet = 0.03f;
	/// <summary>
	/// Placeholder only; Awake replaces it with a wait built from TimeToWaitBeforeValueSet, so the
	/// inspector value wins.
	/// </summary>
	private WaitForSeconds _waiting = new WaitForSeconds(0.3f);
	
	// Use this for initialization
	void Awake ()
	{
		if (_scrollbar == null)
		{
            _scrollbar = gameObject.GetComponent<Scrollbar>(); 
		}

        _waiting = new WaitForSeconds(TimeToWaitBeforeValueSet);
	}

	[ContextMenu("Construct")]
    public void Construct()
	{
	    // Set once now and again after the wait, because layout rebuilt this frame can move the
	    // handle back; 1 is the top of the range.
	    _scrollbar.value = 1;

		StartCoroutine(SetScrollbarValue());
	}
	IEnumerator SetScrollbarValue ()
	{
		yield return _waiting;
		_scrollbar.value = 1;
	}
}
