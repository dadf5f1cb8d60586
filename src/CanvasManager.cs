/*
 * Hub for the in-game UI. On Awake it registers itself as the static instance, finds the dialog
 * window and initializes the shop and HUD data. On Start it configures the HUD from the game
 * controller. Its Activate methods fade the abilities, outfit, skin and stunt shop screens in or
 * out and keep the money display current, and it also maps stunt names to icon sprites.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CanvasManager : MonoBehaviour
{
    public static CanvasManager instance; 
    public InGameCanvasController inGameCanvasController; 

    public StuntShopManager stuntShopManager;

    public SkinCanvasManager skinCanvasManager;
    public OutfitCanvasManager outfitCanvasManager;
    public GameResultCanvas gameResultCanvas;

    public AbilitiesCanvas abilitiesCanvas;

    public VoteDialog voteDialog;

    public StuntIcon[] stuntIcons;

    void Awake()
    {
        Initialize();
    }

    void Start()
    {
        // Needs GameControllerBase.instance to be set already. Only the parkour and killer modes
        // change the enemy counter; other game types leave it as it is.
        if (GameControllerBase.instance.GetGameType() == GameType.parkour)
        {
            inGameCanvasController.ShowEnemiesCount(false);
        }
        else if (GameControllerBase.instance.GetGameType() == GameType.killer)
        {
            inGameCanvasController.ShowEnemiesCount(true);
        }

        inGameCanvasController.SetLifesCount(GameControllerBase.instance.playerLifesCount,
            GameControllerBase.instance.maxPlayerLifesCount);
    }

    public void ActivateAbilitiesCanvas(bool activate)
    {
        // Opening is refused outside gameplay, while closing always goes through.
        if (activate && GameControllerBase.instance.GetGameState() != GameState.gameplay)
        {
            return;
        }

        abilitiesCanvas.FadeAlpha(activate);
        inGameCanvasController.UpdateMoneyText();
    }

    public void ActivateInGameCanvas(bool activate)
    {
        inGameCanvasController.UpdateMoneyText();
        inGameCanvasController.FadeAlpha(activate, inGameCanvasController.gameObject);
    }

    public void ActivateOutfitCanvasManager(bool activate)
    {
        if (activate && GameControllerBase.instance.GetGameState() != GameState.gameplay)
        {
            return;
        }
        
        // The HUD info bar fades opposite to the outfit screen. The run start button is hidden as
        // well, but only when the player starts by running.
        inGameCanvasController.FadeAlpha(!activate, inGameCanvasController.infoBarGroup);
        switch (GameControllerBase.instance.stickmanPlayer.motionStartType)
        {
            case StickmanMotionStartType.run:
                inGameCanvasController.FadeAlpha(!activate, inGameCanvasController.runStartButton.gameObject);
                break;
            case StickmanMotionStartType.jump_from_position:
                break;
            default:
                break;
        }               
        outfitCanvasManager.Activate(activate);              
    }


    public void ActivateStuntShopManager(bool activate)
    {
        // Shop data is reloaded on every open and close, and unlike the other screens there is no
        // gameplay-state check here.
        stuntShopManager.LoadData();
        stuntShopManager.Activate(activate);
        stuntShopManager.FadeAlpha(activate);
        inGameCanvasController.UpdateMoneyText();
    }

    public void ActivateSkinCanvasManager(bool activate)
    {        
        if (activate && GameControllerBase.instance.GetGameState() != GameState.gameplay)
        {
            return;
        }

        skinCanvasManager.FadeAlpha(activate);
    }
    
    private void Initialize()
    {
        instance = this;
        DialogWindow.instance = FindObjectOfType<DialogWindow>();
        // A pointer must move 25 pixels before the event system treats it as a drag, so small
        // finger movement on a button still counts as a click.
        EventSystem.current.pixelDragThreshold = 25;
        stuntShopManager.LoadData();
        inGameCanvasController.Initialize();
    }
    
    public Sprite GetStuntIcon(string stuntName)
    {
        // Linear search that returns the first matching sprite, or null when no entry has that
        // name.
        for (int i = 0; i < stuntIcons.Length; i++)
        {
            if (stuntName == stuntIcons[i].stuntName)
            {
                return stuntIcons[i].stuntSprite;
            }
        }

        return null;
    }
}

[System.Serializable]
public class StuntIcon
{
    public string stuntName;
    public Sprite stuntSprite;
}
