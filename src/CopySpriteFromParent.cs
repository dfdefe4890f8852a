/*
 * On Start, copies the parent's sprite onto this object's SpriteRenderer and, when one is present,
 * onto its SpriteMask.
 */
using UnityEngine;

public class CopySpriteFromParent : MonoBehaviour
{
    void Start()
    {
        GetComponent<SpriteRenderer>().sprite = transform.parent.GetComponent<SpriteRenderer>().sprite;
        if (GetComponent<SpriteMask>())
        {
            GetComponent<SpriteMask>().sprite = transform.parent.GetComponent<SpriteRenderer>().sprite;
        }
    }
}
