/*
 * Animates a transform's height along a curve for a set duration, then raises a finish event; it
 * starts from Play or on enable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class FallCurve : MonoBehaviour
{
    [SerializeField] private bool playOnEnable;
    [SerializeField] private AnimationCurve graph;
    [SerializeField] private float dur;
    [SerializeField] private float scale;
    [SerializeField] private UnityEvent OnFinish;
    [SerializeField] private Transform act;

    public void Play()
    {
        StartCoroutine(Fall());
    }

    private void OnEnable()
    {
        if (playOnEnable)
        {
            Play();
        }
    }

    IEnumerator Fall()
    {
        var t = act == null ? transform : act;
        var xPos = t.localPosition.x;

        // x runs from 0 to 1 in about dur seconds; dur 2 at 60 fps takes roughly 120 frames.
        for (float x = 0; x < 1; x += Time.deltaTime / dur)
        {
            // Keeps the starting x, fixes z at 10 and sets y to the curve value times scale.
            t.localPosition = Vector3.up * graph.Evaluate(x) * scale + Vector3.forward * 10  + Vector3.right * xPos;
            yield return new WaitForEndOfFrame();
        }

        OnFinish?.Invoke();
    }


}
