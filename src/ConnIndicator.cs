/*
 * Shows a connected or disconnected sprite for one output of its grandparent Node, refreshing
 * whenever the main node editor raises OnConnectionsUpdated. While refreshing, it also passes the
 * node's isConnToStart flag on to the connected node and then calls the node's UpdateNodeBack.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConnIndicator : MonoBehaviour
{
    [SerializeField] private Sprite conn;
    [SerializeField] private Sprite notConn;
    public Node node;
    /// <summary>
    /// On a three-way node, this chooses whether the indicator tracks the true branch or the false
    /// branch; other nodes ignore it.
    /// </summary>
    public bool IsTrue = true;

    void Start()
    {
        NodeEditor.mainNodeEditor.OnConnectionsUpdated += UpdateSprite; 
    }

    private void OnDestroy()
    {
        NodeEditor.mainNodeEditor.OnConnectionsUpdated -= UpdateSprite;
    }

    public void UpdateSprite()
    {
        // The node is looked up two levels up on every update, so it follows reparenting.
        node = transform.parent.parent.GetComponent<Node>();
        if (node is I3WayNode)
        {
            if (IsTrue == false)
            {
                GetComponent<SpriteRenderer>().sprite = ((I3WayNode)node).connToFalse == null ? notConn : conn;
                // Marks the next node as reached from the start, so the flag can travel along
                // connections as indicators update.
                if (((I3WayNode)node).connToFalse != null && node.isConnToStart)
                {
                    ((I3WayNode)node).connToFalse.isConnToStart = true;
                }
            }
            if (IsTrue)
            {
                GetComponent<SpriteRenderer>().sprite = ((I3WayNode)node).connToTrue == null ? notConn : conn;
                if (((I3WayNode)node).connToTrue != null && node.isConnToStart)
                {
                    ((I3WayNode)node).connToTrue.isConnToStart = true;
                }
            }
        }
        else
        {
            GetComponent<SpriteRenderer>().sprite = node.connectedTo == null ? notConn : conn;

            if (node.connectedTo != null && node.isConnToStart)
            {
                node.connectedTo.isConnToStart = true;
            }
        }

        node.UpdateNodeBack();
    }
}
