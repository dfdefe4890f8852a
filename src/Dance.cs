/*
 * Wobbles the object's z rotation by up to 10 degrees with a two-second period in a coroutine.
 * When StopDance sets the flag, the loop ends and the rotation resets to zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Dance : MonoBehaviour
{
    bool stopDance; 
    public void StartDance()
    {
        stopDance = false;
        StartCoroutine(IE_Dance());
    }

    public void StopDance()
    {
        stopDance = true;
    }

    IEnumerator IE_Dance()
    {
        while (stopDance == false)
        {
            transform.rotation = Quaternion.Euler(0, 0, Mathf.Sin(Time.timeSinceLevelLoad * Mathf.PI) * 10);
            yield return new WaitForEndOfFrame();
        }
        transform.rotation = Quaternion.Euler(0, 0, 0);
    }
}
