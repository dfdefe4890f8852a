/*
 * Shows or hides every SpriteRenderer under nodeEditor. Everything is hidden at start and shown
 * when this object is clicked. Once shown, the next left press that is not over UI hides it again.
 * The dontHide and dontShow windows stop that same click from reopening or reclosing it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SmartThing : MonoBehaviour
{
    [SerializeField] Transform nodeEditor;
    void Start()
    {
        Hider(nodeEditor, false);
    }

    bool dontShow;
    bool dontHide;
    void OnMouseDown()
    {
        if (!dontShow)
        {
            Hider(nodeEditor, true);

            StartCoroutine(WaitForHide());
        }
    }

    IEnumerator WaitForHide()
    {
        // A second click here starts another wait that sets dontHide for 0.1 s. The earlier wait
        // sees this on the same press and skips hiding.
        dontHide = true;
        yield return new WaitForSeconds(0.1f);
        dontHide = false;
        while (!Input.GetMouseButton(0) || GM.mouseIsOnUI)
        {
            yield return new WaitForEndOfFrame();
            Debug.Log(GM.mouseIsOnUI);
        }

        if (!dontHide)
        {
            Hider(nodeEditor, false);
        }

        // Blocks reopening for 0.1 s, so a press on this object that closes the editor does not
        // also reopen it.
        dontShow = true;
        yield return new WaitForSeconds(0.1f);
        dontShow = false;
    }

    /// <summary>
    /// Recursion reaches every descendant, and t's own SpriteRenderer is toggled too.
    /// </summary>
    void Hider(Transform t, bool b)
    {
       

        
        if (t.childCount > 0)
        {

            foreach (Transform c in t)
            {
                    Hider(c, b);

              
            }
        }

        if (t.gameObject.GetComponent<SpriteRenderer>() != null)
        {
            t.gameObject.GetComponent<SpriteRenderer>().enabled = b;

        }
    }
}
