/*
 * Does nothing when attached, since both its Start and Update are empty.
 */
using UnityEngine;

public class CopyPos : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
