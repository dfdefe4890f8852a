/*
 * Each physics tick after delay has passed divides the sprite's alpha by speed. With speed above 1
 * the sprite fades and its object is destroyed once alpha falls below 0.005. Below 1 it brightens
 * until alpha exceeds max.
 */
using UnityEngine;

public class AlphaDown : MonoBehaviour
{
    SpriteRenderer sr;

    public float speed = 1.1f;
    [SerializeField] float min = 0.005f;
    [SerializeField] float max = 1;

    public float delay;

    [SerializeField] bool doScreenShake;

    float timer;

    void Start()
    {
        sr = GetComponent<SpriteRenderer>();

        if (doScreenShake)
        {
            ScreenShaker.screenShaker.ShakeScreen(0.04f, 0.065f);
        }
    }

    private void FixedUpdate()
    {
        timer += Time.fixedDeltaTime;

        if (sr.color.a > max && speed < 1)
        {
            return;
        }
        if(timer > delay)
        {
            // With speed 1.1, alpha 1 becomes about 0.909, then 0.826.
            sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, sr.color.a / speed);
        }

        if (sr.color.a < 0.005 && speed > 1)
        {
            Destroy(this.gameObject);

        }
    }
}
