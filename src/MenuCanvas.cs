/*
 * Drives the main menu. On start it plays music, shows the first-visit spawn hint and clears the
 * scene transition. FadeAlpha cross-fades between the main group and the parkour or killer level
 * lists. When a level button is clicked and its level is unlocked, the menu halts fades, slow
 * motion, event registrations and shared coroutines. It then loads the matching level scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuCanvas : MonoBehaviour
{
    #region SerializedFields

    [SerializeField] public GameObject mainGroup;
    [SerializeField] public MenuLevelButtonsGroup parkourButtonsGroup;
    [SerializeField] public MenuLevelButtonsGroup killerButtonsGroup;
    [SerializeField] public GameObject spawnClickGroup;

    [Header("FadeSettings")] [SerializeField]
    public CanvasRenderer[] fadeExceptions;

    #endregion

    #region Fade

    /// <summary>
    /// True fades the target in from 0 to 1 and activates it; false fades it out. Both take 0.3
    /// seconds. A null target fades this canvas itself.
    /// </summary>
    public void FadeAlpha(bool inOrOut, GameObject targetGo = null)
    {
        UIFader uiFader = SinglentonMonoBehaviour<UIFader>.instance;

        FadeSettings fadeSettings = new FadeSettings();
        fadeSettings.fadeGroupRoot = targetGo != null ? targetGo : gameObject;
        fadeSettings.startAlpha = !inOrOut ? 1f : 0f;
        fadeSettings.endAlpha = !inOrOut ? 0f : 1f;
        fadeSettings.fadeTime = !inOrOut ? 0.3f : 0.3f;
        fadeSettings.fadeExceptions = fadeExceptions;
        fadeSettings.activateRoot = inOrOut;
        uiFader.Fade(fadeSettings);
    }

    #endregion

    private void Start()
    {
        SinglentonMonoBehaviour<EffectsManager>.instance.PlayMusic();
        if (SinglentonMonoBehaviour<AdManager>.instance != null)
        {
        }

        // A missing preference reads as 0, so the hint appears until something stores a nonzero
        // value under this key.
        if (PlayerPrefs.GetInt("showed-menu-spawn-click", 0) == 0)
        {
            spawnClickGroup.SetActive(true);
        }

        SceneTransitionCanvas.instance.DisableTransition();
    }

    public void OpenMoreGames()
    {
        URIOpener.OpenURI("http://play.google.com/store/apps/dev?id=0000000000000000000");
    }

    public void ActivateParkourLevelsGroup(bool activate)
    {
        // The main group fades out while the chosen list fades in, or the reverse when closing.
        // The buttons are refreshed so lock states are current.
        FadeAlpha(!activate, mainGroup);
        FadeAlpha(activate, parkourButtonsGroup.gameObject);
        parkourButtonsGroup.UpdateButtonStates();
    }

    public void ActivateKillerLevelsGroup(bool activate)
    {
        FadeAlpha(!activate, mainGroup);
        FadeAlpha(activate, killerButtonsGroup.gameObject);
        killerButtonsGroup.UpdateButtonStates();
    }

    public void RestartMenu()
    {
        SceneTransitionCanvas.instance.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void HandleButtonClick(int id, int type)
    {
        if (type == SerializedGameData.parkourLevelType)
        {
            // A level counts as unlocked when its stored progress is above
            // SerializedGameData.lockedLevel; a missing key reads as 0.
            if (PlayerPrefs.GetInt(SerializedGameData.instance.GetParkourFormat(id), 0) > SerializedGameData.lockedLevel) //if level unlocked
            {
                // Menu-side fades, slow motion, event handlers and coroutines are stopped before
                // loading, so none of them carry over. For example, id 3 loads the scene
                // "Parkour_3".
                SinglentonMonoBehaviour<UIFader>.instance.StopFade();
                SinglentonMonoBehaviour<SlowmotionManager>.instance.StopSlowmotion();
                GameEvents.UnregisterAllEvents();
                SinglentonMonoBehaviour<CoroutineManager>.instance.StopAllCoroutines();
                SceneTransitionCanvas.instance.LoadScene("Parkour_" + id);
            }
        }
        else if (type == SerializedGameData.killerLevelType)
        {
            if (PlayerPrefs.GetInt(SerializedGameData.instance.GetKillerFormat(id), 0) > SerializedGameData.lockedLevel) //if level unlocked
            {
                SinglentonMonoBehaviour<UIFader>.instance.StopFade();
                SinglentonMonoBehaviour<SlowmotionManager>.instance.StopSlowmotion();
                GameEvents.UnregisterAllEvents();
                SinglentonMonoBehaviour<CoroutineManager>.instance.StopAllCoroutines();
                SceneTransitionCanvas.instance.LoadScene("Killer_" + id);
            }
        }
    }
}
