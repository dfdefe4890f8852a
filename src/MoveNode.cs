/*
 * Moves the brain one unit in the rotator's facing direction unless a Wall-tagged or Cube collider
 * lies within 0.9 units. An enemy in the same range whose WinOnKill has loseOnKill false schedules
 * a loss after 0.5 seconds, and the move still proceeds. If an earlier move lerp is still running,
 * the brain first snaps to brain.target before starting the new step.
 */
using UnityEngine;

public class MoveNode : RotatorNode
{
    public override void Run()
    {
        RaycastHit2D hit =
            Physics2D.Raycast(brain.transform.position, rotator.transform.right,
            0.9f, GM.gM.IfAbleLayer);
        
        // A debug-only ray drawn for three seconds over the last 0.1 units of the reach; it takes
        // no part in the checks.
        Debug.DrawRay(brain.transform.position + rotator.transform.right * 0.6f, rotator.transform.right * 0.1f,
            Color.red, 3);
        
        bool blocked = false;

        RaycastHit2D enemyHit =
            Physics2D.Raycast(brain.transform.position, rotator.transform.right,
                0.9f, GM.gM.EnemyLayer);

        if (enemyHit.collider && !enemyHit.collider.GetComponent<WinOnKill>().loseOnKill)
        {
            Helpers.RunDelay(GM.gM.Lose, 0.5f);
        }
        
        if (hit.collider != null)
        {
            if (hit.collider.gameObject.tag == "Wall" || hit.collider.gameObject.GetComponent<Cube>())
            {
                blocked = true;
            }
        }

        if (!brain.isMoveLerpRunning)
        {
            if(!blocked)
                StartCoroutine(brain.MoveLerp(brain.transform.position + rotator.transform.right, 0.2f));
        }
        else
        {
            if(!blocked)
            {
                // Snapping ends the running step at its destination, so the new step starts from a
                // whole tile.
                brain.transform.position = brain.target;
                StartCoroutine(brain.MoveLerp(brain.transform.position + rotator.transform.right, 0.2f));
            }
        }
        

        // Called whether or not the brain moved.
        base.Run();
    }
}
