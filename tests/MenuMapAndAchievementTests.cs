/*
 * Tests for the main menu, settings, level map, map boxes, the maze and achievements, plus
 * LevelManager's saved level states. Each test drives input through Host (clicks, presses, mouse
 * position, frames and seconds) and then reads objects back by name through Named, At and Get.
 * Some tests register their own Map or Meadow scene built from Parts helpers, so the scene holds
 * only what the test builds. PlayerPrefs and LevelManager states carry over between scene loads,
 * so tests set them before Load for the scene to read when it starts.
 */
using System.Linq;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Parts;

/// <summary>The main menu, the settings, the level map, the map boxes with the maze, and the achievements.</summary>
public class MenuMapAndAchievementTests : Play
{
    /// <summary>
    /// Finds the first object with this name through Named, which throws if none exists, and
    /// returns its component of type T.
    /// </summary>
    static T Get<T>(string name) where T : Component => Named(name).GetComponent<T>();

    /// <summary>A bare map marker: what LevelButt reads when nothing hovers it and it is not the last level played.</summary>
    static LevelButt Marker(int id, Vector3 at)
    {
        // The marker has no parent and sits at the given world position, so At("Level" + id) finds
        // it there for clicks.
        var go = Obj("Level" + id, null, at);
        go.Box(1, 1);
        go.Pop();
        go.AddComponent<SpriteButton>();
        // With sets the LevelButt's fields by name: the level id, the renderer it changes, and the
        // locked, finished and unlocked sprites. Tests can then compare sr.sprite with these
        // fields.
        return go.AddComponent<LevelButt>().With("levelId", id).With("sr", go.Sprite("Marker"))
            .With("disactive", Art("MarkerLocked")).With("finished", Art("MarkerFinished")).With("unlocked", Art("MarkerUnlocked"));
    }

    [Fact]
    public void MainMenu_ButtonsLoadTheMapAndTheCredits_GoBack_ClearProgress_Quit_OpenTheLink()
    {
        // Each click is checked against Application.loadedLevel right away, so every button must
        // switch scenes within that same click.
        Load(Scenes.MainMenu);
        Host.Click(At("Play"));
        Assert.Equal(Scenes.Map, Application.loadedLevel);
        Host.RunSeconds(1);
        Host.Click(At("Menu"));
        Assert.Equal(Scenes.MainMenu, Application.loadedLevel);
        Host.Click(At("Credits"));
        Assert.Equal(Scenes.Credits, Application.loadedLevel);
        Host.Click(At("Back"));
        Assert.Equal(Scenes.MainMenu, Application.loadedLevel);
        // Den gets a saved state first, so DeleteProgress has a "level_" key to remove.
        LevelManager.SetLevelState(Scenes.Den, 3);
        Host.Click(At("DeleteProgress"));
        Assert.False(PlayerPrefs.HasKey("level_" + Scenes.Den));
        Host.Click(At("Link"));
        Host.Click(At("Exit"));
        // Host records the URL and the quit request, so the test can check both without leaving
        // the run.
        Assert.Equal(new[] { "https://example.com/" }, Host.OpenedUrls);
        Assert.True(Host.QuitRequested);
        NoErrors();
    }

    [Fact]
    public void Settings_ResolutionIsSetOnRelease_VolumeSnapsTo1_ValuesComeBackInTheNextScene()
    {
        Load(Scenes.MainMenu);
        // Mouse button 0 stays held while the slider changes, so the resolution must not apply
        // yet: the width stays 1920 until the release.
        Host.Press(0);
        Get<Slider>("ResolutionSlider").value = 2;
        Host.RunFrames(3);
        Assert.Equal(1920, Screen.width);
        // On release, slider value 2 becomes 1366 by 768.
        Host.Release(0);
        Host.RunFrame();
        Assert.Equal((1366, 768), (Screen.width, Screen.height));
        Get<Slider>("VolumeSlider").value = 0.3f;
        Assert.Equal(0.3f, AudioListener.volume);
        Get<Slider>("VolumeSlider").value = 0.9f;
        // 0.3 is kept as set, but 0.9 snaps to full volume.
        Assert.Equal(1, AudioListener.volume);
        Get<Slider>("MusicSlider").value = 0.5f;
        Get<Toggle>("FullScreen").isOn = false;

        // Loading the map and then the menu again checks that each value was saved and read back,
        // not just kept on the old objects.
        Load(Scenes.Map);
        Load(Scenes.MainMenu);
        Assert.Equal(2, Get<Slider>("ResolutionSlider").value);
        // The label puts the height before the width.
        Assert.Equal("768/1366", Get<TextMeshProUGUI>("Resolution").text);
        Assert.Equal(0.5f, Get<Slider>("MusicSlider").value);
        Assert.Equal(0.5f, Get<AudioSource>("Music").volume);
        Assert.False(Get<Toggle>("FullScreen").isOn);
        Assert.False(Screen.fullScreen);
        NoErrors();
    }

    [Fact]
    public void Map_AFinishedMarkerShowsFinishedAndUnlocksTheNext_ALockedOneDoesNotLoad_HoverNamesAndClickLoads()
    {
        // State 2 means Meadow is finished. The map should then show its finished sprite and
        // unlock the next level, Den.
        LevelManager.SetLevelState(Scenes.Meadow, 2);
        Load(Scenes.Map);
        var meadow = Get<LevelButt>("Level2");
        Assert.Equal(meadow.finished, meadow.sr.sprite);
        Assert.True(LevelManager.IsLevelUnlocked(Scenes.Den));
        // A click on Level3 should load nothing, even after two seconds.
        Host.Click(At("Level3")); // its box is still shut
        Host.RunSeconds(2);
        Assert.Equal(Scenes.Map, Application.loadedLevel);

        // Hovering only, with no click: after one second the level name label reads the hovered
        // level and MapPlayer has moved to within 0.1 of its marker.
        Host.SetMouseWorld(At("Level2"));
        Host.RunSeconds(1);
        Assert.Equal("Meadow", Get<TextMeshProUGUI>("LevelName").text);
        Assert.True(Vector2.Distance(At("MapPlayer"), At("Level2")) < 0.1f);
        Host.Click(At("Level2"));
        Assert.True(Host.RunUntil(() => Application.loadedLevel == Scenes.Meadow, 2));
        NoErrors();
    }

    [Fact]
    public void MapBox_OpensAfterItsLevel_UnlocksItsMarker_AndStaysOpen()
    {
        // With Meadow not finished, a click leaves the box in state 0.
        Load(Scenes.Map);
        Host.Click(At("MapBox"));
        Assert.Equal(0, Get<MapBox>("MapBox").state);
        LevelManager.SetLevelState(Scenes.Meadow, 2);
        // The map is loaded again so the box reads Meadow's new state, and the click then opens it
        // to state 2 and activates marker Level3.
        Load(Scenes.Map);
        Host.Click(At("MapBox"));
        Assert.Equal(2, Get<MapBox>("MapBox").state);
        Assert.True(Get<LevelButt>("Level3").active);

        // No click on this load: the box comes back in state 2 with its prize already shown, so
        // the opening was saved.
        Load(Scenes.Map);
        Assert.Equal(2, Get<MapBox>("MapBox").state);
        Assert.True(Named("Prize").activeSelf);
        Host.Click(At("Level3"));
        Assert.True(Host.RunUntil(() => Application.loadedLevel == Scenes.Den, 2));
        NoErrors();
    }

    [Fact]
    public void Maze_WithFourBoxesOpenTheKeyReachingItsLockUnlocksTheMaze_AndKnotMaster()
    {
        // The maze marker's level id, which makes its object "Level9".
        const int maze = 9;
        for (int id = 5; id < 9; id++)
        {
            // Levels 5 to 8 are finished. The boxes for 5, 6 and 7 are saved as opened, so only
            // the box for level 8 (Box3) still needs a click.
            LevelManager.SetLevelState(id, 2);
            PlayerPrefs.SetInt("MapBoxOpened_" + id, id < 8 ? 1 : 0);
        }
        Host.RegisterScene(Scenes.Map, "Map", () =>
        {
            // Orthographic size 6 centred at the origin covers every object below. CamMove gets
            // its limits through With.
            var cam = Obj("Main Camera", null, new Vector3(0, 0, -10));
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>().orthographicSize = 6;
            cam.AddComponent<CamMove>().With("upDownDis", 1f).With("minx", -5f).With("maxx", 5f);
            var lockGo = Obj("Lock", null, new Vector3(5, 3));
            lockGo.Sprite("Lock");
            lockGo.Pop();
            var key = Obj("Key", null, new Vector3(0, 0));
            key.Sprite("Key");
            // The key follows the lock with these settings. Because isKey is set, it swaps the
            // lock's sprite to openLockSprite once it arrives.
            key.AddComponent<LerpWithRad>().With("follow", lockGo.transform).With("isKey", true).With("rad", 0.5f).With("factor", 0.1f)
                .With("openLockSprite", Art("LockOpen"));
            // The key starts inactive; it appears only when the fourth box opens.
            key.SetActive(false);
            var boxes = Enumerable.Range(0, 4).Select(i =>
            {
                var go = Obj("Box" + i, null, new Vector3(2 * i - 6, 0));
                go.Sprite("Box");
                go.Box(1, 1);
                go.Pop();
                // Boxes sit at x = -6, -4, -2 and 0. Box i opens on level 5 + i, and only Box3
                // carries the key.
                return go.AddComponent<MapBox>().With("openOnLevelId", 5 + i).With("objectToActivate", i == 3 ? key : null);
            }).ToArray();
            var marker = Marker(maze, new Vector3(5, -3));
            var unlock = marker.gameObject.AddComponent<MazeUnlock>();
            (unlock.m1, unlock.m2, unlock.m3, unlock.m4) = (boxes[0], boxes[1], boxes[2], boxes[3]);
        });
        Load(Scenes.Map);
        // Three of the four boxes are open, which is not enough for the maze marker.
        Assert.False(Get<LevelButt>("Level9").active);
        // Three seconds lets Box3 open, the key appear and travel to the lock.
        Host.Click(At("Box3"));
        Host.RunSeconds(3);
        Assert.Equal(Art("LockOpen"), Get<SpriteRenderer>("Lock").sprite);
        Assert.True(Get<LevelButt>("Level9").active);
        Assert.Contains("Knot Master", SteamUserStats.Stored);
        Assert.True(CamMove.moveCam);
        Load(Scenes.Map); // the key opens its lock again at once, and the maze stays open
        Assert.True(Get<LevelButt>("Level9").active);
        NoErrors();
    }

    [Fact]
    public void Achievements_ReachSteamOnAWin_OnDestroy_AndForADoneChallenge()
    {
        Host.RegisterScene(Scenes.Meadow, "Meadow", () =>
        {
            // The goal sits one cell right of the player's start, so one move node reaches it.
            Scenes.BuildLevel(3, level => Scenes.Place(Scenes.Prefabs.Goal, level, -5.5f, -0.5f), new Vector2(-6.5f, -0.5f));
            var onWin = Obj("OnWin", null, Vector3.zero).AddComponent<Acievement>();
            (onWin.id, onWin.unlockOnWin) = ("First Win", true);
            var onDestroy = Obj("OnDestroy", null, Vector3.zero).AddComponent<Acievement>();
            (onDestroy.id, onDestroy.unlockOnDestroy) = ("Left", true);
        });
        Load(Scenes.Meadow);
        Host.SetMouseWorld(At("SelectMoveNode"));
        Host.RunSeconds(1);
        Host.Drag(At("SelectMoveNode"), new Vector2(5, 3));
        Host.Click(At("PlayButton"));
        // Only the on-win achievement is stored at the moment of winning.
        Assert.True(Host.RunUntil(() => GM.gM.won, 10));
        Assert.Equal(new[] { "First Win" }, SteamUserStats.Stored);
        Assert.True(Host.RunUntil(() => Application.loadedLevel == Scenes.Map, 10));
        Host.RunSeconds(1);
        // After the scene unloads, "Left" comes from the destroyed object and "A Single Sock" from
        // the challenge. The list is sorted because the test does not fix their order.
        Assert.Equal(new[] { "A Single Sock", "First Win", "Left" }, SteamUserStats.Stored.OrderBy(s => s));
        NoErrors();
    }

    [Fact]
    public void LevelManager_UnlockOnlyRaisesALockedLevel_2And3CountAsFinished_TheChallengeFlag()
    {
        // Level 5 starts at 2, level 6 at 3, and level 4 has no saved state.
        LevelManager.SetLevelState(5, 2);
        LevelManager.SetLevelState(6, 3);
        // UnlockLevel raises only level 4, to 1, and leaves 5 and 6 where they were. States 2 and
        // 3 both count as finished.
        foreach (int id in new[] { 4, 5, 6 }) LevelManager.UnlockLevel(id);
        Assert.Equal(new[] { 1, 2, 3 }, new[] { 4, 5, 6 }.Select(LevelManager.GetLevelState));
        Assert.Equal(new[] { false, true, true }, new[] { 4, 5, 6 }.Select(LevelManager.IsLevelFinished));
        Assert.False(LevelManager.IsLevelUnlocked(7));
        Assert.False(LevelManager.IsChallengeDone(5));
        // The challenge flag belongs to one level only: marking 5 leaves 6 unmarked.
        LevelManager.MarkChallengeAsDone(5);
        Assert.True(LevelManager.IsChallengeDone(5));
        Assert.False(LevelManager.IsChallengeDone(6));
    }

    [Theory]
    [InlineData(new int[0], 6, 7)]
    [InlineData(new[] { 7 }, 7, 6)]
    public void LevelButt_AFinishedLevelUnlocksItsListElseTheNextId(int[] unlock, int unlocked, int stillLocked)
    {
        // The dictionary entry for level 5 is removed, so the marker's own unlock list decides.
        // With an empty list, the next id (6) is unlocked; with { 7 }, only 7 is.
        LevelManager.levelsUnlockMapDic.Remove(5);
        LevelManager.SetLevelState(5, 2);
        Host.RegisterScene(Scenes.Map, "Map", () => Marker(5, Vector3.zero).With("unlock", unlock));
        Load(Scenes.Map);
        Assert.True(LevelManager.IsLevelUnlocked(unlocked));
        Assert.False(LevelManager.IsLevelUnlocked(stillLocked));
        // Once loaded, the marker writes into the dictionary exactly the ids it unlocked.
        Assert.Equal(new[] { unlocked }, LevelManager.levelsUnlockMapDic[5]);
    }

    [Theory]
    [InlineData(1, 3, 2)]
    [InlineData(0, 2, 1)]
    [InlineData(0, 1, 0)]
    public void MapBox_TheSavedFlagWinsOverTheLevelCheck(int opened, int levelState, int state)
    {
        // Cases: flag 1 with state 3 gives open (2); flag 0 with finished level 5 gives 1; flag 0
        // with level 5 only unlocked gives 0.
        PlayerPrefs.SetInt("MapBoxOpened_5", opened);
        LevelManager.SetLevelState(5, levelState);
        var prize = new GameObject("Prize");
        prize.SetActive(false);
        var go = new GameObject("Box");
        // The object stays inactive while MapBox's fields are set, so the component reads them
        // when SetActive(true) starts it.
        go.SetActive(false);
        go.Sprite("Box");
        var box = go.AddComponent<MapBox>().With("openOnLevelId", 5).With("objectToActivate", prize).With("unlockedSprite", Art("BoxUnlocked"));
        go.SetActive(true);
        Assert.Equal(state, box.state);
        // The prize is shown only for an open box.
        Assert.Equal(state == 2, prize.activeSelf);
    }

    [Fact]
    public void Settings_ResolutionTextIsHeightOverWidth_OnlyWhileThePanelIsShown()
    {
        Load(Scenes.MainMenu);
        var (res, text) = (Get<Slider>("ResolutionSlider"), Get<TextMeshProUGUI>("Resolution"));
        // Value 0 shows 1024 by 768's smaller sibling, written height first as "576/1024".
        res.value = 0;
        Assert.Equal("576/1024", text.text);
        // With the Settings panel hidden, the slider still moves but the label keeps its old text.
        Named("Settings").SetActive(false);
        res.value = 2;
        Assert.Equal("576/1024", text.text);
    }
}
