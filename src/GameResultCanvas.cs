/*
 * Shows the end-of-level screen. ShowGameResult chooses one of four panels from the game type and
 * the result. On a win it also hides the next-level button when the current level is the last one
 * and writes the formatted level reward. It then fades the chosen panel in through the shared
 * UIFader singleton. FadeAlpha builds the fade settings that UIFader needs, so any panel can be
 * faded in or out the same way.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameResultCanvas : MonoBehaviour
{
    #region SerializedFields

    [SerializeField] public GameObject killerWinGroup;
    [SerializeField] public GameObject killerLoseGroup;
    [SerializeField] public GameObject parkourWinGroup;
    [SerializeField] public GameObject parkourLoseGroup;

    [SerializeField] public Text parkourWinRewardText;
    [SerializeField] public Text killerWinRewardText;

    [SerializeField] public GameObject parkourNextLevelButton;
    [SerializeField] public GameObject killerNextLevelButton;

    [Header("FadeSettings")] [SerializeField]
    public CanvasRenderer[] fadeExceptions;

    #endregion

    #region Fade

    /// <summary>
    /// True fades the target from alpha 0 to 1 with UIFader.standartFadeInTime and has the root
    /// activated; false fades from 1 to 0 over 0.3 seconds. A null target fades this canvas's own
    /// GameObject.
    /// </summary>
    public void FadeAlpha(bool inOrOut, GameObject targetRoot = null)
    {
        UIFader uiFader = SinglentonMonoBehaviour<UIFader>.instance;

        FadeSettings fadeSettings = new FadeSettings();
        fadeSettings.fadeGroupRoot = targetRoot != null ? targetRoot : gameObject;
        fadeSettings.startAlpha = !inOrOut ? 1f : 0f;
        fadeSettings.endAlpha = !inOrOut ? 0f : 1f;
        fadeSettings.fadeTime = !inOrOut ? 0.3f : UIFader.standartFadeInTime;
        fadeSettings.fadeExceptions = fadeExceptions;
        fadeSettings.activateRoot = inOrOut;
        uiFader.Fade(fadeSettings);
    }

    #endregion

    /// <summary>
    /// Any pairing of type and result outside these four cases leaves the canvas unchanged.
    /// </summary>
    public void ShowGameResult(GameResult result, GameType type)
    {
        if (type == GameType.parkour) //Different result canvases
        {
            if (result == GameResult.win)
            {
                Debug.Log(GameControllerBase.instance.CurrentLevelIsLast());
                // Nothing in this class turns the button back on once it has been hidden.
                if (GameControllerBase.instance.CurrentLevelIsLast())
                {
                    parkourNextLevelButton.SetActive(false);
                }

                parkourWinRewardText.text =
                    GetFormatedDigit(GameControllerBase.instance.levelReward) + "$"; //Set coins earned

                FadeAlpha(true, parkourWinGroup); //Show UI
            }
            else if (result == GameResult.lose)
            {
                FadeAlpha(true, parkourLoseGroup); //Show UI
            }
        }
        else if (type == GameType.killer)
        {
            if (result == GameResult.win)
            {
                Debug.Log(GameControllerBase.instance.CurrentLevelIsLast());
                if (GameControllerBase.instance.CurrentLevelIsLast())
                {
                    killerNextLevelButton.SetActive(false);
                }

                killerWinRewardText.text =
                    GetFormatedDigit(GameControllerBase.instance.levelReward) + "$"; //Set coins earned
                FadeAlpha(true, killerWinGroup); //Show UI
            }
            else if (result == GameResult.lose)
            {
                FadeAlpha(true, killerLoseGroup); //Show UI
            }
        }
    }

    /// <summary>
    /// Walks the digits from the right and puts the separator before every third digit, except when
    /// that digit is the leftmost. For 1234567, separators go in at counts 3 and 6, which gives
    /// "1.234.567". For 123 the count of 3 equals the length, so the result stays "123".
    /// </summary>
    private string GetFormatedDigit(int reward, string separator = ".")
    {
        string fullTextValue = reward.ToString();
        string formatedResult = string.Empty;

        int charIterator = 1;
        for (int i = fullTextValue.Length - 1; i >= 0; i--)
        {
            char current = fullTextValue[i];
            formatedResult = current + formatedResult;

            if (charIterator % 3 == 0 && charIterator != fullTextValue.Length)
            {
                formatedResult = separator + formatedResult;
            }

            charIterator++;
        }

        return formatedResult;
    }
}
