/*
 * A chest outfit piece that carries two child outfit items for the spine segments and passes its
 * lifecycle on to them. Equipping the chest onto the animation or physics model also equips both
 * spine items onto the same model. Unequipping releases the spine items before the chest itself. A
 * full save stores all three configurations and then re-parents the spine items under the chest.
 */
using UnityEngine;

public class ChestItem : OutfitItem
{
    public OutfitItem spine1Item;
    public OutfitItem spine2Item;

    public override void Equip(EquipTargetType target, IStickmanSkeletonHolder skeleton, RectTransform rectTransform = null)
    {
        // Only target and skeleton are passed on, so the rectTransform argument never reaches the
        // base.
        base.Equip(target, skeleton);
    }

    public override void Unequip()
    {
        spine1Item.Unequip();
        spine2Item.Unequip();
        base.Unequip();
    }

    public override void SaveConfiguration()
    {
        base.SaveConfiguration();
    }

    public override void SaveConfigurationAll()
    {
        // Calls the base single-item save rather than base SaveConfigurationAll, then saves each
        // spine item on its own.
        base.SaveConfiguration();
        spine1Item.SaveConfiguration();
        spine2Item.SaveConfiguration();

        spine1Item.transform.SetParent(this.transform);
        spine2Item.transform.SetParent(this.transform);
    }

    protected override void EquipAnimation(IStickmanSkeletonHolder skeleton)
    {
        base.EquipAnimation(skeleton);
        spine1Item.Equip(EquipTargetType.animation_model, skeleton);
        spine2Item.Equip(EquipTargetType.animation_model, skeleton);
    }
    protected override void EquipPhysics(IStickmanSkeletonHolder skeleton)
    {
        base.EquipPhysics(skeleton);
        spine1Item.Equip(EquipTargetType.physics_model, skeleton);
        spine2Item.Equip(EquipTargetType.physics_model, skeleton);
    }
}
