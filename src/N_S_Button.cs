/*
 * A clickable toggle for one direction of an IfNode. Right-clicking while hovering either sets
 * that direction's check id to the ObjectSelector's current selection or clears it to an empty
 * string, and swaps the button sprite for an idle icon. An empty id means the direction is off. A
 * coroutine started in Start copies the selector's selection into every non-empty direction of the
 * IfNode every half second, so enabled checks follow later selection changes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class N_S_Button : MonoBehaviour
{
    [SerializeField]
    IfNode IfNode;
    [SerializeField]
    ObjectSelector objectSelector;
    [SerializeField]
    Directions direction;
    [SerializeField]
    SpriteRenderer idleIcon;

    /// <summary>
    /// The original sprite, captured in Awake and restored when the button is turned off.
    /// </summary>
    Sprite def;

    /// <summary>
    /// Whether this button's direction is set; it is flipped only by right-clicks on this button.
    /// </summary>
    bool isOpen;

    void Awake()
    {
        if(def == null)
        {
            def = GetComponent<SpriteRenderer>().sprite;
        }
    }

    void Start()
    {
        StartCoroutine(FollowSelectedId());
    }

    private void OnMouseOver()
    {
        transform.localScale = Vector3.one * 1.1f;
        // A ray with zero direction returns every collider at the cursor point. For any hit
        // carrying an IfNode, the hover is passed to that object's Node component.
        var hits = Physics2D.RaycastAll(Cursor.cursor.transform.position, Vector2.zero, 1f);
        foreach (var hit in hits)
        {
            if (hit.transform.GetComponent<IfNode>() != null)
            {
                hit.transform.GetComponent<Node>().OnMouseOver();
            }
        }
        if (Input.GetMouseButtonDown(1) && !isOpen)
        {
            switch (direction)
            {
                case Directions.Right:
                    IfNode.rightCheckId = objectSelector.selectedId;
                    break;
                case Directions.Left:
                    IfNode.leftCheckId = objectSelector.selectedId;
                    break;
                case Directions.Up:
                    IfNode.upCheckId = objectSelector.selectedId;
                    break;
                case Directions.Down:
                    IfNode.downCheckId = objectSelector.selectedId;
                    break;
                default:
                    break;
            }
            // After setting this direction, every non-empty direction is overwritten with the same
            // selection, just as FollowSelectedId does.
            if (IfNode.rightCheckId != "")
            {
                IfNode.rightCheckId = objectSelector.selectedId;
            }
            if (IfNode.leftCheckId != "")
            {
                IfNode.leftCheckId = objectSelector.selectedId;
            }
            if (IfNode.upCheckId != "")
            {
                IfNode.upCheckId = objectSelector.selectedId;
            }
            if (IfNode.downCheckId != "")
            {
                IfNode.downCheckId = objectSelector.selectedId;
            }
            // Removing the sprite hides the button graphic, while idleIcon shows that the
            // direction is set.
            GetComponent<SpriteRenderer>().sprite = null;
            idleIcon.gameObject.SetActive(true);
            isOpen = true;
        }
        else if (Input.GetMouseButtonDown(1) && isOpen)
        {
            // Clearing writes "", the value that the refresh checks treat as off.
            switch (direction)
            {
                case Directions.Right:
                    IfNode.rightCheckId = "";
                    break;
                case Directions.Left:
                    IfNode.leftCheckId = "";
                    break;
                case Directions.Up:
                    IfNode.upCheckId = "";
                    break;
                case Directions.Down:
                    IfNode.downCheckId = "";
                    break;
                default:
                    break;
            }
            GetComponent<SpriteRenderer>().sprite = def;
            idleIcon.gameObject.SetActive(false);
            isOpen = false;
        }
    }

    private void OnMouseExit()
    {
        transform.localScale = Vector3.one;
    }

    IEnumerator FollowSelectedId()
    {
        while(true)
        {
            // Polling every half second means a new selection reaches the enabled directions
            // within 0.5 s. The loop ends only when the object stops the coroutine.
            yield return new WaitForSeconds(0.5f);
            if (IfNode.rightCheckId != "")
            {
                IfNode.rightCheckId = objectSelector.selectedId;
            }
            if (IfNode.leftCheckId != "")
            {
                IfNode.leftCheckId = objectSelector.selectedId;
            }
            if (IfNode.upCheckId != "")
            {
                IfNode.upCheckId = objectSelector.selectedId;
            }
            if (IfNode.downCheckId != "")
            {
                IfNode.downCheckId = objectSelector.selectedId;
            }
        }
    }
}
