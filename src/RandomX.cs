/*
 * On Start, shifts the object right by a random whole number from 0 to maxDis minus 1, which is 0
 * to 4 by default.
 */
using UnityEngine;

public class RandomX : MonoBehaviour
{
    void Start()
    {
        transform.position += (Vector3.right * Random.Range(0, maxDis));
    }

    [SerializeField] int maxDis = 5;

}
