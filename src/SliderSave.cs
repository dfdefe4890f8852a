/*
 * Saves each slider change under saveId. When Init is called, it restores the stored value after
 * 0.4 s, but only if that key exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class SliderSave : MonoBehaviour
{
    public string saveId = "id";
    public void Init()
    {
        Invoke("SetValue", 0.4f);
        print("slider save loaded");
    }

    void SetValue()
    {

        // With no saved key, the slider keeps its current value.
        if (PlayerPrefs.HasKey(saveId))
        {
            GetComponent<Slider>().value = PlayerPrefs.GetFloat(saveId);
        }
    }

    public void OnSliderValueChanged(float f)
    {
        PlayerPrefs.SetFloat(saveId, f);
    }
}
