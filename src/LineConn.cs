/*
 * Draws a five-point orthogonal line from point1 to point2. The three middle corners snap to
 * NodeEditor's rounded grid plus its offset. UpdateLine needs Start to have cached the
 * LineRenderer first.
 */
using UnityEngine;

public class LineConn : MonoBehaviour
{
    public Transform point1;
    public Transform point2;

    LineRenderer lr;

    void Start()
    {
        lr = GetComponent<LineRenderer>();
    }

    public void UpdateLine()
    {
        lr.SetPosition(0, (Vector2)point1.position + Vector2.down * 0.5f);
        lr.SetPosition(1, NodeEditor.RoundVec2(point1.position) + Vector2.right * 0.5f + Vector2.down * 0.5f + NodeEditor.mainNodeEditor.gridOffset);
        lr.SetPosition(2, new Vector2(NodeEditor.RoundVec2(point1.position).x + 0.5f, NodeEditor.RoundVec2(point2.position).y + 0.5f) + NodeEditor.mainNodeEditor.gridOffset);
        // When point2 lies to the right, the last corner shifts one unit left. For example, x 2 to
        // 5 puts that corner at 4.5 instead of 5.5.
        if (point1.position.x >= point2.position.x)
        {
            lr.SetPosition(3, NodeEditor.RoundVec2(point2.position) + NodeEditor.mainNodeEditor.gridOffset + Vector2.one * 0.5f);
        }
        else
        {
            lr.SetPosition(3, NodeEditor.RoundVec2(point2.position) + NodeEditor.mainNodeEditor.gridOffset + Vector2.one * 0.5f + Vector2.left);
        }
        lr.SetPosition(4, (Vector2)point2.position);
    }
}
