using UnityEngine;

public class ScreenShaker : MonoBehaviour
{
    float sPow;
    float sTime;

    Vector3 pos;

    public static ScreenShaker screenShaker;

    void Start()
    {
        screenShaker = this;
        pos = transform.localPosition;
    }

    public void ShakeScreen(float pow, float time)
    {
        // Averages with the current power, so repeated shakes stack without growing past the
        // largest one.
        sPow = (sPow + pow) / 2f;
        sTime = time;
    }

    void FixedUpdate()
    {
        if (sPow > 0)
        {
            transform.localPosition = pos + (Vector3)Random.insideUnitCircle * sPow * 2;
            // Power falls by fixedDeltaTime times time per step; a larger time ends the shake
            // sooner, and the position goes back to pos when it ends.
            sPow -= Time.fixedDeltaTime * sTime;
            if (sPow <= 0)
                transform.localPosition = pos;
        }
    }
}
