/*
 * Loads the Meadow level and drives it through the Host the way a player would: hovering and
 * dragging pallet entries, right-clicking placed nodes, and pressing Play and Stop. It then checks
 * where nodes sit, how they link, what the pallet counts show and which sprites are displayed.
 * Drops at world (5, 3) are expected at local (0, 3), so world x 5 is the editor's column 0; Put
 * takes local cells directly. The helpers wait frames or seconds between steps so the game has
 * handled each step before anything is asserted.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Building a program and setting nodes up, and the editor rules they rest on.</summary>
public class BuildingAndSettingUpNodesTests : Play
{
    static NodeEditor Editor => NodeEditor.mainNodeEditor;
    static SelectNode Entry(string name) => Named(name).GetComponent<SelectNode>();
    /// <summary>
    /// Single throws unless exactly one node of the type is in the editor, so a leftover duplicate
    /// fails the test right here.
    /// </summary>
    static T Placed<T>() where T : Node => Editor.nodes.OfType<T>().Single();
    static string Sprite(Component c) => c.GetComponent<SpriteRenderer>().sprite.name;
    /// <summary>
    /// Searches the node's gra children for the one ConnIndicator whose IsTrue matches and returns
    /// that indicator's sprite name; Single throws if there is none or more than one.
    /// </summary>
    static string Indicator(Node n, bool isTrue) =>
        Sprite(n.gra.Cast<Transform>().Select(t => t.GetComponent<ConnIndicator>()).Single(c => c != null && c.IsTrue == isTrue));

    /// <summary>Hovers the pallet so it opens, then drags the entry's node to a world point.</summary>
    static void Take(string entry, Vector2 to)
    {
        Host.SetMouseWorld(At(entry));
        // Half a second of hover lets the pallet open before the drag; the first test expects its
        // local y to reach -5 by then.
        Host.RunSeconds(0.5f);
        Host.Drag(At(entry), to);
        // A second afterwards gives the editor time to place, link or junk the dropped node before
        // anything is checked.
        Host.RunSeconds(1);
    }

    static void RightClick(Vector2 at)
    {
        // One frame between moving, pressing and releasing lets the game see each step as its own
        // frame.
        Host.SetMouseWorld(at);
        Host.RunFrame();
        Host.Press(1);
        Host.RunFrame();
        Host.Release(1);
        Host.RunFrame();
    }

    /// <summary>Puts a node into the editor at a local cell, the way DataManager loads one.</summary>
    static T Put<T>(GameObject prefab, float x, float y) where T : Node
    {
        // SetParent below keeps this world position, so the node's local position becomes (x, y,
        // -0.1) as long as the editor is neither scaled nor rotated.
        var go = Object.Instantiate(prefab, Editor.transform.position + new Vector3(x, y, -0.1f), Quaternion.identity);
        go.transform.SetParent(Editor.transform);
        return go.GetComponent<T>();
    }

    [Fact]
    public void NodesDragFromThePalletLinkToTheStartAndJunkOffTheEditor()
    {
        Load(Scenes.Meadow);
        var start = Scenes.Current.Brain.StartNode;
        Host.SetMouseWorld(At("SelectMoveNode"));
        Host.RunSeconds(0.5f);
        // After half a second of hover the pallet has slid to local y -5, compared to one decimal
        // place.
        Assert.Equal(-5, Scenes.Current.Pallet.transform.localPosition.y, 1);

        Take("SelectMoveNode", new Vector2(5, 3));
        // The drop at world (5, 3) must become the only MoveNode, at local (0, 3). It must take
        // one off the entry's count of 4, become the start's link and show its back lit.
        var move = Placed<MoveNode>();
        Assert.Equal(new Vector2(0, 3), (Vector2)move.transform.localPosition);
        Assert.Equal(3, Entry("SelectMoveNode").amm);
        Assert.Equal("3", Entry("SelectMoveNode").text.text);
        Assert.Same(move, start.connectedTo);
        Assert.Equal("Conn", Indicator(start, true));
        Assert.Equal("NotConn", Indicator(move, true));
        Assert.Equal("NodeBackOn", Sprite(move.nodeBack));

        // A drop off the editor, at world (-3, 2), or back onto the pallet gives the node back:
        // the count stays 3 and only one MoveNode remains.
        Take("SelectMoveNode", new Vector2(-3, 2));
        Assert.Equal(3, Entry("SelectMoveNode").amm);
        Take("SelectMoveNode", At("SelectFlipFlopNode"));
        Host.RunSeconds(1.5f);
        Assert.Equal(3, Entry("SelectMoveNode").amm);
        Assert.Single(Editor.nodes.OfType<MoveNode>());

        // Moving the placed node one cell right, to local (1, 3), takes it off the cell the start
        // links to. The start's link and its indicator go off, and so does the node's back.
        Host.Drag(new Vector2(5, 3), new Vector2(6, 3));
        Host.RunSeconds(1);
        move = Placed<MoveNode>();
        Assert.Equal(new Vector2(1, 3), (Vector2)move.transform.localPosition);
        Assert.Null(start.connectedTo);
        Assert.Equal("NotConn", Indicator(start, true));
        Assert.Equal("NodeBackOff", Sprite(move.nodeBack));

        Take("SelectIfNode", new Vector2(6, 1));      // the If's caption lies in the cell above
        Take("SelectMoveNode", new Vector2(6, 2));
        // The press at y 1.65 falls in the Move's cell of row 2, over the If's caption, and must
        // pick up the Move, which ends at local (2, 2).
        Host.Drag(new Vector2(6, 1.65f), new Vector2(7, 2));
        Host.RunSeconds(1);
        Assert.Contains(Editor.nodes.OfType<MoveNode>(), m => (Vector2)m.transform.localPosition == new Vector2(2, 2));
        NoErrors();
    }

    [Fact]
    public void RotationIsRestoredOnStop_LoopPlacesEndThenHead_IfListsTheLevelsIds()
    {
        Load(Scenes.Meadow);
        Take("SelectMoveNode", new Vector2(5, 3));
        Take("SelectGlobalRotatorNode", new Vector2(5, 2));
        var move = Placed<MoveNode>();
        var spin = Placed<GlobalRotatorNode>();
        // A right-click on the Move turns its rotator to 90°; a right-click on the global rotator
        // flips its sprite.
        RightClick(new Vector2(5, 3));
        RightClick(new Vector2(5, 2));
        Assert.Equal(90, move.rotator.eulerAngles.z, 3);
        Assert.True(spin.flipper.flipX);

        Host.Click(At("PlayButton"));
        // During play the Move's rotator must reach 0° within 10 s; after Stop it must read 90°
        // again.
        Assert.True(Host.RunUntil(() => Mathf.Abs(move.rotator.eulerAngles.z) < 0.01f, 10));
        Host.Click(At("StopButton"));
        Host.RunSeconds(0.5f);
        Assert.Equal(90, move.rotator.eulerAngles.z, 3);

        // Taking a Loop first drops its end at local (0, 1). It then selects the loop head for the
        // next click and hides the Loop entry by scaling it to 0.
        Take("SelectLoopNode", new Vector2(5, 1));
        var end = Placed<LoopEndNode>();
        Assert.Equal(new Vector2(0, 1), (Vector2)end.transform.localPosition);
        Assert.NotNull(Editor.selectedNodeObject.GetComponent<LoopNode>());
        Assert.Equal(0, Entry("SelectLoopNode").transform.localScale.x);
        Host.SetMouseWorld(new Vector2(5, 3));
        Host.RunSeconds(0.5f);
        // Clicking world (5, 3) places the head at local (0, 3): end then links to head, head to
        // the rotator, and the rotator back to end.
        Host.Click(new Vector2(5, 3));
        Host.RunSeconds(1);
        var head = Placed<LoopNode>();
        Assert.Equal(new Vector2(0, 3), (Vector2)head.transform.localPosition);
        Assert.Same(head, end.connectedTo);
        Assert.Same(spin, head.connectedTo);
        Assert.Same(end, spin.connectedTo);

        // A new If's dropdown lists the level's ids, Nothing and Wall; adding it below the loop
        // must leave end's link to head in place.
        Take("SelectIfNode", new Vector2(5, 0));
        var dropdown = Placed<IfNode>().objectSelector.GetComponent<UnityEngine.UI.Dropdown>();
        Assert.Equal(new[] { "Nothing", "Wall" }, dropdown.options.Select(o => o.text));
        Assert.Same(head, end.connectedTo);
        NoErrors();
    }

    [Fact]
    public void UpdateConnections_LinksDownThreeWayTrueDownRightFalseDown_SkipsLoopHeads_KeepsLoopEndLinks()
    {
        Load(Scenes.Meadow);
        var prefabs = Scenes.Prefabs;
        // Nodes are put in by hand: a in one column, then the If, its false branch straight below
        // it and its true branch below-right, then a loop of head, body and end, and a last Move
        // under end.
        var a = Put<MoveNode>(prefabs.Move, 0, 3);
        var ifNode = Put<IfNode>(prefabs.If, 0, 2);
        var onTrue = Put<MoveNode>(prefabs.Move, 1, 1);
        var onFalse = Put<MoveNode>(prefabs.Move, 0, 1);
        var head = Put<LoopNode>(prefabs.Loop, 0, 0);
        var body = Put<MoveNode>(prefabs.Move, 0, -1);
        var end = Put<LoopEndNode>(prefabs.LoopEnd, 0, -2);
        Put<MoveNode>(prefabs.Move, 0, -3);
        // The head is given end through len and marked wasAlive before a second lets the editor
        // link everything.
        head.wasAlive = true;
        head.len = end;
        Host.RunSeconds(1);

        Assert.Same(a, Scenes.Current.Brain.StartNode.connectedTo);
        Assert.Same(ifNode, a.connectedTo);
        Assert.Same(onTrue, ifNode.connToTrue);
        Assert.Same(onFalse, ifNode.connToFalse);
        // onFalse stays unlinked because the next node down is a loop head; end keeps its link
        // back to head rather than linking the Move below it.
        Assert.Null(onFalse.connectedTo);
        Assert.Same(body, head.connectedTo);
        Assert.Same(end, body.connectedTo);
        Assert.Same(head, end.connectedTo);

        // At local (-2, 2) the If has nothing below or below-right of it, and a at (0, 3) has
        // nothing under it, so one more pass clears all three links.
        ifNode.transform.localPosition = new Vector3(-2, 2, -0.1f);
        // UpdateConnections is a coroutine, so it is started on the editor and given half a second
        // to finish.
        Editor.StartCoroutine(Editor.UpdateConnections());
        Host.RunSeconds(0.5f);
        Assert.Null(ifNode.connToTrue);
        Assert.Null(ifNode.connToFalse);
        Assert.Null(a.connectedTo);
    }

    [Fact]
    public void DoNodeBugChecks_JunksOneOfTwoInACell_OffGridNodes_NodesRightOfAnIf_AndAnIfAtTheRightEdge()
    {
        Load(Scenes.Meadow);
        var prefabs = Scenes.Prefabs;
        // Nodes are put in: two Moves in the same cell, one Move at row -4 below the grid, a Move
        // just right of an If, an If at column 3 on the right edge, and a Move in a free cell.
        // Three seconds let the bug checks run.
        var pair = new[] { Put<MoveNode>(prefabs.Move, 0, 0), Put<MoveNode>(prefabs.Move, 0, 0) };
        var offGrid = Put<MoveNode>(prefabs.Move, 0, -4);
        var ifNode = Put<IfNode>(prefabs.If, -2, 2);
        var rightOfIf = Put<MoveNode>(prefabs.Move, -1, 2);
        var ifAtEdge = Put<IfNode>(prefabs.If, 3, -2);
        var fine = Put<MoveNode>(prefabs.Move, -2, -2);
        Host.RunSeconds(3);

        // Only one of the pair must be junked; which one is not checked.
        Assert.Single(pair, n => n.isJunk);
        Assert.True(offGrid.isJunk);
        Assert.True(rightOfIf.isJunk);
        Assert.False(ifNode.isJunk);
        Assert.True(ifAtEdge.isJunk);
        Assert.False(fine.isJunk);
    }

    [Fact]
    public void TryToPlace_UnlimitedNeverRunsOut_ACountRunsOutAndHidesItsEntry()
    {
        Load(Scenes.Meadow);
        var pallet = Scenes.Current.Pallet;
        // The Attack entry's count of -1 means unlimited: all five takes succeed and return that
        // entry, which stays at -1 and visible.
        for (int i = 0; i < 5; i++)
        {
            Assert.True(pallet.TryToPlace<AttackNode>(out SelectNode attack));
            Assert.Same(Entry("SelectAttackNode"), attack);
        }
        Assert.Equal(-1, Entry("SelectAttackNode").amm);
        Assert.Equal(1, Entry("SelectAttackNode").transform.localScale.x);

        // The Move entry starts at 4: four takes empty it, show 0 and hide it at scale 0. A fifth
        // take fails without the count dropping to -1, which would read as unlimited.
        for (int i = 0; i < 4; i++)
            Assert.True(pallet.TryToPlace<MoveNode>(out _));
        Assert.Equal("0", Entry("SelectMoveNode").text.text);
        Assert.Equal(0, Entry("SelectMoveNode").transform.localScale.x);
        Assert.False(pallet.TryToPlace<MoveNode>(out _));
        Assert.Equal(0, Entry("SelectMoveNode").amm);
    }

    [Theory]
    [InlineData(0, "right")]
    [InlineData(1, "up")]
    [InlineData(2, "left")]
    [InlineData(3, "down")]
    public void IfNode_ChecksTheChosenIdOnTheSideItFaces(int turns, string side)
    {
        Load(Scenes.Meadow);
        // Local (0, 3) is world (5, 3), where the right-clicks below land.
        var ifNode = Put<IfNode>(Scenes.Prefabs.If, 0, 3);
        Host.RunSeconds(0.5f);
        // Option 1 is Wall, the second of the level's ids.
        ifNode.objectSelector.GetComponent<UnityEngine.UI.Dropdown>().value = 1;
        // Each right-click turns the If a quarter: no turns face right, one faces up, two face
        // left and three face down.
        for (int i = 0; i < turns; i++)
            RightClick(new Vector2(5, 3));

        var sides = new[] { ("right", ifNode.rightCheckId), ("up", ifNode.upCheckId), ("left", ifNode.leftCheckId), ("down", ifNode.downCheckId) };
        // Only the faced side's id must read Wall; the other three must stay empty.
        Assert.Equal(sides.Select(s => s.Item1 == side ? "Wall" : ""), sides.Select(s => s.Item2));
    }
}
