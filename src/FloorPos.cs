/*
 * On Start, snaps the object to the centre of its grid cell and sets z to 0; for example, x 2.7
 * becomes 2.5.
 */
using UnityEngine;

public class FloorPos : MonoBehaviour
{
    void Start()
    {
        transform.position = new Vector3(Mathf.Floor(transform.position.x)+0.5f, Mathf.Floor(transform.position.y)+0.5f, 0);
    }

}
