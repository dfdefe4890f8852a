/*
 * Extension helpers that run timed work as coroutines. Plain enumerators and delayed actions run
 * on GM.gM, so their lifetime is tied to that object and not to the caller. The typing and fading
 * effects run on the text component itself. An array index range check is also included.
 */
using System.Collections.Generic;
using System;
using System.Collections;
using TMPro;
using UnityEngine.UI;
using UnityEngine;

public static class Helpers
{
    public static void PlayByGM(this IEnumerator ie)
    {
        GM.gM.StartCoroutine(ie);
    }

    public static bool IsIndxInRange(this Array arr, int indx)
    {
        // Valid indexes run from 0 to Length - 1. For a 3-element array, both 3 and -1 return
        // false.
        if(indx >= arr.Length || indx < 0)
        {
            return false;
        }
        return true;
    }

    public static void RunDelay(this Action a, float delay)
    {
        // Del waits for the delay in scaled seconds, then calls the action once.
        PlayByGM(Del(delay, a));
    }
    static IEnumerator Del(float delay, Action a)
    {
        yield return new WaitForSeconds(delay);
        a();
    }

    /// <summary>
    /// Restores full alpha first so text left faded by FadeToBlank becomes visible again.
    /// </summary>
    public static void SmoothWrite(this TextMeshProUGUI textMesh, string text)
    {
        textMesh.color = new Color(textMesh.color.r, textMesh.color.g, textMesh.color.b, 1);
        // The coroutine runs on the text's own component, so deactivating that text's object stops
        // the typing.
        textMesh.StartCoroutine(Write(text, textMesh));
    }
    static IEnumerator Write(string text, TextMeshProUGUI textMesh)
    {
        // Characters are taken from the front one per step, about 0.0666 s apart, each with a tick
        // sound. A 15-character string takes about one second.
        var chars = new List<char>();
        chars.AddRange(text.ToCharArray());
        textMesh.text = "";
        while (chars.Count > 0)
        {
            AudioManager.PlayClip("TextTick", 0.68f, 1.3f, 0.3f);
            textMesh.text = textMesh.text + chars[0].ToString();
            chars.RemoveAt(0);
            yield return new WaitForSeconds(0.0666f);
        }
    }

    public static void FadeToBlank(this TextMeshProUGUI textMesh)
    {
        textMesh.StartCoroutine(FadeOutText(textMesh));
    }
    static IEnumerator FadeOutText(TextMeshProUGUI textMesh)
    {
        while(textMesh.color.a > 0.01f)
        {
            // Alpha drops by Time.deltaTime each frame, so fading from full alpha takes about one
            // second.
            textMesh.color = new Color(textMesh.color.r, textMesh.color.g, textMesh.color.b, Mathf.Max(textMesh.color.a - Time.deltaTime));
            yield return new WaitForEndOfFrame();
        }
        // Once the text is nearly transparent it is cleared and alpha is set back to 1, ready for
        // the next write.
        textMesh.text = "";
        textMesh.color = new Color(textMesh.color.r, textMesh.color.g, textMesh.color.b, 1);
    }
}
