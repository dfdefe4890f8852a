/*
 * Handlers for a settings menu: resolution from a slider over fixed 16:9 widths (applied once the
 * mouse is released), master volume, music volume and fullscreen.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Settings : MonoBehaviour
{
    [SerializeField]
    TextMeshProUGUI resText;
    public static AudioSource musicSource;

    Vector2 res;

    bool isWaitingForRelease;

    /// <summary>
    /// The slider value is cast to an index into this array, which has indexes 0 to 5.
    /// </summary>
    float[] commonResXs = new float[] { 1024, 1280, 1366, 1600, 1920, 2560 };

    public void OnResSliderChanged(float f)
    {
        if (!gameObject.activeInHierarchy)
            return;
        // Height is the width divided by 16/9 and rounded: 1366 gives 768.375, shown as 768, and
        // 1920 gives 1080. The text shows height, then width.
        resText.text = Mathf.Round(commonResXs[(int)f] / (16f / 9f)) + "/" + commonResXs[(int)f];
        res = new Vector2(commonResXs[(int)f], Mathf.Round(commonResXs[(int)f] / (16f / 9f)));
        // Only one waiting coroutine exists at a time. Dragging updates res many times, but
        // SetResolution runs once, after the button is released.
        if (!isWaitingForRelease)
            StartCoroutine(UpdateResOnMouseUp());
    }

    public void UpdateRes()
    {
        print("Setting Res To: " + res);
        Screen.SetResolution((int)res.x, (int)res.y, Screen.fullScreen);
    }

    public void SetVolume(float f)
    {
        AudioListener.volume = f;
    }

    public void SetMusicVolume(float f)
    {
        if (musicSource == null)
        {
            // The music source is found once through its SetThisAsMusic component and kept in a
            // static field for later calls.
            musicSource = FindObjectOfType<SetThisAsMusic>().GetComponent<AudioSource>();
        }
        musicSource.volume = f;
    }

    public void SetFullScreen(bool b)
    {
        Screen.fullScreen = b;
    }

    IEnumerator UpdateResOnMouseUp()
    {
        isWaitingForRelease = true;
        while (Input.GetMouseButton(0))
        {
            yield return new WaitForEndOfFrame();
        }
        UpdateRes();
        isWaitingForRelease = false;
    }
}
