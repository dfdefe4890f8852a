/*
 * Menu button handlers that load scenes by build index, quit, open a URL, or erase all saved
 * PlayerPrefs.
 */
using UnityEngine;

public class MM : MonoBehaviour
{
    public void DeleteAlProgress()
    {
        PlayerPrefs.DeleteAll();
    }
    public void Play()
    {
        Application.LoadLevel(1);
    }
    public void BackToMM()
    {
        Application.LoadLevel(0);
    }
    public void Exit()
    {
        Application.Quit();
    }
    public void ShowCredits()
    {
        print(Application.levelCount - 1);
        // Credits are the last scene in the build, at index levelCount - 1.
        Application.LoadLevel(Application.levelCount - 1);
    }
    public void OpenLinkInBrowser(string url)
    {
        Application.OpenURL(url);
    }
    public void GoToMM()
    {
        Application.LoadLevel(0);
    }
}
