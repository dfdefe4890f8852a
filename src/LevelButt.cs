/*
 * Runs one level node on a world map. On Start it registers itself in a static table keyed by
 * level id and records in LevelManager which levels it opens. If its own level is finished, it
 * unlocks those levels. It then sets its sprite and active flag. Hovering writes the scene name,
 * or "???" when inactive, and plays a sound. Clicking fades and then loads the scene whose build
 * index equals the level id. If this was the last level played, it centres the camera here and
 * walks the map player along the levels it opens.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelButt : MonoBehaviour
{
    /// <summary>
    /// Static, so it outlives scene loads. A repeated id overwrites the old entry, so the button
    /// that ran Start most recently wins.
    /// </summary>
    public static Dictionary<int, LevelButt> butts = new Dictionary<int, LevelButt>();

    public bool active = true;

    [SerializeField] int levelId;
    [SerializeField] int[] unlock;

    public bool unlockMe;
    public bool complete;



    [SerializeField] LerpTo mapPlayer;



    public Sprite disactive;
    public Sprite finished;
    public Sprite unlocked;

    [SerializeField] GameObject fader;
    [SerializeField] TMPro.TextMeshProUGUI text;

    public SpriteRenderer sr;

    [SerializeField] CamMove cam;
    [SerializeField] GameObject StickFX;
    [SerializeField] GameObject challengeDoneInd;
    [SerializeField] bool noChallenge;

    [SerializeField] MapBox openOnlyAfterMe;

    void Start()
    {
        // Nothing in this class sets active back to true, so a button locked here stays locked
        // whatever LevelManager says.
        if (openOnlyAfterMe != null && openOnlyAfterMe.state != 2)
        {
            LockMe();
        }

        if (LevelManager.IsChallengeDone(levelId) && !noChallenge)
        {
            challengeDoneInd.SetActive(true);
            SteamStuff.UnlockAchievements("A Single Sock");
        }

        // After 2.6 s this plays the stick effect once and moves the state from 3 to 2, so later
        // visits skip it.
        if (LevelManager.GetLevelState(levelId) == 3) { Invoke("DoStickAnim", 2.6f); }

        if (!butts.ContainsKey(levelId)) { butts.Add(levelId, this); } else { butts[levelId] = this; }

        if (PlayerPrefs.GetInt("LastLevel") == levelId)
        {
            PointCamToHere();
            LerpPlayerToHere();

            if (LevelManager.IsLevelFinished(levelId))
            {
                StartCoroutine(DoUnlockAnim());
            }
        }

        // With no explicit list, the default target is the next build index: level 4 opens level
        // 5. Only the first mapping recorded for an id is kept.
        if (unlock.Length > 0)
        {
            if (!LevelManager.levelsUnlockMapDic.ContainsKey(levelId))
            {
                LevelManager.levelsUnlockMapDic.Add(levelId, unlock);
            }

            foreach (int i in unlock)
            {

                if (LevelManager.IsLevelFinished(levelId) && !LevelManager.IsLevelUnlocked(i))
                {
                    LevelManager.UnlockLevel(i);
                }
            }
        }
        else
        {
            if (!LevelManager.levelsUnlockMapDic.ContainsKey(levelId))
            {
                LevelManager.levelsUnlockMapDic.Add(levelId, new int[] { levelId + 1 });
            }

            if (LevelManager.IsLevelFinished(levelId) && !LevelManager.IsLevelUnlocked(levelId + 1))
            {
                LevelManager.UnlockLevel(levelId + 1);
            }
        }



        // unlockMe keeps the button active even when LevelManager reports the level locked.
        if (!LevelManager.IsLevelUnlocked(levelId) && !unlockMe)
        {
            LockMe();
        }

        // State 3 is excluded, so such a level keeps its current sprite until a later Start sees
        // state 2.
        if (LevelManager.IsLevelFinished(levelId) && LevelManager.GetLevelState(levelId) != 3)
        {
            sr.sprite = finished;
            complete = true;
        }

        GetComponent<SpriteButton>().OnClick.AddListener(LoadLevel);

        GetComponent<SpriteButton>().OnHover.AddListener(LerpPlayerToHere);
    }

    void LockMe()
    {
        sr.sprite = disactive;
        active = false;
    }

    void DoStickAnim()
    {
        Instantiate(StickFX, transform.position, Quaternion.identity);

        LevelManager.SetLevelState(levelId, 2);
    }

    void PointCamToHere()
    {
        cam.targetPos = transform.position + Vector3.back * 10;
    }

    public void LerpPlayerToHere()
    {
        mapPlayer.GoTo(transform.position);
    }

    public void LoadLevel()
    {
        if (active)
        {
            // The 1.2 s delay lets the fader show before the scene changes.
            Invoke("AfterFade", 1.2f);
            fader.SetActive(true);
        }
    }

    public void AfterFade()
    {
        Application.LoadLevel(levelId);
    }

    private void OnMouseEnter()
    {
        // This stops any write or fade still running on the shared label before a new one starts.
        text.StopAllCoroutines();
        Helpers.SmoothWrite(text, active ? NameFromIndex(levelId) : "???");

        if (complete) { AudioManager.PlayClip("MapC", 0.42f); }
        else if (active) { AudioManager.PlayClip("MapO", 0.42f); }
        else { AudioManager.PlayClip("MapL", 0.42f); }
    }

    /// <summary>
    /// Strips the folder and the extension from the scene path, e.g. "Assets/Scenes/Level3.unity"
    /// becomes "Level3". The path must contain a dot.
    /// </summary>
    static string NameFromIndex(int buildIndex)
    {
        string path = SceneUtility.GetScenePathByBuildIndex(buildIndex);
        int slash = path.LastIndexOf('/');
        string name = path.Substring(slash + 1);
        int dot = name.LastIndexOf('.');
        return name.Substring(0, dot);
    }

    private void OnMouseExit()
    {
        text.StopAllCoroutines();
        Helpers.FadeToBlank(text);
    }

    IEnumerator DoUnlockAnim()
    {
        yield return new WaitForSeconds(2.3f);

        // Each target's button must already be in the table when its 0.5 s step comes up, so the
        // player ends at the last listed level.
        foreach (int x in unlock)
        {

            yield return new WaitForSeconds(0.5f);
            mapPlayer.GoTo(butts[x].transform.position);
        }


        if (unlock.Length <= 0)
        {
            if (butts.ContainsKey(levelId + 1))
            {
                mapPlayer.GoTo(butts[levelId + 1].transform.position);
            }
        }
    }
}
