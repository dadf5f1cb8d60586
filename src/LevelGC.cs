using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Level-scene controller: a parkour level is won at the finish trigger, a killer level when its
/// last enemy dies. A win saves the level as completed, unlocks the next one and pays the reward.
/// </summary>
public class LevelGC : GameControllerBase
{
    /// <summary>
    /// SerializedGameData's level types: 0 parkour, 1 killer. The id is zero-based.
    /// </summary>
    public int levelType;
    public int levelID;

    private int enemiesCount;

    protected override void Awake()
    {
        base.Awake();

        // The first win pays firstReward; once the level is completed it pays susequentReward.
        LevelData levelData = SerializedGameData.instance.GetLevelData(levelType, levelID);
        levelReward = PlayerPrefs.GetInt(GetLevelFormat(levelID), 0) < SerializedGameData.completedLevel
            ? levelData.firstReward
            : levelData.susequentReward;
    }

    protected override void Start()
    {
        base.Start();

        enemiesCount = FindObjectsOfType<StickmanEnemy>().Length;
        if (GetGameType() == GameType.killer)
        {
            CanvasManager.instance.inGameCanvasController.SetEnemiesCount(enemiesCount);
        }
    }

    public override GameType GetGameType()
    {
        return levelType == SerializedGameData.killerLevelType ? GameType.killer : GameType.parkour;
    }

    public override void OnPlayerDeath()
    {
        base.OnPlayerDeath();

        if (GetGameResult() == GameResult.none)
        {
            SetGameState(GameState.after_gameplay);
            SetGameResult(GameResult.lose);
            ShowGameResult(1.0f);
        }
    }

    public override void ReachFinish()
    {
        base.ReachFinish();

        if (GetGameResult() == GameResult.none)
        {
            SetGameState(GameState.after_gameplay);
            SetGameResult(GameResult.win);
            SaveWin();
            ShowGameResult(0.5f);
        }
    }

    /// <summary>
    /// In real time, so slow motion does not hold it up: the in-game canvas hides after the delay and
    /// the result shows after the same delay again.
    /// </summary>
    private void ShowGameResult(float delay)
    {
        SinglentonMonoBehaviour<CoroutineManager>.instance.RunActionNonDeltaTime(() =>
        {
            CanvasManager.instance.ActivateInGameCanvas(false);
            SinglentonMonoBehaviour<CoroutineManager>.instance.RunActionNonDeltaTime(() => CanvasManager.instance.gameResultCanvas.ShowGameResult(GetGameResult(), GetGameType()), delay);
        }, delay);
    }

    public override void OnEnemyDeath(StickmanEnemy enemy)
    {
        base.OnEnemyDeath(enemy);

        if (GetGameType() == GameType.killer)
        {
            enemiesCount--;
            CanvasManager.instance.inGameCanvasController.SetEnemiesCount(enemiesCount);
            if (enemiesCount <= 0)
            {
                ReachFinish();
            }
        }
    }

    public override bool CurrentLevelIsLast()
    {
        int levelsCount = levelType == SerializedGameData.killerLevelType
            ? SerializedGameData.instance.killerLevelsData.Count
            : SerializedGameData.instance.parkourLevelsData.Count;
        return levelID >= levelsCount - 1;
    }

    private string GetLevelFormat(int id)
    {
        return levelType == SerializedGameData.killerLevelType
            ? SerializedGameData.instance.GetKillerFormat(id)
            : SerializedGameData.instance.GetParkourFormat(id);
    }

    private void SaveWin()
    {
        PlayerPrefs.SetInt(GetLevelFormat(levelID), SerializedGameData.completedLevel);
        // A completed next level keeps its state.
        if (!CurrentLevelIsLast() && PlayerPrefs.GetInt(GetLevelFormat(levelID + 1), 0) < SerializedGameData.unlockedLevel)
        {
            PlayerPrefs.SetInt(GetLevelFormat(levelID + 1), SerializedGameData.unlockedLevel);
        }
        SinglentonMonoBehaviour<GameData>.instance.money += levelReward;
        PlayerPrefs.Save();
    }

    /// <summary>
    /// The result canvas's next-level button; the button is hidden on the last level.
    /// </summary>
    public void LoadNextLevel()
    {
        LoadScene((levelType == SerializedGameData.killerLevelType ? "Killer_" : "Parkour_") + (levelID + 1));
    }

    public void LoadMenu()
    {
        LoadScene("MainMenu");
    }

    private void LoadScene(string sceneName)
    {
        // Nothing of this level may carry into the next scene.
        SinglentonMonoBehaviour<UIFader>.instance.StopFade();
        SinglentonMonoBehaviour<SlowmotionManager>.instance.StopSlowmotion();
        GameEvents.UnregisterAllEvents();
        SinglentonMonoBehaviour<CoroutineManager>.instance.StopAllCoroutines();
        SceneTransitionCanvas.instance.LoadScene(sceneName);
    }

    public override void RestartLevelHard()
    {
        base.RestartLevelHard();

        LoadScene(SceneManager.GetActiveScene().name);
    }

    public override void RestartLevel()
    {
        base.RestartLevel();

        // At zero lives the scene is reloaded; otherwise the level UI and the player are reset.
        playerLifesCount--;

        if (playerLifesCount == 0)
        {
            LoadScene(SceneManager.GetActiveScene().name);
        }
        else
        {
            // A run zone's slow motion still waiting for its event would throw the reset player.
            SlowmotionManager.instance.StopSlowmotion();
            SetGameState(GameState.before_start);

            CanvasManager.instance.inGameCanvasController.LevelReset();
            CanvasManager.instance.inGameCanvasController.SetLifesCount(playerLifesCount, maxPlayerLifesCount);

            stickmanPlayer.ResetPlayer();
        }
    }
}
