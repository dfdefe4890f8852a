/*
 * Keeps a ScrollRect drifting upward: whenever its speed is scrollSpeed or less, velocity is reset
 * to scrollSpeed straight up. Faster drags are left alone.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoScroll : MonoBehaviour
{
    [SerializeField] float scrollSpeed = 0.2f;
    ScrollRect sr;

    private void Start()
    {
        sr = GetComponent<ScrollRect>();
    }

    private void Update()
    {
        if(sr.velocity.magnitude <= scrollSpeed)
        {
            sr.velocity = Vector2.up * scrollSpeed;
        }
    }


}
