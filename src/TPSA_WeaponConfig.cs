/*
 * Serializable per-weapon settings covering ammo, firing, accuracy, effects, audio, IK, melee
 * points and HUD textures. The inventory, HUD and melee code read them, and the selected weapon's
 * fields drive what they show and do.
 */
using UnityEngine;

[System.Serializable]
public class TPSA_WeaponConfig
{
    public int WeaponId = 0;
    public string Name = "9mm";
    /// <summary>
    /// Magazine size. The HUD multiplies it by BulletBoxCount for the reserve count.
    /// </summary>
    public int MaxBullets = 7;
    public int BulletPerShot = 1;
    /// <summary>
    /// Hidden from the inspector and set from code. It is the number of full spare magazines.
    /// </summary>
    [HideInInspector]
    public int BulletBoxCount = 1;
    /// <summary>
    /// None marks a melee weapon: melee casts run and the HUD counter hides.
    /// </summary>
    public TPSA_BulletType.Type BulletType;
    public float ShootTimeout = 0.25f;
    public TPSA_FireType.Type FireType;

    public Transform Weapon;
    public GameObject WeaponGM;

    public bool HasWeapon = false;
    public bool IsSelected = false;

    public bool UseScope = false;
    public float FovWhileInScope = 10f;
    public int BulletsLeft;

    public float Power;
    public float Damage;
    public float Accuracy;
    public float ShootRange;
    public float CapsuleForce;
    public Transform LeftHandIK;
    public Quaternion RightHandRotationAdjust;

    public AudioClip ShootSound;
    public AudioClip ReloadSound;
    public AudioClip NoBulletsSound;

    public GameObject Capsule;
    public Transform CapsulePosition;
    public GameObject MuzzleFlash;
    public Transform MuzzleFlashPosition;
    
    public GameObject PhysicsFireObject; // Only for Physics Fire Type
    public Transform PhysicsFireObjectPosition; // Only for Physics Fire Type

    /// <summary>
    /// Endpoints of the melee linecast. A null start point disables the melee check for this
    /// weapon.
    /// </summary>
    public Transform MeleeRayStartPoint;
    public Transform MeleeRayEndPoint;

    public Texture Crosshair;
    public Texture Scope;
    public Texture WeaponGUI;
}
