/*
 * Reparents the object to its grandparent once, when it starts.
 */
using UnityEngine;

public class OutOfParent : MonoBehaviour
{
    void Start()
    {
        transform.SetParent(transform.parent.parent);
    }

}
