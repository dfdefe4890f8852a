/*
 * A program block on the node editor grid, registered with its parent NodeEditor and run by a
 * Brain that follows connectedTo from node to node. Left-clicking a free node destroys it and
 * carries a grid-snapping clone on the cursor. Nodes the carried clone hovers over step down one
 * tile and push the column below them. The static goUp flag is shared by the whole push, and
 * OnChange stops a running play on each edit.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System.Linq;
using System.Collections;
using System;

public class Node : MonoBehaviour
{
    public Vector2 connDir = Vector2.down;
    public Brain brain;
    public Node connectedTo;
    public NodeEditor nodeEditor;
    public bool isLoked;
    public Vector2 mouseDradOffset = Vector2.zero;

    public bool isNotMoveUotOfTheWay;
    public bool isJunk;
    public bool countAsStep = true;

    public Transform gra;
    public SelectNode sn;
    public bool isConnToStart;
    public bool diFX;


    public SpriteRenderer nodeBack;
    public Sprite activeBack;
    public Sprite disactiveBack;

    public bool isStartNode;

    private const float popSize = 1.3f;

    /// <summary>
    /// Shared by all nodes: the first pushed node sets it when the cursor leaves, and it sends
    /// every node of that push back up.
    /// </summary>
    public static bool goUp = false;

    public virtual void Awake()
    {
        transform.localScale = Vector3.one;
    }

    void Start()
    {
       
        
        // Start needs a parent holding a NodeEditor; the node adds itself to that editor's list
        // and triggers a connection rebuild.
        NodeEditor.mainNodeEditor.OnUpdateConnsEnd += CheckIfIsNotConn;
        OnChange();

        transform.parent.GetComponent<NodeEditor>().nodes.Add(this);
        StartCoroutine(transform.parent.GetComponent<NodeEditor>().UpdateConnections());

        nodeEditor = transform.parent.GetComponent<NodeEditor>();
        brain = nodeEditor.brain;


        if(nodeBack != null)
        {
            nodeBack.sprite = disactiveBack;
        }

        enabled = true;

    }

    public virtual void Run()
    {
        // Run can come before Start has filled brain, so it is looked up from the parent editor
        // here.
        if(brain == null)
        {
            brain = transform.parent.GetComponent<NodeEditor>().brain;
        }

        // Hands the same Brain on to the next node. With no connection the brain is finished, and
        // after TurnDelay the noNoFX effect appears only if play is still on.
        if (connectedTo != null)
        {
            brain.nextNode = connectedTo;
            connectedTo.brain = brain;
        }
        else
        {

            brain.isFinished = true;

            Helpers.RunDelay(() => { if (!GM.gM.dontPlay) { Instantiate(GM.gM.noNoFX, transform.position - Vector3.up, Quaternion.identity); } }, GM.gM.TurnDelay);

        }


        if (countAsStep)
        {
            GM.gM.AddStepToChallenge();
        }

        StartCoroutine(Pop());

    }

    public IEnumerator Pop()
    {
        // All nodes share GM's single SmartPop, so each pop retargets it. dur is TurnDelay capped
        // at 1: 0.4 stays 0.4, and 2 becomes 1.
        GM.gM.GetComponent<SmartPop>().toPop = gra == null ? this.transform : gra;
        (gra == null ? this.transform : gra).localScale = Vector3.one;

    
        GM.gM.GetComponent<SmartPop>().dur = Math.Min(GM.gM.TurnDelay, 1);

        GM.gM.GetComponent<SmartPop>().Play();

        yield return new WaitForEndOfFrame();

        this.transform.localScale = Vector3.one;
    }

    public void UpdateNodeBack()
    {
        if (nodeBack)
        {
            nodeBack.sprite = isConnToStart ? activeBack : disactiveBack;
        }
    }

    public void OnChange()
    {
        if (!GM.gM.dontPlay)
        {
            GM.gM.Stop();
        }
    }

    public virtual void OnMouseOver()
    {
        // The 1.1 hover scale is skipped while a pop is playing so it doesn't overwrite the pop's
        // scale.
        if (GetComponent<SmartPop>() && !GetComponent<SmartPop>().isPoping)
        {
            if (gra == null)
            {
                transform.localScale = Vector3.one * 1.1f;
            }
            else
            {
                gra.localScale = Vector3.one * 1.1f;
            }

        }

            if (Input.GetMouseButtonDown(0))
            {

                OnChange();
                diFX = false;

                SelectThisNode();
            }
       
    }
    public virtual void OnDrop()
    {


    }
    public virtual void SelectThisNode()
    {
        if(nodeEditor == null)
        {
            return;
        }
        // Only one node can be carried at a time, and locked nodes can't be picked up. The clone's
        // Node and collider are off, so it ignores hover and raycasts while carried. The snap
        // coroutine runs on GM because this node is destroyed right away, which would end its own
        // coroutines.
        if (nodeEditor.selectedNodeObject == null && !isLoked)
        {
            GameObject newObj = Instantiate(this.gameObject, Cursor.cursor.transform.position, Quaternion.identity);
            nodeEditor.selectedNodeObject = newObj;
            GM.gM.StartCoroutine(DoSmoothSnap(newObj.transform));
            newObj.GetComponent<Node>().enabled = false;
            newObj.GetComponent<Collider2D>().enabled = false;
            newObj.GetComponent<SmartPop>().Play();
            Destroy(this.gameObject);

        }




    }
    private void Update()
    {

        // Starts a push when the carried node is within 0.5 of this one by Vec2Fun.Max1DDis. The
        // flag is set here too, so the next frame doesn't start a second push.
        if (Vec2Fun.Max1DDis(Cursor.cursor.transform.position, this.transform.position) < 0.5f && nodeEditor.selectedNodeObject != null && !isMoveOutOfTheWayRunning && !isLoked && !nodeEditor.selectedNodeObject.GetComponent<Node>().isNotMoveUotOfTheWay)
        {
            StartCoroutine(MoveOutOfTheWay(true));
            isMoveOutOfTheWayRunning = true;
        }


        // diFX latches the connection effect so it fires once per connection; a left-click or
        // CheckIfIsNotConn clears it.
        if (isConnToStart  && !diFX)
        {
            diFX = true;
            Instantiate(GM.gM.nodeConnFX, transform.position, Quaternion.identity);
        }
    }

    void CheckIfIsNotConn()
    {
        // Runs after each connection rebuild and clears the latch only while nothing is carried.
        if(!isConnToStart && NodeEditor.mainNodeEditor.selectedNodeObject == null)
        {
            diFX = false;
        }
    }

    public bool isMoveOutOfTheWayRunning;
    public bool isMoving;
    public IEnumerator MoveOutOfTheWay(bool isFirst)
    {
        if (isNotMoveUotOfTheWay || NodeEditor.mainNodeEditor.selectedNodeObject == null)
        {
            yield break;
        }
        OnChange();

        if (isFirst)
        {
            // A first push waits about a quarter second and goes ahead only if the cursor is still
            // over this node, so passing over it does nothing.
            yield return new WaitForSeconds(0.2576f);
            bool isPrevCheckOk = false;

            if (Vec2Fun.Max1DDis(Cursor.cursor.transform.position, transform.position) < 0.5f)
            {
                isPrevCheckOk = true;
            }

            if (!isPrevCheckOk)
            {
                isMoveOutOfTheWayRunning = false;
                yield break;
            }

        }


        if (isFirst)
        {
            goUp = false;
        }
        isMoveOutOfTheWayRunning = true;

      




        // Every movable, unlocked node within one unit below is pushed first, each one frame
        // apart, so the whole column shifts down.
        RaycastHit2D[] hitsBelow = Physics2D.RaycastAll(transform.position, Vector2.down  , 1, GM.gM.nodesLayar);

        Debug.DrawRay(transform.position, Vector3.down, Color.magenta, 1);
        
        foreach (var item in hitsBelow)
        {
            if (item.collider != null && item.collider.gameObject != this.gameObject && !item.collider.GetComponent<Node>().isNotMoveUotOfTheWay && !item.collider.GetComponent<Node>().isLoked)
            {
                Node nodeDown = item.collider.GetComponent<Node>();

                yield return new WaitForEndOfFrame();

                StartCoroutine(nodeDown.MoveOutOfTheWay(false));

            }

        }

        if (!Input.GetMouseButton(0))
        {
            isMoving = false;
            isMoveOutOfTheWayRunning = false;
            yield break;

        }

        // The node drops a tile while its first child moves up by the same amount, so the graphic
        // stays put and then slides down through LerpGraToPos.
        transform.position += Vector3.down;
        transform.GetChild(0).position += Vector3.up;
        StartCoroutine(LerpGraToPos());
        isMoving = true;
        while (Input.GetMouseButton(0) && !goUp)
        {
            yield return new WaitForEndOfFrame();

            // Only the first node watches the cursor: a distance of more than 0.5 from its old
            // tile sets goUp for the whole push.
            if (isFirst && Vec2Fun.Max1DDis(transform.position + Vector3.up, Camera.main.ScreenToWorldPoint(Input.mousePosition)) > 0.5f)
            {
                goUp = true;

            }
        }


        // Releasing the button while pushed leaves the node in its lowered tile; otherwise goUp
        // moves it back.
        if (!Input.GetMouseButton(0))
        {
            isMoving = false;
            isMoveOutOfTheWayRunning = false;
            yield break;

        }

        if (goUp)
        {
            transform.position += Vector3.up;
            transform.GetChild(0).position += Vector3.down;
            StartCoroutine(LerpGraToPos());
        }
        isMoving = false;
        isMoveOutOfTheWayRunning = false;
    }
    public IEnumerator DoSmoothSnap(Transform _transform)
    {

        while (_transform != null && !_transform.GetComponent<Node>().isJunk)
        {
            yield return new WaitForSeconds(0.02f);
            if(_transform == null) { yield break; }

            // Every 0.02 s the clone moves halfway to the grid tile under the cursor plus
            // mouseDradOffset, worked out in grid-offset space. It waits while that tile is taken,
            // unless this is a LoopNode that wasAlive, and ends once the clone is gone or marked
            // junk.
            if (NodeEditor.mainNodeEditor.IsTileEmpty(NodeEditor.RoundVec2(Cursor.cursor.transform.position + (Vector3)mouseDradOffset - (Vector3)NodeEditor.mainNodeEditor.gridOffset) + NodeEditor.mainNodeEditor.gridOffset) || (this is LoopNode && (this as LoopNode).wasAlive))
            {
                _transform.position = Vector2.Lerp(_transform.position, NodeEditor.RoundVec2((Vector2)Cursor.cursor.transform.position + mouseDradOffset - NodeEditor.mainNodeEditor.gridOffset) + NodeEditor.mainNodeEditor.gridOffset, 0.5f);

            }



        }
    }

    IEnumerator LerpGraToPos()
    {
        // Halves the child's offset every 0.02 s: from 1 it takes six steps, about 0.12 s, to drop
        // under 0.02 and snap to zero.
        while (Vector2.Distance(transform.GetChild(0).localPosition, Vector2.zero) > 0.02f)
        {
            transform.GetChild(0).localPosition = Vector2.Lerp(transform.GetChild(0).localPosition, Vector2.zero, 0.5f);
            yield return new WaitForSeconds(0.02f);

        }
        transform.GetChild(0).localPosition = Vector2.zero;



    }

    private void OnMouseExit()
    {
        if (gra == null)
        {
            transform.localScale = Vector3.one;
        }
        else
        {
            gra.localScale = Vector3.one;
        }
    }

    


    public virtual void OnJunk()
    {
        // Gives the piece back to its SelectNode source, which is shown and popped; its count goes
        // up by one unless it is -1.
        if (sn == null)
        {
            return;
        }
        sn.gameObject.SetActive(true);

        sn.transform.localScale = Vector3.one;
        sn.GetComponent<SmartPop>().Play();
        if (sn.amm != -1)
        {
            sn.amm++;
        }
        sn.UpdateAmmText();


    }

    public virtual void OnDestroy()
    {
        // The rebuild runs on GM because this node's own coroutines end with it. The node then
        // leaves its editor's list and the rebuild event.
        if (GM.gM.gameObject.activeInHierarchy)
        {
            GM.gM?.StartCoroutine(NodeEditor.mainNodeEditor.UpdateConnections());
        }

        if(nodeEditor != null)
        {
            nodeEditor.nodes.Remove(this);
        }
        NodeEditor.mainNodeEditor.OnUpdateConnsEnd -= CheckIfIsNotConn;

      


    }


}
