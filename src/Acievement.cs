/*
 * Reports achievement id to Steam when the object is destroyed or, if flagged, when the game
 * manager raises its win event.
 */
using UnityEngine;

public class Acievement : MonoBehaviour
{
    public string id;
    public bool unlockOnDestroy;
    public bool unlockOnWin;

    private void Start()
    {
        if (unlockOnWin)
            GM.gM.onWin += Unlock;
    }

    private void OnDestroy()
    {
        if (!unlockOnDestroy)
            return;
        
        Unlock();
    }

    public void Unlock()
    {
        print("unlocking achievement");
        SteamStuff.UnlockAchievements(id);
    }
}
