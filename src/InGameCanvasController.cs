using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The in-game screen: start buttons, info bar with lives, enemies count, money and random coins.
/// </summary>
public class InGameCanvasController : MonoBehaviour
{
    public GameObject infoBarGroup;
    public GameInfoBar gameInfoBar;
    public RunStartButton runStartButton;
    public JumpStartButton jumpStartButton;

    public GameObject enemiesCountGroup;
    public Text enemiesCountText;
    public Text moneyText;
    public RandomCoins randomCoins;

    [Header("FadeSettings")]
    public CanvasRenderer[] fadeExceptions;

    /// <summary>
    /// Only the start button of the player's motion start type is shown.
    /// </summary>
    public void Initialize()
    {
        jumpStartButton.Initialize();

        bool run = GameControllerBase.instance.stickmanPlayer.motionStartType == StickmanMotionStartType.run;
        runStartButton.gameObject.SetActive(run);
        jumpStartButton.gameObject.SetActive(!run);

        UpdateMoneyText();
    }

    public void FadeAlpha(bool inOrOut, GameObject targetGo = null)
    {
        UIFader uiFader = SinglentonMonoBehaviour<UIFader>.instance;

        FadeSettings fadeSettings = new FadeSettings();
        fadeSettings.fadeGroupRoot = targetGo != null ? targetGo : gameObject;
        fadeSettings.startAlpha = !inOrOut ? 1f : 0f;
        fadeSettings.endAlpha = !inOrOut ? 0f : 1f;
        fadeSettings.fadeTime = !inOrOut ? 0.3f : UIFader.standartFadeInTime;
        fadeSettings.fadeExceptions = fadeExceptions;
        fadeSettings.activateRoot = inOrOut;
        uiFader.Fade(fadeSettings);
    }

    public void ShowEnemiesCount(bool show)
    {
        enemiesCountGroup.SetActive(show);
    }

    public void SetEnemiesCount(int count)
    {
        enemiesCountText.text = count.ToString();
    }

    /// <summary>
    /// Lives below the maximum play the info bar's reduction animation.
    /// </summary>
    public void SetLifesCount(int current, int max)
    {
        gameInfoBar.SetLevelInfo("Lives " + current + "/" + max);
        if (current < max)
        {
            gameInfoBar.PlayLifesReductionAnimation();
        }
    }

    public void UpdateMoneyText()
    {
        moneyText.text = SinglentonMonoBehaviour<GameData>.instance.money + "$";
    }

    public void LevelReset()
    {
        jumpStartButton.LevelReset();
        runStartButton.LevelReset();
        RunJumpDirectionButton directionButton = GetComponentInChildren<RunJumpDirectionButton>(true);
        if (directionButton != null) directionButton.runStartButtonState = RunJumpDirectionButton.RunStartButtonState.none;
        if (GameControllerBase.instance.runZoneTrigger != null)
        {
            GameControllerBase.instance.runZoneTrigger.LevelReset();
        }
    }

    /// <summary>
    /// Fading the group in starts a roll; RandomCoins fades it out when the roll ends.
    /// </summary>
    public void FadeCoinsRandomAlpha(bool activate)
    {
        FadeAlpha(activate, randomCoins.gameObject);
        if (activate)
        {
            randomCoins.GetCoinsValue();
        }
    }
}
