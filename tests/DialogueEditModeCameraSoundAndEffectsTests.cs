/*
 * Registers a level of its own under build index 5 and loads it before each test, since xUnit
 * makes a new instance of the class for every test. The level holds two props at different heights
 * and a three-stage dialog with a portrait, a text and a Next button. It also holds an edit pallet
 * with one Wall item, which an InOut slides between x 14 and x 5, and an EditMode toggle wired to
 * a SendBox that holds that InOut. The tests drive the level through the Host and check dialog
 * typing, edit-mode stamping and deleting, panning by dragging the background, one-shot sounds,
 * pop and fade effects, sorting by height, hover growth, random animation starts and enemies
 * turned good at random. Random.InitState(7) makes the random tests repeat the same draws.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Parts;

/// <summary>A dialogue, the edit mode with its palette, the background pan, sound and effects, in a level of their own.</summary>
public class DialogueEditModeCameraSoundAndEffectsTests : Play
{
    const int Level = 5;

    public DialogueEditModeCameraSoundAndEffectsTests()
    {
        Host.RegisterScene(Level, "EditLevel", () =>
        {
            Scenes.BuildLevel(5, level =>
            {
                foreach (var (name, y) in new[] { ("High", 1.5f), ("Low", -0.5f) })
                {
                    var prop = Obj(name, level, new Vector3(-8.5f, y));
                    prop.AddComponent<YOrderInLayers>().sr = prop.Sprite(name);
                }

                var dialog = Obj("Dialog", null, new Vector3(-5, -4.5f, -1));
                // Each stage gets a portrait, the line to type and an inactive Show object to turn
                // on while the stage is shown. The Show object holds the speaker's name and its
                // own TextWriter.
                var stages = new[] { ("Cat", "Hello!"), ("Dog", "Drag me."), ("Owl", "Press Play.") }.Select(s =>
                {
                    var show = Obj("Show" + s.Item1, dialog.transform, Vector3.zero);
                    show.AddComponent<TextMeshProUGUI>().text = s.Item1;
                    show.AddComponent<TextWriter>();
                    show.SetActive(false);
                    return new DialogStage { profile = Art(s.Item1), text = s.Item2, toActivate = show };
                }).ToArray();
                var sys = dialog.AddComponent<DialogSys>().With("stages", stages)
                    .With("profileUI", Obj("Portrait", dialog.transform, Vector3.left * 3).AddComponent<Image>())
                    .With("textUI", Obj("Text", dialog.transform, Vector3.zero).AddComponent<TextMeshProUGUI>());
                // Next calls DialogSys.LoadNextStage, as a wired button would.
                Button("Next", dialog.transform, Vector3.right * 3, Call(sys, nameof(DialogSys.LoadNextStage)));

                var pallet = Obj("EditPallet", null, new Vector3(14, 0, -1));
                var item = Scenes.Place(Scenes.Prefabs.Wall, pallet.transform, 14, 2);
                item.AddComponent<EditModeObj>().With("isPallet", true);
                var inOut = pallet.AddComponent<InOut>();
                // The pallet rests at x 14 and slides in to x 5; the edit-mode test expects it at
                // 5 once the toggle is on.
                inOut.hideX = 14;
                inOut.showX = 5;
                var box = Obj("SendBox", null, Vector3.zero).AddComponent<SendBox>();
                box.io = inOut;
                var toggle = Obj("EditMode", null, new Vector3(9.5f, -4.5f)).AddComponent<Toggle>();
                Wire(toggle.onValueChanged, Call(box, nameof(SendBox.UpdateEditMode)));
            }, new Vector2(-6.5f, -0.5f));
            Scenes.Current.Brain.gameObject.AddComponent<EditModeObj>();
        });
        Load(Level, 2.5f);
    }

    [Fact]
    public void Dialogue_TypesEachStageAndHidesThePreviousOne()
    {
        var text = Named("Text").GetComponent<TextMeshProUGUI>();
        var cat = Named("ShowCat");
        // By the time the test starts, the first stage is fully typed and its portrait shown.
        Assert.Equal("Hello!", text.text);
        Assert.Equal("Cat", Named("Portrait").GetComponent<Image>().sprite.name);

        // A quarter second after Next, the second line is still being typed. The portrait has
        // changed, ShowCat is off and ShowDog shows its name.
        Host.Click(At("Next"));
        Host.RunSeconds(0.25f);
        Assert.NotEqual("Drag me.", text.text);
        Assert.Equal("Dog", Named("Portrait").GetComponent<Image>().sprite.name);
        Assert.False(cat.activeSelf);
        Assert.Equal("Dog", Named("ShowDog").GetComponent<TextMeshProUGUI>().text);

        Host.Click(At("Next"));           // while "Drag me." is still being typed
        Host.RunSeconds(1);
        // Next during typing moves on to the third stage rather than finishing the second.
        Assert.Equal("Press Play.", text.text);
        // Next after the last stage closes the dialog and hides its text.
        Host.Click(At("Next"));
        Assert.False(text.gameObject.activeInHierarchy);
        NoErrors();
    }

    [Fact]
    public void EditMode_DropsAndStampsPalletItemsThatOutliveARestart()
    {
        var toggle = Named("EditMode").GetComponent<Toggle>();
        // Turning edit mode on sends the node editor to the right, past x 13, and slides the
        // pallet in to x 5.
        toggle.isOn = true;
        Host.RunSeconds(1);
        Assert.True(NodeEditor.mainNodeEditor.transform.position.x > 13);
        Assert.Equal(5, At("EditPallet").x, 2);

        // Holding left on the pallet's Wall picks one up; each right-click while holding stamps a
        // wall at the mouse, and releasing drops the held one.
        Host.SetMouseWorld(At("Wall"));
        Host.RunFrame();
        Host.Press(0);
        Host.RunFrame();
        Host.SetMouseWorld(new Vector2(-2.3f, 2.2f));
        Host.RunSeconds(0.3f);
        Host.Press(1);
        Host.RunFrame();
        Host.Release(1);
        Host.SetMouseWorld(new Vector2(-1.3f, 2.2f));
        Host.RunSeconds(0.3f);
        Host.Press(1);                    // a second stamp, deleted below
        Host.RunFrame();
        Host.Release(1);
        // Walls land on half-unit cells: the stamp at (-2.3, 2.2) at (-2.5, 2.5), the drop at
        // (-3.3, 2.2) at (-3.5, 2.5), and the second stamp at (-1.5, 2.5).
        Host.SetMouseWorld(new Vector2(-3.3f, 2.2f));
        Host.RunSeconds(0.3f);
        Host.Release(0);
        Host.RunFrame();
        // The player is moved to a new cell too; Stop must not put it back.
        Host.Drag(At("Player"), new Vector2(-4.5f, -2.5f));
        Host.SetMouseWorld(new Vector2(-1.5f, 2.5f));
        Host.RunFrame();
        // Picking up the second stamp at (-1.5, 2.5) and then middle-clicking deletes it, so only
        // two walls remain after Stop and the pallet keeps its single item.
        Host.Press(0);
        Host.RunFrame();
        Host.Press(2);                    // a middle click deletes the held stamp
        Host.RunSeconds(0.1f);
        Host.Release(2);
        Host.Release(0);
        Host.RunFrame();
        Host.Click(At("StopButton"));
        Host.RunSeconds(1.5f);

        var walls = GM.gM.level.transform.Cast<Transform>().Where(t => t.name.StartsWith("Wall")).Select(t => (Vector2)t.position);
        Assert.Equal(new[] { new Vector2(-3.5f, 2.5f), new Vector2(-2.5f, 2.5f) }, walls.OrderBy(p => p.x));
        Assert.Single(Named("EditPallet").transform.Cast<Transform>());
        Assert.Equal(new Vector2(-4.5f, -2.5f), At("Player"));

        // Turning edit mode off must bring the node editor back to x 5 and clear
        // SendBox.isEditMode.
        toggle.isOn = false;
        Host.RunSeconds(1);
        Assert.Equal(5, NodeEditor.mainNodeEditor.transform.position.x, 2);
        Assert.False(SendBox.isEditMode);
        NoErrors();
    }

    [Fact]
    public void DraggingTheBackground_PansTheLevelAndThePlayersAndPausesPlay()
    {
        Host.Click(At("PlayButton"));
        Vector2 player = At("Player");
        // Pressing on empty background at (-2, -4) and moving by (2, 1) pans the level; dontPlay
        // is set while the drag lasts, pausing play.
        Host.SetMouseWorld(new Vector2(-2, -4));
        Host.RunFrame();
        Host.Press(0);
        Host.RunFrame();
        Host.SetMouseWorld(new Vector2(0, -3));
        Host.RunSeconds(0.2f);
        Assert.True(GM.gM.dontPlay);
        Host.Release(0);
        Host.RunFrame();

        Vector2 moved = GM.gM.level.transform.position;
        // The level must move more than (1, 0.5), and the player by exactly the same offset;
        // releasing clears dontPlay.
        Assert.True(moved.x > 1 && moved.y > 0.5f);
        Assert.Equal(player + moved, At("Player"));
        Assert.False(GM.gM.dontPlay);
        NoErrors();
    }

    [Fact]
    public void Sound_PlaysANamedClipOnceAndRemovesItsSource()
    {
        Host.Click(At("PlayButton"));
        // Play sounds the clip named Play through an AudioSource that still exists right after the
        // click.
        Assert.Contains("Play", AudioSource.Played);
        Assert.Contains(Object.FindObjectsOfType<AudioSource>(), s => s.clip != null && s.clip.name == "Play");
        int played = AudioSource.Played.Count;
        // An unknown clip name plays nothing and adds no entry.
        AudioManager.PlayClip("NoSuchClip");
        Assert.Equal(played, AudioSource.Played.Count);
        // Half a second later the source for Play is gone.
        Host.RunSeconds(0.5f);
        Assert.DoesNotContain(Object.FindObjectsOfType<AudioSource>(), s => s.clip != null && s.clip.name == "Play");
        NoErrors();
    }

    [Fact]
    public void Effects_PopFadeAndSortByHeight()
    {
        var entry = Named("SelectMoveNode").transform;
        Host.SetMouseWorld(entry.position);
        Host.RunFrame();
        // Pressing a pallet entry pops it above 1.15 of its size within 0.1 s and brings it back
        // to 1 by 0.4 s.
        Host.Press(0);
        Host.RunSeconds(0.1f);
        Assert.True(entry.localScale.x > 1.15f);
        Host.RunSeconds(0.3f);
        Assert.Equal(1, entry.localScale.x, 3);

        // Dropping the held node on the background at (-2, -3) leaves a fading Junk object, which
        // must be gone within 2 s.
        Host.SetMouseWorld(new Vector2(-2, -3));
        Host.RunSeconds(0.3f);
        Host.Release(0);
        Host.RunFrame();
        Assert.NotNull(Object.FindObjectsOfType<AlphaDown>().FirstOrDefault(a => a.name.StartsWith("Junk")));
        Host.RunSeconds(2);
        Assert.Null(Object.FindObjectsOfType<AlphaDown>().FirstOrDefault(a => a.name.StartsWith("Junk")));

        // Low, at y -0.5, gets order 3, and High, at y 1.5, gets -9, so the lower prop draws in
        // front.
        Assert.Equal(3, Named("Low").GetComponent<SpriteRenderer>().sortingOrder);
        Assert.Equal(-9, Named("High").GetComponent<SpriteRenderer>().sortingOrder);
        NoErrors();
    }

    [Fact]
    public void TheIfImageGrowsWhileHovered_AndAnimationsStartApart()
    {
        Random.InitState(7);
        // An If put straight into the editor at world (5, 2) must grow its caption and back circle
        // to 1.4 while hovered and return them to 1 when the mouse leaves.
        var ifNode = Object.Instantiate(Scenes.Prefabs.If, new Vector3(5, 2, -0.1f), Quaternion.identity);
        ifNode.transform.SetParent(NodeEditor.mainNodeEditor.transform);
        var animators = Enumerable.Range(0, 6).Select(i =>
        {
            var go = Obj("Flower" + i, GM.gM.level.transform, new Vector3(-8.5f + i, -3.5f));
            var animator = go.AddComponent<Animator>();
            // Each flower's animator has a 2 s state and an AnimationRandFrame, which must start
            // it at a random point and speed.
            animator.stateLength = 2;
            go.AddComponent<AnimationRandFrame>();
            return animator;
        }).ToList();
        Host.RunFrame();
        Host.SetMouseWorld(At("Caption"));
        Host.RunFrame();
        Assert.Equal(1.4f, Named("Caption").transform.localScale.x, 3);
        Assert.Equal(1.4f, Named("BackCircle").transform.localScale.x, 3);
        Host.SetMouseWorld(new Vector2(-2, -3));
        Host.RunFrame();
        Assert.Equal(1, Named("Caption").transform.localScale.x, 3);
        Assert.Equal(1, Named("BackCircle").transform.localScale.x, 3);

        var starts = animators.Select(a => a.GetCurrentAnimatorStateInfo(0).normalizedTime).ToList();
        Assert.All(starts, t => Assert.InRange(t, 0, 1));   // normalized: the 2 s clip is 0..1
        // With seed 7, at least one flower starts past halfway, not all start at the same point,
        // and every speed lies within 0.9 to 1.1.
        Assert.Contains(starts, t => t > 0.5);
        Assert.True(starts.Distinct().Count() > 1);
        Assert.All(animators, a => Assert.InRange(a.speed, 0.9f, 1.1f));
        NoErrors();
    }

    [Fact]
    public void RandGoodBoy_TurnsDifferentEnemiesGood_AndEachIsUncountedOnce()
    {
        Random.InitState(7);
        var good = Host.MakePrefab("Good", go => go.Sprite("Good"));
        // Four enemies in a row, each set to 3 goods, are saved into the level copy that every
        // Play rebuilds from.
        for (int i = 0; i < 4; i++)
        {
            var boy = Scenes.Place(Scenes.Prefabs.Enemy, GM.gM.level.transform, -4.5f + i, 2.5f).AddComponent<RandGoodBoy>().With("good", good);
            boy.n_ofGoods = 3;
        }
        GM.gM.CreateNewLevelCopy();
        for (int run = 0; run < 3; run++)
        {
            Host.Click(At("PlayButton"));     // the level is built anew from its copy
            Host.RunSeconds(0.5f);
            var goods = GM.gM.level.transform.Cast<Transform>().Where(t => t.name.StartsWith("Good")).Select(t => (Vector2)t.position);
            // Each run must turn exactly three different enemies into Good, leaving 4 - 3 = 1
            // enemy counted; the count must not drop again on a later run.
            Assert.Equal(3, goods.Distinct().Count());
            Assert.Equal(1, WinOnKill.n_ofEnemies);
            Host.Click(At("StopButton"));
        }
        NoErrors();
    }
}
