/*
 * Drags the camera with the mouse and moves every player by the same offset. Play is paused during
 * the drag and the earlier pause state comes back on release. OnMouseDown records the mouse,
 * camera and player start points, and Update offsets from them while the static IsMouse flag is
 * set.
 */
using UnityEngine;

public class CamController : MonoBehaviour
{
    [SerializeField] Vector2 ms;
    [SerializeField] Vector2 ps;
    [SerializeField] Vector2 t;
    Vector2[] playersStartPos;

    bool pause;
    public static bool IsMouse;

   
    /// <summary>
    /// This is integer division: a 1080-pixel screen gives 108 pixels per world unit, so a
    /// 216-pixel drag moves two units.
    /// </summary>
    float pixelsPerUnit = Screen.height / 10;
    void Start()
    {
        pixelsPerUnit = Screen.height / 10;
        transform.position += Vector3.back * -100;
    }

    void OnMouseDown()
    {

        ms = Input.mousePosition;
        ps = transform.position;

        playersStartPos = new Vector2[GM.gM.players.Count];
        for (int i = 0; i < GM.gM.players.Count; i++)
        {
            playersStartPos[i] = GM.gM.players[i].transform.position;
        }


        pause = GM.gM.dontPlay;
        GM.gM.dontPlay = true;

        IsMouse = true;
        


    }

    private void OnMouseUp()
    {
        GM.gM.dontPlay = pause;

    }

    private void Update()
    {
        // Vector3.back * -100 is (0,0,100), so the camera's z is raised by 100 whenever it is
        // below 100.
        if(transform.position.z < 100)
        {
            transform.position += Vector3.back * -100;
        }



        if (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1) || Input.GetMouseButtonUp(2))
        {
            IsMouse = false;
        }

        if (IsMouse)
        {

            if (GM.dontMovePlayers == 0)
            {
                transform.position = (Vector3)(ps + ((Vector2)Input.mousePosition - ms) / pixelsPerUnit) + Vector3.back * -100;


                for (int i = 0; i < GM.gM.players.Count; i++)
                {
                    GM.gM.players[i].transform.position = playersStartPos[i] + ((Vector2)Input.mousePosition - ms) / pixelsPerUnit;
                }

            }

            else
            {

                // While GM.dontMovePlayers is non-zero nothing moves, and the start points are
                // rebased each frame so the drag resumes without a jump.
                for (int i = 0; i < GM.gM.players.Count; i++)
                {
                    playersStartPos[i] = GM.gM.players[i].transform.position;

                }

                ms = Input.mousePosition;
                ps = transform.position;

            }
        }

    }
}
