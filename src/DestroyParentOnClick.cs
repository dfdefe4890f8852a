/*
 * Destroys the parent object when a mouse press that started on this object's collider is
 * released.
 */
using UnityEngine;

public class DestroyParentOnClick : MonoBehaviour
{
    private void OnMouseUp()
    {
        Destroy(transform.parent.gameObject);
    }

}
