/*
 * The base equipment component; it only tracks whether it is equipped and onto which target.
 */
using UnityEngine;

public class EquipmentItem : MonoBehaviour
{
    public bool isEquiped;
    public EquipTargetType targetType;

    public virtual void Unequip()
    {
        isEquiped = false;
    }

    /// <summary>
    /// Ignores skeleton and rectTransform; subclasses override this to do the actual attaching.
    /// </summary>
    public virtual void Equip(EquipTargetType target, IStickmanSkeletonHolder skeleton, RectTransform rectTransform = null)
    {
        isEquiped = true;
        targetType = target;
    }

}
