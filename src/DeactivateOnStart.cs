/*
 * Hides the object on Start unless GM.gM.dontPlay is set.
 */
using UnityEngine;

public class DeactivateOnStart : MonoBehaviour
{
    void Start()
    {
        if (GM.gM.dontPlay == false)
        {
            gameObject.SetActive(false);
        }
    }
}
