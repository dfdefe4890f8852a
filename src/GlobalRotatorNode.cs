/*
 * Turns every registered rotator node a quarter turn, by -90 degrees when the flipper is flipped
 * and +90 otherwise, and notifies each one. It then spins the flipper through spinCurve while the
 * brain stays busy.
 */
using System.Collections;
using UnityEngine;

public class GlobalRotatorNode : FlipperNode
{
    [SerializeField] AnimationCurve spinCurve;

    public override void Run()
    {
        brain.isBussy = true;

        foreach (var item in RotatorNode.all)
        {
            item.rotator.transform.Rotate(new Vector3(0, 0, flipper.flipX ? -90 : 90));
            item.InvokeOnRot();
        }
        
        StartCoroutine(SpinFX());

        base.Run();
    }
    
    IEnumerator SpinFX()
    {
        brain.GetComponent<Animator>().SetBool("Spin", true);
        
        // Flipped, x runs the curve backward from 1 to 0; unflipped, it runs from 0 to 1. Either
        // way the spin lasts about one second.
        float x = flipper.flipX ? 1 : 0;

        AudioManager.PlayClip("SpindleSpin");
        
        while (x <= 1f && x >= 0f)
        {
            flipper.transform.rotation = Quaternion.Euler(0, 0, spinCurve.Evaluate(x) * 360);
            yield return new WaitForEndOfFrame();
            x += flipper.flipX ? -Time.deltaTime : Time.deltaTime;
        }
        
        brain.isBussy = false;
        brain.GetComponent<Animator>().SetBool("Spin", false);
    }
}
