using UnityEngine;

/// <summary>
/// The map player: walks smoothly to the last position it was sent to.
/// </summary>
public class LerpTo : MonoBehaviour
{
    [SerializeField] float speed = 5;

    Vector3 target;

    void Awake()
    {
        target = transform.position;
    }

    public void GoTo(Vector3 position)
    {
        target = new Vector3(position.x, position.y, transform.position.z);
    }

    void Update()
    {
        transform.position = Vector3.Lerp(transform.position, target, speed * Time.deltaTime);
    }
}
