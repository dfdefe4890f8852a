/*
 * Copies the SpriteBox's sprite onto the required SpriteRenderer each time
 * UpdateSpriteFromSpriteBox is called.
 */
using UnityEngine;

[RequireComponent (typeof (SpriteRenderer))]
public class SpriteBoxSetter : MonoBehaviour
{

  public SpriteBox spriteBox;
    public bool isActive;
    public void UpdateSpriteFromSpriteBox()
    {
            GetComponent<SpriteRenderer>().sprite = spriteBox.sprite;
    }

    
}
