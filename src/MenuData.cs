/*
 * Menu-side enums and data: where equipment is applied, level button and purchase states, outfit
 * item records with price and prefab, skill and stunt button states, stunt button colours per
 * state, and the phases of dragging a stunt into a cell.
 */
using System.Collections.Generic;
using UnityEngine;

public enum EquipTargetType
{
    none,
    animation_model,
    physics_model,
    ui_image
}

public enum MenuLevelButtonState
{
    locked,
    unlocked,
    completed
}

[System.Serializable]
public struct OutfitItemData
{
    public string outfitItemName;
    public int outfitItemID;
    public int price;
    public OutfitItemPurchaseState state;
    public Transform outfitPrefab;
    public List<OutfitSerializableFloatProperty> properties;
}

public enum OutfitItemPurchaseState
{
    locked,
    unlocked,
    equiped
}

public enum SkillIndicatorState
{
    locked,
    unlocked,
    used
}

/// <summary>
/// Unlike OutfitItemPurchaseState, this lists equiped first, so integer values of the two enums do
/// not line up.
/// </summary>
public enum StuntButtonState
{
    equiped,
    unlocked,
    locked
}

[System.Serializable]
public struct StuntButtonStatesColors
{
    public Color lockedColor;
    public Color unlockedColor;
    public Color equipedColor;
}

public enum StuntDragState
{
    none,
    is_dragging_to_cell,
    seted_to_cell,
    is_dragging_from_cell,
    drag_ended
}

public enum StuntPurchaseState
{
    none,
    purchased
}
