/*
 * Outfit purchases and equipping are saved per item in PlayerPrefs and mirrored onto both of the
 * player's skeletons. LoadData restores states once, either from GameControllerBase.Start or when
 * the screen opens, and dresses the player in the saved equipped items. HandleItemClick changes
 * one item's state; then SaveData writes every item, and the buttons and property displayers are
 * redrawn. Spawned outfit instances are cached by item id so that equipping again reuses them. The
 * player is reached through GameControllerBase.instance, so a scene controller with a player must
 * exist before anything is equipped.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Outfit screen: buys locked items and dresses the player in unlocked ones, one item of each type.
/// Item states are kept in PlayerPrefs.
/// </summary>
public class OutfitCanvasManager : MonoBehaviour, ICloseEventHandler
{
    public List<OutfitItemTypeData> outfitTypes;
    public List<OutfitPropertyDisplayer> propertyDisplayers;

    [Header("FadeSettings")]
    public CanvasRenderer[] fadeExceptions;

    private bool dataLoaded;
    /// <summary>
    /// -1 means no item has been clicked yet; ShowProperties then finds no type for it and falls
    /// back to a default item.
    /// </summary>
    private int selectedItemID = -1;
    /// <summary>
    /// Per item id: the instance worn by the animation skeleton, then the one worn by the physics one.
    /// </summary>
    private Dictionary<int, OutfitItem[]> spawnedItems = new Dictionary<int, OutfitItem[]>();

    /// <summary>
    /// Keys hold only the item id, so ids must be unique across all outfit types; GetItemType
    /// likewise returns the first type that contains an id.
    /// </summary>
    private string GetItemKey(int itemID)
    {
        return "outfit_item_" + itemID;
    }

    /// <summary>
    /// Runs once: reads the saved states and dresses the player in the equipped items.
    /// </summary>
    public void LoadData()
    {
        // Later calls, such as each opening of the screen, would otherwise reread PlayerPrefs and
        // equip the saved items again.
        if (dataLoaded)
        {
            return;
        }
        dataLoaded = true;

        foreach (OutfitItemTypeData type in outfitTypes)
        {
            // This is reset before reading, so a type with no saved equipped item ends with no
            // equipped id.
            type.equipedItemID = -1;
            for (int i = 0; i < type.itemsData.Length; i++)
            {
                // The serialized state is the fallback, so an item marked equiped in the inspector
                // is worn before anything has been saved.
                type.itemsData[i].state = (OutfitItemPurchaseState)PlayerPrefs.GetInt(GetItemKey(type.itemsData[i].outfitItemID), (int)type.itemsData[i].state);
                if (type.itemsData[i].state == OutfitItemPurchaseState.equiped)
                {
                    type.equipedItemID = type.itemsData[i].outfitItemID;
                    EquipOnPlayer(type.itemsData[i]);
                }
            }
        }
    }

    private void SaveData()
    {
        foreach (OutfitItemTypeData type in outfitTypes)
        {
            // Every item of every type is written, not only the clicked one.
            foreach (OutfitItemData item in type.itemsData)
            {
                PlayerPrefs.SetInt(GetItemKey(item.outfitItemID), (int)item.state);
            }
        }
        PlayerPrefs.Save();
    }

    public void Activate(bool activate)
    {
        // The fade starts first, and the data, buttons and properties are filled in while the
        // screen fades in.
        FadeAlpha(activate);
        if (activate)
        {
            LoadData();
            KeyEventHandler.instance.SetCloseEventHandler(this);
            UpdateButtons();
            ShowProperties();
        }
        else if (KeyEventHandler.instance.currentCloseHandler == (ICloseEventHandler)this)
        {
            // It is cleared only while this screen is the handler, so closing it leaves another
            // screen's handler in place.
            KeyEventHandler.instance.SetCloseEventHandler(null);
        }
    }

    public void CloseEvent()
    {
        CanvasManager.instance.ActivateOutfitCanvasManager(false);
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

    /// <summary>
    /// A locked item is bought when the money covers its price; an unlocked one is equipped in place
    /// of its type's equipped item.
    /// </summary>
    public void HandleItemClick(int itemID, OutfitItemButton button)
    {
        OutfitItemTypeData type = GetItemType(itemID);
        int index = System.Array.FindIndex(type.itemsData, x => x.outfitItemID == itemID);
        // The selection changes even when the click changes no state, for example an unaffordable
        // locked item, so its properties still show.
        selectedItemID = itemID;
        type.selectedItemID = itemID;

        if (type.itemsData[index].state == OutfitItemPurchaseState.locked)
        {
            GameData gameData = SinglentonMonoBehaviour<GameData>.instance;
            // Equal money is enough: with 100 money and a price of 100, the item is bought and
            // money drops to 0. Buying only unlocks the item, and a second click equips it.
            if (gameData.money >= type.itemsData[index].price)
            {
                gameData.money -= type.itemsData[index].price;
                type.itemsData[index].state = OutfitItemPurchaseState.unlocked;
                CanvasManager.instance.inGameCanvasController.UpdateMoneyText();
            }
        }
        else if (type.itemsData[index].state == OutfitItemPurchaseState.unlocked)
        {
            // This is -1 when the type has no equipped item (equipedItemID -1), so there is
            // nothing to unequip.
            int previous = System.Array.FindIndex(type.itemsData, x => x.outfitItemID == type.equipedItemID);
            if (previous >= 0)
            {
                type.itemsData[previous].state = OutfitItemPurchaseState.unlocked;
                UnequipFromPlayer(type.equipedItemID);
            }
            type.itemsData[index].state = OutfitItemPurchaseState.equiped;
            type.equipedItemID = itemID;
            EquipOnPlayer(type.itemsData[index]);
        }

        // This also runs after a click on an already equipped item, which changes no state.
        SaveData();
        UpdateButtons();
        ShowProperties();
    }

    private OutfitItemTypeData GetItemType(int itemID)
    {
        return outfitTypes.Find(t => System.Array.Exists(t.itemsData, x => x.outfitItemID == itemID));
    }

    /// <summary>
    /// The item's prefab is instantiated once for each skeleton and reused afterwards.
    /// </summary>
    private void EquipOnPlayer(OutfitItemData item)
    {
        OutfitItem[] items;
        // The first equip of an id instantiates two copies of its prefab; later equips reuse them.
        if (!spawnedItems.TryGetValue(item.outfitItemID, out items))
        {
            items = new OutfitItem[]
            {
                Instantiate(item.outfitPrefab).GetComponent<OutfitItem>(),
                Instantiate(item.outfitPrefab).GetComponent<OutfitItem>()
            };
            spawnedItems[item.outfitItemID] = items;
        }

        StickmanPhysicsAnimation player = GameControllerBase.instance.stickmanPlayer.physicsAnimationController;
        items[0].Equip(EquipTargetType.animation_model, player.animationController);
        items[1].Equip(EquipTargetType.physics_model, player.physicsController);
    }

    private void UnequipFromPlayer(int itemID)
    {
        OutfitItem[] items;
        // An id that was never equipped has no instances, so nothing happens.
        if (spawnedItems.TryGetValue(itemID, out items))
        {
            items[0].Unequip();
            items[1].Unequip();
        }
    }

    public void UpdateButtons()
    {
        // Inactive buttons are included, so buttons in hidden groups are brought up to date too.
        foreach (OutfitItemButton button in GetComponentsInChildren<OutfitItemButton>(true))
        {
            OutfitItemData item = System.Array.Find(GetItemType(button.itemID).itemsData, x => x.outfitItemID == button.itemID);
            // Both enums list locked, unlocked, equiped in this order.
            button.SetButtonState((OutfitItemButton.OutfitItemButtonState)item.state);
            button.SetPrice(item.state == OutfitItemPurchaseState.locked ? item.price + "$" : string.Empty);
        }
    }

    /// <summary>
    /// Shows the selected item's values on the displayers of its properties and hides the others;
    /// a displayer's ShowProperty(true) hides it.
    /// </summary>
    private void ShowProperties()
    {
        OutfitItemTypeData type = GetItemType(selectedItemID);
        OutfitItemData item = type != null ? System.Array.Find(type.itemsData, x => x.outfitItemID == selectedItemID) : default(OutfitItemData);
        foreach (OutfitPropertyDisplayer displayer in propertyDisplayers)
        {
            // An item without a properties list gives null here, which hides the displayer just as
            // a property the item lacks does.
            OutfitSerializableFloatProperty property = item.properties != null ? item.properties.Find(p => p.GetPropertyName() == displayer.PropertyName()) : null;
            displayer.ShowProperty(property == null);
            if (property != null)
            {
                displayer.SetPropertyValue(property.GetValue());
            }
        }
    }
}
