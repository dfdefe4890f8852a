/*
 * A Node that alternates between its true and false outputs on each Run. It hands the brain to the
 * chosen next node, or marks the brain finished when that output is unconnected. GM's OnStop
 * resets the toggle to defultState.
 */
using UnityEngine;

public class FlipFlopNode : Node, I3WayNode
{
    public Node ConnToTrue;
    public Node ConnToFalse;
    /// <summary>
    /// These properties expose the serialized fields through the I3WayNode interface that
    /// ConnIndicator reads.
    /// </summary>
    public Node connToTrue { get { return ConnToTrue; } set { ConnToTrue = value; } }
    public Node connToFalse { get { return ConnToFalse; } set { ConnToFalse = value; } }

    public bool t;
    public bool defultState;

    public override void Awake()
    {
        GM.gM.OnStop += delegate { t = defultState; };
        base.Awake();
    }

    public override void Run()
    {
        if (t)
        {
            if (connToTrue != null)
            {
                brain.nextNode = connToTrue;
                connToTrue.brain = brain;
            }
            else
            {
                brain.isFinished = true;
            }
        }
        else
        {
            if (connToFalse != null)
            {
                brain.nextNode = connToFalse;
                connToFalse.brain = brain;
            }
            else
            {
                brain.isFinished = true;
            }
        }
        // Toggled after routing, so when t starts false the runs go false, true, false, and so on.
        t = !t;
        StartCoroutine(Pop());
    }
}
