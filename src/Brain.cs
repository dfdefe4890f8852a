using System.Collections;
using UnityEngine;

/// <summary>
/// The player that runs a program: each turn it runs nextNode, and the node hands it the next one.
/// </summary>
public class Brain : MonoBehaviour
{
    public StartNode StartNode;
    public Node nextNode;

    public bool isFinished;
    public bool isBussy;
    public bool isMoveLerpRunning;
    /// <summary>
    /// Set by GM.Lose: a move stops where it is and no more turns are taken. Cleared when the player
    /// is sent back to its start.
    /// </summary>
    public bool stopMoving;

    public Vector3 target;
    public Transform pickedup;

    public void Turn()
    {
        if (isFinished || stopMoving || nextNode == null)
            return;

        nextNode.brain = this;
        nextNode.Run();
    }

    public IEnumerator MoveLerp(Vector3 to, float dur)
    {
        return Move(to, dur, true);
    }

    public IEnumerator MoveLerpNoAnim(Vector3 to, float dur)
    {
        return Move(to, dur, false);
    }

    public IEnumerator MoveLerpNoAnimDel(Vector3 to, float dur, float delay)
    {
        stopMoving = false;
        yield return new WaitForSeconds(delay);
        yield return StartCoroutine(Move(to, dur, false));
    }

    IEnumerator Move(Vector3 to, float dur, bool anim)
    {
        target = to;
        isMoveLerpRunning = true;
        if (anim)
            GetComponent<Animator>().SetBool("Walk", true);

        Vector3 from = transform.position;
        for (float x = 0; x < 1 && !stopMoving; x += Time.deltaTime / dur)
        {
            transform.position = Vector3.Lerp(from, to, x);
            yield return null;
        }
        if (!stopMoving)
            transform.position = to;

        if (anim)
            GetComponent<Animator>().SetBool("Walk", false);
        isMoveLerpRunning = false;
    }
}
