/*
 * Swaps the SpriteRenderer between two sprites on each FlipSprites call; the first call shows
 * sprite2.
 */
using UnityEngine;

public class FlipSprite : MonoBehaviour
{
    [SerializeField] private Sprite sprite1;
    [SerializeField] private Sprite sprite2;
    bool is1 = true;

    public void FlipSprites()
    {
        is1 = !is1;
        GetComponent<SpriteRenderer>().sprite = is1 ? sprite1 : sprite2;
    }

}
