/*
 * Slides a panel by resizing its sprite height between closedHeight and openHeight while keeping a
 * mask aligned to it. It also chains the time-speed slider's open and close and the step and pause
 * buttons' interactivity. Open and Close first stop every coroutine on this object, so a new
 * request cancels a half-finished slide.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ButtonPlate : MonoBehaviour
{

    [SerializeField] float closedHeight;
    [SerializeField] float openHeight;

    [SerializeField] Transform buttonMask;

    SpriteRenderer sr;

    [SerializeField] TimeSpeedSliderInOut timeSpeedSliderInOut;



    [SerializeField] SpriteButton stepB;
    [SerializeField] SpriteButton pouseB;

    void Start()
    {
        sr = GetComponent<SpriteRenderer>();
    }



    public void Open()
    {
        StopAllCoroutines();
        StartCoroutine(IE_Open());
    }

    IEnumerator IE_Open()
    {
        stepB.interactable = true;
        pouseB.interactable = true;


        // Each step halves the gap to openHeight every 0.03 s. From 1 toward 4 the height goes
        // 2.5, 3.25, 3.63, 3.81, 3.91, 3.95, then stops and is set exactly.
        while (openHeight > sr.size.y + 0.05f)
        {
            sr.size = new Vector2(sr.size.x, Mathf.Lerp(sr.size.y, openHeight, 0.5f));
            // The mask sits at 6 minus the plate height, so it moves down by as much as the plate
            // grows.
            buttonMask.localPosition = new Vector3(buttonMask.localPosition.x, 6 - sr.size.y);
            yield return new WaitForSeconds(0.03f);

        }

        sr.size = new Vector2(sr.size.x, openHeight);
        buttonMask.localPosition = new Vector3(buttonMask.localPosition.x, 6 - sr.size.y);

        StartCoroutine(timeSpeedSliderInOut.IE_Open());


    }

    public void Close()
    {
        StopAllCoroutines();
        StartCoroutine(IE_Close());
    }

    IEnumerator IE_Close()
    {

        stepB.interactable = false;
        pouseB.interactable = false;


        // Closing starts the slider first and waits 0.3 s before shrinking the plate; opening
        // shrinks nothing and starts the slider only after the plate is full size.
        StartCoroutine(timeSpeedSliderInOut.IE_Closed());

        yield return new WaitForSeconds(  0.3f);

        while (closedHeight < sr.size.y - 0.05f)
        {
            sr.size = new Vector2(sr.size.x, Mathf.Lerp(sr.size.y, closedHeight, 0.5f));
            buttonMask.localPosition = new Vector3(buttonMask.localPosition.x, 6 - sr.size.y);
            yield return new WaitForSeconds(0.03f);


        }

        sr.size = new Vector2(sr.size.x, closedHeight);
        buttonMask.localPosition = new Vector3(buttonMask.localPosition.x, 6 - sr.size.y);
    }

}
