/*
 * Starts the current animation state at a random point and a random speed of 0.9 to 1.1, so
 * identical copies fall out of step.
 */
using UnityEngine;

public class AnimationRandFrame : MonoBehaviour
{
    private void Start()
    {

        Animator anim = GetComponent<Animator>();
        float rand =  Random.Range(0,anim.GetCurrentAnimatorStateInfo(0).length);

        anim.Play(anim.GetCurrentAnimatorStateInfo(0).fullPathHash , 0 , rand / anim.GetCurrentAnimatorStateInfo(0).length);

        anim.speed = Random.Range(0.9f, 1.1f);
    }
}
