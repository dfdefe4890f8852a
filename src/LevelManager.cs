/*
 * Stores per-level progress as integers in PlayerPrefs under "level_" plus the id, and challenge
 * completion under "levelChallenge_" plus the id. State 0 (the PlayerPrefs default) means locked,
 * 1 means unlocked, and 2 or 3 count as finished. Awake unlocks level 2 if it is still 0.
 * Finishing a level unlocks the ids mapped to it in levelsUnlockMapDic and saves the main editor's
 * nodes as "solution_" plus the id.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;

public class LevelManager : MonoBehaviour
{
    /// <summary>
    /// Maps a finished level id to the level ids it unlocks. It starts empty here, so
    /// SaveLevelAsDone unlocks nothing until entries are added.
    /// </summary>
    public static Dictionary<int, int[]> levelsUnlockMapDic = new Dictionary<int, int[]>();

    void Awake()
    {
        if (PlayerPrefs.GetInt("level_" + 2) == 0)
        {
            PlayerPrefs.SetInt("level_" + 2, 1);
        }
    }
    public static void SaveLevelAsDone(int levelId)
    {
        // A level in state 2 keeps that state. Any other state becomes 3 and sends a
        // "FinishedLevel" analytics event, so finishing a level already at 3 sends the event
        // again.
        if (GetLevelState(levelId) != 2)
        {
            PlayerPrefs.SetInt("level_" + levelId, 3);
            AnalyticsEvent.Custom("FinishedLevel" + levelId);
        }
        if (levelsUnlockMapDic.ContainsKey(levelId))
        {
            foreach (int levelToUnlock in levelsUnlockMapDic[levelId])
            {
                UnlockLevel(levelToUnlock);
            }
        }
        MonoBehaviour.print("level_" + levelId + " finished");
        // Needs NodeEditor.mainNodeEditor to be set, which happens in the Awake of an editor
        // marked isMain.
        DataManager.SaveNodeEditor(NodeEditor.mainNodeEditor.nodes, "solution_" + levelId);
    }
    public static void UnlockLevel(int levelId)
    {
        // Only a locked level (0) moves to 1, so unlocking never lowers a finished level back to
        // unlocked.
        if (GetLevelState(levelId) == 0)
        {
            PlayerPrefs.SetInt("level_" + levelId, 1);
        }
        MonoBehaviour.print("level_" + levelId + " unlocked");
    }
    public static int GetLevelState(int levelId)
    {
        return PlayerPrefs.GetInt("level_" + levelId);
    }
    public static void SetLevelState(int levelId, int value)
    {
        PlayerPrefs.SetInt("level_" + levelId, value);
    }
    public static bool IsLevelUnlocked(int levelId)
    {
        // Returns true for any nonzero state, including the finished states 2 and 3.
        return PlayerPrefs.GetInt("level_" + levelId) != 0;
    }
    public static bool IsLevelFinished(int levelId)
    {
        return PlayerPrefs.GetInt("level_" + levelId) == 2 ||
            PlayerPrefs.GetInt("level_" + levelId) == 3;
    }
    public static void MarkChallengeAsDone(int levelId)
    {
        PlayerPrefs.SetInt("levelChallenge_" + levelId, 1);
    }
    public static bool IsChallengeDone(int levelId)
    {
        return PlayerPrefs.GetInt("levelChallenge_" + levelId) != 0;
    }
    public void DeleteAll()
    {
        // Removes every PlayerPrefs key, not just level keys. Level 2 becomes unlocked again only
        // when a LevelManager Awake runs.
        PlayerPrefs.DeleteAll();
        print("deleted");
    }
}
