using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Parts;

/// <summary>
/// The game's prefabs, built in code: every node with the children its code reaches, the level parts and the
/// effects that GM and the nodes spawn. Made anew by <see cref="Scenes.Setup"/>.
/// </summary>
public class Prefabs
{
    /// <summary>
    /// Start is the only node left out of DataManagerOrder, because each level places its own start
    /// node.
    /// </summary>
    public GameObject Move, Attack, Loop, If, Pickup, GlobalRotator, LoopEnd, Start, FlipFlop;
    public GameObject Junk, NodeConnFX, NoNoFX, VanishFX, WinFX, Fader, TrueFX, FalseFX, StickFX;
    public GameObject Wall, Goal, Enemy, Item, Basket, Door, Cube;

    /// <summary>In DataManager's order: Move, Attack, Loop, If, Pickup, GlobalRotator, LoopEnd, FlipFlop.</summary>
    public GameObject[] DataManagerOrder => new[] { Move, Attack, Loop, If, Pickup, GlobalRotator, LoopEnd, FlipFlop };

    /// <summary>
    /// Order matters here, because a prefab that a later one reads must already exist. TrueFX and
    /// FalseFX come before If, which stores them. LoopEnd comes before Loop, whose endLoopPre is
    /// the LoopEnd field. If built later, these fields would still be null when read.
    /// </summary>
    public Prefabs()
    {
        Junk = Host.MakePrefab("Junk", go =>
        {
            go.Sprite("Junk");
            go.AddComponent<AlphaDown>();
        });
        NodeConnFX = Fx("NodeConnFX");
        NoNoFX = Fx("NoNoFX");
        VanishFX = Fx("VanishFX");
        WinFX = Fx("WinFX");
        TrueFX = Fx("TrueFX");
        FalseFX = Fx("FalseFX");
        StickFX = Fx("StickFX");
        Fader = Host.MakePrefab("Fader", go =>
        {
            go.Sprite("Fader").color = Color.black;
            go.AddComponent<FadeToAlpha>();
        });

        LoopEnd = Node<LoopEndNode>("LoopEndNode", (go, node) => node.gra.gameObject.AddComponent<FlipXTo>());
        Start = Node<StartNode>("StartNode", (go, node) =>
        {
            node.isStartNode = node.isLoked = node.isConnToStart = true;
            node.countAsStep = false;
        });
        Move = Node<MoveNode>("MoveNode", (go, node) => Rotator(node));
        Attack = Node<AttackNode>("AttackNode", (go, node) => Rotator(node));
        Pickup = Node<PickupNode>("PickupNode", (go, node) =>
        {
            Rotator(node);
            node.With("objPopper", Obj("Popper", go.transform, Vector3.zero).Pop());
        });
        GlobalRotator = Node<GlobalRotatorNode>("GlobalRotatorNode", (go, node) =>
        {
            node.flipper = Obj("Flipper", node.gra, Vector3.back * 0.01f).Sprite("Spindle");
            node.With("spinCurve", Curve(0, 0, 1, 1));
        });
        // This adds a second indicator, always true, at the lower right, next to the one Node puts
        // below. If adds the same one.
        FlipFlop = Node<FlipFlopNode>("FlipFlopNode", (go, node) => Indicator(node.gra, new Vector3(0.5f, -0.5f), true));
        If = Node<IfNode>("IfNode", (go, node) =>
        {
            Rotator(node);
            Indicator(node.gra, new Vector3(0.5f, -0.5f), true);
            node.With("vFX", TrueFX).With("xFX", FalseFX);
            var ui = Obj("UI", go.transform, Vector3.back * 0.2f);
            node.With("UI", ui);
            var captionGo = Obj("Caption", ui.transform, new Vector3(0, 0.7f, 0.25f));   // behind the nodes, so a node above takes the mouse
            var caption = captionGo.AddComponent<Image>();
            captionGo.Box(0.3f, 0.3f);
            var boop = captionGo.AddComponent<IfImageBoop>();
            // At z 0.26 against the caption's 0.25, the circle sits just behind the caption.
            boop.backCircle = Obj("BackCircle", ui.transform, new Vector3(0, 0.7f, 0.26f)).Sprite("BackCircle").transform;
            var trigger = captionGo.AddComponent<EventTrigger>();
            foreach (var (type, method) in new[] { (EventTriggerType.PointerEnter, nameof(IfImageBoop.OnEnter)), (EventTriggerType.PointerExit, nameof(IfImageBoop.OnExit)) })
            {
                var entry = new EventTrigger.Entry { eventID = type };
                Wire(entry.callback, Call(boop, method));
                trigger.triggers.Add(entry);
            }
            var selector = Obj("Selector", ui.transform, Vector3.zero);
            var dropdown = selector.AddComponent<Dropdown>();
            dropdown.captionImage = caption;
            node.objectSelector = selector.AddComponent<ObjectSelector>()
                .With("nothin", Art("Nothing"))
                .With("dirInd", Obj("DirInd", node.rotator, new Vector3(0.3f, 0)).Sprite("DirInd"));
            // The listener is persistent, so the wiring belongs to the prefab and is copied with
            // it when a node is instantiated.
            dropdown.onValueChanged.AddPersistentListener(node.objectSelector, nameof(ObjectSelector.Select));
            foreach (var (dir, at) in new[] { (Directions.Right, Vector3.right), (Directions.Left, Vector3.left), (Directions.Up, Vector3.up), (Directions.Down, Vector3.down) })
            {
                // Each button sits 0.4 out from the centre on its side and is named Side plus the
                // direction, so SideRight sits at (0.4, 0).
                var button = Obj("Side" + dir, ui.transform, at * 0.4f);
                button.Sprite("Side");
                button.Box(0.2f, 0.2f);
                button.AddComponent<N_S_Button>().With("IfNode", node).With("objectSelector", node.objectSelector).With("direction", dir)
                    .With("idleIcon", Obj("Idle", button.transform, Vector3.zero).Sprite("Idle"));
                // This hides the Idle icon made just above, which is the button's first child.
                button.transform.GetChild(0).gameObject.SetActive(false);
            }
        });
        // Loop is built without Node's down indicator, and after LoopEnd, which it keeps as
        // endLoopPre.
        Loop = Node<LoopNode>("LoopNode", (go, node) =>
        {
            var glow = Obj("Glow", go.transform, Vector3.zero);
            glow.Sprite("Glow");
            var colors = go.AddComponent<ColorChange>()
                .With("hueShifters", new[] { new Material(Shader.Find("Hue0")), new Material(Shader.Find("Hue1")), new Material(Shader.Find("Hue2")) })
                .With("changeOnRightClick", true);
            colors.toColor.Add(node.gra.GetComponent<SpriteRenderer>());
            node.With("endLoopPre", LoopEnd).With("squreGlow", glow).With("def", Art("LoopNode")).With("sr", node.gra.GetComponent<SpriteRenderer>());
        }, indicator: false);

        Wall = Thing("Wall", "Wall", 1);
        Goal = Host.MakePrefab("Goal", go =>
        {
            go.Sprite("Goal");
            go.Box(0.8f, 0.8f, true);
            go.AddComponent<GotToHere>();
        });
        Enemy = Host.MakePrefab("Enemy", go =>
        {
            go.layer = EnemyLayer;
            go.Sprite("Enemy");
            go.Box(0.8f, 0.8f);
            go.AddComponent<WinOnKill>();
        });
        // The IfAble id is the name, so this item's id is "Sock", the same string the Basket gets
        // as objID.
        Item = Thing("Sock", "Pickable", 0.8f);
        Basket = Host.MakePrefab("Basket", go =>
        {
            go.Sprite("Basket");
            go.Box(0.8f, 0.8f, true);
            go.AddComponent<Rigidbody2D>();
            var box = go.AddComponent<ObjectBox>().With("objID", "Sock");
            box.reqObjsInBox = 1;
            box.With("textMesh", Obj("Count", go.transform, Vector3.up * 0.6f).AddComponent<TextMeshPro>());
        });
        Door = Host.MakePrefab("Door", go =>
        {
            go.layer = IfAbleLayer;
            go.tag = "Wall";
            // One collider serves as both buttonCollider and doorCollider.
            var box = go.Box(1, 1);
            go.AddComponent<IfAble>().id = "Door";
            go.AddComponent<Door>().With("animator", go.AddComponent<Animator>()).With("buttonCollider", box).With("doorCollider", box)
                .With("doorRend", go.Sprite("Door")).With("openDoor", Art("DoorOpen")).With("closedDoor", Art("Door"));
        });
        Cube = Thing("Cube", "Pickable", 0.8f);
        // Cube is added after MakePrefab returns, so it sits on the prefab itself and every clone
        // has it.
        Cube.AddComponent<Cube>();
    }

    /// <summary>A level thing that If nodes can test: on the IfAble layer, its id its name.</summary>
    static GameObject Thing(string name, string tag, float size) => Host.MakePrefab(name, go =>
    {
        go.layer = IfAbleLayer;
        go.tag = tag;
        go.Sprite(name);
        go.Box(size, size);
        go.AddComponent<IfAble>().id = name;
    });

    /// <summary>A node prefab: collider, pop, graphic (child 0), node back and the indicator of its down link (a three-way
    /// node's false link) under the graphic.</summary>
    static GameObject Node<T>(string name, Action<GameObject, T> extra, bool indicator = true) where T : Node =>
        Host.MakePrefab(name, go =>
        {
            go.layer = NodesLayer;
            go.Box(0.9f, 0.9f);
            go.Pop();
            var gra = Obj("Gra", go.transform, Vector3.zero);
            gra.Sprite(name);
            var node = go.AddComponent<T>();
            node.gra = gra.transform;
            // The back sits 0.01 behind the graphic and Rotator's arrow 0.01 in front, so the
            // arrow draws over the art and the back under it.
            node.nodeBack = Obj("Back", gra.transform, Vector3.forward * 0.01f).Sprite("NodeBackOff");
            node.activeBack = Art("NodeBackOn");
            node.disactiveBack = Art("NodeBackOff");
            // The down-link indicator is true for ordinary nodes and false for an I3WayNode, whose
            // down link is its false link.
            if (indicator) Indicator(gra.transform, new Vector3(0, -0.5f), !(node is I3WayNode));
            extra(go, node);
        });

    static void Indicator(Transform gra, Vector3 at, bool isTrue)
    {
        var go = Obj("Conn", gra, at);
        go.Sprite("NotConn");
        var indicator = go.AddComponent<ConnIndicator>().With("conn", Art("Conn")).With("notConn", Art("NotConn"));
        indicator.IsTrue = isTrue;
    }

    static void Rotator(RotatorNode node)
    {
        node.rotator = Obj("Rotator", node.gra, Vector3.back * 0.01f).transform;
        node.rotator.gameObject.Sprite("Arrow");
    }
}
