/*
 * Unlocks this level button and the Knot Master achievement once all four map boxes are open
 * (state 2), checking again each time any key raises LerpWithRad.OnKeyUnlock.
 */
using UnityEngine;

public class MazeUnlock : MonoBehaviour
{
    public MapBox m1;
    public MapBox m2;
    public MapBox m3;
    public MapBox m4;

    private void Awake()
    {
        LerpWithRad.OnKeyUnlock += Check;
    }

    void Check()
    {
        print(m1.state + "      " + m2.state + "      " + m3.state + "      " + m4.state + "      ");
        
        if (m1.state == 2 && m2.state == 2 && m3.state == 2 && m4.state == 2)
        {
            GetComponent<LevelButt>().active = true;
            GetComponent<LevelButt>().sr.sprite = GetComponent<LevelButt>().unlocked;
            GetComponent<SmartPop>().Play();
            SteamStuff.UnlockAchievements("Knot Master");
        }
    }

    private void OnDestroy()
    {
        // The event is static, so the handler is removed here to stop calls into a destroyed
        // object.
        LerpWithRad.OnKeyUnlock -= Check;
    }
}
