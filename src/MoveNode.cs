using UnityEngine;

public class MoveNode : RotatorNode
{
    public override void Run()
    {
        RaycastHit2D hit =
            Physics2D.Raycast(brain.transform.position, rotator.transform.right,
            0.9f, (int) GM.gM.IfAbleLayer);
        
        Debug.DrawRay(brain.transform.position + rotator.transform.right * 0.6f, rotator.transform.right * 0.1f,
            Color.red, 3);
        
        bool fin = false;

        RaycastHit2D hit2 =
            Physics2D.Raycast(brain.transform.position, rotator.transform.right,
                0.9f, (int) GM.gM.EnemyLayer);

        // Walking into an enemy loses after half a second unless its loseOnKill flag is set.
        if (hit2.collider && !hit2.collider.GetComponent<WinOnKill>().loseOnKill)
        {
            Helpers.RunDelay(GM.gM.Lose, 0.5f);
        }
        
        if (hit.collider != null)
        {
            // Walls and cubes block the step; the brain stays put but the node still completes.
            if (hit.collider.gameObject.tag == "Wall" || hit.collider.gameObject.GetComponent<Cube>())
            {
                fin = true;
            }
        }

        if (!brain.isMoveLerpRunning)
        {
            if(!fin)
                StartCoroutine(brain.MoveLerp(brain.transform.position + rotator.transform.right, 0.2f));
        }
        else
        {
            if(!fin)
            {
                // Snaps to the current move target before starting the next step, so fast runs
                // stay on the grid.
                brain.transform.position = brain.target;
                StartCoroutine(brain.MoveLerp(brain.transform.position + rotator.transform.right, 0.2f));
            }
        }
        

        base.Run();
    }
}
