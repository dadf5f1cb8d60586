/*
 * Plays the info bar's life-loss animation for the current game mode and shows level text.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameInfoBar : MonoBehaviour
{
    [SerializeField] public Animator animator;
    [SerializeField] public Text levelInfoText;

    public void PlayLifesReductionAnimation()
    {
        // Only parkour and killer modes have an animation state; any other game type plays
        // nothing.
        if (GameControllerBase.instance.GetGameType() == GameType.parkour)
        {
            animator.Play("lifesReductionParkour");
        }
        else if (GameControllerBase.instance.GetGameType() == GameType.killer)
        {
            animator.Play("lifesReductionKiller");
        }
    }
    public void SetLevelInfo(string levelInfo)
    {
        levelInfoText.text = levelInfo;
    }
}
