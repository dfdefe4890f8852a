/*
 * Drops the object from 100 units above to its placed position, then releases t and rises 20
 * units.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RopeC : MonoBehaviour
{
    public Transform t;

    Vector3 startPos;
    void Awake()
    {
        startPos = transform.position;
        // Starts the object off-screen above its resting spot.
        transform.position += Vector3.up * 100;
    }
    void Start()
    {
        StartCoroutine(DropThenRise());
    }


    IEnumerator DropThenRise()
    {
        yield return new WaitForEndOfFrame();

        // A random wait of up to one second staggers drops among instances.
        yield return new WaitForSeconds(UnityEngine.Random.value);
        while (Vector2.Distance(transform.position, startPos) > 0.01f)
        {
            yield return new WaitForFixedUpdate();
            // Each physics step covers 10% of the remaining gap. Assigning the Vector2 result sets
            // z to 0.
            transform.position = Vector2.Lerp(transform.position, startPos, 0.1f);
        }
        transform.position = startPos;
        // Detaching t leaves it in place while this object rises away.
        t.SetParent(null);
        while (Vector2.Distance(transform.position, startPos + Vector3.up * 20) > 1f)
        {
            yield return new WaitForFixedUpdate();
            transform.position = Vector2.Lerp(transform.position, startPos + Vector3.up * 20, 0.1f);
        }
    }
}
