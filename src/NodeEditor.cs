/*
 * A grid editor holding the placed Node objects of a program, where links between nodes come from
 * their positions. UpdateConnections clears each node's links and rebuilds them from the tile
 * below, or diagonal tiles for I3WayNode branches. It handles one node per frame, then raises
 * OnConnectionsUpdated and OnUpdateConnsEnd. Update drops or junks the dragged selectedNodeObject
 * on mouse release, and DropNode snaps a clone of it into the editor. DoNodeBugChecks runs
 * continuously, junking nodes that overlap, leave the local area from -3 to 3, or (for an IfNode)
 * have a blocked or out-of-bounds right-hand tile.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

public class NodeEditor : MonoBehaviour
{
    /// <summary>
    /// The coroutines here yield between steps, so the list can change while they wait. That is why
    /// indexes are checked against Count again after each yield.
    /// </summary>
    public List<Node> nodes = new List<Node>();

    /// <summary>
    /// The node being dragged, or null when nothing is held. While it is set, bug checks pause and
    /// connection rebuilds keep restarting.
    /// </summary>
    public GameObject selectedNodeObject;

    public float hideX;

    public float showX;

    /// <summary>
    /// Added after rounding in DropNode, so the grid can be offset from whole-number world
    /// positions.
    /// </summary>
    public Vector2 gridOffset;

    bool isShowing = true;
    [SerializeField]
    Transform bg;
    public NodePallet nodePallet;

    public Brain brain;

    public static NodeEditor mainNodeEditor;

    public bool isMain;

    /// <summary>
    /// Raised 20 times in a row at the end of each rebuild.
    /// </summary>
    public event Action OnConnectionsUpdated;
    public event Action OnUpdateConnsEnd;

    /// <summary>
    /// Inclusive local bounds used by IsNodeInEditor: x and y both run from -3 to 3.
    /// </summary>
    private const int nodeEditorBottom = -3;
    private const int nodeEditorRight = 3;
    private const int nodeEditorLeft = -3;
    private const int nodeEditorTop = 3;

    float targetX;

    public IEnumerator UpdateConnections()
    {
        for (int i = 0; i < nodes.Count; i++)
        {
            // Start nodes keep their isConnToStart flag; every other node has it reset to false
            // before relinking.
            if (!nodes[i].isStartNode)
            {
                nodes[i].isConnToStart = false;
            }
            // LoopEndNode links are left untouched and are never rebuilt. Other nodes lose all
            // their links before being relinked.
            if (!(nodes[i] is LoopEndNode))
            {
                nodes[i].connectedTo = null;
                if (nodes[i] is I3WayNode)
                {
                    ((I3WayNode)nodes[i]).connToTrue = null;
                    ((I3WayNode)nodes[i]).connToFalse = null;
                }
            }
            else continue;
            for (int ii = 0; ii < nodes.Count; ii++)
            {
                // Nodes implementing IDontConnToMe are never chosen as link targets.
                if (!(nodes[ii] is IDontConnToMe))
                {
                    if (!(nodes[i] is I3WayNode))
                    {
                        // An ordinary node at (0,1) links to a node at (0,0), or to an I3WayNode
                        // at (-1,0). If both exist, the one later in the list wins, because both
                        // checks write connectedTo.
                        if ((Vector2)nodes[i].transform.localPosition + Vector2.down == (Vector2)nodes[ii].transform.localPosition)
                        {
                            nodes[i].connectedTo = nodes[ii];
                        }
                        if (nodes[ii] is I3WayNode && (Vector2)nodes[i].transform.localPosition + Vector2.down + Vector2.left == (Vector2)nodes[ii].transform.localPosition)
                        {
                            nodes[i].connectedTo = nodes[ii];
                        }
                    }
                    else
                    {
                        // For a three-way node at (0,1), a node at (0,0) or an I3WayNode at (-1,0)
                        // becomes the false branch, and a node at (1,0) becomes the true branch.
                        if ((Vector2)nodes[i].transform.localPosition + Vector2.down == (Vector2)nodes[ii].transform.localPosition)
                        {
                            ((I3WayNode)nodes[i]).connToFalse = nodes[ii];
                        }
                        if ((Vector2)nodes[i].transform.localPosition + Vector2.down + Vector2.right == (Vector2)nodes[ii].transform.localPosition)
                        {
                            ((I3WayNode)nodes[i]).connToTrue = nodes[ii];
                        }
                        if (nodes[ii] is I3WayNode && (Vector2)nodes[i].transform.localPosition + Vector2.down + Vector2.left == (Vector2)nodes[ii].transform.localPosition)
                        {
                            ((I3WayNode)nodes[i]).connToFalse = nodes[ii];
                        }
                    }
                }
            }
            // One source node is processed per frame, so a 10-node editor takes about 10 frames
            // per rebuild.
            yield return new WaitForEndOfFrame();
        }
        for (int i = 0; i < 20; i++)
        {
            OnConnectionsUpdated?.Invoke();
        }
        // While a node is being dragged, the rebuild starts itself again, repeating until the drag
        // ends.
        if (selectedNodeObject != null)
        {
            StartCoroutine(UpdateConnections());
        }
        OnUpdateConnsEnd();
    }

    public void UpdateAllNodeBacks()
    {
        for (int i = 0; i < nodes.Count; i++)
        {
            nodes[i].UpdateNodeBack();
        }
    }

    public bool IsTileEmpty(Vector2 tile)
    {
        for (int i = 0; i < nodes.Count; i++)
        {
            // This check compares world position, unlike the other checks here, which use
            // localPosition. A LoopNode never blocks a tile.
            if ((Vector2)nodes[i].transform.position == tile && !(nodes[i] is LoopNode))
            {
                return false;
            }
        }
        return true;
    }

    void Awake()
    {
        if (isMain)
        {
            mainNodeEditor = this;
        }
        // Bug checks start together with the editor and run for the rest of its life.
        StartCoroutine(DoNodeBugChecks());
    }

    private void OnMouseOver()
    {

    }

    public void TrashAllNodes()
    {
        ScreenShaker.screenShaker.ShakeScreen(0.05f, 0.13f);
        foreach (var node in nodes)
        {
            // Locked nodes are kept when the editor is trashed.
            if (!node.isLoked)
            {
                GM.gM.JunkNode(node);
            }
        }
    }

    public IEnumerator DoNodeBugChecks()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.05f);
            // While the editor is empty, the check waits and polls once a second.
            while(nodes.Count == 0)
            {
                yield return new WaitForSeconds(1f);
            }
            for(int i = 0; i < nodes.Count; i++)
            {
                yield return new WaitForSeconds(0.01f);

                if (i < nodes.Count && !(nodes[i] is LoopNode))
                {
                    if (nodes[i] is StartNode)
                        continue;
                    // Each node's check waits while anything is being dragged, so a held node is
                    // not judged in the middle of a move.
                    while (selectedNodeObject != null)
                        yield return new WaitForSeconds(0.1f);
                    for (int ii = 0; ii < nodes.Count; ii++)
                    {
                        if (i != ii && ii < nodes.Count && i < nodes.Count)
                        {
                            if (!(nodes[i] is LoopNode) && !(nodes[ii] is LoopNode))
                            { 
                                // When two non-loop nodes share a local tile, node i is the one
                                // junked.
                                if (nodes[i].transform.localPosition == nodes[ii].transform.localPosition)
                                {
                                    GM.gM.JunkNode(nodes[i]);
                                }
                                else if (nodes[i] is IfNode)
                                {
                                    // An IfNode also uses the tile to its right. Any node on that
                                    // tile is junked, and the IfNode itself is junked if that tile
                                    // lies outside the bounds.
                                    if (nodes[i].transform.localPosition + Vector3.right == nodes[ii].transform.localPosition)
                                    {
                                        GM.gM.JunkNode(nodes[ii]);
                                    }
                                    if(!IsNodeInEditor(nodes[i].transform.localPosition + Vector3.right))
                                    {
                                        GM.gM.JunkNode(nodes[i]);
                                    }
                                }
                            }
                            yield return new WaitForSeconds(0.01f);
                        }
                    }
                    // Any non-loop node outside the -3 to 3 local bounds is junked.
                    if (i < nodes.Count && !IsNodeInEditor(nodes[i].transform.localPosition))
                    {
                        if(!(nodes[i] is LoopNode))
                        {
                            GM.gM.JunkNode(nodes[i]);
                        }
                    }
                }
            }
        }
    }
    public bool IsNodeInEditor(Vector2 localPos)
    {
        if (localPos.y < nodeEditorBottom)
        {
            return false;
        }
        if (localPos.y > nodeEditorTop)
        {
            return false;
        }
        if (localPos.x < nodeEditorLeft)
        {
            return false;
        }
        if (localPos.x > nodeEditorRight)
        {
            return false;
        }
        return true;
    }

    void Update()
    {
        if (Input.GetMouseButtonUp(0))
        {
            if (selectedNodeObject == null)
                return;
            // For a LoopNode with len set, the ray starts one unit below the held object. The
            // zero-direction ray only finds colliders on GM.gM.NodeEditorLayer at that point.
            var hits = Physics2D.RaycastAll(selectedNodeObject.transform.position + (selectedNodeObject.GetComponent<LoopNode>() != null && selectedNodeObject.GetComponent<LoopNode>().len != null ? Vector3.down : Vector3.zero), Vector2.zero, Mathf.Infinity, GM.gM.NodeEditorLayer);
            bool dropped = false;
            foreach(var hit in hits)
            {
                // The node drops only over a collider named "NodeEditor", and otherwise it is
                // junked. DropNode clears selectedNodeObject, so later hits in this loop cannot
                // drop it a second time.
                if (selectedNodeObject != null && hit.collider.name == "NodeEditor")
                {
                    DropNode();
                    dropped = true;
                }
            }
            if (!dropped)
            {
                GM.gM.JunkNode(selectedNodeObject.GetComponent<Node>());
            }
        }

        // Editor-only shortcuts: S saves the node layout under the "save" key and L loads it back.
        if (Application.isEditor)
        {
            if (Input.GetKeyDown(KeyCode.S))
            {
                DataManager.SaveNodeEditor(nodes, "save");
            }
            if (Input.GetKeyDown(KeyCode.L))
            {
                StartCoroutine(DataManager.LoadNodesFromSave("save", transform));
            }
        }
    }

    public void DropNode()
    {
        // The held object is cloned, not moved. Its position is rounded to whole units, gridOffset
        // is added, and z becomes -0.1. With no offset, (1.4, -2.6) lands at (1, -3, -0.1).
        var newObj = Instantiate(selectedNodeObject, (Vector3)RoundVec2(selectedNodeObject.transform.position) + (Vector3)gridOffset + Vector3.back * 0.1f, Quaternion.identity);
        newObj.transform.SetParent(transform);
        newObj.GetComponent<Node>().enabled = true;
        newObj.GetComponent<Collider2D>().enabled = true;
        newObj.GetComponent<Node>().OnDrop();
        // Removes Unity's "(Clone)" suffix so the placed node keeps the prefab's name.
        newObj.transform.name = newObj.transform.name.Replace("(Clone)", "");
        newObj.GetComponent<SmartPop>().Play();
        Destroy(selectedNodeObject);
        selectedNodeObject = null;
    }

    public static Vector2 RoundVec2(Vector2 v)
    {
        // Mathf.Round sends halves to the even number: 2.5 becomes 2 and 3.5 becomes 4.
        return new Vector2(Mathf.Round(v.x), Mathf.Round(v.y));
    }

    public void HideButt()
    {
        StartCoroutine(ShowHide());
    }

    public IEnumerator ShowHide()
    {
        GM.gM.Stop();
        targetX = isShowing ? hideX : showX;
        while (Mathf.Abs(transform.position.x - targetX) > 0.05f)
        {
            // Each step moves 30% of the remaining distance every 0.02 s until within 0.05, then
            // snaps into place and sets z to 0. isShowing changes only at the end, so a second
            // call made mid-slide aims at the same target.
            transform.position = Vector2.Lerp(transform.position, new Vector2(targetX, transform.position.y), 0.3f);
            yield return new WaitForSeconds(0.02f);
        }
        transform.position = new Vector3(targetX, transform.position.y, 0);
        isShowing = targetX == showX;
    }

}
