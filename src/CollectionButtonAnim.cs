/*
 * Bobs an object up and down on a sine wave and sways its rotation, shrinking a shadow as it
 * rises. A coroutine updates this about every 0.06 seconds for as long as the object runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CollectionButtonAnim : MonoBehaviour
{
    [SerializeField] private float floatSpeed = 1;
    [SerializeField] private float floatDis = 0.3f;
    [SerializeField] private float wavePosSpeed = 0.3f;
    [SerializeField] private float shadowScale = 1;
    [SerializeField] private float shadowSize = 0.8f;
    [SerializeField] private Transform shadow;
    void Start()
    {
        StartCoroutine(DoAnim());
    }

    IEnumerator DoAnim() 
    {
        Vector3 startLocalPos = transform.localPosition;
        // The int overload of Random.Range excludes the max, so this is 0 or 1.
        float randOffset = Random.Range(0, 2);
        float randOffsetRot = Random.Range(0.0f, 0.5f);
        while (true) 
        {
            yield return new WaitForSeconds(0.06f);
            // Adding world x+y scaled by wavePosSpeed shifts the phase of neighbouring objects, so
            // a group moves as a wave.
            float rise = Mathf.Sin(randOffset + Time.timeSinceLevelLoad * floatSpeed+(transform.position.x+transform.position.y)*wavePosSpeed) * floatDis;
            transform.localPosition = startLocalPos + Vector3.up * rise;
            // The shadow scale falls as rise grows; with shadowSize 0.8, shadowScale 1 and rise
            // 0.3, it becomes 0.5.
            shadow.transform.localScale = (Vector3.one * shadowSize) - (Vector3.one * rise * shadowScale);
            transform.rotation = Quaternion.Euler(0,0,randOffsetRot + 0.2f * Mathf.Sin(Time.timeSinceLevelLoad*1.3f+(transform.position.x + transform.position.y) * wavePosSpeed));
        }
    }
}
