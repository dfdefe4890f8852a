using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: loads the main menu and plays a short session with the stand-in mouse, as a new player would.
/// </summary>
public static class Program
{
    /// <summary>
    /// This searches every Transform by name. First throws when no object has that name, so a
    /// renamed button stops the run here.
    /// </summary>
    static Vector2 At(string name) => UnityEngine.Object.FindObjectsOfType<Transform>().First(t => t.name == name).position;

    static void Say(string text) => Console.WriteLine("== " + text);

    public static int Main()
    {
        Scenes.Setup();
        Host.LoadScene(Scenes.MainMenu);
        Host.RunSeconds(1);

        Say("Main menu: Delete progress, then Play");
        Host.Click(At("DeleteProgress"));
        Host.Click(At("Play"));
        Host.RunSeconds(1);

        Say("Map (scene " + Application.loadedLevel + "): level 2 is " + (LevelManager.IsLevelUnlocked(Scenes.Meadow) ? "unlocked" : "locked") + "; clicking its marker");
        Host.Click(At("Level2"));
        Host.RunUntil(() => Application.loadedLevel == Scenes.Meadow, 5);
        Host.RunSeconds(1);

        Say("Level " + Application.loadedLevel + ": dragging two Move nodes under the start node");
        Host.SetMouseWorld(At("SelectMoveNode"));
        Host.RunSeconds(1);
        // The editor sits at x 5 and the start node 4 above it, at world (5, 4). Dropping at (5,
        // 3) and then (5, 2) puts the two Move nodes one and two places under it.
        Host.Drag(At("SelectMoveNode"), new Vector2(5, 3));
        Host.RunSeconds(0.5f);
        Host.Drag(At("SelectMoveNode"), new Vector2(5, 2));
        Host.RunSeconds(1);
        var editor = NodeEditor.mainNodeEditor;
        // Sorting highest first lists the program from the start node downward.
        Say("Program: " + string.Join(" -> ", editor.nodes.OrderByDescending(n => n.transform.localPosition.y).Select(n => n.name)));

        Say("Pressing Play");
        Host.Click(At("PlayButton"));
        bool won = Host.RunUntil(() => GM.gM.won, 20);
        Say(won ? "Level won" : "Level not won");
        Host.RunUntil(() => Application.loadedLevel == Scenes.Map, 10);
        Host.RunSeconds(1);
        Say("Back on the map (scene " + Application.loadedLevel + "): level 2 is " + (LevelManager.IsLevelFinished(Scenes.Meadow) ? "finished" : "not finished"));

        int errors = Host.Errors.Count();
        Say(errors + " errors in the log");
        // The exit code is 0 only when the level was won, the map is loaded again and Host.Errors
        // counted nothing.
        return won && Application.loadedLevel == Scenes.Map && errors == 0 ? 0 : 1;
    }
}
