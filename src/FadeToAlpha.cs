/*
 * Each time it is enabled, drops the sprite's alpha to zero and eases it back to the alpha it had
 * when enabled. It moves 10% of the gap every 0.02 seconds until within 0.01.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FadeToAlpha : MonoBehaviour
{
    float a;
    SpriteRenderer sr;
    private void OnEnable()
    {
        sr = GetComponent<SpriteRenderer>();
        a = sr.color.a;
        StartCoroutine(FadeIn());
    }

    IEnumerator FadeIn()
    {
        sr.color = new Color(sr.color.r, sr.color.g, sr.color.b,0);
        while (Mathf.Abs(sr.color.a - a) > 0.01f)
        {
            sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, Mathf.Lerp(sr.color.a, a, 0.1f));
            yield return new WaitForSeconds(0.02f);
        }
    }

}
