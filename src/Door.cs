/*
 * Opens and closes a door by setting the animator's OpenDoor flag, toggling the button and door
 * colliders, and swapping the sprite. CloseDoor is subscribed to GM's OnStop, so stopping resets
 * the door to closed.
 */
using UnityEngine;

public class Door : MonoBehaviour
{
    [SerializeField] private Animator animator;
    [SerializeField] private BoxCollider2D buttonCollider;
    [SerializeField] private BoxCollider2D doorCollider;
    [SerializeField] private Sprite openDoor;
    [SerializeField] private Sprite closedDoor;
    [SerializeField] private SpriteRenderer doorRend;
    public void OpenDoor()
    {
        animator.SetBool("OpenDoor", true);
        // Both colliders are off while the door is open and back on when it is closed.
        buttonCollider.enabled = false;
        doorCollider.enabled = false;
        doorRend.sprite = openDoor;
    }

    public void CloseDoor()
    {
        animator.SetBool("OpenDoor", false);
        buttonCollider.enabled = true;
        doorCollider.enabled = true;
        doorRend.sprite = closedDoor;
    }
    void Start()
    {
        GM.gM.OnStop += CloseDoor;
    }

    private void OnDestroy()
    {
        GM.gM.OnStop -= CloseDoor;
    }
}
