/*
 * Displays one outfit item in a grid: the state given to SetButtonState picks which overlay icons
 * show and the background colour, SetPrice and SetNotification update the label and badge, and a
 * click is forwarded to the manager together with this button and its itemID.
 */
using UnityEngine;
using UnityEngine.UI;

public class OutfitItemButton : MonoBehaviour {

    public enum OutfitItemButtonState { locked, unlocked, equiped }

    [System.Serializable]
    public struct OutfitItemButtonStateColor {
        public Color iconLockedColor;
        public Color backgroundLockedColor;

        public Color iconUnlockedColor;
        public Color backgroundUnlockedColor;

        public Color iconEquipedColor;
        public Color backgroundEquipedColor;
    }




    public OutfitCanvasManager manager;
    public int itemID;

    public Image backgroundImage;
    public Image itemImage;
    public Image notificationImage;
    public Image lockImage;
    public Image equipedImage;

    public Text itemPriceText;

    /// <summary>
    /// Holds the last state passed to SetButtonState; calling SetLocked, SetUnlocked or SetEquiped
    /// directly changes the visuals without updating this field.
    /// </summary>
    public OutfitItemButtonState buttonState;
    public OutfitItemButtonStateColor statesColor;

    [Header("Sorting")]
    public int currentEditorSortPosition;
    public OutfitButtonsSorter buttonsSorter;
    public GameObject sortingGroupRoot;




    // set Item Button State
    public void SetButtonState(OutfitItemButtonState state) {
        // The state is stored first and the visuals applied after; a value outside the three named
        // members is stored but leaves the visuals as they were.
        buttonState = state;
        switch(state) {
            case OutfitItemButtonState.locked:
                SetLocked();
                break;
            case OutfitItemButtonState.unlocked:
                SetUnlocked();
                break;
            case OutfitItemButtonState.equiped:
                SetEquiped();
                break;
        }
    }

    // button on click
    public void HandleClick() {
        // Passes both the id and this button instance to the manager.
        manager.HandleItemClick(itemID, this);
    }

    // set notification Image
    public void SetNotification(bool activate) {
        notificationImage.gameObject.SetActive(activate);
    }



    /// <summary>
    /// Each of the three visual setters switches the lock and equipped overlays so that at most one
    /// of them is shown; the equipped state shows only the equipped mark.
    /// </summary>
    public void SetEquiped() {
        lockImage.gameObject.SetActive(false);
        equipedImage.gameObject.SetActive(true);
        backgroundImage.color = statesColor.backgroundEquipedColor;
    }

    public void SetUnlocked() {
        lockImage.gameObject.SetActive(false);
        equipedImage.gameObject.SetActive(false);
        backgroundImage.color = statesColor.backgroundUnlockedColor;
    }

    public void SetLocked() {
        lockImage.gameObject.SetActive(true);
        equipedImage.gameObject.SetActive(false);
        backgroundImage.color = statesColor.backgroundLockedColor;
    }

    public void SetPrice(string value) {
        itemPriceText.text = value;
    }

}
