using UnityEngine;

/// <summary>
/// Base of the scene controllers: game state and result, the player, lives and the level's reward.
/// </summary>
public class GameControllerBase : MonoBehaviour
{
    private static GameControllerBase _instance;
    /// <summary>
    /// Found in the scene when unset or destroyed, since a subclass's Awake need not call the base.
    /// </summary>
    public static GameControllerBase instance
    {
        get
        {
            if (!_instance)
            {
                _instance = FindObjectOfType<GameControllerBase>();
            }
            return _instance;
        }
        set { _instance = value; }
    }

    public StickmanPlayer stickmanPlayer;
    public RunZoneTrigger runZoneTrigger;

    public int playerLifesCount;
    public int maxPlayerLifesCount = 3;
    public int levelReward;

    private GameState gameState;
    private GameResult gameResult;

    protected virtual void Awake()
    {
        instance = this;
        playerLifesCount = maxPlayerLifesCount;

        GameEvents.RegisterEvent(GameEvent.on_start_gameplay, OnStartGameplay);
    }

    protected virtual void Start()
    {
        // The outfit screen starts hidden, so the player is dressed in the saved outfits here.
        CanvasManager.instance.outfitCanvasManager.LoadData();
    }

    public virtual GameType GetGameType()
    {
        return GameType.none;
    }

    public virtual void OnStartGameplay()
    {
        SetGameState(GameState.gameplay);
    }

    public virtual void OnPlayerDeath()
    {
        if (CameraFollow.instance)
        {
            CameraFollow.instance.TempFollowPlayerDeath(stickmanPlayer);
        }
    }

    public virtual void ReachFinish()
    {
    }

    public virtual void OnEnemyDeath(StickmanEnemy enemy)
    {
        if (CameraFollow.instance)
        {
            CameraFollow.instance.TempFollowEnemyDeath(enemy);
        }
    }

    /// <summary>
    /// A retry clears the result and brings the in-game canvas back in place of the result panel.
    /// </summary>
    public virtual void RestartLevel()
    {
        SetGameResult(GameResult.none);

        GameResultCanvas resultCanvas = CanvasManager.instance.gameResultCanvas;
        foreach (GameObject group in new[] { resultCanvas.parkourWinGroup, resultCanvas.parkourLoseGroup, resultCanvas.killerWinGroup, resultCanvas.killerLoseGroup })
        {
            if (group.activeSelf)
            {
                resultCanvas.FadeAlpha(false, group);
            }
        }
        CanvasManager.instance.ActivateInGameCanvas(true);
    }

    public virtual void RestartLevelHard()
    {
    }

    public GameState GetGameState()
    {
        return gameState;
    }

    public void SetGameState(GameState state)
    {
        gameState = state;
    }

    public GameResult GetGameResult()
    {
        return gameResult;
    }

    public void SetGameResult(GameResult result)
    {
        gameResult = result;
    }

    public virtual bool CurrentLevelIsLast()
    {
        return false;
    }
}
