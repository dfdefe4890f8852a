/*
 * Right-clicking mirrors the flipper sprite and stops a running play; the normal node hover and
 * pick-up handling then runs.
 */
using UnityEngine;

public class FlipperNode : Node
{
    public SpriteRenderer flipper;
    public override void OnMouseOver()
    {
        
        if (Input.GetMouseButtonDown(1))
        {

            flipper.flipX = !flipper.flipX;
            if (!GM.gM.dontPlay)
            {
                GM.gM.Stop();
            }
        }

        base.OnMouseOver();

    }

   
}
