/*
 * Saves the toggle as 1 or 0 under saveId. When Init is called, it restores the value after 0.4 s;
 * a missing key reads as 0, which means off.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleSave : MonoBehaviour
{
    public string saveId = "id";
    public void Init()
    {
        Invoke("SetValue", 0.4f);
        print("slider save loaded");
    }

    void SetValue()
    {
        GetComponent<Toggle>().isOn = PlayerPrefs.GetInt(saveId) == 1;
        print(PlayerPrefs.GetInt(saveId));
       
    }

    public void OnToggleValueChanged(bool b)
    {
        PlayerPrefs.SetInt(saveId, b ? 1 : 0);
    }
}
