/*
 * Cycles the material on a list of renderers through an array of materials, either when called or
 * when the right mouse button is released over the object.
 */
using System.Collections.Generic;
using UnityEngine;

public class ColorChange : MonoBehaviour
{
    public List<Renderer> toColor = new List<Renderer>();
    [SerializeField] Material[] hueShifters;
    int indx;
    [SerializeField] bool changeOnRightClick;
    public void ChangeColor()
    {

        // Advances and wraps the index, so the first change uses element 1, not 0.
        indx = ++indx % hueShifters.Length;
        for (int i = 0; i < toColor.Count; i++)
        {
            // Destroyed renderers compare equal to null and are pruned in place; this inner loop
            // handles several in a row at the same index.
            while (i < toColor.Count && toColor[i] == null)
            {
                toColor.Remove(toColor[i]);
            }
            if (i >= toColor.Count)
            {
                break;
            }
            toColor[i].material = hueShifters[indx];
        }
    }

    private void OnMouseOver()
    {
        if (changeOnRightClick && Input.GetMouseButtonUp(1))
        {
            ChangeColor();
        }
    }
}
