/*
 * Tests for running node programs: each test loads a level, places nodes, then either presses Play
 * and waits on GM.gM flags or calls a single node's Run and checks the result at once. Level
 * rebuilds the Den scene from a fill callback with the player at (-6.5, -0.5), on cells one unit
 * apart. Nodes reach the editor either the way a player puts them (Place: hover, drag, right-click
 * turns) or directly (Put: instantiate under the editor with a set facing). Tests wait about a
 * second after Put before running. Results are read from the player's Brain, the count of "You
 * Lose" log lines, LevelManager states, the challenge board sprite and saved solution files.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using Xunit;

/// <summary>Running a program, the run controls, winning and losing, the step challenge, saved solutions.</summary>
public class RunningWinningAndSavingTests : Play
{
    /// <summary>
    /// Shortcut to the prefabs that Scenes builds.
    /// </summary>
    static Prefabs P => Scenes.Prefabs;
    /// <summary>
    /// Read again on every use, so it always gives the Brain of the scene loaded last.
    /// </summary>
    static Brain Player => Scenes.Current.Brain;

    /// <summary>Loads scene 3 rebuilt as a level filled by <paramref name="fill"/>, the player at (-6.5, -0.5).</summary>
    static void Level(Action<Transform> fill)
    {
        // Each call registers a new builder under Den's id and loads it, so the scene's content is
        // exactly what fill adds.
        Host.RegisterScene(Scenes.Den, "Test", () => Scenes.BuildLevel(3, fill, new Vector2(-6.5f, -0.5f)));
        Load(Scenes.Den);
    }

    static GameObject Add(Transform parent, GameObject prefab, float x, float y) => Scenes.Place(prefab, parent, x, y);

    /// <summary>Drags a node from its pallet entry to a cell and turns it with right-clicks, as a player does.</summary>
    static void Place(string node, float x, float y, int turns = 0)
    {
        // The pallet entry is hovered for half a second before the drag starts.
        Host.SetMouseWorld(At("Select" + node));
        Host.RunSeconds(0.5f);
        Host.Drag(At("Select" + node), new Vector2(x, y));
        Host.RunSeconds(0.3f);
        // Each right-click is a press and a release of mouse button 1 with a frame in between, and
        // counts as one turn.
        for (int i = 0; i < turns; i++)
        {
            Host.Press(1);
            Host.RunFrame();
            Host.Release(1);
            Host.RunFrame();
        }
    }

    /// <summary>Puts a node straight onto an editor cell, a rotator node facing <paramref name="angle"/>.</summary>
    static T Put<T>(GameObject prefab, float x, float y, float angle = 0) where T : Node
    {
        // z = -0.1 places the node in front of the editor, and parenting it to the editor puts it
        // on the board.
        var node = UnityEngine.Object.Instantiate(prefab, new Vector3(x, y, -0.1f), Quaternion.identity).GetComponent<T>();
        node.transform.SetParent(Scenes.Current.Editor.transform);
        // Setting defRot along with the rotator gives the node this facing again after a Stop.
        // Angles follow the tests: 0 is right, 90 up, 180 left, 270 down.
        if (node is RotatorNode r) r.defRot = r.rotator.rotation = Quaternion.Euler(0, 0, angle);
        return node;
    }

    /// <summary>
    /// Turns only the rotator and leaves defRot as it was, so the next Run uses the new facing.
    /// </summary>
    static void Turn(RotatorNode node, float angle) => node.rotator.rotation = Quaternion.Euler(0, 0, angle);

    /// <summary>
    /// An exact comparison, which holds because each move ends on a cell centre such as (-6.5,
    /// 0.5).
    /// </summary>
    static bool PlayerAt(float x, float y) => (Vector2)Player.transform.position == new Vector2(x, y);

    /// <summary>
    /// Counts each loss by its "You Lose" log line.
    /// </summary>
    static int Losses => Host.Log.Count(l => l.message == "You Lose");

    [Fact]
    public void Play_RunsTheProgramToAWin_AndTheLevelIsFinished()
    {
        Level(l =>
        {
            // A door right of the start, then two goals beyond it, to be reached only after the
            // attack opens the door.
            Add(l, P.Door, -5.5f, -0.5f);
            Add(l, P.Goal, -4.5f, -0.5f);
            Add(l, P.Goal, -3.5f, -0.5f);
        });
        Place("AttackNode", 5, 3);
        Place("MoveNode", 5, 2);
        Place("LoopNode", 5, 1);          // the loop's end; its head follows the mouse
        Host.SetMouseWorld(new Vector2(5, 3));
        Host.RunSeconds(0.3f);
        Host.Click(new Vector2(5, 3));    // the head, over the loop's first node
        Host.Click(At("PlayButton"));     // attack opens the door, then move, loop back, move, loop back, move
        Assert.True(Host.RunUntil(() => GM.gM.won, 12));
        Host.RunSeconds(0.5f);
        // Both goals were collected.
        Assert.Equal("2/2", Scenes.Current.Coins.text);
        Assert.True(Host.RunUntil(() => Application.loadedLevel == Scenes.Map, 6));
        // The win saves Den as finished once the map loads.
        Assert.True(LevelManager.IsLevelFinished(Scenes.Den));
        NoErrors();
    }

    [Fact]
    public void PauseStepAndStop_ControlTheRun()
    {
        Load(Scenes.Den);
        var slider = Scenes.Current.Speed.transform;
        // The speed slider is hidden until Play.
        Assert.False(slider.gameObject.activeSelf);
        Place("GlobalRotatorNode", 5, 3);
        Place("MoveNode", 5, 2);
        var move = NodeEditor.mainNodeEditor.nodes.OfType<MoveNode>().Single();
        Host.Click(At("PauseButton"));    // before Play the plate is closed: no pause, no steps
        for (int i = 0; i < 2; i++)
        {
            Host.Click(At("StepButton"));
            Host.RunSeconds(1.5f);
        }
        // The move node's rotator is still at 0, so neither step ran.
        Assert.Equal(0, move.rotator.eulerAngles.z);
        Assert.False(GM.gM.pouse);
        Host.Click(At("PlayButton"));
        Host.Click(At("PauseButton"));
        bool slid = false;                // the slider slides out to -1, not snaps
        // slid records whether any frame saw x strictly between -2 and -1. The wait ends only when
        // that happened and x is now exactly -1.
        Assert.True(Host.RunUntil(() => (slid |= slider.localPosition.x is > -2 and < -1) && slider.localPosition.x == -1, 2));
        Host.RunSeconds(3);
        Assert.Equal(0, move.rotator.eulerAngles.z);
        // A step runs one node: first the global rotator, which turns the move node up without
        // moving the player.
        Host.Click(At("StepButton"));     // the global rotator turns the move node up
        Host.RunSeconds(2);
        Assert.Equal(90, move.rotator.eulerAngles.z);
        Assert.True(PlayerAt(-6.5f, -0.5f));
        Host.Click(At("StepButton"));
        Host.RunSeconds(2);
        Assert.True(PlayerAt(-6.5f, 0.5f));
        // Stop puts back both the player's start position and the move node's default facing.
        Host.Click(At("StopButton"));
        Host.RunSeconds(1);
        Assert.True(PlayerAt(-6.5f, -0.5f));
        Assert.Equal(0, move.rotator.eulerAngles.z);
        Assert.False(GM.gM.pouse);

        Host.Click(At("PlayButton"));
        // Speed 2 gives a turn delay of 1/16.
        Scenes.Current.Speed.value = 2;
        Host.RunFrame();
        Assert.Equal(1 / 16f, GM.gM.TurnDelay);
        Host.Click(At("NextButton"));
        Assert.True(Host.RunUntil(() => Application.loadedLevel == Scenes.Credits, 3));
        NoErrors();
    }

    [Fact]
    public void ASlowTurnRestartedByTheWatchdog_IsNotTakenTwice()
    {
        Load(Scenes.Den);
        // Seven global rotators fill x = 5 from y = 3 down to y = -3, so every turn is a step.
        for (int y = 3; y >= -3; y--) Put<GlobalRotatorNode>(P.GlobalRotator, 5, y);
        Host.RunSeconds(1);
        Host.Click(At("PlayButton"));
        Scenes.Current.Speed.minValue = 0.4f;   // a slider that goes lower: turns 10 s apart, past the 5 s watchdog
        Scenes.Current.Speed.value = 0.4f;
        Host.RunSeconds(25);
        // With turns about 10 seconds apart, 25 seconds allows two or three. Any more would mean a
        // turn restarted by the watchdog was counted again.
        Assert.InRange(GM.stepsFromLastPlay, 2, 3);
    }

    [Fact]
    public void WalkingIntoAnEnemy_HurtsAndStops()
    {
        // The enemy stands in the cell to the right, which the move node walks into.
        Level(l => Add(l, P.Enemy, -5.5f, -0.5f));
        Place("MoveNode", 5, 3);
        Host.Click(At("PlayButton"));
        Assert.True(Host.RunUntil(() => Player.GetComponent<Animator>().GetBool("Hurt"), 5));
        Assert.True(Host.RunUntil(() => GM.gM.dontPlay, 3));
        Host.RunSeconds(1);
        // The player is hurt but stays on the start cell, and the run stops with exactly one loss.
        Assert.True(PlayerAt(-6.5f, -0.5f));
        Assert.False(GM.gM.won);
        Assert.Equal(1, Losses);
    }

    [Fact]
    public void ALoss_EndsTheTurns_SoALaterFillingDropDoesNotWin()
    {
        Level(l =>
        {
            // Basket to the right, a rock above the player, and a second item to the left.
            Add(l, P.Basket, -5.5f, -0.5f).GetComponent<ObjectBox>().With("loseOnWrongItem", true);
            Add(l, P.Item, -6.5f, 0.5f).GetComponent<IfAble>().id = "Rock";
            Add(l, P.Item, -7.5f, -0.5f);
        });
        // Order of the program: pick up the rock above, drop it right into the basket, pick up the
        // item on the left, drop it right.
        Put<PickupNode>(P.Pickup, 5, 3, 90);
        Put<PickupNode>(P.Pickup, 5, 2);       // the rock into the basket: a loss
        Put<PickupNode>(P.Pickup, 5, 1, 180);
        Put<PickupNode>(P.Pickup, 5, 0);       // the sock would fill it
        Host.RunSeconds(1);
        Host.Click(At("PlayButton"));
        Assert.True(Host.RunUntil(() => Losses == 1, 10));
        Host.RunSeconds(4);
        Assert.False(GM.gM.won);
        // Nothing is held after the loss, so the pickup on the left never ran.
        Assert.Null(Player.pickedup);
    }

    [Theory]
    [InlineData(1, true)]   // three steps: the limit itself passes
    [InlineData(2, false)]  // four steps
    public void TheStepChallenge_IsMarkedOnlyWithinItsLimit(int attacks, bool passed)
    {
        Load(Scenes.Meadow);
        // Attacks fill the top cells and two moves follow, so the program is two steps plus the
        // number of attacks.
        for (int i = 0; i < attacks; i++) Place("AttackNode", 5, 3 - i);
        Place("MoveNode", 5, 3 - attacks);
        Place("MoveNode", 5, 2 - attacks);
        Host.Click(At("PlayButton"));
        Assert.True(Host.RunUntil(() => GM.gM.won, 15));
        Assert.Equal(passed ? "ChallengePassed" : "ChallengeFailed", Scenes.Current.ChallengeBoard.sprite.name);
        Assert.Equal(passed, LevelManager.IsChallengeDone(Scenes.Meadow));
    }

    [Fact]
    public void TheStepChallenge_ARetryWithinTheLimitIsMarked()
    {
        // The goal is three cells right of the start.
        Level(l => Add(l, P.Goal, -3.5f, -0.5f));
        // The first move faces left, so the run goes left to -7.5 and then right to -4.5, one cell
        // short of the goal.
        Put<MoveNode>(P.Move, 5, 3, 180);
        for (int y = 2; y >= 0; y--) Put<MoveNode>(P.Move, 5, y);
        Host.RunSeconds(1);
        Host.Click(At("PlayButton"));     // left, then three rights: four steps, short of the goal
        Assert.True(Host.RunUntil(() => Player.isFinished, 12));
        Assert.Equal("ChallengeFailed", Scenes.Current.ChallengeBoard.sprite.name);
        Host.SetMouseWorld(new Vector2(5, 3));
        // The mouse rests on the first move. Two right-clicks turn it from left (180) to right
        // (0), so the next run reaches the goal in three moves.
        for (int i = 0; i < 2; i++)       // the first turn stops the run; the first move now faces right
        {
            Host.Press(1);
            Host.RunFrame();
            Host.Release(1);
            Host.RunSeconds(0.5f);
        }
        Host.Click(At("PlayButton"));
        Assert.True(Host.RunUntil(() => GM.gM.won, 12));
        // The retry ends within three steps, so the challenge is marked despite the earlier failed
        // run.
        Assert.True(LevelManager.IsChallengeDone(Scenes.Den));
    }

    [Fact]
    public void TheStepChallenge_CountsTheStepOfAWinningPickup()
    {
        // The item named "Win" sits two cells right. Picking it up wins the level.
        Level(l => Add(l, P.Item, -4.5f, -0.5f).name = "Win");
        // The attacks face up and down and hit nothing, but each still counts as a step.
        Put<AttackNode>(P.Attack, 5, 3, 90);
        Put<AttackNode>(P.Attack, 5, 2, 270);
        Put<MoveNode>(P.Move, 5, 1);
        Put<PickupNode>(P.Pickup, 5, 0);  // the fourth step, past the limit of three
        Host.RunSeconds(1);
        Host.Click(At("PlayButton"));
        Assert.True(Host.RunUntil(() => GM.gM.won, 12));
        Assert.Equal("ChallengeFailed", Scenes.Current.ChallengeBoard.sprite.name);
        Assert.False(LevelManager.IsChallengeDone(Scenes.Den));
    }

    [Fact]
    public void AWonLevelsSolution_IsLoadedWhenItIsPlayedAgain()
    {
        Load(Scenes.Meadow);
        Place("MoveNode", 5, 3);
        Place("MoveNode", 5, 2);
        Host.Click(At("PlayButton"));
        Assert.True(Host.RunUntil(() => Application.loadedLevel == Scenes.Map, 15));
        Assert.True(File.Exists(Path.Combine(Host.DataPath, "saves", "solution_2.nodes")));
        Host.RunSeconds(1);
        Host.Click(At("Level2"));
        Assert.True(Host.RunUntil(() => Application.loadedLevel == Scenes.Meadow, 5));
        Host.RunSeconds(3);
        // The loaded solution puts back both moves at the same cells, y = 3 and y = 2.
        Assert.Equal(new[] { 3f, 2f }, NodeEditor.mainNodeEditor.nodes.OfType<MoveNode>().Select(n => n.transform.position.y).OrderByDescending(y => y));
        Assert.Equal(2, Named("SelectMoveNode").GetComponent<SelectNode>().amm);
        Host.Click(At("PlayButton"));
        Assert.True(Host.RunUntil(() => GM.gM.won, 15));
        NoErrors();
    }

    [Fact]
    public void ThreeWayNodes_FollowTheirChecks_AndFlipFlopAlternates()
    {
        Level(l =>
        {
            // A wall above the player, an item with id "Sock (1)" to the right, an item with its
            // prefab id to the left, and nothing below.
            Add(l, P.Wall, -6.5f, 0.5f);
            Add(l, P.Item, -5.5f, -0.5f).GetComponent<IfAble>().id = "Sock (1)";
            Add(l, P.Item, -7.5f, -0.5f);
        });
        // The branch counts as passed when the player's next node is the move at (6, 2).
        var ifNode = Put<IfNode>(P.If, 5, 3);
        var yes = Put<Node>(P.Move, 6, 2);
        Put<Node>(P.Move, 5, 2);
        var flipFlop = Put<FlipFlopNode>(P.FlipFlop, 3, 0);
        var down = Put<Node>(P.Attack, 3, -1);
        var downRight = Put<Node>(P.Attack, 4, -1);
        Host.RunSeconds(1);
        // An empty check id ignores that side. All the sides that are set must match for the
        // branch to pass.
        bool Check(string up, string right, string down, string left)
        {
            ifNode.upCheckId = up;
            ifNode.rightCheckId = right;
            ifNode.downCheckId = down;
            ifNode.leftCheckId = left;
            ifNode.Run();
            return Player.nextNode == yes;
        }
        Assert.True(Check("Wall", "", "", ""));
        // "Nothing" fails where something is, "Anything" passes, and "Sock" fails on the wall.
        Assert.False(Check("Nothing", "", "", ""));
        Assert.True(Check("Anything", "", "", ""));
        Assert.False(Check("Sock", "", "", ""));
        Assert.True(Check("", "Sock", "", ""));       // "Sock (1)"
        Assert.False(Check("", "Nothing", "", ""));
        Assert.True(Check("", "", "Nothing", ""));
        Assert.False(Check("", "", "Anything", ""));
        Assert.True(Check("", "", "", "Sock"));
        // Up matches the wall but left does not, so the whole check fails.
        Assert.False(Check("Wall", "", "", "Wall"));

        // The flip-flop at (3, 0) sends its first run to the node below and its second to the one
        // below and to the right.
        flipFlop.Run();
        Assert.Same(down, Player.nextNode);
        flipFlop.Run();
        Assert.Same(downRight, Player.nextNode);
    }

    [Fact]
    public void Move_IsBlockedByWallsAndCubes()
    {
        Level(l =>
        {
            // A wall to the right and a cube above, so only the move down succeeds.
            Add(l, P.Wall, -5.5f, -0.5f);
            Add(l, P.Cube, -6.5f, 0.5f);
        });
        var move = Put<MoveNode>(P.Move, 5, 3);
        Host.RunSeconds(1);
        foreach (var angle in new[] { 0, 90, 270 })
        {
            Turn(move, angle);
            move.Run();
            Host.RunSeconds(0.5f);
        }
        // The move right and the move up were both blocked; only the move down went through.
        Assert.True(PlayerAt(-6.5f, -1.5f));
    }

    [Fact]
    public void Pickup_DropsOnlyWhereAllowed_AndCubesStackedSmallestOnTopWin()
    {
        // This earlier level holds a size-3 cube. The later level must not count it, since the win
        // check is for cubes stacked smallest on top.
        Level(l => Add(l, P.Cube, -5.5f, -0.5f).GetComponent<Cube>().size = 3);   // a level before, with a bigger cube
        Host.RunSeconds(0.5f);
        Level(l =>
        {
            // A size-1 cube at (-8.5, 2.5) that is destroyed before the run, so a destroyed cube
            // must not stop the win either.
            Add(l, P.Cube, -8.5f, 2.5f).GetComponent<Cube>().size = 1;   // deleted below
            Add(l, P.Cube, -5.5f, -0.5f).GetComponent<Cube>().size = 2;
            Add(l, P.Cube, -6.5f, 0.5f).GetComponent<Cube>().size = 1;
            Add(l, P.Wall, -6.5f, -1.5f);
        });
        // Found by its x, which only this cube has.
        UnityEngine.Object.Destroy(UnityEngine.Object.FindObjectsOfType<Cube>().Single(c => c.transform.position.x == -8.5f).gameObject);
        var pickup = Put<PickupNode>(P.Pickup, 5, 3);
        Host.RunSeconds(1);
        // The pickup takes from the faced cell when the player's hands are empty and drops there
        // when they are full.
        void Run(float angle, float seconds = 0.3f)
        {
            Turn(pickup, angle);
            pickup.Run();
            Host.RunSeconds(seconds);
        }
        // Picks up the size-2 cube on the right.
        Run(0);
        var big = Player.pickedup;
        Assert.Equal(2, big.GetComponent<Cube>().size);
        Run(270, 0.1f);   // onto the wall, twice at a fast pace: the second pop starts mid-pop
        Run(270);
        // The held cube's scale is back to 1 after the two overlapping pops.
        Assert.Equal(1, big.localScale.x);
        // A drop onto a smaller cube is refused, so the big cube stays in hand.
        Run(90);    // onto the smaller cube
        Assert.Same(big, Player.pickedup);
        Run(180);
        Assert.Null(Player.pickedup);
        // Dropped to the left, on the free cell at (-7.5, -0.5).
        Assert.True((Vector2)big.position == new Vector2(-7.5f, -0.5f));
        // Picks up the small cube from above.
        Run(90);
        Assert.False(GM.gM.won);
        Run(180);   // the small cube onto the big one
        Assert.True(GM.gM.won);
    }

    [Fact]
    public void Basket_WinsFilledExactly_LosesOverfilledOrOnAWrongItem()
    {
        Level(l =>
        {
            // Holds exactly 2, and any item that is not a sock counts as a loss.
            var basket = Add(l, P.Basket, -3.5f, -0.5f).GetComponent<ObjectBox>().With("loseOnWrongItem", true);
            basket.reqObjsInBox = basket.maxObjs = 2;
        });
        Host.RunSeconds(1);
        void Drop(string id, bool won, int losses)
        {
            // The item is created straight in the basket's cell under the level, as if it had been
            // dropped there.
            Add(GM.gM.level.transform, P.Item, -3.5f, -0.5f).GetComponent<IfAble>().id = id;
            Host.RunSeconds(0.1f);
            Assert.Equal(won, GM.gM.won);
            Assert.Equal(losses, Losses);
        }
        Drop("Sock", false, 0);
        Drop("Wall", false, 1);
        Drop("Sock", true, 1);
        // A third sock overfills the basket and counts as a second loss, while the earlier win
        // still stands.
        Drop("Sock", true, 2);
    }

    [Fact]
    public void AGiversItemDroppedIntoABasket_IsGivenAgain()
    {
        Level(l =>
        {
            // Basket above the player, and a giver standing on the item to the right.
            Add(l, P.Basket, -6.5f, 0.5f);
            var given = Add(l, P.Item, -5.5f, -0.5f);
            Parts.Obj("Giver", l, given.transform.position).AddComponent<ObjGivingBasket>().With("prefab", P.Item).With("obj", given);
        });
        var pickup = Put<PickupNode>(P.Pickup, 5, 3);
        Host.RunSeconds(1);
        // Picks up the item on the right, then drops it up into the basket.
        pickup.Run();
        Host.RunSeconds(0.3f);
        Turn(pickup, 90);
        pickup.Run();
        Host.RunSeconds(0.3f);
        Assert.True(GM.gM.won);
        // An item is again in the giver's cell, so the giver has made a new one.
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<IfAble>(), a => (Vector2)a.transform.position == new Vector2(-5.5f, -0.5f));
    }

    [Fact]
    public void Attack_KillingEveryEnemyWins_ButOneMarkedLoseOnKillLoses()
    {
        Level(l =>
        {
            // Enemies to the right and left, and one above marked to lose when killed.
            Add(l, P.Enemy, -5.5f, -0.5f);
            Add(l, P.Enemy, -7.5f, -0.5f);
            Add(l, P.Enemy, -6.5f, 0.5f).GetComponent<WinOnKill>().loseOnKill = true;
        });
        var attack = Put<AttackNode>(P.Attack, 5, 3);
        Host.RunSeconds(1);
        // Right kills one enemy with no win. Left kills the last unmarked one and wins. Up kills
        // the marked one, a loss counted on top of the win.
        foreach (var (angle, won, losses) in new[] { (0, false, 0), (180, true, 0), (90, true, 1) })
        {
            Turn(attack, angle);
            attack.Run();
            Host.RunSeconds(1.5f);
            Assert.Equal(won, GM.gM.won);
            Assert.Equal(losses, Losses);
        }
    }

    [Fact]
    public void Win_LoadsTheNextPhaseBeforeTheLevelIsWon()
    {
        Level(l =>
        {
            // Picking up "Win" to the right ends phase one. The item on the left is tagged to be
            // removed when the phase ends.
            Add(l, P.Item, -5.5f, -0.5f).name = "Win";
            Add(l, P.Item, -7.5f, -0.5f).tag = "KillAfterPhase";
            // The second phase is built inactive with its goal at (-6.5, 1.5). GM holds the phase
            // and the player's start cell for it, at matching list positions.
            var phase = Parts.Obj("Phase2", null, Vector3.zero);
            Add(phase.transform, P.Goal, -6.5f, 1.5f).AddComponent<PhaseBlock>();
            phase.SetActive(false);
            Scenes.Current.GM.levelPhases.Add(phase.transform);
            Scenes.Current.GM.levelPhasesPlayerPoss.Add(new Vector2(-6.5f, 0.5f));
        });
        Put<PickupNode>(P.Pickup, 5, 3);
        Put<MoveNode>(P.Move, 5, 2, 90);
        Host.RunSeconds(1);
        Host.Click(At("PlayButton"));     // picking up the object named Win ends the first phase
        // The phase is taken off the list when it starts.
        Assert.True(Host.RunUntil(() => GM.gM.levelPhases.Count == 0, 10));
        Host.RunSeconds(1);
        Assert.False(GM.gM.won);
        // The player is moved to the phase's start cell, and the first phase does not count as a
        // win.
        Assert.True(PlayerAt(-6.5f, 0.5f));
        Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<Transform>(), t => t.tag == "KillAfterPhase");
        Host.Click(At("PlayButton"));     // the move up reaches the second phase's goal
        Assert.True(Host.RunUntil(() => GM.gM.won, 10));
    }

    [Fact]
    public void SavedNodes_AreReadBackAsWritten()
    {
        // Host is flagged as the editor so that the S and L keys save and load the board.
        Host.IsEditor = true;
        Load(Scenes.Den);
        Put<MoveNode>(P.Move, 5, 3, 90);
        Put<AttackNode>(P.Attack, 5, 2, 180);
        Put<PickupNode>(P.Pickup, 5, 1, 270);
        var ifNode = Put<IfNode>(P.If, 5, 0, 90);
        Put<GlobalRotatorNode>(P.GlobalRotator, 5, -1).flipper.flipX = true;
        Put<FlipFlopNode>(P.FlipFlop, 6, 1);
        // wasAlive is set on the loop before the board runs.
        var loop = Put<LoopNode>(P.Loop, 4, -2);
        loop.wasAlive = true;
        var start = Player.StartNode.transform;
        start.localPosition = new Vector3(-1, 4, -0.1f);
        Host.RunSeconds(1);
        // The loop's end node is moved off its default cell, so the save has to record it.
        loop.len.transform.position = new Vector3(3, -3, -0.1f);
        // Dropdown value 1 selects the id "Sock", as the assertion below shows.
        ifNode.objectSelector.GetComponent<Dropdown>().value = 1;
        // One entry per node: type, position formatted like "(5.00, 0.00)", then facing, flip and
        // selected id where the node has them. Missing parts add empty text, and the entries are
        // sorted so the order on the board does not matter.
        string Board() => string.Join(" ", NodeEditor.mainNodeEditor.nodes.Select(n => n.GetType().Name + (Vector2)n.transform.position
            + (n as RotatorNode)?.defRot.eulerAngles.z + (n as FlipperNode)?.flipper.flipX + (n as IfNode)?.objectSelector.selectedId).OrderBy(s => s));
        var saved = Board();
        Assert.Contains("IfNode(5.00, 0.00)90Sock", saved);
        Host.PressKey(KeyCode.S);
        Host.RunFrame();
        // The start node is moved between saving and loading.
        start.localPosition = new Vector3(0, 4, -0.1f);
        Host.PressKey(KeyCode.L);
        Host.RunSeconds(3);
        Assert.Equal(saved, Board());
    }

    [Fact]
    public void SaveLevelAsDone_KeepsState2_MarksOthers3_AndUnlocksWhatItNames()
    {
        Load(Scenes.Den);
        // Den is set to unlock Credits when it is saved as done.
        LevelManager.levelsUnlockMapDic[Scenes.Den] = new[] { Scenes.Credits };
        LevelManager.SetLevelState(Scenes.Den, 2);
        LevelManager.SaveLevelAsDone(Scenes.Den);
        // A level already at 2 stays at 2 and sends no analytics event.
        Assert.Equal(2, LevelManager.GetLevelState(Scenes.Den));
        Assert.Empty(AnalyticsEvent.Sent);
        LevelManager.SetLevelState(Scenes.Den, 1);
        LevelManager.SaveLevelAsDone(Scenes.Den);
        // A level at 1 becomes 3, sends "FinishedLevel" plus its id, and unlocks the levels it
        // names.
        Assert.Equal(3, LevelManager.GetLevelState(Scenes.Den));
        Assert.Equal(new[] { "FinishedLevel3" }, AnalyticsEvent.Sent);
        Assert.True(LevelManager.IsLevelUnlocked(Scenes.Credits));
    }
}
