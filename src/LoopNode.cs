/*
 * Opens a loop in the node editor and owns its paired LoopEndNode. On Start it registers with the
 * parent editor. When no end exists yet, it spawns one from endLoopPre at its own position,
 * parents it to the same editor, and moves itself one unit up. It then points the end back at
 * itself and shares colour and flip targets with it. On a node's first Start it selects itself and
 * shows a glow, which clears on drop or when another node is selected. Junking it also junks the
 * end.
 */
using UnityEngine;

public class LoopNode : Node, IDontConnToMe
{
    [SerializeField] GameObject endLoopPre;
    [SerializeField] GameObject squreGlow;
    
    public LineConn lc;
    public LoopEndNode len;
    public Transform ropeEnd;
    public HingeJoint2D lastHinge;
        
    [SerializeField] Sprite def;
    [SerializeField] SpriteRenderer sr;

    public bool wasAlive;
    
    // Start is called before the first frame update
    void Start()
    {
        squreGlow.SetActive(false);
        
        sr.sprite = def;
        
        transform.position += Vector3.back * 0.5f;
        
        nodeEditor = transform.parent.GetComponent<NodeEditor>();
        brain = nodeEditor.brain;
        
        transform.parent.GetComponent<NodeEditor>().nodes.Add(this);
        
        StartCoroutine(transform.parent.GetComponent<NodeEditor>().UpdateConnections());

        // Only a node without an end spawns one; when len is already set, just the shared links
        // below are refreshed.
        if (len == null)
        {
            
            gra.transform.position += Vector3.down * 0.5f;
            
            var endLoop = Instantiate(endLoopPre, transform.position, Quaternion.identity);
            endLoop.GetComponent<LoopEndNode>().connectedTo = this;
            endLoop.GetComponent<LoopEndNode>().loopNode = this;

            endLoop.transform.SetParent(transform.parent);

            if (lastHinge != null)
                lastHinge.connectedBody = ropeEnd.GetComponent<Rigidbody2D>();

            len = endLoop.GetComponent<LoopEndNode>();
            
            // The end was placed at the old position, so after this shift it sits one unit below
            // the loop start.
            transform.position += Vector3.up;
            
            GetComponent<ColorChange>().toColor.Add(len.transform.GetChild(0).GetComponent<Renderer>());
        }
            
        // Runs in both cases so the end always points back to this loop start.
        len.connectedTo = this;
        len.loopNode = this;

        len.transform.GetChild(0).GetComponent<FlipXTo>().t = transform;
        
        // The auto-select happens only while wasAlive is false, and wasAlive is public, so it can
        // arrive already set.
        if (!wasAlive)
        {
            wasAlive = true;
            
            isNotMoveUotOfTheWay = true;
            SelectThisNode();
        }
    }

    public override void OnDrop()
    {
        squreGlow.SetActive(false);
        base.OnDrop();
    }

    public override void OnMouseOver()
    {
        // Whenever the pointer is over this node, the glow is cleared once the editor's selected
        // node is some other node.
        if (squreGlow.activeInHierarchy && nodeEditor.selectedNodeObject != this)
            squreGlow.SetActive(false);
        
        base.OnMouseOver();
    }

    public override void SelectThisNode()
    {
        squreGlow.SetActive(true);
        base.SelectThisNode();
    }

    public override void OnJunk()
    {
        Debug.LogError(0);
        base.OnJunk();
        GM.gM.JunkNode(len);
    }
}
