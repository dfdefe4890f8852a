/*
 * Runs one level scene: it keeps an inactive template of the level, and Restart rebuilds the live
 * level from that template and sends each player back to its start position. DoTurns steps every
 * player in order while play is on, and TurnsErrRestarter restarts DoTurns if it stops clearing
 * its err flag for 5 seconds. Win either loads the next queued phase or records the level as done
 * and returns to the map, while Lose halts play after a delay. Awake must build levelCopy before
 * Start calls Restart, and isMM skips all level work.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GM : MonoBehaviour
{
    public List<Brain> players = new List<Brain>();
    /// <summary>
    /// Start position of each player, index-matched to players; Restart moves player i back to
    /// entry i, and Win replaces entry 0 with the next phase's start.
    /// </summary>
    public Vector2[] playersPoss;


    public static GM gM;


    public string biomeId = "BlueBlanket";

    public List<(Sprite, string)> IfManu = new List<(Sprite, string)>();

    public LayerMask EnemyLayer; // layer of enemy ney
    public LayerMask IfAbleLayer;
    public LayerMask nodesLayar;
    public LayerMask NodeEditorLayer;



    private bool gameIsRunning = true;
    public bool pouse;
    /// <summary>
    /// While true, DoTurns holds before each round of turns; StartToRun clears it, and Stop returns
    /// early while it is set.
    /// </summary>
    public bool dontPlay = true;
    public GameObject level;
    public GameObject junk;


    public Transform BG;

    /// <summary>
    /// Template of the level, kept inactive and 1000 units up so it neither shows nor runs; Restart
    /// clones it, and Win removes "KillAfterPhase" children from it so later restarts leave them
    /// out.
    /// </summary>
    public GameObject levelCopy;

    public static int dontMovePlayers;

    public GameObject nodeConnFX;
    public GameObject noNoFX;
    public GameObject vanishFX;
    public GameObject winFX;

    public bool challengePassed = true;


    /// <summary>
    /// Parallel queues with levelPhasesPlayerPoss; Win consumes element 0 of each.
    /// </summary>
    public List<Transform> levelPhases = new List<Transform>();
    public List<Vector2> levelPhasesPlayerPoss = new List<Vector2>();

    public SpriteButton pouseButt;

    [SerializeField]
    private Slider timeSlider;
    [SerializeField]
    private SpriteButton stopButt;

    /// <summary>
    /// Set by TimeScaleBySlider; DoTurns waits a quarter of it after each player's turn.
    /// </summary>
    public float TurnDelay = 1f;

    [SerializeField]
    private GameObject Fader;

    [SerializeField]
    private GameObject endLevelUi;

    public bool isMM;

    // Events:

    public event Action OnStop;
    public event Action onStart;
    public event Action onNodeHold;
    public event Action onWin;


    private void Awake()
    {
        gM = this;

        if (isMM) // mm = main manue.
            return;

        // Must run before Start, whose Restart instantiates levelCopy.
        CreateNewLevelCopy();

        challengeLimitText.text = challengeLimit.ToString();
    }

    public void CreateNewLevelCopy()
    {

        if (levelCopy != null)
            Destroy(levelCopy);
        levelCopy = Instantiate(level, Vector3.up * 1000, Quaternion.identity);
        levelCopy.SetActive(false);
    }

    private void Start()
    {
        // Load data from player prefs.
        SliderSave[] sliderSaves = FindObjectsOfTypeAll(typeof(SliderSave)) as SliderSave[];
        foreach (SliderSave sliderSave in sliderSaves)
        {
            if (sliderSave != null)
            {
                sliderSave.Init();
            }
            
        }
        ToggleSave[] toggleSaves = FindObjectsOfTypeAll(typeof(ToggleSave)) as ToggleSave[];
        foreach (ToggleSave toggleSave in toggleSaves)
        {
            if (toggleSave != null)
            {
                toggleSave.Init();
            }
            
        }

        if (isMM) // mm = main manue.
            return;

        PlayerPrefs.SetInt("LastLevel", Application.loadedLevel);
        // The handle is kept so the watchdog can stop this loop before starting a new one.
        turns = StartCoroutine(DoTurns());
        StartCoroutine(TurnsErrRestarter());

        // Positions are captured before Restart, which moves each player to playersPoss[i].
        SetPlayerPoss();
        StartCoroutine(UpdateOrderInLayers());
        // A finished level reloads its saved solution 0.5 s later, after Restart below has rebuilt
        // the level; Win marks levels finished.
        if (LevelManager.IsLevelFinished(Application.loadedLevel))
            Invoke(nameof(LoadNodesFromSave), 0.5f);

        Restart();
    }

    /// <summary>
    /// load nodes from save file.
    /// </summary>
    private void LoadNodesFromSave()
    {
        // The file name uses the build index, so scene 5 reads saves/solution_5.nodes.
        Helpers.PlayByGM(DataManager.LoadNodesFromSave("solution_" + Application.loadedLevel, NodeEditor.mainNodeEditor.transform));
    }

    public void SetTimeSpeed(float f)
    {
        Time.timeScale = f;
    }

    private void SetPlayerPoss()
    {
        playersPoss = new Vector2[players.Count];
        for (int i = 0; i < playersPoss.Length; i++)
        {
            playersPoss[i] = players[i].transform.position;
        }
    }

    public void Stop()
    {

        if (dontPlay)
            return;

        players[0].isFinished = false;

        stopButt.OnClick.Invoke();
        print("Stoping");
    }

    public static int stepsFromLastPlay = 0;

    public void PouseUnpouseTurns()
    {
        pouse = !pouse;
    }

    /// <summary>
    /// Pauses first if needed, then doOneStep lets DoTurns leave its wait loop for exactly one pass
    /// over every player before it waits again.
    /// </summary>
    public void DoOneStep()
    {
        if (!pouse)
            pouseButt.OnClick.Invoke();


        doOneStep = true;
    }

    private bool doOneStep = false;

    public void Restart()
    {

        // Static counters outlive level instances, so they are reset before the new level copy is
        // created.
        GotToHere.n_GotToHere = 0;
        GotToHere.n_GreenGotToHere = 0;
        ObjectBox.n_ofBuskets = 0;
        ObjectBox.n_ofFilledBuskets = 0;
        WinOnKill.n_ofEnemies = 0;
        WinOnKill.enemiesKilled = 0;
        Cube.smallest = 999;
        Cube.largest = 0;

        Cube.cubes.Clear();

        challengeCounter = 0;
        challengeCounterText.text = "0";
        challengeBoard.sprite = challengePassedSprite;
        challengePassed = true;
        Counter.UpdateAll();

        timeSlider.value = 1f;

        IfManu.Clear();

        // The clone inherits the template's inactive state, hence SetActive(true).
        Destroy(level);
        level = Instantiate(levelCopy, Vector3.zero, Quaternion.identity);
        level.SetActive(true);

        BG.position = Vector3.zero;

        if (pouse)
            pouseButt.OnClick.Invoke();

        Time.timeScale = 1;

        stepsFromLastPlay = 0;

        OnStop?.Invoke();

        for (int i = 0; i < players.Count; i++)
        {

            StartCoroutine(players[i].MoveLerpNoAnimDel(playersPoss[i], 0.5f, 0.3f));

            players[i].nextNode = players[i].StartNode;

            players[i].isFinished = false;

            dontPlay = true;
            players[i].GetComponent<Animator>().speed = 1;

            if (players[i].pickedup != null)
                Destroy(players[i].pickedup.gameObject);
        }
    }
    public void StartToRun()
    {
        AudioManager.PlayClip("Play");
        // Order matters: Restart sets dontPlay to true, so it has to be cleared afterwards.
        Restart();
        dontPlay = false;

        TimeScaleBySlider();

        onStart?.Invoke();
    }


    private void TimeScaleBySlider() {
        // Speed rises with the fourth power of the slider: slider 1 gives 1, slider 2 gives 1/16 =
        // 0.0625, slider 0.5 gives 16.
        TurnDelay = 1 / Mathf.Pow(timeSlider.value, 4);
    }

    public void AddStepToChallenge()
    {

        challengeCounter++;
        challengeCounterText.text = challengeCounter.ToString();

        // A limit of 10 still passes on step 10 and fails on step 11; once failed it stays failed
        // until Restart.
        if (challengeCounter > challengeLimit)
        {
            challengePassed = false;
            challengeBoard.sprite = challengeFaildSprite;
        }
    }


    [SerializeField]
    private TextMeshProUGUI challengeCounterText;

    [SerializeField]
    private TextMeshProUGUI challengeLimitText;

    [SerializeField]
    private int challengeCounter;

    [SerializeField]
    private int challengeLimit;

    [SerializeField]
    private Sprite challengeFaildSprite;

    [SerializeField]
    private Sprite challengePassedSprite;


    [SerializeField]
    private SpriteRenderer challengeBoard;



    private IEnumerator DoTurns()
    {
        // Initial 2-second pause before the first turn can happen.
        yield return new WaitForSeconds(2f);
        while (gameIsRunning)
        {
            // Every err = false marks the loop as alive for TurnsErrRestarter; a single wait
            // longer than 5 s without one, such as a long isBussy wait or a TurnDelay over 20
            // (slider about 0.45 gives TurnDelay about 24), lets the watchdog restart this loop.
            err = false;
            while ((dontPlay||pouse) && !doOneStep)
            {
                err = false;
                yield return new WaitForEndOfFrame();
            }
            doOneStep = false;
            err = false;
            for (int i = 0; i < players.Count; i++)
            {
                err = false;
                // A player's turn starts only after its previous lerp move has ended.
                while (players[i].isMoveLerpRunning) {
                    yield return new WaitForEndOfFrame();
                }
                players[i].Turn();
                yield return new WaitForSeconds(0.1f);
                // Counts player turns since the last Restart.
                stepsFromLastPlay++;
                while (players[i].isMoveLerpRunning || players[i].isBussy) {
                    yield return new WaitForEndOfFrame();
                }
                yield return new WaitForSeconds(TurnDelay / 4f);
            }
        }
    }
    public static bool mouseIsOnUI = false;

    private void Update()
    {
        if(isMM) // MM
            return;

        // Raised every frame while a node is held.
        if (NodeEditor.mainNodeEditor.selectedNodeObject != null) 
            onNodeHold?.Invoke();

        // set all layes in thir pos to effect by the mouse pan
        level.transform.position = (Vector2)BG.position;

        // A zero-direction raycast returns whatever lies under the cursor on NodeEditorLayer;
        // releasing a held node over the object named "BG" junks it.
        if (NodeEditor.mainNodeEditor.selectedNodeObject != null && Input.GetMouseButtonUp(0))
            if (Physics2D.Raycast(Cursor.cursor.transform.position, Vector2.zero, Mathf.Infinity, NodeEditorLayer).collider?.transform.name == "BG")
            {
                JunkNode(NodeEditor.mainNodeEditor.selectedNodeObject.GetComponent<Node>());
            }

        // Re-read each frame during play so slider changes take effect on the next turn delay.
        if (!dontPlay)
            TimeScaleBySlider();
    }

    /// <summary>
    /// Trun the node into junk.
    /// </summary>
    /// <param name="node"> the node</param>
    public void JunkNode(Node node)
    {

        if (node == null)
            return;

        AudioManager.PlayClip("NodeJunk", 1f, 1f, 0.2f);

        // The isJunk check keeps a node from being wrapped twice; the sound still plays on every
        // call.
        if (!node.isJunk)
        {

            GameObject junk_i = Instantiate(junk, node.transform.position, Quaternion.identity);
            // Parenting under a new junk object placed at the node, with local position zero,
            // keeps the node where it was.
            node.transform.SetParent(junk_i.transform);
            node.transform.localPosition = Vector3.zero;
            node.isJunk = true;
            node.OnJunk();
        }
    }
    [SerializeField]
    private int UpdateOrderInLayersObjectsPerFrame = 1;

    private IEnumerator UpdateOrderInLayers()
    {
        while (true)
        {
            for (int i = 0; i < YOrderInLayers.all.Count; i++)
            {
                // Lower objects get higher sorting orders: with baseL 100, y 2.5 gives 100 - 15 =
                // 85, and y -1.2 gives 100 - (-7) = 107.
                YOrderInLayers.all[i].sr.sortingOrder = YOrderInLayers.all[i].baseL - (int)(YOrderInLayers.all[i].transform.position.y * 6);

                // Yields after every index divisible by the setting, so 3 updates about three
                // objects per frame; as a modulus divisor it must not be 0.
                if (i % UpdateOrderInLayersObjectsPerFrame == 0)
                    yield return new WaitForEndOfFrame();
            }
            yield return new WaitForEndOfFrame();
        }
    }

    public bool won;

    /// <summary>
    /// call this fuction to win.
    /// </summary>
    public void Win()
    {
        // check if the is another phase.
        if (levelPhases.Count > 0)
        {
            // Only player 0 gets a new start position for the phase.
            playersPoss[0] = levelPhasesPlayerPoss[0];
            levelPhasesPlayerPoss.RemoveAt(0);

            // remove cnildren of markerd to be killed befor phase.
            for (int m = 0; m < levelCopy.transform.childCount; m++)
            {
                // Destroy is deferred to the end of the frame, so child indices stay valid during
                // this loop.
                if (levelCopy.transform.GetChild(m).tag == "KillAfterPhase")
                    Destroy(levelCopy.transform.GetChild(m).gameObject);
            }

            // load next phause and remove current phase from the list.
            StartCoroutine(LoadPhase(levelPhases[0]));
        }

        else
        {
            // The clip name comes from the biome, for example "BlueBlanket_End".
            AudioManager.PlayClip(biomeId + "_End", 0.3f);
            if (Settings.musicSource != null)
                Settings.musicSource?.Stop();

            won = true;

            onWin?.Invoke();

            // save lvl as done.

            LevelManager.SaveLevelAsDone(Application.loadedLevel);

            // if challenge didint fail mark it as done.
            if (challengePassed)
                LevelManager.MarkChallengeAsDone(Application.loadedLevel);


            print("You win with: " + challengeCounter + " Steps");
            dontPlay = true;
            SetTimeSpeed(1);
            players[0].GetComponent<Animator>().speed = 1;
            players[0].GetComponent<Animator>().SetBool("Win", true);
            Instantiate(winFX);
            // BackToMap fades to build index 1 after the win effect has had 4.5 s.
            Invoke(nameof(BackToMap), 4.5f);
        }
    }
    /// <summary>
    /// load the next phase of the level.
    /// </summary>
    /// <param name="phase"></param>
    private IEnumerator LoadPhase(Transform phase)
    {

        // wait for the end of the frame
        yield return new WaitForEndOfFrame();
        // The wait above lets the template's destroyed children disappear before Restart clones
        // it.
        Restart(); // restart all the way to start poss.

        // create new phase
        for (int i = 0; i < phase.childCount; i++)
            Instantiate(phase.GetChild(i));

        yield return new WaitForSeconds(3); // wait three sec.

        // dontPlay is cleared first because Stop returns early while it is set.
        dontPlay = false;
        Stop();


        // delete the phase laod
        levelPhases.Remove(phase);
    }

    /// <summary>
    /// Player lose.
    /// </summary>
    public void Lose()
    {
        print("You Lose");
        AudioManager.PlayClip("Lose");

        // Hurt is cleared and Stop runs after the same 1.5 s delay.
        players[0].stopMoving = true;
        players[0].GetComponent<Animator>().SetBool("Hurt", true);
        ScreenShaker.screenShaker.ShakeScreen(0.07f, 0.13f);
        Helpers.RunDelay(() => { players[0].GetComponent<Animator>().SetBool("Hurt", false); }, 1.5f);

        Invoke(nameof(Stop), 1.5f);
    }

    public void NextLevel()
    {
        StartCoroutine(FadeToLevel(SceneManager.GetActiveScene().buildIndex + 1));
    }

    public void ReplayLevel()
    {
        StartCoroutine(FadeToLevel(SceneManager.GetActiveScene().buildIndex));
    }



    public void BackToMap()
    {
        StartCoroutine(FadeToLevel(1));
    }

    public void FadeToLevelVoid(int i)
    {
        StartCoroutine(FadeToLevel(i));
    }

    /// <summary>
    /// fade out and load the level.
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public IEnumerator FadeToLevel(int level)
    {
        dontPlay = true;
        // Time scale is reset so the 1.1 s fader wait is not stretched or shortened by the play
        // speed.
        SetTimeSpeed(1);
        Instantiate(Fader, transform.position, Quaternion.identity);
        yield return new WaitForSeconds(1.1f);
        Application.LoadLevel(level);
    }

    bool err;
    Coroutine turns;
    IEnumerator TurnsErrRestarter()
    {
        while (true)
        {
            // Set to true here and cleared by DoTurns; if it is still true 5 s later, DoTurns made
            // no progress in that time.
            err = true;
            yield return new WaitForSeconds(5f);

            if (err)
            {
                Debug.LogError("TurnsErr | restarting DoTurns()");
                // The old loop is stopped first, so a loop that was only waiting longer than 5 s
                // does not end up running twice.
                StopCoroutine(turns);
                turns = StartCoroutine(DoTurns());
            }
        }
    }

    static public bool useSteamApi = true;
}
