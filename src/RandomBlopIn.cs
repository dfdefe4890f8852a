/*
 * Makes every instance grow in from zero scale, one after another. Each instance registers in
 * Awake, and the last to wake becomes the manager. Only the manager runs the sequence.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RandomBlopIn : MonoBehaviour
{
    [SerializeField] float duration = 0.5f;
    public static List<RandomBlopIn> all = new List<RandomBlopIn>();
    [SerializeField] AnimationCurve blopCurve;
    Vector3 startSize = Vector3.one;

    public static RandomBlopIn blopManager;
    void Awake()
    {
        all.Add(this);
        blopManager = this;
        transform.localScale = Vector3.zero;
    }

    void Start()
    {
        if (blopManager == this)
        {
            StartCoroutine(RunAllBlops());
        }
    }

    IEnumerator RunAllBlops()
    {
        foreach (RandomBlopIn rbi in all)
        {

            if (rbi != null)
            {
                // The coroutine runs on the manager but scales rbi's transform. Starting each one
                // 0.1 s after the last makes the blops appear in list order.
                StartCoroutine(rbi.RunBlop());

                yield return new WaitForSeconds(0.1f);
            }
        }

    }


    public IEnumerator RunBlop()
    {
        float x = 0;
        while (x < 1)
        {

            // x goes from 0 to 1 over duration seconds, which is about 30 frames for 0.5 s at 60
            // fps.
            transform.localScale = Vector3.one * blopCurve.Evaluate(x);
            x += Time.deltaTime / duration;

            yield return new WaitForEndOfFrame();
        }

        transform.localScale = startSize;
    }
}
