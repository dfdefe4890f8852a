/*
 * Sets the slider to exactly 1 when a value falls within 0.2 of it, so 0.85 becomes 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class SnapSliderTo1 : MonoBehaviour
{
    public void act(float f)
    {
        if (Mathf.Abs(f - 1) < 0.2f)
        {
            GetComponent<Slider>().value = 1;
        }
    }
}
