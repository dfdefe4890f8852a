using System.Collections.Generic;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using System.Globalization;

/*
 * the save sring is:
 * node(1)|x,y|node(2)|x,y; ... ;node(n)|x,y|node(n+1)|x,y;
 * node i is an anyone of the types on the switch case down below.
 */

public class DataManager : MonoBehaviour
{
    /// <summary>
    /// Singleton set in Awake, so the static helpers below only work after this object has woken
    /// up.
    /// </summary>
    public static DataManager dataManager;

    /// <summary>
    /// Order matters: StringToNode maps Move, Attack, Loop, If, Pickup, GlobalRotator, LoopEnd and
    /// FlipFlop to indexes 0 to 7.
    /// </summary>
    public GameObject[] nodesPrefabs;
    private void Awake()
    {
        dataManager = this;
    }

    /// <summary>
    /// Writes every typed node as one ';'-terminated record into saves/&lt;name&gt;.nodes,
    /// overwriting any earlier file of that name.
    /// </summary>
    public static void SaveNodeEditor(List<Node> nodes, string name)
    {
        string saveStr = "";
        foreach (var node in nodes)
        {
            // Nodes with no type name are skipped so the loader never meets a record it cannot map
            // to a prefab.
            if (NodeTypeToString(node) != "")
                saveStr += NodeToString(node);
        }

        // Save To File
        Directory.CreateDirectory(Application.persistentDataPath + "/saves/");
        // The writer is closed by hand, so an exception in Write leaves the file handle open until
        // it is collected.
        StreamWriter writer = new StreamWriter(Application.persistentDataPath + "/saves/" + name + ".nodes");
        writer.Write(saveStr);
        writer.Close();

        Debug.Log("node editor save to:" + Application.persistentDataPath + "/saves/" + name + ".nodes");
    }

    /// <summary>
    /// Resets the node editor and loads a new board of nodes.
    /// </summary>
    /// <param name="saveName">file name of nodes to be loaded.</param>
    /// <param name="nodeEditor">parent object that the nodes will be based on.</param>
    public static IEnumerator LoadNodesFromSave(string saveName, Transform nodeEditor)
    {
        // Culture copy used for float.Parse; NumberStyles.Any plus this culture reads the
        // '.'-separated numbers that NodeToString writes.
        CultureInfo ci;
        string[] sectionsToLoad;


        // Check if the file exsits
        if (!File.Exists(Application.persistentDataPath + "/saves/" + saveName + ".nodes"))
        {
            Debug.LogError("Can't load nodes from save | " + Application.persistentDataPath + "/saves/" + saveName + ".nodesDose not exitst");
            yield break;
        }

        // Only the currency separator is set to '.', which is what NumberStyles.Any falls back on
        // when the culture's decimal separator is ','.
        ci = (CultureInfo)System.Globalization.CultureInfo.CurrentCulture.Clone();
        ci.NumberFormat.CurrencyDecimalSeparator = ".";

        // clear all existing nodes
        nodeEditor.GetComponent<NodeEditor>().TrashAllNodes();

        // Gives TrashAllNodes time to clear the board before new nodes are placed, so old and new
        // nodes do not overlap.
        yield return new WaitForSeconds(0.7f);

        // read file
        string[] load = File.ReadAllText(Application.persistentDataPath + "/saves/" + saveName + ".nodes").Split(';');

        // load nodes
        foreach (var node in load)
        {
            // Split on ';' leaves an empty last entry because every record ends with ';'.
            if (node == "") continue; // skip empty entries
            sectionsToLoad = node.Split('|');
            if (sectionsToLoad[0] == "LoopNode")
            {
                // try to place Loop
                SelectNode SN;
                // Placement goes through the pallet first; if it has no loop left the record is
                // dropped rather than spawning an unpaid node.
                if (!NodeEditor.mainNodeEditor.nodePallet.TryToPlace<LoopNode>(out SN)) continue;

                // copy pos
                string[] vals = sectionsToLoad[1].Split(',');
                // The loop head is placed one unit below its saved y; z of -0.1 keeps nodes in
                // front of the board.
                Vector3 pos = new Vector3(float.Parse(vals[0], NumberStyles.Any, ci), float.Parse(vals[1], NumberStyles.Any, ci), -0.1f) + Vector3.down;

                // instantiate node
                LoopNode loopNode = Instantiate(StringToNode(sectionsToLoad[0]), pos, Quaternion.identity).GetComponent<LoopNode>();
                loopNode.sn = SN; // assighn select node of the loop to be able to delete whole loop by clicking any node of it
                loopNode.transform.SetParent(nodeEditor); // set parent to be able to clear all nodes at any point

                // Set before the frame wait so the node survives the frame in which its pallet
                // copy is removed.
                loopNode.wasAlive = true; // prevent the node form deleting itself when its copy has deleted.

                // Waits a frame so the loop's len end exists before it is moved.
                yield return null;

                // repeat for the end of the loop.
                vals = sectionsToLoad[2].Split(',');
                // The loop end uses the saved y exactly, with no downward offset.
                pos = new Vector3(float.Parse(vals[0], NumberStyles.Any, ci), float.Parse(vals[1], NumberStyles.Any, ci), -0.1f);
                loopNode.len.transform.position = pos;
                loopNode.wasAlive = true; // prevent the node form deleting itself when its copy has deleted.
                loopNode.isNotMoveUotOfTheWay = true; // prevent the node form deleting itself when it's too close to other nodes.

                // this node Loop with two parts to it.
            }
            else if (sectionsToLoad[0] == "IfNode")
            {

                // try to place if
                SelectNode SN;
                if (!NodeEditor.mainNodeEditor.nodePallet.TryToPlace<IfNode>(out SN)) continue;

                // copy pos
                string[] vals = sectionsToLoad[1].Split(',');
                Vector3 pos = new Vector3(float.Parse(vals[0], NumberStyles.Any, ci), float.Parse(vals[1], NumberStyles.Any, ci), -0.1f);

                // instantiate if node
                IfNode ifNode = Instantiate(StringToNode(sectionsToLoad[0]), pos, Quaternion.identity).GetComponent<IfNode>();
                ifNode.sn = SN; // assight the node select to this node.
                ifNode.transform.SetParent(nodeEditor); // set parent to be able to clear all nodes at any point

                // Waits for the if node to finish initialising its dropdown before the saved
                // selection is applied.
                yield return new WaitForSeconds(0.1f);
                
                // set the selcted object and rotation to what it was before.
                ifNode.objectSelector.GetComponent<Dropdown>().value = int.Parse(sectionsToLoad[2]);
                ifNode.objectSelector.GetComponent<Dropdown>().onValueChanged.Invoke(int.Parse(sectionsToLoad[2]));
                ifNode.rotator.rotation = Quaternion.Euler(0, 0, float.Parse(sectionsToLoad[3], NumberStyles.Any, ci));
                // defRot holds the saved rotation as the node's default so later resets go back to
                // it.
                ifNode.defRot = ifNode.rotator.rotation;
            }
            else if (sectionsToLoad[0] == "StartNode") // the starting node only needs its position
            {
                Vector3 pos;
                string[] vals = sectionsToLoad[1].Split(',');
                pos = new Vector3(float.Parse(vals[0], NumberStyles.Any, ci), float.Parse(vals[1], NumberStyles.Any, ci), -0.1f);

                // move the starting node to where it was before.
                NodeEditor.mainNodeEditor.brain.StartNode.transform.position = pos;
            }
            else if (StringToNode(sectionsToLoad[0]).GetComponent<Node>() is RotatorNode)
            {
                // Stays null for rotator types without a case, and the node is then spawned with
                // no select node.
                SelectNode SN = null;
                switch (sectionsToLoad[0])
                {
                    case "MoveNode":
                        // continue inside the switch moves to the next record, skipping this one
                        // when the pallet refuses.
                        if (!NodeEditor.mainNodeEditor.nodePallet.TryToPlace<MoveNode>(out SN)) continue;
                        break;
                    case "AttackNode":
                        if (!NodeEditor.mainNodeEditor.nodePallet.TryToPlace<AttackNode>(out SN)) continue;
                        break;
                    case "PickupNode":
                        if (!NodeEditor.mainNodeEditor.nodePallet.TryToPlace<PickupNode>(out SN)) continue;
                        break;

                    default:
                        break;
                }

                string[] vals = sectionsToLoad[1].Split(',');
                Vector3 pos = new Vector3(float.Parse(vals[0], NumberStyles.Any, ci), float.Parse(vals[1], NumberStyles.Any, ci), -0.1f);

                RotatorNode rotatorNode = Instantiate(StringToNode(sectionsToLoad[0]), pos, Quaternion.identity).GetComponent<RotatorNode>();
                rotatorNode.sn = SN;
                rotatorNode.transform.SetParent(nodeEditor);

                // The saved value is the z angle of defRot, so the loaded node starts at its
                // default rotation.
                rotatorNode.rotator.rotation = Quaternion.Euler(0, 0, float.Parse(sectionsToLoad[2], NumberStyles.Any, ci));
                rotatorNode.defRot = rotatorNode.rotator.rotation;
            }
            else if (StringToNode(sectionsToLoad[0]).GetComponent<Node>() is FlipperNode)
            {
                SelectNode SN = null;
                switch (sectionsToLoad[0])
                {
                    case "GlobalRotatorNode":
                        if (!NodeEditor.mainNodeEditor.nodePallet.TryToPlace<GlobalRotatorNode>(out SN)) continue;
                        break;

                    default:
                        break;
                }


                string[] vals = sectionsToLoad[1].Split(',');
                Vector3 pos = new Vector3(float.Parse(vals[0], NumberStyles.Any, ci), float.Parse(vals[1], NumberStyles.Any, ci), -0.1f);

                FlipperNode flipperNode = Instantiate(StringToNode(sectionsToLoad[0]), pos, Quaternion.identity).GetComponent<FlipperNode>();
                flipperNode.sn = SN;
                flipperNode.transform.SetParent(nodeEditor);

                // bool.Parse reads "True"/"False" as written by ToString in NodeToString.
                flipperNode.flipper.flipX = bool.Parse(sectionsToLoad[2]);
            }
            else // no rotating node
            {
                string[] vals = sectionsToLoad[1].Split(',');
                Vector3 pos = new Vector3(float.Parse(vals[0], NumberStyles.Any, ci), float.Parse(vals[1], NumberStyles.Any, ci), -0.1f);

                // A type with no prefab makes StringToNode return null and Instantiate then
                // throws, ending the load.
                Instantiate(StringToNode(sectionsToLoad[0]), pos, Quaternion.identity).transform.SetParent(nodeEditor);
            }

            // Spaces placements so each node settles before the next appears.
            yield return new WaitForSeconds(0.1f);
        }

        // Connections are rebuilt once after every node is in place.
        NodeEditor.mainNodeEditor.StartCoroutine(NodeEditor.mainNodeEditor.UpdateConnections());
    }

    /// <summary>
    /// get the node and return the string that names its type
    /// </summary>
    /// <param name="node"> the node</param>
    /// <returns></returns>
    public static string NodeTypeToString(Node node)
    {
        // Checks run in order, so a subclass must be tested before its base class to keep its own
        // name.
        if (node is MoveNode) return "MoveNode";
        if (node is AttackNode) return "AttackNode";

        if (node is LoopNode) return "LoopNode";
        if (node is IfNode) return "IfNode";

        if (node is PickupNode) return "PickupNode";
        if (node is GlobalRotatorNode) return "GlobalRotatorNode";
        if (node is FlipFlopNode) return "FlipFlopNode";

        if (node is StartNode) return "StartNode";
        // An empty string marks a node that SaveNodeEditor leaves out.
        return "";
    }

    /// <summary>
    /// return string that represents the node.
    /// check if loop node or if noed and return spesific string for each.
    /// </summary>
    /// <param name="node"></param>
    /// <returns></returns>
    public static string NodeToString(Node node)
    {
        // Locked nodes belong to the level, so they are not saved; the start node is saved anyway
        // to keep its position.
        if (node.isLoked && !(node is StartNode)) return ""; // in case the level has starter nodes.


        // "NodeType|X, Y;"
        if (node is LoopNode)
            return NodeTypeToString(node) + "|" + node.transform.position.x.ToString().Replace(',', '.') + "," + node.transform.position.y.ToString().Replace(',', '.')
                + "|" + (node as LoopNode).len.transform.position.x.ToString().Replace(',', '.') + "," + (node as LoopNode).len.transform.position.y.ToString().Replace(',', '.')
                + ";";

        // "NodeType|X, Y|SelectedObject|Rotation;"
        if (node is IfNode)
            return NodeTypeToString(node) + "|" + node.transform.position.x.ToString().Replace(',', '.') + "," + node.transform.position.y.ToString().Replace(',', '.')
                + "|" + (node as IfNode).objectSelector.selctedIndx + "|" + (node as IfNode).rotator.rotation.eulerAngles.z.ToString().Replace(',', '.') + ";";

        // "NodeType|X, Y|NodeRotation;"
        if (node is RotatorNode)
            return NodeTypeToString(node) + "|" + node.transform.position.x.ToString().Replace(',', '.') + "," + node.transform.position.y.ToString().Replace(',', '.')
                + "|" + (node as RotatorNode).defRot.eulerAngles.z.ToString().Replace(',', '.') + ";";

        // "NodeType|X, Y|FlipX;"
        if (node is FlipperNode)
            return NodeTypeToString(node) + "|" + node.transform.position.x.ToString().Replace(',', '.') + "," + node.transform.position.y.ToString().Replace(',', '.')
                + "|" + (node as FlipperNode).flipper.flipX.ToString() + ";";

        // "NodeType|X, Y;"
        return NodeTypeToString(node) + "|" + node.transform.position.x.ToString().Replace(',', '.') + "," + node.transform.position.y.ToString().Replace(',', '.') + ";";
    }

    /// <summary>
    /// get string that has the type of the node and return the node it self
    /// </summary>
    /// <param name="nodeType"> type of node</param>
    /// <returns></returns>
    public static GameObject StringToNode(string nodeType)
    {
        // Names must match NodeTypeToString; LoopEndNode has a prefab but is never written as its
        // own record.
        switch (nodeType)
        {
            case "MoveNode":
                return dataManager.nodesPrefabs[0];
            case "AttackNode":
                return dataManager.nodesPrefabs[1];

            case "LoopNode":
                return dataManager.nodesPrefabs[2];
            case "IfNode":
                return dataManager.nodesPrefabs[3];

            case "PickupNode":
                return dataManager.nodesPrefabs[4];
            case "GlobalRotatorNode":
                return dataManager.nodesPrefabs[5];

            case "LoopEndNode":
                return dataManager.nodesPrefabs[6];
            case "FlipFlopNode":
                return dataManager.nodesPrefabs[7];

            default:
                return null;
        }
    }
}
