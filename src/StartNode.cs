/*
 * A node whose drag on mouse-down is held to a horizontal track, with x clamped to -2 to 2 and y
 * to 4. On release, x is rounded to an integer. After 0.3 s, OnChange runs and the main editor
 * updates its connections.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StartNode : Node
{
    public override void Run()
    {


        base.Run();




    }


    public override void OnMouseOver()
    {

        gra.transform.localScale = Vector3.one * 1.1f;


        if (Input.GetMouseButtonDown(0))
        {
            StartCoroutine(ConstrainSmoothSnap());
            StartCoroutine(DoSmoothSnap(transform));
        }
        base.OnMouseOver();

    }
    void OnMouseExit()
    {
        gra.transform.localScale = Vector3.one;
    }



    IEnumerator ConstrainSmoothSnap()
    {
        bool stop = false;
        while (Input.GetMouseButton(0) && !stop)
        {

            // The loop ends early if the base snap has moved the node off the track.
            if (transform.localPosition.x > 2 || transform.localPosition.x < -2|| transform.localPosition.y != 4)
            {
                stop = true;
                print("6");
            }
            transform.localPosition = new Vector3(Mathf.Clamp( transform.localPosition.x,-2,2), 4, transform.localPosition.z);


            yield return new WaitForEndOfFrame();
        }

        // The coroutine runs on GM.gM so the StopAllCoroutines below cannot cancel it.
        GM.gM.StartCoroutine(UpdateConnectionsAfterDelay());


        transform.localPosition = new Vector3(Mathf.Clamp(transform.localPosition.x, -2, 2), 4, transform.localPosition.z);



        // Rounds x to a whole step, so 1.6 becomes 2.
        transform.localPosition = new Vector3(Mathf.Round(transform.localPosition.x), transform.localPosition.y, transform.localPosition.z);


        // Stops the DoSmoothSnap started on press, along with this node's other coroutines.
        StopAllCoroutines();

    }

    IEnumerator UpdateConnectionsAfterDelay()
    {
        yield return new WaitForSeconds(0.3f);
        OnChange();
        GM.gM.StartCoroutine(NodeEditor.mainNodeEditor.UpdateConnections());
        print(9);
    }
    
}
