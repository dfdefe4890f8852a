/*
 * Enlarges this object and its back circle to 1.4 times their size on pointer enter, and restores
 * the sizes captured in Start on exit.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class IfImageBoop : MonoBehaviour
{
    public Transform backCircle;
    
    Vector3 startScale;
    Vector3 backCircleStartScale;
    
    // Start is called before the first frame update
    void Start()
    {
        // Captured once, so repeated OnEnter calls scale from the original size instead of
        // compounding.
        startScale = transform.localScale;
        backCircleStartScale = backCircle.localScale;
    }

    public void OnEnter()
    {
        transform.localScale = startScale * 1.4f;
        backCircle.localScale = backCircleStartScale * 1.4f;
    }

    public void OnExit()
    {
        transform.localScale = startScale;
        backCircle.localScale = backCircleStartScale;
    }
}
