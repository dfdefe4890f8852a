/*
 * Sets the static edit-mode flag, then starts the show/hide animations of the main node editor and
 * of io.
 */
using UnityEngine;
public class SendBox : MonoBehaviour
{
    public static bool isEditMode = false;

    public InOut io;

    public void UpdateEditMode(bool b)
    {
        isEditMode = b;

        StartCoroutine(NodeEditor.mainNodeEditor.ShowHide());
        StartCoroutine(io.ShowHide());
    }
}
