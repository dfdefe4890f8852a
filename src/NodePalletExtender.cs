/*
 * Slides this object's parent between openPos and closedPos in local space. A polling loop opens
 * it when the mouse is over a collider on NodePalletExtenderLayer and closes it when the mouse
 * leaves, but only while nothing is being dragged in the main editor. Close forces the closed
 * position. All moves go through LerpToLocalPos, which keeps a single running move and points it
 * at the newest target.
 */
using System.Collections;
using UnityEngine;

public class NodePalletExtender : MonoBehaviour
{
    [SerializeField]
    Vector3 openPos;
    [SerializeField]
    Vector3 closedPos;

    Vector3 target;

    bool isLerping;

    [SerializeField]
    LayerMask NodePalletExtenderLayer;

    void Start()
    {
        StartCoroutine(CheckIfMouseOnMe());
    }

    IEnumerator CheckIfMouseOnMe()
    {
        // isOpen lives inside the coroutine, so Close does not reset it. After Close, the pallet
        // reopens only once the mouse has left and come back.
        bool isOpen = false;
        while (true)
        {
            // Checks the mouse ten times per second.
            yield return new WaitForSeconds(0.1f);
            if (NodeEditor.mainNodeEditor.selectedNodeObject == null)
            {
                // A zero-length ray at the mouse's world point finds any collider on that layer
                // under the cursor.
                if (Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector3.zero, 1000, NodePalletExtenderLayer).collider != null)
                {
                    if (!isOpen)
                    {
                        StartCoroutine(LerpToLocalPos(openPos));
                        AudioManager.PlayClip("NodePalletOpen", 0.3f);
                        isOpen = true;
                    }
                }
                else if (isOpen)
                {
                    StartCoroutine(LerpToLocalPos(closedPos));
                    AudioManager.PlayClip("NodePalletClose", 2f);
                    isOpen = false;
                }
            }
        }
    }
    public void Close()
    {
        // A coroutine cannot be started on an inactive object, so Close does nothing then.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(LerpToLocalPos(closedPos));
            AudioManager.PlayClip("NodePalletClose", 0.2f);
        }
    }

    /// <summary>
    /// A move asked for while one is running turns the running one toward the new target. This
    /// moves the parent, not this object.
    /// </summary>
    IEnumerator LerpToLocalPos(Vector3 tar)
    {
        if (isLerping)
        {
            target = tar;
            yield break;
        }

        isLerping = true;
        target = tar;
        // Each physics step moves 30% of the remaining distance and rereads target, which is how a
        // later request redirects a running move. The move stops within 0.02 of the target.
        while (Vector3.Distance(transform.parent.localPosition, target) > 0.02f)
        {
            transform.parent.localPosition = Vector3.Lerp(transform.parent.localPosition, target, 0.3f);
            yield return new WaitForFixedUpdate();
        }
        isLerping = false;
    }
}
