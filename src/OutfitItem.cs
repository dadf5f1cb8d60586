/*
 * Places a worn item on a stickman. Equip runs the base equip first. For the animation or physics
 * model, it then parents the item under the limb found by limbName and applies the saved offsets.
 * For the UI image, it parents the item under the given RectTransform and keeps the item's own
 * pose. SaveConfiguration records the current local pose as those offsets, so it is called while
 * the item sits where it belongs on its limb.
 */
using UnityEngine;

/// <summary>
/// An item worn on the limb named limbName, at the offset saved by SaveConfiguration.
/// </summary>
public class OutfitItem : EquipmentItem
{
    public string limbName;
    public Vector3 localPositionOffset;
    public Quaternion localRotationOffset = Quaternion.identity;

    public override void Equip(EquipTargetType target, IStickmanSkeletonHolder skeleton, RectTransform rectTransform = null)
    {
        base.Equip(target, skeleton, rectTransform);
        switch (target)
        {
            case EquipTargetType.animation_model:
                EquipAnimation(skeleton);
                break;
            case EquipTargetType.physics_model:
                EquipPhysics(skeleton);
                break;
            case EquipTargetType.ui_image:
                // The saved limb offsets are not applied for the UI image; worldPositionStays
                // false keeps the item's local values under the rect.
                transform.SetParent(rectTransform, false);
                gameObject.SetActive(true);
                break;
        }
    }

    public override void Unequip()
    {
        // The item is hidden before the base unequip runs.
        gameObject.SetActive(false);
        base.Unequip();
    }

    /// <summary>
    /// Keeps the item's current place on its limb as the offset used when it is equipped.
    /// </summary>
    public virtual void SaveConfiguration()
    {
        localPositionOffset = transform.localPosition;
        localRotationOffset = transform.localRotation;
    }

    /// <summary>
    /// Virtual so item types holding further items can save them as well; here it saves only this
    /// one.
    /// </summary>
    public virtual void SaveConfigurationAll()
    {
        SaveConfiguration();
    }

    protected virtual void EquipAnimation(IStickmanSkeletonHolder skeleton)
    {
        AttachToLimb(skeleton);
    }

    protected virtual void EquipPhysics(IStickmanSkeletonHolder skeleton)
    {
        AttachToLimb(skeleton);
    }

    private void AttachToLimb(IStickmanSkeletonHolder skeleton)
    {
        // With worldPositionStays false, the offsets set below are relative to the limb. A
        // limbName that names no limb in the skeleton breaks this lookup.
        transform.SetParent(StickmanSkeletonUtils.GetSkeletonLimb(skeleton.GetSkeletonLimbs(), limbName).GetLimbTransform(), false);
        transform.localPosition = localPositionOffset;
        transform.localRotation = localRotationOffset;
        gameObject.SetActive(true);
    }
}
