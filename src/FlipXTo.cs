/*
 * Mirrors the sprite each frame so it faces the target transform, or the cursor when no target is
 * set; flipX is on when the target lies to the left.
 */
using UnityEngine;

public class FlipXTo : MonoBehaviour
{
    public Transform t;

    void Update()
    {
        if (t != null)
        {
            GetComponent<SpriteRenderer>().flipX = (t.position.x < transform.position.x);
        }
        else
        {
            GetComponent<SpriteRenderer>().flipX = (Cursor.cursor.transform.position.x < transform.position.x);
        }
    }
}
