/*
 * Shared firing state machine for weapons plus pluggable ammo modules. ShootInput is the entry
 * point: when ready it spends ammo and calls Shoot, which enters cooldown, and the weaponState
 * getter turns cooldown back into ready once fireRate seconds pass after lastShotTime, so no
 * per-frame timer is needed. With no ammo, ShootInput reloads and enters reloading, and a later
 * call returns to ready once the module has ammo.
 */
using UnityEngine;

public enum WeaponState
{
    ready_to_shot,
    cooldown,
    reloading,
    broken
}

public enum WeaponAmmoSupplyType
{
    infinite,
    limited
}

public class WeaponBase : MonoBehaviour
{
    private WeaponState _weaponState;
    public WeaponState weaponState
    {
        get
        {
            // Checked on every read: with fireRate 0.5 and a shot at 10.0, the state reads ready
            // only once Time.time exceeds 10.5.
            if(_weaponState==WeaponState.cooldown && Time.time > lastShotTime + fireRate)
            {
                _weaponState = WeaponState.ready_to_shot;
                return WeaponState.ready_to_shot;
            }
            return _weaponState;
        }
        set
        {
            _weaponState = value;
        }
    }

    protected IAmmoSupplyModule _ammoSupplyModule;

    /// <summary>
    /// Creates an InfiniteAmmoSupplyModule on first access when none is assigned.
    /// </summary>
    public virtual IAmmoSupplyModule ammoSupplyModule
    {
        get
        {
            if(_ammoSupplyModule==null)
            {
                _ammoSupplyModule = new InfiniteAmmoSupplyModule();
            }
            return _ammoSupplyModule;
        }
    }

    public WeaponAmmoSupplyType ammoSupplyType;

    public float fireRate = 0.5f;
    protected float lastShotTime;

    public virtual bool ShootInput()
    {
        if (weaponState == WeaponState.ready_to_shot)
        {
            if (ammoSupplyModule.HasAmmo())
            {
                ammoSupplyModule.OnShoot();
                Shoot();
                return true;
            }
            else
            {
                // The reloading call fires nothing and returns false; the next call only switches
                // back to ready, so the first shot after an empty magazine needs a third call.
                ammoSupplyModule.Reload();
                weaponState = WeaponState.reloading;
            }
        }
        else if (weaponState == WeaponState.reloading)
        {
            if (ammoSupplyModule.HasAmmo())
            {
                weaponState = WeaponState.ready_to_shot;
            }
        }
        return false;
    }
    public virtual void Shoot()
    {
        weaponState = WeaponState.cooldown;
        lastShotTime = Time.time;
    }

}


/// <summary>
/// A class with do-nothing defaults: HasAmmo is false and both counts are -1, so a weapon using it
/// directly cycles between reloading and never fires.
/// </summary>
public class IAmmoSupplyModule
{
    public virtual void OnShoot()
    {

    }
    public virtual void Reload()
    {

    }
    public virtual bool HasAmmo()
    {
        return false;
    }

    public virtual int GetCurrentAmmoCount()
    {
        return -1;
    }
    public virtual int GetMaxAmmoCount()
    {
        return -1;
    }
}

/// <summary>
/// OnShoot decrements without a floor, relying on ShootInput checking HasAmmo first; with max 3 and
/// current 1, one shot leaves 0 and the next ShootInput reloads to 3.
/// </summary>
[System.Serializable]
public class LimitedAmmoSupplyModule : IAmmoSupplyModule
{
    public int maxAmmo;
    public int currentAmmo;

    public LimitedAmmoSupplyModule(int _maxAmmo, int _currentAmmo)
    {
        maxAmmo = _maxAmmo;
        currentAmmo = _currentAmmo;
    }

    public override void OnShoot()
    {
        currentAmmo--;
    }

    public override void Reload()
    {
        currentAmmo = maxAmmo;
    }

    public override bool HasAmmo()
    {
        return currentAmmo > 0;
    }

    public override int GetCurrentAmmoCount()
    {
        return currentAmmo; 
    }
    public override int GetMaxAmmoCount()
    {
        return maxAmmo;
    }
}

/// <summary>
/// Always has ammo and reports int.MaxValue for both counts; Reload keeps the base no-op.
/// </summary>
[System.Serializable]
public class InfiniteAmmoSupplyModule : IAmmoSupplyModule
{
    public override bool HasAmmo()
    {
        return true;
    }
    public override int GetCurrentAmmoCount()
    {
        return int.MaxValue;
    }
    public override int GetMaxAmmoCount()
    {
        return int.MaxValue;
    }

    public override void OnShoot()
    {

    }
}
