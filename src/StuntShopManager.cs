using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Stunt shop: purchased stunts are dragged from the list into cells; each cell hands its stunt to
/// its in-game stunt button. Purchases and cells are kept in PlayerPrefs.
/// </summary>
public class StuntShopManager : MonoBehaviour, ICloseEventHandler
{
    /// <summary>
    /// cellRect's anchoredPosition is where a placed button's drag root goes, so cells and the
    /// buttons' drag roots share one parent anchored at the canvas's lower left corner.
    /// </summary>
    [Serializable]
    public class StuntCell
    {
        public RectTransform cellRect;
        public InGameStuntButton inGameStuntButton;
        [HideInInspector] public ShopStuntButton stuntButton;
    }

    public List<ShopStuntButton> stuntButtons;
    public List<StuntCell> stuntCells;
    public string[] defaultPurchasedStunts;
    /// <summary>
    /// In canvas units: a drop farther than this from every cell returns the button.
    /// </summary>
    public float cellDropDistance = 100f;
    public Text stuntInfoText;

    [Header("FadeSettings")]
    public CanvasRenderer[] fadeExceptions;

    [HideInInspector] public ShopStuntButton dragedStuntButton;

    private string GetPurchaseKey(string stuntName)
    {
        return "stunt_" + stuntName;
    }

    private string GetCellKey(int cellID)
    {
        return "stunt_cell_" + cellID;
    }

    public bool IsPurchased(string stuntName)
    {
        int defaultState = Array.IndexOf(defaultPurchasedStunts, stuntName) >= 0 ? (int)StuntPurchaseState.purchased : (int)StuntPurchaseState.none;
        return PlayerPrefs.GetInt(GetPurchaseKey(stuntName), defaultState) == (int)StuntPurchaseState.purchased;
    }

    /// <summary>
    /// Sets the buttons' states and puts the saved stunts into their cells.
    /// </summary>
    public void LoadData()
    {
        foreach (ShopStuntButton button in stuntButtons)
        {
            button.InitializeOnStart();
            button.dragState = StuntDragState.none;
            button.SetButtonState(IsPurchased(button.stuntName) ? StuntButtonState.unlocked : StuntButtonState.locked);
        }

        for (int i = 0; i < stuntCells.Count; i++)
        {
            ShopStuntButton button = GetStuntButton(PlayerPrefs.GetString(GetCellKey(i), string.Empty));
            SetCell(i, button != null && IsPurchased(button.stuntName) ? button : null, true);
        }
    }

    private void SaveData()
    {
        for (int i = 0; i < stuntCells.Count; i++)
        {
            PlayerPrefs.SetString(GetCellKey(i), stuntCells[i].stuntButton != null ? stuntCells[i].stuntButton.stuntName : string.Empty);
        }
        PlayerPrefs.Save();
    }

    private ShopStuntButton GetStuntButton(string stuntName)
    {
        return stuntButtons.Find(b => b.stuntName == stuntName);
    }

    /// <summary>
    /// Places the button in the cell (null empties it) and gives its stunt to the cell's in-game
    /// button, which is hidden while the cell is empty.
    /// </summary>
    private void SetCell(int cellID, ShopStuntButton button, bool instantly)
    {
        StuntCell cell = stuntCells[cellID];
        cell.stuntButton = button;
        if (button == null)
        {
            cell.inGameStuntButton.ActivateButton(false);
            return;
        }

        button.dragState = StuntDragState.seted_to_cell;
        button.SetButtonState(StuntButtonState.equiped);
        button.startCellPosition = cell.cellRect.anchoredPosition;
        if (instantly)
        {
            button.InstantlyReturnToCellPosition();
        }
        else
        {
            button.ReturnToCellPosition();
        }

        cell.inGameStuntButton.SetStunt(button.stuntName);
        cell.inGameStuntButton.SetStuntIcon(CanvasManager.instance.GetStuntIcon(button.stuntName));
    }

    private int GetButtonCell(ShopStuntButton button)
    {
        return stuntCells.FindIndex(c => c.stuntButton == button);
    }

    /// <summary>
    /// The cell nearest the pointer within cellDropDistance, else -1.
    /// </summary>
    private int GetDropCell()
    {
        Vector2 pointer = SinglentonMonoBehaviour<InputManager>.instance.GetCanvasPositionFromScreenPosition(Input.mousePosition);
        int nearest = -1;
        float nearestDistance = cellDropDistance;
        for (int i = 0; i < stuntCells.Count; i++)
        {
            float distance = Vector2.Distance(pointer, stuntCells[i].cellRect.anchoredPosition);
            if (distance <= nearestDistance)
            {
                nearest = i;
                nearestDistance = distance;
            }
        }
        return nearest;
    }

    private void ReturnToList(ShopStuntButton button)
    {
        button.dragState = StuntDragState.none;
        button.SetButtonState(StuntButtonState.unlocked);
        button.ReturnToStartPosition();
    }

    public RectTransform GetStuntCellIconRect(string stuntName)
    {
        return GetStuntButton(stuntName).stuntImage.rectTransform;
    }

    public bool CanBeDragged(ShopStuntButton button)
    {
        return IsPurchased(button.stuntName);
    }

    public void SetDragedStuntButton(ShopStuntButton button)
    {
        dragedStuntButton = button;
    }

    public void SetDragedStuntButtonFromCell(ShopStuntButton button)
    {
        dragedStuntButton = button;
    }

    /// <summary>
    /// A button dropped on a cell takes it; the cell's former button goes back to the list.
    /// </summary>
    public void EndDragStuntButton(ShopStuntButton button)
    {
        dragedStuntButton = null;
        button.EnableRaycastTargets(true);

        int cellID = GetDropCell();
        if (cellID < 0)
        {
            ReturnToList(button);
            return;
        }

        if (stuntCells[cellID].stuntButton != null)
        {
            ReturnToList(stuntCells[cellID].stuntButton);
        }
        SetCell(cellID, button, false);
        SaveData();
    }

    /// <summary>
    /// Dropped off the cells the button goes back to the list and its cell empties; dropped on
    /// another cell it swaps places with that cell's button.
    /// </summary>
    public void EndDragStuntButtonFromCell(ShopStuntButton button)
    {
        dragedStuntButton = null;

        int fromCellID = GetButtonCell(button);
        int cellID = GetDropCell();
        if (cellID < 0)
        {
            SetCell(fromCellID, null, false);
            ReturnToList(button);
        }
        else if (cellID == fromCellID)
        {
            SetCell(cellID, button, false);
        }
        else
        {
            SetCell(fromCellID, stuntCells[cellID].stuntButton, false);
            SetCell(cellID, button, false);
        }
        SaveData();
    }

    public void UpdateStuntInfo(string stuntName)
    {
        stuntInfoText.text = IsPurchased(stuntName) ? stuntName : stuntName + " (locked)";
    }

    public void Activate(bool activate)
    {
        if (activate)
        {
            KeyEventHandler.instance.SetCloseEventHandler(this);
        }
        else if (KeyEventHandler.instance.currentCloseHandler == (ICloseEventHandler)this)
        {
            KeyEventHandler.instance.SetCloseEventHandler(null);
        }
    }

    public void CloseEvent()
    {
        CanvasManager.instance.ActivateStuntShopManager(false);
    }

    public void FadeAlpha(bool inOrOut)
    {
        UIFader fader = SinglentonMonoBehaviour<UIFader>.instance;
        FadeSettings settings = new FadeSettings();
        settings.fadeGroupRoot = gameObject;
        settings.startAlpha = inOrOut ? 0 : 1;
        settings.endAlpha = inOrOut ? 1 : 0;
        settings.fadeTime = 0.3f;
        settings.fadeExceptions = fadeExceptions;
        settings.activateRoot = inOrOut;
        fader.Fade(settings);
    }
}
