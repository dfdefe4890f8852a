/*
 * Forms the closing half of a loop pair in the node editor. On Start it registers with its parent
 * editor, takes the editor's brain, and links itself to its LoopNode's rope end, hinge, colour
 * group and flip target. Running it jumps back to the node that follows the loop start, or to the
 * loop start itself if nothing follows, and pops both halves. Junking it also junks the paired
 * LoopNode.
 */
using UnityEngine;

public class LoopEndNode : Node
{
    public LoopNode loopNode;

    void Start()
    {
        nodeEditor = transform.parent.GetComponent<NodeEditor>();
        brain = nodeEditor.brain;

        transform.parent.GetComponent<NodeEditor>().nodes.Add(this);
        
        StartCoroutine(transform.parent.GetComponent<NodeEditor>().UpdateConnections());

        if (loopNode != null)
        {
            // Moves the rope end onto this node so the rope spans from the loop start to here.
            if (loopNode.ropeEnd != null)
                loopNode.ropeEnd.position = transform.position;

            if (loopNode.lastHinge != null)
                loopNode.lastHinge.connectedBody = loopNode.ropeEnd.GetComponent<Rigidbody2D>();

            loopNode.len = this;
            
            loopNode.GetComponent<ColorChange>().toColor.Add(transform.GetChild(0).GetComponent<Renderer>());
        }

        if (loopNode != null && GetComponent<FlipXTo>() != null)
        {
            GetComponent<FlipXTo>().t = loopNode.transform;
        }
    }

    public override void Run()
    {
        // An unconnected end falls back to its loop start, so the loop still closes.
        if (connectedTo == null)
        {
            connectedTo = loopNode;
        }

        if (connectedTo != null)
        {
            // Skips the LoopNode itself: the brain goes straight to the first node inside the
            // loop.
            if (connectedTo.connectedTo != null)
                brain.nextNode = connectedTo.connectedTo;
            else
                brain.nextNode = connectedTo;
                
            connectedTo.brain = brain;
        }
        else
        {
            brain.isFinished = true;
        }

        StartCoroutine(Pop());
        StartCoroutine(loopNode.Pop());
    }

    public override void OnJunk()
    {
        base.OnJunk();
        GM.gM.JunkNode(loopNode);
    }

    public override void OnMouseOver()
    {
        // Releasing the right mouse button recolours the pair through the loop start's
        // ColorChange.
        if (Input.GetMouseButtonUp(1))
            loopNode.GetComponent<ColorChange>().ChangeColor();
        base.OnMouseOver();
    }
}
