/*
 * Each time the object is enabled, replays its current text through Helpers.SmoothWrite.
 */
using UnityEngine;
using TMPro;

public class TextWriter : MonoBehaviour
{
    void OnEnable()
    {
        Helpers.SmoothWrite(GetComponent<TextMeshProUGUI>(), GetComponent<TextMeshProUGUI>().text);
    }

}
