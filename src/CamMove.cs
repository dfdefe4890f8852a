/*
 * Scrolls the camera sideways while the mouse sits near a screen edge and tilts it vertically with
 * the mouse height. Update moves a target position, and FixedUpdate eases the camera toward it;
 * the static moveCam flag pauses both.
 */
using UnityEngine;

public class CamMove : MonoBehaviour
{
    public static bool moveCam = true;
    public Vector3 targetPos;
    [SerializeField] private float perEdge = 0.9f;
    [SerializeField] private float speed = 1;
    [SerializeField] private float upDownDis = 6;

    /// <summary>
    /// Grows by elapsed time while the mouse stays in an edge zone and drops back to 1 when it
    /// leaves, so scrolling speeds up the longer it is held.
    /// </summary>
    private float acc = 1;
    [SerializeField] private float minx;
    [SerializeField] private float maxx;
    private void Awake()
    {
        targetPos = transform.position;
    }
    void Update()
    {
        if (moveCam == false)
        {
            return;
        }  
        if (new Rect(Vector2.zero,new Vector2(Screen.width , Screen.height)).Contains(Input.mousePosition) == false)
        {
            return;
        }
        // With perEdge 0.9 on a 1000-pixel screen, the right zone starts past x 900. The 13th
        // power of x/width keeps speed low near the zone's start (0.9^13 is about 0.25) and
        // highest at the edge.
        if (Input.mousePosition.x>(int)(Screen.width* perEdge))
        {
            targetPos += Vector3.right * Time.deltaTime * speed * acc * Mathf.Pow(Input.mousePosition.x / Screen.width, 13);
            acc += Time.deltaTime;
        }
        else if (Input.mousePosition.x < (int)(Screen.width * (1 - perEdge)))
        {
            targetPos += Vector3.left * Time.deltaTime * speed * acc * Mathf.Pow((Screen.width - Input.mousePosition.x) / Screen.width, 13);
            acc += Time.deltaTime;
        }
        else
        {
            acc = 1;
        }
        // Only x accumulates. y is rebuilt each frame, mapping mouse height from -upDownDis/2 at
        // the bottom to +upDownDis/2 at the top, and z is fixed at -10.
        targetPos = new Vector3(Mathf.Clamp(targetPos.x, minx, maxx), (Input.mousePosition.y / Screen.height - 0.5f) * upDownDis, -10);
    }
    private void FixedUpdate()
    {
        if (moveCam == false)
        {
            return;
        }
        // Moving 30% of the remaining distance each physics step gives an eased follow.
        transform.position = Vector3.Lerp(transform.position, targetPos, 0.3f);
    }
}
