/*
 * A serializable record for one outfit category, holding its items and its equipped and selected
 * item IDs.
 */
using System;

[Serializable]
public class OutfitItemTypeData
{
    public string typeName;
    public int typeID;
    public int equipedItemID;
    public int selectedItemID;
    public OutfitItemData[] itemsData;
}
