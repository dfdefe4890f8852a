/*
 * Coroutines that slide a panel along x. IE_Open activates the panel and moves right toward openX;
 * IE_Closed moves left toward closedX and then deactivates it. Each 0.03 s step halves the
 * remaining distance. For example, going from 0 to 4 takes 7 steps and stops at 3.97, which is
 * then snapped to 4.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TimeSpeedSliderInOut : MonoBehaviour
{
    [SerializeField] float closedX;
    [SerializeField] float openX;

    /// <summary>
    /// The object may be inactive here, so a MonoBehaviour on an active object has to run this
    /// coroutine.
    /// </summary>
    public IEnumerator IE_Open()
    {
        gameObject.SetActive(true);

        while (openX > transform.localPosition.x + 0.05f)
        {
            transform.localPosition = new Vector2(Mathf.Lerp(transform.localPosition.x, openX, 0.5f), transform.localPosition.y);
            yield return new WaitForSeconds(0.03f);
        }

        // The final snap also sets z to 0.
        transform.localPosition = new Vector3(openX, transform.localPosition.y, 0);
    }

    public IEnumerator IE_Closed()
    {
        while (closedX < transform.localPosition.x - 0.05f)
        {
            transform.localPosition = new Vector2(Mathf.Lerp(transform.localPosition.x, closedX, 0.5f), transform.localPosition.y);
            yield return new WaitForSeconds(0.03f);
        }
        transform.localPosition = new Vector3(closedX, transform.localPosition.y, 0);
        gameObject.SetActive(false);
    }
}
