/*
 * Runs the main menu scene as a game controller: a follow target drifts to a new random point
 * around its starting spot every few seconds, clicks outside the UI spawn random prefabs under the
 * cursor, and the usual death, finish and restart hooks drive the result and reload flow. Awake
 * fills the lives and puts the game into gameplay state. Start records the follow target's start
 * and launches the drift coroutine, and Update eases the target toward each new point. Restarts
 * spend a life and reload the active scene once none remain.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class MainMenuGC : GameControllerBase
{
    //Camera follow target
    public Transform playerFollowTarget;
    /// <summary>
    /// Centre of the drift: each new target is picked within motionRadius of this point, captured
    /// once in Start.
    /// </summary>
    private Vector3 startPosition;
    private Vector3 targetPlayerPosition;
    /// <summary>
    /// Velocity state owned by Vector3.SmoothDamp in Update; it must persist between frames for the
    /// easing to stay continuous.
    /// </summary>
    private Vector3 smoothDamp;

    public MenuCanvas menuCanvas;

    [Header("RandomSpawn")]
    public Transform[] randomSpawnables;
    public float motionRadius = 20.0f;
    /// <summary>
    /// motionSpeed sets the smoothing time as 1/motionSpeed, and positionUpdateRate is the number
    /// of seconds between new drift targets.
    /// </summary>
    public float motionSpeed = 5.0f;
    public float positionUpdateRate = 3.0f;

    protected override void Awake()
    {
        playerLifesCount = maxPlayerLifesCount;

        GameEvents.RegisterEvent(GameEvent.on_start_gameplay, OnStartGameplay);

        InitializeGame();
    }

    protected override void Start()
    {
        base.Start();

        startPosition = playerFollowTarget.position;
        StartCoroutine(playerTargetFollow());
    }

    private void Update()
    {
        // Eases toward the latest random point; with motionSpeed 5 the smooth time is 1/5 = 0.2 s.
        playerFollowTarget.position = Vector3.SmoothDamp(playerFollowTarget.position, targetPlayerPosition, ref smoothDamp, (1.0f / motionSpeed));

        if (Input.GetMouseButtonDown(0))
        {
            // Clicks on menu UI are ignored here, so pressing a button does not also drop an item.
            bool overUI = EventSystem.current.IsPointerOverGameObject();
            if (!overUI)
            {
                SpawnRandomItem();
            }
        }
    }

    public void SpawnRandomItem()
    {
        // Integer Random.Range excludes the upper bound, so any index from 0 to Length-1 can be
        // chosen; an empty array leaves no valid index and the lookup below throws.
        int rnd = Random.Range(0, randomSpawnables.Length);

        Vector3 spawnPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // For a zero-depth screen point ScreenToWorldPoint returns a point at the camera's depth,
        // so z is forced to 0 to place the item on the scene plane.
        spawnPos.z = 0;
        Instantiate(randomSpawnables[rnd], spawnPos, Quaternion.identity);

        // Persistent flag: the click hint is hidden on the first spawn and stays hidden in later
        // sessions, because the flag is saved to PlayerPrefs.
        int showed = PlayerPrefs.GetInt("showed-menu-spawn-click", 0);
        if (showed == 0)
        {
            menuCanvas.spawnClickGroup.SetActive(false);
            PlayerPrefs.SetInt("showed-menu-spawn-click", 1);
            PlayerPrefs.Save();
        }
    }

    IEnumerator playerTargetFollow()
    {
        while(true)
        {
            yield return new WaitForSeconds(positionUpdateRate);

            // Random point inside a circle of radius motionRadius (20 by default) in the XY plane;
            // z stays at the start position's z.
            Vector2 randomOffsetPos = Random.insideUnitCircle * motionRadius;
            targetPlayerPosition = startPosition + (Vector3)randomOffsetPos;
        }
    }

    public void InitializeGame()
    {
        SetGameState(GameState.gameplay);

        // Every StickmanEnemy present when this runs is flagged; enemies created later are not
        // touched.
        StickmanEnemy[] enemies = GameObject.FindObjectsOfType<StickmanEnemy>();

        foreach(StickmanEnemy enemy in enemies)
        {
            enemy.playerJumped = true;
        }

        GameEvents.RegisterEvent(GameEvent.on_start_motion, OnStartMotion);
    }

    public void OnStartMotion()
    {
    }

    public override void OnPlayerDeath()
    {
        base.OnPlayerDeath();

        // Only the first outcome counts: once death or finish has set a result, later calls run
        // only the base handler.
        if (GetGameResult() == GameResult.none)
        {
            SetGameState(GameState.after_gameplay);
            SetGameResult(GameResult.lose);

            // Nested calls: the in-game canvas is hidden first, and the result canvas call is
            // queued only from inside that action, so the two steps happen in sequence.
            SinglentonMonoBehaviour<CoroutineManager>.instance.RunActionNonDeltaTime(() =>
            {
                CanvasManager.instance.ActivateInGameCanvas(false);
                SinglentonMonoBehaviour<CoroutineManager>.instance.RunActionNonDeltaTime(() => CanvasManager.instance.gameResultCanvas.ShowGameResult(GetGameResult(), GetGameType()), 1.0f);
            }, 1.0f);
        }
    }

    public override void ReachFinish()
    {
        base.ReachFinish();

        if (GetGameResult() == GameResult.none)
        {
            SetGameState(GameState.after_gameplay);
            SetGameResult(GameResult.win);

            // Same two-step sequence as on death, with 0.5 instead of 1.0 for each step.
            SinglentonMonoBehaviour<CoroutineManager>.instance.RunActionNonDeltaTime(() =>
            {
                CanvasManager.instance.ActivateInGameCanvas(false);
                SinglentonMonoBehaviour<CoroutineManager>.instance.RunActionNonDeltaTime(() => CanvasManager.instance.gameResultCanvas.ShowGameResult(GetGameResult(), GetGameType()), 0.5f);
            }, 0.5f);
        }
    }

    public override void OnEnemyDeath(StickmanEnemy enemy)
    {
        base.OnEnemyDeath(enemy);
    }

    public override GameType GetGameType()
    {
        return GameType.none;
    }

    public override void RestartLevelHard()
    {
        base.RestartLevelHard();

        UIFader.instance.StopFade();
        SlowmotionManager.instance.StopSlowmotion();
        // Clears every registration before the reload, since Awake on the reloaded objects
        // registers its handlers again.
        GameEvents.UnregisterAllEvents();

        SceneTransitionCanvas.instance.LoadScene(SceneManager.GetActiveScene().name);
    }

    public override void RestartLevel()
    {
        base.RestartLevel();

        // Each soft restart spends a life; with 3 lives the first two restarts reset in place, and
        // the third reaches 0 and reloads the scene, where Awake refills the lives.
        playerLifesCount--;

        if (playerLifesCount == 0)
        {
            UIFader.instance.StopFade();
            SlowmotionManager.instance.StopSlowmotion();
            GameEvents.UnregisterAllEvents();

            SceneTransitionCanvas.instance.LoadScene(SceneManager.GetActiveScene().name);
        }
        else
        {
            // Back to before_start with the HUD and player reset, keeping the reduced life count.
            SetGameState(GameState.before_start);

            CanvasManager.instance.inGameCanvasController.LevelReset();
            CanvasManager.instance.inGameCanvasController.SetLifesCount(playerLifesCount, maxPlayerLifesCount);

            stickmanPlayer.ResetPlayer();
        }
    }
}
