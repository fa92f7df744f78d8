using UnityEngine;

/// <summary>
/// Reads the player's input while CanControll: fire (left mouse), aim (right mouse), reload (R),
/// next / previous weapon (E / Q). Keeps the player's health.
/// </summary>
public class TPSA_PlayerController : MonoBehaviour
{
    public TPSA_WeaponController PWController;
    public TPSA_PlayerCamera PCamera;
    public TPSA_PlayerInventory PInventory;
    public TPSA_IKArmSolver IKArmSolverLeft = new TPSA_IKArmSolver();
    public TPSA_AimController AimController = new TPSA_AimController();

    public bool CanControll = true;
    public bool IsAimed = false;
    public bool UseMelee = false;
    public float Health = 100.0f;
    public float MaxHealth = 100.0f;
    public int WeaponId = 0;

    private float nextShootTime;
    private float meleeEndTime;
    private bool meleeHitDone;

    void Update()
    {
        UseMelee = Time.time < meleeEndTime;

        if (CanControll == false)
        {
            IsAimed = false;
            return;
        }

        IsAimed = Input.GetMouseButton(1);

        if (Input.GetKeyDown(KeyCode.E))
        {
            PWController.SelectNextWeapon();
        }
        else if (Input.GetKeyDown(KeyCode.Q))
        {
            PWController.SelectPrevWeapon();
        }

        TPSA_WeaponConfig weapon = PWController.CurrentSelectedWeapon;
        PWController.ActivateScope = IsAimed && weapon != null && weapon.UseScope;

        if (weapon == null)
        {
            return;
        }

        if (Input.GetKeyDown(KeyCode.R))
        {
            PWController.WhileReloading();
        }

        if (Input.GetMouseButton(0) && nextShootTime <= Time.time)
        {
            nextShootTime = Time.time + weapon.ShootTimeout;

            if (weapon.BulletType == TPSA_BulletType.Type.None)
            {
                // A swing lasts one ShootTimeout and may hit once.
                UseMelee = true;
                meleeHitDone = false;
                meleeEndTime = nextShootTime;
            }
            else
            {
                PWController.WhileShooting();
            }
        }
    }

    /// <summary>
    /// Called by TPSA_MeleeWeapon while swinging; only the first hit of a swing counts.
    /// </summary>
    public void HitEnemyWithMelee(GameObject enemy, RaycastHit hit)
    {
        if (meleeHitDone)
        {
            return;
        }

        meleeHitDone = true;
        PWController.MeleeAttack(enemy, hit);
    }

    /// <summary>
    /// Launch velocity from the fire position that falls on the aimed point (capped at ShootRange).
    /// </summary>
    public Vector3 GetStartingVelocity()
    {
        TPSA_WeaponConfig weapon = PWController.CurrentSelectedWeapon;
        Ray ray = PCamera.CameraObject.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
        Vector3 target = ray.origin + ray.direction * Mathf.Min(PWController.DistanceToTarget, weapon.ShootRange);
        Vector3 delta = target - weapon.PhysicsFireObjectPosition.position;

        float flat = new Vector3(delta.x, 0.0f, delta.z).magnitude;
        float time = Mathf.Max(Mathf.Sqrt(2.0f * flat / -Physics.gravity.y), 0.1f);

        return delta / time - Physics.gravity * (0.5f * time);
    }

    void ReceiveDamage(TPSA_Damage damage)
    {
        Health = Mathf.Max(Health - damage.Damage, 0.0f);
    }
}

[System.Serializable]
public class TPSA_IKArmSolver
{
    public Transform Target;
}

[System.Serializable]
public class TPSA_AimController
{
    public Transform Character;
    public Quaternion RightHandRotationAdjust;
}
