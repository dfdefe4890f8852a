/*
 * Scales a target along the graph curve for dur seconds, times scale and a rest size. The target
 * is toPop, or this transform when none is set. With returnToSize, the target snaps back to rest
 * size at the end. For example, a curve value of 1.2, scale 1 and rest size 2 give 2.4.
 * PlayOnAwake also adds a spin along rotGraph, but Play only scales.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SmartPop : MonoBehaviour
{
    [SerializeField] AnimationCurve graph;
    [SerializeField] AnimationCurve rotGraph;
    public float dur;
    public float scale;
    [SerializeField] bool returnToSize = true;

    [SerializeField] bool PlayOnAwake;

    public Transform toPop;

    public bool isPoping;

    /// <summary>
    /// Only the x component is used, so pops always scale uniformly.
    /// </summary>
    [SerializeField] float startSize;
    public bool disableColliderOnPop;
    void Awake()
    {
        // With no toPop, size is captured once here. With toPop it is re-read at each pop that
        // starts while none runs.
        if (toPop == null)
        {

            startSize = transform.localScale.x;
        }

    }

    void Start()
    {
        if (PlayOnAwake)
        {
            StartCoroutine(Pop());
            StartCoroutine(RotationPop());
        }
    }
    public void Play()
    {
        StartCoroutine(Pop());

    }

    IEnumerator Pop()
    {
        // A pop started while another runs keeps its rest size, not the enlarged scale.
        bool wasPoping = isPoping;
        isPoping = true;

        Transform poptar = toPop == null ? transform : toPop;

        if (toPop != null && !wasPoping)
        {
            startSize = toPop.localScale.x;
        }

        // Only a 3D Collider is switched off; a Collider2D is left alone.
        if (disableColliderOnPop)
        {
            if (GetComponent<Collider>())
            {
                GetComponent<Collider>().enabled = false;

            }
        }


        float x = 0;
        while (x < 1)
        {


            poptar.localScale = Vector3.one * graph.Evaluate(x) * scale * startSize;

            yield return new WaitForEndOfFrame();
            // x grows after the wait, so the first frame samples the curve at 0.
            x += Time.deltaTime / dur;
        }

        if (returnToSize)
        {
            poptar.localScale = Vector3.one * startSize;
        }
        isPoping = false;
        if (disableColliderOnPop)
        {
            if (GetComponent<Collider>())
            {
                GetComponent<Collider>().enabled = true;

            }
        }
    }
    IEnumerator RotationPop()
    {
        float x = 0;
        while (x < 1)
        {


            // Spins this transform, not toPop. A constant curve value of 1 adds 360 degrees per
            // second while the spin lasts.
            transform.Rotate(new Vector3(0, 0, rotGraph.Evaluate(x) * Time.deltaTime * 360));

            yield return new WaitForEndOfFrame();
            x += Time.deltaTime / dur;
        }

    }

}
