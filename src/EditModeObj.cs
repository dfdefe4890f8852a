/*
 * Lets level objects be dragged on a grid while SendBox.isEditMode is on. A click starts a
 * coroutine that follows the cursor while the left button is held. Holding the right button clones
 * the object, and the middle button deletes it. On release, the object snaps into place and GM's
 * level copy is rebuilt. When isPallet is set, a copy stays under the original parent and this
 * object moves into the level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EditModeObj : MonoBehaviour
{
    [SerializeField] bool isPallet;
    /// <summary>
    /// Set while the right button is held, so holding it clones only once per press.
    /// </summary>
    bool instantiated = false;
    private void OnMouseDown()
    {
        if (SendBox.isEditMode)
        {
            StartCoroutine(DoSmoothSnap(transform));
            if (isPallet)
            {
                // Cloned before isPallet is cleared, so the copy stays a pallet item under the old
                // parent while this object becomes part of the level.
                GameObject newObj = Instantiate(gameObject, transform.position, Quaternion.identity);        
                newObj.transform.SetParent(transform.parent);
                transform.SetParent(GM.gM.level.transform);
                isPallet = false;
                
            }
        }
    }
    public IEnumerator DoSmoothSnap(Transform _transform)
    {
        
        while (Input.GetMouseButton(0))
        {
            yield return new WaitForSeconds(0.02f);
            if (_transform == null)
            {
                yield break;
            }
            if (Input.GetMouseButton(1))
            {
                if (instantiated == false)
                {
                    // The cursor is shifted down half a unit, passed through NodeEditor.RoundVec2
                    // and shifted back up, the same snap used for the drag and the drop.
                    Instantiate(gameObject, NodeEditor.RoundVec2(Cursor.cursor.transform.position - Vector3.one / 2) + Vector2.one/2, Quaternion.identity).transform.SetParent(transform.parent);
                }
                instantiated = true;
            }
            else
            {
                print(6);
                instantiated = false;
            }

            if (Input.GetMouseButton(2))
            {
                Destroy(gameObject);
                // This coroutine ends with the object, so the level snapshot is rebuilt once it is gone.
                Helpers.RunDelay(GM.gM.CreateNewLevelCopy, 0);
            }
            // Moving half the remaining distance every 0.02 seconds trails the cursor smoothly;
            // the exact snap is applied once the button is released.
            _transform.position = Vector2.Lerp(_transform.position, NodeEditor.RoundVec2(Cursor.cursor.transform.position - Vector3.one / 2) + Vector2.one / 2, 0.5f);
        }
        _transform.position = NodeEditor.RoundVec2(Cursor.cursor.transform.position - Vector3.one / 2) + Vector2.one / 2;
        if (GetComponent<Brain>())
        {
            // An object with a Brain stores its dropped position as the first entry of GM's
            // playersPoss.
            GM.gM.playersPoss[0] = _transform.position;
        }
        
        GM.gM.CreateNewLevelCopy();
    }
}
