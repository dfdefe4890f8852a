/*
 * Three seconds after start, moves the object under the level copy, raises it 1000 units and turns
 * this script off.
 */
using UnityEngine;

public class PhaseBlock : MonoBehaviour
{
    void Start()
    {
        Invoke("MoveToLevelCopy", 3);
    }
    void MoveToLevelCopy()
    {
        transform.SetParent(GM.gM.levelCopy.transform);
        transform.position += Vector3.up * 1000;
        enabled = false;
    }
}
