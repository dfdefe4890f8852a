/*
 * Keeps a static reference to the cursor object and moves it each frame to the mouse's world
 * position, with z dropped to 0 by the Vector2 cast.
 */
using UnityEngine;

public class Cursor : MonoBehaviour
{
    public static Cursor cursor;

    private void Awake()
    {
        cursor = this;
    }
    void Update()
    {
        transform.position = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }
}
