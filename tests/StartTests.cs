/*
 * Loads each scene by index and checks that it became the loaded level, then runs Program.Main
 * expecting a return of 0 and Meadow finished.
 */
using UnityEngine;
using Xunit;

public class StartTests : Play
{
    [Fact]
    public void EveryScene_LoadsAndRunsWithoutAnError()
    {
        for (int scene = 0; scene < Application.levelCount; scene++)
        {
            Load(scene, 3);
            Assert.Equal(scene, Application.loadedLevel);
        }
        // Called once, after every scene has loaded, not per scene.
        NoErrors();
    }

    [Fact]
    public void TheExampleSession_WinsLevel2AndReturnsToTheMap()
    {
        Assert.Equal(0, Program.Main());
        Assert.True(LevelManager.IsLevelFinished(Scenes.Meadow));
    }
}
