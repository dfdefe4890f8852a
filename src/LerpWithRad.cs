/*
 * Makes this object trail a target, easing each physics step toward a point rad units short of it.
 * As a key, it also pulls the main camera toward itself. Once within one unit of the target, it
 * swaps the target's sprite to the open lock, pops it, raises OnKeyUnlock, and after 0.7 seconds
 * hands camera control back. During the first half second of a level the key snaps onto its
 * target, so a lock reached at load opens without the sound.
 */
using System;
using UnityEngine;

public class LerpWithRad : MonoBehaviour
{
    [SerializeField] float rad;
    [SerializeField] float factor;
    [SerializeField] Transform follow;

    [SerializeField] bool isKey;
    [SerializeField] Sprite openLockSprite;

    bool keyUnlocked;

    public static event Action OnKeyUnlock;
    
    bool stopKey;
    
    void FixedUpdate()
    {
        // MoveTowards from the target toward this object by rad gives a point rad away from the
        // target, or this object's own position if it is closer. factor sets the share of the gap
        // closed per step.
        transform.position = Vector3.Lerp(transform.position,
            Vector3.MoveTowards(follow.position, transform.position, rad), factor);

        if (isKey)
        {
            if (stopKey)
                return;
            
            CamMove.moveCam = false;
            
            // The Vector2 cast drops z, and adding back*10 puts the camera at z -10 while it
            // follows in x and y.
            Camera.main.transform.position = (Vector3)Vector2.Lerp(Camera.main.transform.position,
                transform.position, 0.05f) + Vector3.back * 10;

            if (Time.timeSinceLevelLoad < 0.5f)
                transform.position = follow.position;

            if (Vector2.Distance(transform.position, follow.position) < 1f && !keyUnlocked)
            {
                follow.GetComponent<SpriteRenderer>().sprite = openLockSprite;
                follow.GetComponent<SmartPop>().Play();
                
                if (Time.timeSinceLevelLoad > 0.5f)
                    AudioManager.PlayClip("MapLockOpen");

                OnKeyUnlock?.Invoke();

                Invoke(nameof(HandBackCamera), 0.7f);
                // Set after the unlock, so the open-lock sequence runs only once per key.
                keyUnlocked = true;
            }
        }
    }

    void DestroyMe()
    {
        Destroy(gameObject);
    }

    void HandBackCamera()
    {
        // After the first 1.5 seconds of the level, CamMove keeps the position the key left the
        // camera at.
        if (Time.timeSinceLevelLoad > 1.5f)
            FindObjectOfType<CamMove>().targetPos = Camera.main.transform.position;
        CamMove.moveCam = true;    
        // Ends all key handling for this object, including camera following.
        stopKey = true;
    }
}
