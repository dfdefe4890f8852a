/*
 * Turns the object to a random angle about z when it starts.
 */
using UnityEngine;

public class RandomRot : MonoBehaviour
{
    void Start()
    {
        transform.Rotate(0, 0, UnityEngine.Random.Range(0f, 360f));
    }


}
