using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Parts;

/// <summary>The parts of the level scene built last, for hosts that drive it.</summary>
public class LevelParts
{
    public GM GM;
    public Brain Brain;
    public NodeEditor Editor;
    public NodePallet Pallet;
    public Transform Level;
    public SpriteButton Play, Stop, Pause, Step, Trash, Hide;
    public Slider Speed;
    public SpriteRenderer ChallengeBoard;
    public TextMeshProUGUI Coins;
}

/// <summary>
/// The game's scenes, built in code and registered by build index the way the engine's build settings list them:
/// 0 main menu, 1 map, 2 and 3 levels, 4 credits.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// These must equal the indexes given to Host.RegisterScene in Setup. The MapButton in
    /// BuildLevel passes Map as the string "1".
    /// </summary>
    public const int MainMenu = 0, Map = 1, Meadow = 2, Den = 3, Credits = 4;
    /// <summary>
    /// Each name is fetched with Clip and filed under the same name in the AudioManager, so a new
    /// sound needs an entry here.
    /// </summary>
    public static readonly string[] ClipNames =
    {
        "ButtonPress", "Coin1", "Coin2", "Coin3", "Coin4", "Lose", "MapBoxOpen", "MapC", "MapL", "MapLockOpen", "MapO",
        "NodeJunk", "NodePalletClose", "NodePalletOpen", "NodeTurn", "ObserverFalse", "ObserverTrue", "PickDrop", "PickUp",
        "Play", "SpindleSpin", "SwordHit", "SwordNoHit", "TextTick", "BlueBlanket_End",
    };

    public static Prefabs Prefabs;
    public static LevelParts Current;

    public static void Setup()
    {
        // Prefabs must exist before any scene loads, because every level builder reads it.
        Prefabs = new Prefabs();
        Host.RegisterScene(MainMenu, "MainMenu", BuildMainMenu);
        Host.RegisterScene(Map, "Map", BuildMap);
        Host.RegisterScene(Meadow, "Meadow", () => BuildLevel(3, level =>
        {
            Place(Prefabs.Goal, level, -5.5f, -0.5f);
            Place(Prefabs.Goal, level, -4.5f, -0.5f);
            // x runs from -8.5 to -2.5, which gives seven walls per row. Rows at y 0.5 and -1.5
            // leave a corridor at y -0.5, where the player starts (x -6.5) and the goals lie (x
            // -5.5 and -4.5).
            for (float x = -8.5f; x < -2; x++)
            {
                Place(Prefabs.Wall, level, x, 0.5f);
                Place(Prefabs.Wall, level, x, -1.5f);
            }
        }, new Vector2(-6.5f, -0.5f)));
        Host.RegisterScene(Den, "Den", () => BuildLevel(6, level =>
        {
            Place(Prefabs.Enemy, level, -5.5f, 1.5f);
            Place(Prefabs.Item, level, -5.5f, -0.5f);
            Place(Prefabs.Basket, level, -3.5f, -0.5f);
        }, new Vector2(-6.5f, -0.5f)));
        Host.RegisterScene(Credits, "Credits", BuildCredits);
    }

    public static GameObject Place(GameObject prefab, Transform parent, float x, float y)
    {
        // Instantiate names the copy, for example, "Wall(Clone)". Setting the name back to the
        // prefab's keeps lookups by name working.
        var go = UnityEngine.Object.Instantiate(prefab, new Vector3(x, y), Quaternion.identity);
        go.name = prefab.name;
        // SetParent keeps the world position, and Level sits at the origin, so x and y are both
        // the world and the local position.
        go.transform.SetParent(parent);
        return go;
    }

    static Camera Camera(Vector3 position)
    {
        var go = Obj("Main Camera", null, position);
        // Camera.main finds only an enabled camera tagged MainCamera, and the mouse is turned into
        // world points through it.
        go.tag = "MainCamera";
        var cam = go.AddComponent<Camera>();
        // A half-height of 6 means the view spans y -6 to 6.
        cam.orthographicSize = 6;
        return cam;
    }

    static GM Gm(bool isMM)
    {
        var gm = Obj("GM", null, Vector3.zero).AddComponent<GM>();
        gm.isMM = isMM;
        return gm;
    }

    static void Sound()
    {
        var clips = new AudioClipDic();
        foreach (var name in ClipNames) clips.dic.Add(new AudioClipWithName { name = name, clip = Clip(name) });
        Obj("AudioManager", null, Vector3.zero).AddComponent<AudioManager>().With("audioClips", clips);
    }

    static TextMeshProUGUI Text(string name, Transform parent, Vector3 at, string text = "")
    {
        var t = Obj(name, parent, at).AddComponent<TextMeshProUGUI>();
        t.text = text;
        return t;
    }

    static Slider Slider(string name, Transform parent, Vector3 at, float min, float max, float value, string saveId, params (UnityEngine.Object, string, string)[] calls)
    {
        var go = Obj(name, parent, at);
        var slider = go.AddComponent<Slider>();
        slider.minValue = min;
        slider.maxValue = max;
        // Writing the backing field fires no onValueChanged for the start value; the listeners are
        // also wired only afterward.
        slider.With("m_Value", value);
        // A null saveId, as the speed slider passes, means no SliderSave and no saved value.
        if (saveId != null)
        {
            var save = go.AddComponent<SliderSave>();
            save.saveId = saveId;
            slider.onValueChanged.AddPersistentListener(save, nameof(SliderSave.OnSliderValueChanged));
        }
        Wire(slider.onValueChanged, calls);
        return slider;
    }

    static void BuildMainMenu()
    {
        Gm(true);
        Obj("LevelManager", null, Vector3.zero).AddComponent<LevelManager>();
        Sound();
        Camera(new Vector3(0, 0, -10));
        var music = Obj("Music", null, Vector3.zero);
        music.AddComponent<AudioSource>().clip = Clip("Music");
        music.AddComponent<SetThisAsMusic>();

        var mm = Obj("MM", null, Vector3.zero).AddComponent<MM>();
        Button("Play", null, new Vector3(-3, 2), Call(mm, nameof(MM.Play)));
        Button("Credits", null, new Vector3(-3, 1), Call(mm, nameof(MM.ShowCredits)));
        Button("Exit", null, new Vector3(-3, 0), Call(mm, nameof(MM.Exit)));
        Button("DeleteProgress", null, new Vector3(-3, -1), Call(mm, nameof(MM.DeleteAlProgress)));
        Button("Link", null, new Vector3(-3, -2), Call(mm, nameof(MM.OpenLinkInBrowser), "https://example.com/"));

        var panel = Obj("Settings", null, new Vector3(4, 0));
        var settings = panel.AddComponent<Settings>().With("resText", Text("Resolution", panel.transform, new Vector3(0, 2.5f), "1080/1920"));
        var res = Slider("ResolutionSlider", panel.transform, new Vector3(0, 2), 0, 5, 4, "res", Call(settings, nameof(Settings.OnResSliderChanged)));
        res.wholeNumbers = true;
        var volume = Slider("VolumeSlider", panel.transform, new Vector3(0, 1), 0, 1, 1, "volume", Call(settings, nameof(Settings.SetVolume)));
        Wire(volume.onValueChanged, Call(volume.gameObject.AddComponent<SnapSliderTo1>(), nameof(SnapSliderTo1.act)));
        Slider("MusicSlider", panel.transform, new Vector3(0, 0), 0, 1, 1, "music", Call(settings, nameof(Settings.SetMusicVolume)));
        var full = Obj("FullScreen", panel.transform, new Vector3(0, -1));
        // Like the sliders' m_Value, this starts the toggle on without calling SetFullScreen or
        // OnToggleValueChanged.
        var toggle = full.AddComponent<Toggle>().With("m_IsOn", true);
        var toggleSave = full.AddComponent<ToggleSave>();
        toggleSave.saveId = "fullscreen";
        Wire(toggle.onValueChanged, Call(settings, nameof(Settings.SetFullScreen)), Call(toggleSave, nameof(ToggleSave.OnToggleValueChanged)));
    }

    static void BuildMap()
    {
        Gm(true);
        Obj("LevelManager", null, Vector3.zero).AddComponent<LevelManager>();
        Sound();
        var cam = Camera(new Vector3(0, 0, -10)).gameObject.AddComponent<CamMove>().With("minx", -5f).With("maxx", 5f).With("upDownDis", 1f);
        var name = Text("LevelName", null, new Vector3(0, 4));
        var player = Obj("MapPlayer", null, new Vector3(-6, -1));
        player.Sprite("MapPlayer");
        var mapPlayer = player.AddComponent<LerpTo>();
        var fader = Obj("Fader", null, new Vector3(0, 0, -5));
        fader.Sprite("Fader").color = Color.black;
        fader.AddComponent<FadeToAlpha>();
        fader.SetActive(false);

        // Each marker is named "Level" plus its id, so Meadow's marker is Level2.
        LevelButt Marker(int id, float x)
        {
            var go = Obj("Level" + id, null, new Vector3(x, 0));
            go.Box(1, 1);
            go.Pop();
            go.AddComponent<SpriteButton>();
            var done = Obj("ChallengeDone", go.transform, Vector3.up * 0.6f);
            done.Sprite("ChallengeDone");
            done.SetActive(false);
            return go.AddComponent<LevelButt>().With("levelId", id).With("mapPlayer", mapPlayer).With("fader", fader).With("text", name)
                .With("cam", cam).With("StickFX", Prefabs.StickFX).With("challengeDoneInd", done).With("sr", go.Sprite("MarkerUnlocked"))
                .With("disactive", Art("MarkerLocked")).With("finished", Art("MarkerFinished")).With("unlocked", Art("MarkerUnlocked"));
        }
        Marker(Meadow, -4);
        var den = Marker(Den, 4);

        var boxGo = Obj("MapBox", null, new Vector3(0, -2));
        boxGo.Sprite("BoxLocked");
        boxGo.Box(1, 1);
        boxGo.Pop();
        var prize = Obj("Prize", null, new Vector3(0, -3));
        prize.Sprite("Prize");
        prize.SetActive(false);
        // The box opens on Meadow (2), and just below, Den's marker gets the box as
        // openOnlyAfterMe.
        var box = boxGo.AddComponent<MapBox>().With("openOnLevelId", Meadow).With("nextButt", den).With("objectToActivate", prize)
            .With("lockedSprite", Art("BoxLocked")).With("unlockedSprite", Art("BoxUnlocked")).With("openSprite", Art("BoxOpen"));
        den.With("openOnlyAfterMe", box);

        // Rides with the camera, so the way back to the menu stays on screen.
        var mm = Obj("MM", null, Vector3.zero).AddComponent<MM>();
        // The camera is at z -10, so a local z of 10 puts the button on the z 0 plane. x -9 and y
        // 5 hold it at the upper left as the camera moves.
        Button("Menu", cam.transform, new Vector3(-9, 5, 10), Call(mm, nameof(MM.GoToMM)));
    }

    static void BuildCredits()
    {
        Camera(new Vector3(0, 0, -10));
        Sound();
        var mm = Obj("MM", null, Vector3.zero).AddComponent<MM>();
        var scroll = Obj("Scroll", null, Vector3.zero);
        var rect = scroll.AddComponent<ScrollRect>();
        rect.content = Text("Names", scroll.transform, new Vector3(0, -6), "Made with care.\nThanks for playing!").transform;
        scroll.AddComponent<AutoScroll>();
        Button("Back", null, new Vector3(-8, -5), Call(mm, nameof(MM.BackToMM)));
    }

    /// <summary>
    /// A level: GM (created first), sound, saves, cursor, camera, the background, the level under "Level" filled by
    /// <paramref name="fill"/>, the player at <paramref name="start"/>, the node editor with its start node and pallet,
    /// the run controls and the challenge board.
    /// </summary>
    public static void BuildLevel(int challengeLimit, Action<Transform> fill, Vector2 start, params (GameObject node, int count)[] pallet)
    {
        // Current is replaced first, so it points at this level's parts even if a later step
        // throws and the load goes on without it.
        var p = Current = new LevelParts();
        var gm = p.GM = Gm(false);
        gm.gameObject.Pop();
        // GM takes masks rather than layer numbers, so layer n becomes bit n, that is 1 << n.
        gm.EnemyLayer = 1 << EnemyLayer;
        gm.IfAbleLayer = 1 << IfAbleLayer;
        gm.nodesLayar = 1 << NodesLayer;
        gm.NodeEditorLayer = 1 << NodeEditorLayer;
        gm.junk = Prefabs.Junk;
        gm.nodeConnFX = Prefabs.NodeConnFX;
        gm.noNoFX = Prefabs.NoNoFX;
        gm.vanishFX = Prefabs.VanishFX;
        gm.winFX = Prefabs.WinFX;
        gm.With("Fader", Prefabs.Fader).With("challengeLimit", challengeLimit);
        Sound();
        // DataManager receives the node prefabs by their position in DataManagerOrder.
        Obj("DataManager", null, Vector3.zero).AddComponent<DataManager>().nodesPrefabs = Prefabs.DataManagerOrder;
        Obj("Cursor", null, Vector3.zero).AddComponent<Cursor>();
        Camera(new Vector3(0, 0, -10)).gameObject.AddComponent<ScreenShaker>();

        var bg = Obj("BG", null, Vector3.zero, NodeEditorLayer);   // GM junks a node released over it
        bg.Box(1000, 1000);
        bg.AddComponent<CamController>();
        gm.BG = bg.transform;

        p.Level = Obj("Level", null, Vector3.zero).transform;
        gm.level = p.Level.gameObject;
        fill(p.Level);

        var player = Obj("Player", null, start);
        player.tag = "Player";
        player.Sprite("Player");
        player.Box(0.8f, 0.8f);
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<Animator>();
        p.Brain = player.AddComponent<Brain>();
        gm.players.Add(p.Brain);

        var editorGo = Obj("NodeEditor", null, new Vector3(5, 0), NodeEditorLayer);
        editorGo.Sprite("NodeEditor");
        editorGo.Box(7, 7);
        var editor = p.Editor = editorGo.AddComponent<NodeEditor>();
        editor.isMain = true;
        editor.brain = p.Brain;
        editor.hideX = 14;
        editor.showX = 5;
        // The start node is instantiated directly. SetParent with false keeps the prefab's local
        // values, and the name is set back from "StartNode(Clone)".
        var startNode = UnityEngine.Object.Instantiate(Prefabs.Start);
        startNode.name = "StartNode";
        startNode.transform.SetParent(editorGo.transform, false);
        // With the editor at (5, 0), this puts the node at world (5, 4), and z -0.1 puts it in
        // front of the editor panel.
        startNode.transform.localPosition = new Vector3(0, 4, -0.1f);
        p.Brain.StartNode = startNode.GetComponent<StartNode>();

        var palletGo = Obj("Pallet", editorGo.transform, new Vector3(0, -5.5f));
        p.Pallet = editor.nodePallet = palletGo.AddComponent<NodePallet>();
        // The extender is given IgnoreRaycast as its mask, which is the layer this hover box is
        // on.
        var hover = Obj("PalletHover", palletGo.transform, Vector3.zero, IgnoreRaycast);
        hover.Box(7, 1.5f);
        hover.AddComponent<NodePalletExtender>().With("openPos", new Vector3(0, -5, 0)).With("closedPos", new Vector3(0, -5.5f, 0))
            .With("NodePalletExtenderLayer", (LayerMask)(1 << IgnoreRaycast));
        // When no pallet is passed, this default set is used; each count goes to SelectNode.amm
        // unchanged.
        if (pallet.Length == 0)
            pallet = new[] { (Prefabs.Move, 4), (Prefabs.Attack, -1), (Prefabs.Pickup, -1), (Prefabs.If, -1), (Prefabs.Loop, 1), (Prefabs.GlobalRotator, -1), (Prefabs.FlipFlop, -1) };
        for (int i = 0; i < pallet.Length; i++)
        {
            // Entries are one unit apart and centred, so seven entries sit at x -3 to 3 across the
            // 7-wide editor. The name Select plus the prefab name gives, for example,
            // SelectMoveNode.
            var entry = Obj("Select" + pallet[i].node.name, palletGo.transform, new Vector3(i - (pallet.Length - 1) / 2f, 0, -0.1f));
            entry.Sprite(pallet[i].node.name);
            entry.Box(0.9f, 0.9f);
            entry.Pop();
            entry.AddComponent<AudioSource>().playOnAwake = false;
            var select = entry.AddComponent<SelectNode>();
            select.nodeObject = pallet[i].node;
            select.amm = pallet[i].count;
            select.text = Text("Count", entry.transform, new Vector3(0.3f, -0.3f));
            select.With("hoverSound", Clip("Hover")).With("clicksound", Clip("Click"));
        }

        var controls = Obj("Controls", null, new Vector3(9.5f, 0, -1)).transform;
        var plateGo = Obj("ButtonPlate", controls, Vector3.zero);
        var plateSr = plateGo.Sprite("ButtonPlate");
        plateSr.size = new Vector2(1, 1);   // closed until Play opens it
        var speed = p.Speed = Slider("SpeedSlider", controls, new Vector3(-2, 0), 0.5f, 2, 1, null);
        var speedInOut = speed.gameObject.AddComponent<TimeSpeedSliderInOut>().With("closedX", -2f).With("openX", -1f);
        speed.gameObject.SetActive(false);   // closed, as IE_Closed leaves it
        gm.With("timeSlider", speed);
        var plate = plateGo.AddComponent<ButtonPlate>();
        p.Play = Button("PlayButton", controls, new Vector3(0, 4.5f), Call(gm, nameof(GM.StartToRun)), Call(plate, nameof(ButtonPlate.Open)));
        p.Stop = Button("StopButton", controls, new Vector3(0, 3.5f), Call(gm, nameof(GM.Restart)), Call(plate, nameof(ButtonPlate.Close)));
        p.Pause = Button("PauseButton", controls, new Vector3(0, 2.5f), Call(gm, nameof(GM.PouseUnpouseTurns)));
        p.Step = Button("StepButton", controls, new Vector3(0, 1.5f), Call(gm, nameof(GM.DoOneStep)));
        p.Trash = Button("TrashButton", controls, new Vector3(0, -1.5f), Call(editor, nameof(NodeEditor.TrashAllNodes)));
        p.Hide = Button("HideButton", controls, new Vector3(0, -2.5f), Call(editor, nameof(NodeEditor.HideButt)));
        Button("ReplayButton", controls, new Vector3(0, -3.5f), Call(gm, nameof(GM.ReplayLevel)));
        Button("NextButton", controls, new Vector3(0, -4.5f), Call(gm, nameof(GM.NextLevel)));
        // "1" is Scenes.Map.
        Button("MapButton", controls, new Vector3(0, -5.5f), Call(gm, nameof(GM.FadeToLevelVoid), "1"));
        // Step and Pause start unusable; the plate and GM receive them below.
        p.Step.interactable = p.Pause.interactable = false;
        plate.With("closedHeight", 1f).With("openHeight", 2f).With("buttonMask", Obj("Mask", plateGo.transform, new Vector3(0, 5)).transform)
            .With("timeSpeedSliderInOut", speedInOut).With("stepB", p.Step).With("pouseB", p.Pause);
        gm.pouseButt = p.Pause;
        gm.With("stopButt", p.Stop);

        var board = Obj("ChallengeBoard", null, new Vector3(-5, 5.5f, -1));
        // The board starts on the passed sprite.
        p.ChallengeBoard = board.Sprite("ChallengePassed");
        gm.With("challengeBoard", p.ChallengeBoard).With("challengePassedSprite", Art("ChallengePassed")).With("challengeFaildSprite", Art("ChallengeFailed"))
            .With("challengeCounterText", Text("Steps", board.transform, Vector3.left)).With("challengeLimitText", Text("Limit", board.transform, Vector3.right));
        p.Coins = Text("Coins", null, new Vector3(-8, 5.5f, -1));
        p.Coins.gameObject.AddComponent<Counter>();
    }
}
