/*
 * A button for sprites, driven by mouse events on its collider. While interactable is false, every
 * handler returns at once. It fires OnClick and a press sound, sets GM.mouseIsOnUI while hovered,
 * and enlarges gra, or this transform, on hover.
 */
using UnityEngine;
using UnityEngine.Events;

public class SpriteButton : MonoBehaviour
{
    public bool interactable = true;
    public UnityEvent OnClick;

    public UnityEvent OnHover;

    [SerializeField] bool boop = true;
    [SerializeField] float boopSize = 1.1f;
    [SerializeField] bool makeSoundOnPress = true;

    [SerializeField] Transform gra;

    void OnMouseDown()
    {
        if (!interactable) { return; }
        OnClick.Invoke();
        print("Click");



        if (boop)
        {
            (gra == null ? transform : gra).localScale = Vector3.one;
        }

        if (makeSoundOnPress)
        {
            AudioManager.PlayClip("ButtonPress");
        }
    }

    void OnMouseOver()
    {

        if (!interactable) { return; }

        // OnMouseOver runs every frame while hovered, so OnHover fires every frame.
        GM.mouseIsOnUI = true;
        OnHover.Invoke();
    }

    void OnMouseExit()
    {

        if (!interactable) { return; }
        GM.mouseIsOnUI = false;
        if (boop)
        {
            (gra == null ? transform : gra).localScale = Vector3.one;
        }
    }

    void OnMouseEnter()
    {
        if (!interactable) { return; }
        if (boop)
        {
            Transform graphic = gra == null ? transform : gra;
            // Multiplies the current scale, so 1 becomes 1.1. OnMouseExit resets it to exactly
            // one.
            graphic.localScale *= boopSize;
        }

    }

}
