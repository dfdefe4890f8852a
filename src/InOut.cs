using System.Collections;
using UnityEngine;

/// <summary>
/// The edit palette: slides in or out the way NodeEditor.ShowHide slides the node editor.
/// </summary>
public class InOut : MonoBehaviour
{
    public float hideX;
    public float showX;

    [SerializeField] bool isShowing;

    public IEnumerator ShowHide()
    {
        float x = isShowing ? hideX : showX;
        while (Mathf.Abs(transform.position.x - x) > 0.05f)
        {
            transform.position = Vector2.Lerp(transform.position, new Vector2(x, transform.position.y), 0.3f);
            yield return new WaitForSeconds(0.02f);
        }
        transform.position = new Vector3(x, transform.position.y, 0);
        isShowing = !isShowing;
    }
}
