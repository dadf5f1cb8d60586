/*
 * A helmet outfit piece with no behaviour of its own: every override hands off directly to
 * OutfitItem.
 */
using UnityEngine;

public class HelmetItem : OutfitItem
{
    public override void Equip(EquipTargetType target, IStickmanSkeletonHolder skeleton, RectTransform rectTransform = null)
    {
        // As in ChestItem, the rectTransform argument is not passed on to the base Equip.
        base.Equip(target, skeleton);
    }

    public override void Unequip()
    {
        base.Unequip();
    }

    public override void SaveConfiguration()
    {
        base.SaveConfiguration();
    }

    public override void SaveConfigurationAll()
    {
        base.SaveConfigurationAll();
    }

    protected override void EquipAnimation(IStickmanSkeletonHolder skeleton)
    {
        base.EquipAnimation(skeleton);
    }
    protected override void EquipPhysics(IStickmanSkeletonHolder skeleton)
    {
        base.EquipPhysics(skeleton);
    }
}
