/*
 * Unlocks Steam achievements by ID. When GM.useSteamApi is off, it only logs. Otherwise it sets
 * and stores an achievement only if Steam reports it still locked.
 */
using Steamworks;
using UnityEngine;

public class SteamStuff : MonoBehaviour
{
    public static SteamStuff steamStuff;
    private void Awake()
    {
        steamStuff = this;
    }

    public static void UnlockAchievements(string ID)
    {
        if (!GM.useSteamApi)
        {
            print("Steam is inactive but " + ID + " is unlocked");
            return;
        }
        print("Steam is active");
        bool isUnlocked;
        SteamUserStats.GetAchievement(ID, out isUnlocked);
        if (!isUnlocked)
        {
            SteamUserStats.SetAchievement(ID);
            SteamUserStats.StoreStats();
        }
    }
    
}
