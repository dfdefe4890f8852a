/*
 * Runs one attack step for the program's brain: it marks the brain busy, probes the tile the
 * rotator faces on the enemy layer, plays a hit or miss sound, lunges toward that tile and then
 * returns. Run starts the coroutine and calls the base Run at once, so isBussy is what holds the
 * brain until both lerps finish. Doors that were hit are opened and WinOnKill targets are killed
 * between the lunge and the return.
 */
using System.Collections;
using UnityEngine;

public class AttackNode : RotatorNode
{
    public override void Run()
    {
        StartCoroutine(Act());

        base.Run();
    }

    IEnumerator Act()
    {
        brain.isBussy = true;
        var hit = Physics2D.Raycast(brain.transform.position + rotator.transform.right, Vector3.zero,
            (int) GM.gM.EnemyLayer);

        if (hit.collider != null)
        {
            if (hit.collider.GetComponent<WinOnKill>())
                AudioManager.PlayClip("SwordHit");
            else
                AudioManager.PlayClip("SwordNoHit");
        }

        // Saved before the lunge so the return move goes back to where the attack began.
        var restPlace = brain.transform.position;
        
        brain.GetComponent<Animator>().SetBool("Attack", true);
        StartCoroutine(brain.MoveLerpNoAnim(brain.transform.position + rotator.transform.right + Vector3.left * 0.5f,
            0.8f));

        // Polls the brain's lerp flag once per frame until the lunge move ends.
        while (brain.isMoveLerpRunning)
        {
            yield return new WaitForEndOfFrame();
        }

        brain.GetComponent<Animator>().SetBool("Attack", false);
        StartCoroutine(brain.MoveLerpNoAnim(restPlace, 0.2f));

        if (hit.collider != null)
        {
            if (hit.collider.GetComponent<Door>() != null)
            {
                hit.collider.GetComponent<Door>()?.OpenDoor();
            }
            
            var winOnKill = hit.collider.GetComponent<WinOnKill>();

            if (winOnKill != null)
                winOnKill.Kill();
        }

        // Keeps the brain busy until the return move also ends, so the next node starts from the
        // rest position.
        while (brain.isMoveLerpRunning)
        {
            yield return new WaitForEndOfFrame();
        }

        brain.isBussy = false;
    }

    /// <summary>
    /// While the node is locked, it turns itself back on whenever something disables it.
    /// </summary>
    private void OnDisable()
    {
        if (isLoked)
            enabled = true;
    }
}
