using UnityEngine;

/// <summary>
/// The car slot a weapon fills; S_Car keeps one weapon per slot.
/// </summary>
public enum WeaponSlot { Primary, Secondary }

/**
 * Base of every car weapon: registers with its car and reports its ammo to the HUD
 **/
public abstract class S_Weapon : MonoBehaviour
{
    [Tooltip("Car this weapon is mounted on")]
    public S_Car owner;
    public WeaponSlot slot;

    /// <summary>
    /// Registers this weapon in its car's slot. Weapons that override Start register themselves.
    /// </summary>
    public virtual void Start()
    {
        if (owner != null)
        {
            owner.SetWeapon(this);
        }
    }

    public virtual void Fire()
    {
    }

    public virtual void StopFire()
    {
    }

    public virtual int GetMaxAmmo()
    {
        return 0;
    }

    //Ammo text for the HUD meter
    public abstract string GetCurrentString();

    //Share of the ammo used: 0 when full, 1 when empty
    public abstract float GetCurrentRatio();
}
