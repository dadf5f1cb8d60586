/*
 * An in-game button bound to a single stunt name. Pressing it asks the player's stickman to
 * perform that stunt. The icon takes its size and rotation from the stunt shop's cell for the same
 * stunt.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InGameStuntButton : CustomButton
{
    #region Fields

    [SerializeField] public Image stuntIconImage;
    [SerializeField] public RectTransform stuntIconImageRect;

    [SerializeField] public CanvasRenderer[] canvasRenderers;
    [SerializeField] private string _currentStunt;

    private bool buttonIsActivated;

    #endregion

    public string currentStunt
    {
        get { return _currentStunt; }
        protected set { _currentStunt = value; }
    }

    /// <summary>
    /// Call this before SetStuntIcon, because the icon's layout is looked up by currentStunt.
    /// </summary>
    public void SetStunt(string stunt)
    {
        currentStunt = stunt;
    }

    public void SetStuntIcon(Sprite sprite)
    {
        // Setting an icon also makes the button visible.
        ActivateButton(true);
        stuntIconImage.sprite = sprite;
        stuntIconImage.GetComponent<RectTransform>().sizeDelta =
            CanvasManager.instance.stuntShopManager.GetStuntCellIconRect(currentStunt).sizeDelta;
        stuntIconImage.rectTransform.rotation =
            CanvasManager.instance.stuntShopManager.GetStuntCellIconRect(currentStunt).rotation;
    }

    /// <summary>
    /// Shows or hides the whole button GameObject, not only its graphics.
    /// </summary>
    public void ActivateButton(bool activate)
    {
        buttonIsActivated = activate;
        gameObject.SetActive(activate);
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);
        GameControllerBase.instance.stickmanPlayer.ActivateStunt(currentStunt);
    }
}
