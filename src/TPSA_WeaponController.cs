/*
 * Manages the player's weapons: which one is selected and visible, the aim crosshair and scope,
 * ammo, and the effects and damage of each shot. Selection is tracked in two places that must
 * agree, the IsSelected flag on each TPSA_WeaponConfig and CurrentSelectedWeapon; SelectWeapon and
 * DeactivateAllWeapons update both, and also push the weapon id and hand IK targets to
 * PController. Update mirrors the inventory's bullet-box count onto the selected weapon and caches
 * the inventory item that UseBulletBox consumes later. The shooting side calls WhileShooting and
 * WhileReloading, and WhileShooting sends each shot down one of three fire paths chosen by the
 * weapon's FireType.
 */
using UnityEngine;

[System.Serializable]
public class TPSA_WeaponController : MonoBehaviour
{
    public TPSA_PlayerController PController;
    public TPSA_WeaponConfig[] Weapons;
    public Transform WeaponRoot;
    [HideInInspector]
    public TPSA_WeaponConfig CurrentSelectedWeapon;
    /// <summary>
    /// Starts at 800, the same range LateUpdate passes to CalculateDistance, and is set to that
    /// range whenever the aim ray hits nothing.
    /// </summary>
    public float DistanceToTarget = 800;
    public float MinimumDistanceToAim = 3.2f;
    /// <summary>
    /// Set each frame by CalculateDistance. It is true only while aiming at a tagged collider
    /// closer than MinimumDistanceToAim.
    /// </summary>
    public bool ReachMinimumDistance = false;
    public LayerMask ValidLayers;
    public bool ActivateScope = false;
    public Texture Crosshair;
    public Texture ScopeTexture;
    public bool DrawCrosshair = true;
    [HideInInspector]
    public float crosshairAnimSpeed;
    public float CrosshairSmoothTime = 0.04f;
    public float crosshairCurretSize;
    public float crosshairMaxSize = 120;
    public float crosshairMinSize = 80;
    //private variables
    private GameObject go;
    /// <summary>
    /// Time before which no further impact or empty-click sound may play. RaycastFire and
    /// WhileShooting share it, so a sound from either one also holds back the other for a second.
    /// </summary>
    private float lastTimePlayedFX;
    private float lastTimePlayedHit;
    private RaycastHit currentRaycastHit;
    private float fieldOfViewOriginal;
    /// <summary>
    /// Bullet-box entry cached for the current weapon. Update refreshes it when the weapon id
    /// changes, and UseBulletBox consumes it.
    /// </summary>
    private TPSA_InventoryItem inventoryItem;
    /// <summary>
    /// Most recent projectile spawned by PhysicsFire. FixedUpdate keeps pushing it for as long as
    /// it stays active.
    /// </summary>
    private GameObject lastPhysicsFireObject;
    //methods===================================
    void Start()
    {   
        // Saves the camera's starting field of view. Update restores it whenever the scope is not
        // in use.
        if (PController.PCamera != null)
        {
            fieldOfViewOriginal = PController.PCamera.MCamera.GetComponent<Camera>().fieldOfView;
        }
        // Hides every weapon and sets PController.WeaponId to 0, so the player starts with no
        // weapon drawn.
        DeactivateAllWeapons();
    }

    void LateUpdate()
    {
        if (PController == null)
            return;

        // Runs after every Update in the frame, so it reads this frame's aim state and selected
        // weapon.
        CalculateDistance(800);
    }

    void Update()
    {
        if (PController.IsAimed)
        {
            DrawCrosshair = true;
            // While aimed, the crosshair eases toward crosshairMinSize (80 by default). Each shot
            // in WhileShooting pulls it back toward crosshairMaxSize (120).
            crosshairCurretSize = Mathf.SmoothDamp(crosshairCurretSize, crosshairMinSize, ref crosshairAnimSpeed, CrosshairSmoothTime);
            if (CurrentSelectedWeapon != null && CurrentSelectedWeapon.UseScope && ActivateScope)
            {
                // Zooms in for the scope only when three things hold: the player is aiming, the
                // weapon allows a scope, and ActivateScope is set.
                PController.PCamera.CameraObject.fieldOfView = 8;
            } else if (PController.PCamera.CameraObject.fieldOfView != fieldOfViewOriginal)
            {
                PController.PCamera.CameraObject.fieldOfView = fieldOfViewOriginal;
            }
        } else {
            // Dropping aim always turns the scope off, so the scope has to be turned on again on
            // the next aim.
            ActivateScope = false;
            if (PController.PCamera != null && PController.PCamera.CameraObject.fieldOfView != fieldOfViewOriginal)
            {
                PController.PCamera.CameraObject.fieldOfView = fieldOfViewOriginal;
            }
            DrawCrosshair = false;
        }
        if (CurrentSelectedWeapon != null)
        {
            // Queries the inventory only when the cached item is missing or belongs to another
            // weapon, which avoids a lookup every frame.
            if (inventoryItem == null || inventoryItem.Id != CurrentSelectedWeapon.WeaponId)
            {
                inventoryItem = PController.PInventory.GetIInventoryItemByType(TPSA_Object.Type.BulletBox, CurrentSelectedWeapon.WeaponId);
            }
            if (inventoryItem != null)
            {
                // Mirrors the inventory quantity onto the weapon every frame. With no matching box
                // the count reads 0.
                CurrentSelectedWeapon.BulletBoxCount = inventoryItem.Qtd;
            } else
            {
                CurrentSelectedWeapon.BulletBoxCount = 0;
            }
        }
    }

    void FixedUpdate()
    {
        if (lastPhysicsFireObject != null)
        {
            if (lastPhysicsFireObject.activeSelf)
            {
                TPSA_PhysicsFireObject pfo = lastPhysicsFireObject.GetComponent<TPSA_PhysicsFireObject>();
                if (pfo == null || CurrentSelectedWeapon == null)
                    return;
                if (CurrentSelectedWeapon.PhysicsFireObjectPosition != null)
                {
                    // Adds force to the projectile on every physics step while it stays active.
                    // The force points along the current weapon's spawn transform, and its size is
                    // Power plus a random 1 to 49, since the int Range excludes its upper bound.
                    pfo.SelfRigidBody.AddForce(CurrentSelectedWeapon.PhysicsFireObjectPosition.forward * (CurrentSelectedWeapon.Power + Random.Range(1, 50)));
                }
            }
        }
    }

    void OnGUI()
    {
        if (Crosshair == null || !DrawCrosshair)
            return;

        Color oCol = GUI.color;
        GUI.depth = 0;
        if (Time.time != 0 && Time.timeScale != 0 && DrawCrosshair == true) //if it's not the pause menu
        {
            if (!ActivateScope)
            {
                // A texture set on the weapon overrides the default crosshair.
                Texture CT = Crosshair;
                if (CurrentSelectedWeapon != null && CurrentSelectedWeapon.Crosshair != null)
                    CT = CurrentSelectedWeapon.Crosshair;
                GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 0.5f);
                // Draws the crosshair centred on the screen. For example, size 80 on a 1920x1080
                // screen gives the rect (920, 500, 80, 80).
                GUI.DrawTexture(new Rect((Screen.width / 2) - (crosshairCurretSize * 0.5f), (Screen.height / 2) - (crosshairCurretSize * 0.5f), crosshairCurretSize, crosshairCurretSize), CT, ScaleMode.ScaleToFit, true, 0);
            }
            // Restores the colour saved before the half-alpha tint, so other GUI drawing is not
            // left translucent.
            GUI.color = oCol;

            //Scope
            if (ActivateScope && ScopeTexture != null && CurrentSelectedWeapon != null && CurrentSelectedWeapon.UseScope)
            {
                Texture ST = ScopeTexture;
                if (CurrentSelectedWeapon != null && CurrentSelectedWeapon.Scope != null)
                    ST = CurrentSelectedWeapon.Scope;
                // The scope covers the whole screen, and ScaleAndCrop fills it without stretching.
                // The plain crosshair is skipped above while the scope is active.
                GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), ST, ScaleMode.ScaleAndCrop, true, 1.0f);
            }
        }
    }

    //weapons---------------------------
    public void SelectNextWeapon()
    {
        // When the player owns no weapon, cycling clears the selection and does not move it.
        if (HasAnyWeapon())
        {
            WeaponsForward();
        } else
        {
            DeactivateAllWeapons();
        }
    }

    public void SelectPrevWeapon()
    {
        if (HasAnyWeapon())
        {
            WeaponsBackward();
        }
        else
        {
            DeactivateAllWeapons();
        }
    }

    //go forward
    private void WeaponsForward()
    {
        if (HasWeaponSelected())
        {
            // Walks toward higher indices and skips configs the player does not own. Example: with
            // weapons [A owned, B not, C owned] and A selected, next checks B, skips it, and
            // selects C. From C, the next step goes past the end and holds no weapon.
            int arraySize = Weapons.Length;
            int currentWeaponIndex = GetCurrentWeaponIndex();
            int nextWeaponIndex = currentWeaponIndex + 1;
            //uncheck the weapon
            DeactivateSelectedWeapon();
            if (nextWeaponIndex > arraySize - 1)
            {
                DeactivateAllWeapons();
            } else {               
                bool hasAWeaponAhead = false;
                for (int i = nextWeaponIndex; i < arraySize; i++)
                {
                    if (Weapons[i].HasWeapon)
                    {
                        hasAWeaponAhead = true;
                        SelectWeaponByIndex(i);
                        return;
                    }
                }
                if (!hasAWeaponAhead)
                {
                    DeactivateAllWeapons();
                }
            }
        } else
        {
            // With nothing selected, forward cycling starts at index 0. If the player does not own
            // Weapons[0], SelectWeaponByIndex does nothing and the selection stays empty.
            SelectWeaponByIndex(0);
        }           
    }

    //go back
    private void WeaponsBackward()
    {
        if (HasWeaponSelected())
        {
            int currentWeaponIndex = GetCurrentWeaponIndex();
            int previousWeaponIndex = currentWeaponIndex - 1;
            DeactivateSelectedWeapon();
            // Mirrors WeaponsForward going down the array. Stepping below index 0 leaves no weapon
            // selected.
            if (previousWeaponIndex >= 0)
            {
                bool hasAWeaponBehind = false;
                for (int i = previousWeaponIndex; i >= 0; i--)
                {
                    if (Weapons[i].HasWeapon)
                    {
                        hasAWeaponBehind = true;
                        SelectWeaponByIndex(i);
                        return;
                    }
                }
                if (!hasAWeaponBehind)
                {
                    DeactivateAllWeapons();
                }
            } else
            {
                DeactivateAllWeapons();
            }
        } else
        {
            // With nothing selected, backward cycling starts from the last slot, and it only takes
            // effect if the player owns that slot.
            SelectWeaponByIndex(Weapons.Length - 1);
        }        
    }

    //selects the weapon by array index
    public void SelectWeaponByIndex(int weaponIndex)
    {
        // Only owned slots are selected. The index is not range-checked, so callers must pass 0 to
        // Weapons.Length - 1.
        if (HowManyWeaponsPlayerHas() == 0)
            return;
        
        if (Weapons[weaponIndex] != null && Weapons[weaponIndex].HasWeapon)
        {
            SelectWeapon(Weapons[weaponIndex].WeaponId);
        }
        
    }

    //selects a weapon by id
    public void SelectWeapon(int weaponId)
    {
        // Does not check HasWeapon for the requested id, so callers such as PickUpWeapon must set
        // it first.
        if (HowManyWeaponsPlayerHas() == 0)
            return;
        
        //before setting other things, you must deactivate the weapon
        DeactivateAllWeapons();
        //activate the new selected weapon
        int arraySize = Weapons.Length;
        for (int i = 0; i < arraySize; i++)
        {
            if (Weapons[i].WeaponId == weaponId)
            {
                // IsSelected and CurrentSelectedWeapon must be set before ActivateSelectedWeapon,
                // which checks both. If no config has this id, the loop leaves every weapon
                // deactivated.
                Weapons[i].IsSelected = true;
                CurrentSelectedWeapon = Weapons[i];
                // Hands the new weapon's id, left-hand IK target and right-hand rotation offset to
                // the player rig so the pose matches the weapon.
                PController.WeaponId = Weapons[i].WeaponId;
                PController.IKArmSolverLeft.Target = Weapons[i].LeftHandIK;
                PController.AimController.RightHandRotationAdjust = Weapons[i].RightHandRotationAdjust;
                ActivateSelectedWeapon();
            } else
            {
                Weapons[i].IsSelected = false;
            }
        }
    }

    /// <summary>
    /// Matches on id alone, whether or not the player owns the weapon. Returns null if no config
    /// has the id.
    /// </summary>
    public TPSA_WeaponConfig GetWeaponById(int id)
    {
        int arraySize = Weapons.Length;
        for (int i = 0; i < arraySize; i++)
        {
            if (Weapons[i].WeaponId == id)
            {
                return Weapons[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the last index that is both owned and selected. It returns 0 when none qualifies,
    /// which is the same value as a real selection at index 0.
    /// </summary>
    public int GetCurrentWeaponIndex()
    {
        int index = 0;
        int arraySize = Weapons.Length;
        for (int i = 0; i < arraySize; i++)
        {
            if (Weapons[i].HasWeapon && Weapons[i].IsSelected)
            {
                index = i;
            }
        }
        return index;
    }

    //methods
    public bool HasAnyWeapon()
    {
        bool hasW = false;
        if (HowManyWeaponsPlayerHas() > 0)
            hasW = true;
        return hasW;
    }

    public bool HasWeaponId(int id)
    {
        int arraySize = Weapons.Length;
        for (int i = 0; i < arraySize; i++)
        {
            if (Weapons[i].WeaponId == id && Weapons[i].HasWeapon)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True only for an owned weapon with fewer than MaxBullets left. For example, 12 of 30 gives
    /// true and 30 of 30 gives false.
    /// </summary>
    public bool HasWeaponIdAndNeedsToReload(int id)
    {
        int arraySize = Weapons.Length;
        for (int i = 0; i < arraySize; i++)
        {
            if (Weapons[i].WeaponId == id && Weapons[i].HasWeapon && Weapons[i].BulletsLeft < Weapons[i].MaxBullets)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Counts owned slots. Several selection methods return early when this is 0.
    /// </summary>
    public int HowManyWeaponsPlayerHas()
    {
        int total = 0;
        int arraySize = Weapons.Length;
        if (arraySize > 0)
        {
            for (int i = 0; i < arraySize; i++)
            {
                if (Weapons[i].HasWeapon)
                {
                    total++;
                }
            }
        }
        return total;
    }
    
    public void ActivateSelectedWeapon()
    {
        // Shows the weapon's WeaponGM object, and only when the config is both current and flagged
        // selected.
        if (CurrentSelectedWeapon != null && CurrentSelectedWeapon.IsSelected && CurrentSelectedWeapon.WeaponGM.activeSelf == false)
        {
            CurrentSelectedWeapon.WeaponGM.SetActive(true);
        }
    }

    public void DeactivateSelectedWeapon()
    {
        if (CurrentSelectedWeapon != null && CurrentSelectedWeapon.IsSelected && CurrentSelectedWeapon.WeaponGM.activeSelf)
        {
            CurrentSelectedWeapon.WeaponGM.SetActive(false);
        }
    }

    public void DeactivateAllWeapons()
    {
        // Hides the Weapon transform's object of each config and clears its flag. A config whose
        // Weapon is null keeps its IsSelected value.
        int arraySize = Weapons.Length;
        for (int i = 0; i < arraySize; i++)
        {
            if (Weapons[i] != null)
            {
                if (Weapons[i].Weapon != null)
                {
                    Weapons[i].IsSelected = false;
                    Weapons[i].Weapon.gameObject.SetActive(false);
                }
            }
        }
        // Leaves the player with no current weapon, and PController.WeaponId 0 marks the
        // empty-handed state.
        CurrentSelectedWeapon = null;
        PController.WeaponId = 0;
    }

    public bool HasWeaponSelected()
    {
        // Needs both the reference and the flag, because DeactivateAllWeapons can clear flags on
        // configs that a stale reference might still point to.
        if (CurrentSelectedWeapon != null && CurrentSelectedWeapon.IsSelected == true)
        {
            return true;
        }
        return false;
    }

    void createMuzzleFlash()
    {
        if (CurrentSelectedWeapon.MuzzleFlashPosition == null || CurrentSelectedWeapon.MuzzleFlash == null)
            return;

        // Spins the flash point by a random whole-degree roll from 0 to 359 about its local Z
        // axis, so that consecutive flashes look different.
        CurrentSelectedWeapon.MuzzleFlashPosition.transform.localRotation *= Quaternion.Euler(0, 0, Random.Range(0, 360));
        var rotation = CurrentSelectedWeapon.MuzzleFlashPosition.transform.rotation;
        var position = CurrentSelectedWeapon.MuzzleFlashPosition.transform.position;
        GameObject gm = (GameObject)Instantiate(CurrentSelectedWeapon.MuzzleFlash, position, rotation);
        // The flash is parented to its spawn point, so it follows the muzzle while it plays.
        TPSA_Utils.SetParentToObject(gm, CurrentSelectedWeapon.MuzzleFlashPosition);
    }

    void createCapsule()
    {
        // Ejects a shell 0.2 units above the weapon with a random rotation. The shell prefab must
        // carry a Rigidbody for the force below.
        if (CurrentSelectedWeapon.Capsule == null)
            return;

        //Create the Bullet from the Bullet Prefab
        GameObject capsule = (GameObject)Instantiate(CurrentSelectedWeapon.Capsule,
            CurrentSelectedWeapon.Weapon.position + new Vector3(0.0f, 0.2f, 0.0f),
            Random.rotation);

        //Add Velocity to the capsule
        if (CurrentSelectedWeapon.CapsulePosition == null)
        {
            // Pushes the shell sideways along the weapon's right axis, or along CapsulePosition's
            // right axis when that is set. For example, CapsuleForce 100 gives a force between 101
            // and 149.
            capsule.GetComponent<Rigidbody>().AddForce(CurrentSelectedWeapon.Weapon.right * (CurrentSelectedWeapon.CapsuleForce + Random.Range(1, 50)));
        } else {
            capsule.GetComponent<Rigidbody>().AddForce(CurrentSelectedWeapon.CapsulePosition.right * (CurrentSelectedWeapon.CapsuleForce + Random.Range(1, 50)));
        }
    }

    void createBulletMark(RaycastHit hit)
    {
    }

    public void WhileShooting()
    {
        // An empty magazine never fires. It only plays the no-bullets sound, throttled through
        // lastTimePlayedFX.
        if (CurrentSelectedWeapon.BulletsLeft > 0)
        {
            //mira
            crosshairCurretSize = Mathf.SmoothDamp(crosshairCurretSize, crosshairMaxSize, ref crosshairAnimSpeed, CrosshairSmoothTime);
            //fim mira
            //Audio
            if (CurrentSelectedWeapon.ShootSound != null)
            {
                TPSA_Utils.PlaySoundAtPosition(CurrentSelectedWeapon.ShootSound, CurrentSelectedWeapon.MuzzleFlashPosition.transform.position, 0.5f, CurrentSelectedWeapon.MuzzleFlashPosition, 1.0f);
            }
            // Each call spends one round no matter how many pellets RaycastFire casts.
            CurrentSelectedWeapon.BulletsLeft--;
            createCapsule();
            createMuzzleFlash();
            //do the Raycast
            if (CurrentSelectedWeapon.FireType == TPSA_FireType.Type.Raycast)
            {
                // A FireType that matches none of the three branches still uses the round and
                // plays the effects, but it deals no damage.
                RaycastFire();
            } else if (CurrentSelectedWeapon.FireType == TPSA_FireType.Type.Physics)
            {
                PhysicsFire();
            } else if (CurrentSelectedWeapon.FireType == TPSA_FireType.Type.Trajectory)
            {
                TrajectoryFire();
            }

        } else
        {
            //Audio
            if (lastTimePlayedFX < Time.time)
            {
                // Allows at most one empty click per second while the trigger stays held.
                lastTimePlayedFX = Time.time + 1.0f;
                if (CurrentSelectedWeapon.NoBulletsSound != null)
                {
                    TPSA_Utils.PlaySoundAtPosition(CurrentSelectedWeapon.NoBulletsSound, CurrentSelectedWeapon.MuzzleFlashPosition.transform.position, 0.5f, CurrentSelectedWeapon.MuzzleFlashPosition, 1.0f);
                }
            }
        }
    }

    public void WhileReloading()
    {
        UseBulletBox();
    }

    public void UseBulletBox()
    {
        // Works only when Update has already cached a box for the current weapon. Nothing happens
        // at zero quantity.
        if (inventoryItem == null || inventoryItem.Id != CurrentSelectedWeapon.WeaponId)
            return;
        if (inventoryItem.Qtd <= 0)
            return;
        // Takes a box out of the inventory and fills the magazine to MaxBullets. Rounds still left
        // in the magazine are simply replaced.
        PController.PInventory.UseItem(inventoryItem.Name, inventoryItem.Id, TPSA_Object.Type.BulletBox, -1);
        CurrentSelectedWeapon.BulletsLeft = CurrentSelectedWeapon.MaxBullets;
    }

    /// <summary>
    /// Refills the owned weapon with this id without touching the inventory. Returns false if there
    /// is no such weapon or the player doesn't own it.
    /// </summary>
    public bool UseBulletBox(int WeaponId)
    {
        int arraySize = Weapons.Length;
        for (int i = 0; i < arraySize; i++)
        {
            if (Weapons[i].WeaponId == WeaponId && Weapons[i].HasWeapon)
            {
                Weapons[i].BulletsLeft = Weapons[i].MaxBullets;
                return true;
            }
        }
        return false;
    }

    //called when an item is dropped in the _scene or picked up via trigger
    public TPSA_WeaponConfig PickUpWeapon(int weaponId)
    {
        // Marks the first config with this id as owned and selects it. Returns null and changes
        // nothing when the id is not configured.
        foreach (TPSA_WeaponConfig wconfig in Weapons)
        {
            if (wconfig.WeaponId == weaponId)
            {
                wconfig.IsSelected = true;
                wconfig.HasWeapon = true;
                SelectWeapon(weaponId);
                return wconfig;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first config with a matching BulletType, whether owned or not. It changes no
    /// selection state.
    /// </summary>
    public TPSA_WeaponConfig SelectWeaponByType(TPSA_BulletType.Type tp)
    {
        foreach (TPSA_WeaponConfig wconfig in Weapons)
        {
            if (wconfig.BulletType == tp)
            {
                return wconfig;
            }
        }
        return null;
    }

    //calculates the distance between the character and the target while aiming
    void CalculateDistance(float _range)
    {
        // Without aim, a weapon or a muzzle point, the previous DistanceToTarget and
        // ReachMinimumDistance are left as they were.
        if (PController.IsAimed == false || CurrentSelectedWeapon == null || CurrentSelectedWeapon.MuzzleFlashPosition == null)
            return;

        RaycastHit hit;
        // Casts from the centre of the main camera's view, restricted to ValidLayers.
        var ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
        bool hitTaggedCollider = false;

        if (Physics.Raycast(ray, out hit, _range, ValidLayers))
        {
            // Only tagged colliders count. An untagged hit leaves DistanceToTarget at its last
            // value and hitTaggedCollider false.
            if (hit.collider != null && hit.collider.tag != null && hit.collider.tag != string.Empty && hit.collider.tag != "Untagged")
            {
                hitTaggedCollider = true;
                // Measured from the character's position, not from the camera, so the value
                // reflects how close the body itself is to the target.
                DistanceToTarget = Vector3.Distance(hit.point, PController.AimController.Character.position);
            }
        }
        else
        {
            hitTaggedCollider = false;
            DistanceToTarget = _range;
        }

        // With MinimumDistanceToAim at 3.2, a tagged target at 2.5 sets the flag and one at 5
        // clears it. A miss sets the distance to the range, which also clears it.
        if (DistanceToTarget > 0 && DistanceToTarget < MinimumDistanceToAim && hitTaggedCollider == true)
        {
            ReachMinimumDistance = true;
        }
        else
        {
            ReachMinimumDistance = false;
        }
    }

    GameObject InstantiateParticle(RaycastHit hit, GameObject particle)
    {
        // Rotates the effect's up axis onto the surface normal, so it points out of the surface it
        // hit.
        Quaternion rotation = Quaternion.FromToRotation(Vector3.up, hit.normal);
        GameObject gm = (GameObject)MonoBehaviour.Instantiate(particle, hit.point, rotation);
        // Parenting to the hit object makes the effect move along with a moving target.
        gm.transform.parent = hit.transform;
        return gm;
    }

    public void MeleeAttack(GameObject gm, RaycastHit hit)
    {
        // Packs the current weapon's Damage and Power with an empty ray, since a melee hit has no
        // shot direction.
        TPSA_Damage d = new TPSA_Damage();
        d.hit = hit;
        d.collider = gm.GetComponent<Collider>();
        d.ray = new Ray();
        d.Damage = CurrentSelectedWeapon.Damage;
        d.Power = CurrentSelectedWeapon.Power;
        // SendMessageUpwards reaches a ReceiveDamage method on the collider's object or on any of
        // its parents. DontRequireReceiver keeps targets that have no handler from raising an
        // error.
        gm.GetComponent<Collider>().SendMessageUpwards("ReceiveDamage", d, SendMessageOptions.DontRequireReceiver);
        //Hit particle
        GameObject hitParticleP = TPSA_HitParticle.Instance.SelectHitParticle(gm.GetComponent<Collider>().tag);
        if (hitParticleP != null)
        {
            InstantiateParticle(hit, hitParticleP);
        }
    }

    void RaycastFire() //Raycast fire
    {
        if (!HasWeaponSelected())
            return;

        // Each pellet gets its own jittered ray, so a shotgun-style weapon with BulletPerShot 8
        // casts 8 rays for the one round spent.
        var bulletPerShot = CurrentSelectedWeapon.BulletPerShot;
        for (int b = 0; b < bulletPerShot; b++)
        {
            RaycastHit hit;
            // Accuracy jitters the ray in viewport units around the screen centre. For example,
            // 0.02 spreads it across 0.48 to 0.52 on each axis.
            Ray ray = PController.PCamera.CameraObject.ViewportPointToRay(new Vector3(0.5f + Random.Range(-CurrentSelectedWeapon.Accuracy, CurrentSelectedWeapon.Accuracy), 0.5f + Random.Range(-CurrentSelectedWeapon.Accuracy, CurrentSelectedWeapon.Accuracy), 0));
            Vector3 toMuzzle;
            //Bullet rifle shot
            if (Physics.Raycast(ray, out hit, CurrentSelectedWeapon.ShootRange))
            {
                // toMuzzle points from the hit back toward the muzzle, so the force -Power * toMuzzle pushes
                // the body away from the shooter.
                toMuzzle = (-(hit.point - CurrentSelectedWeapon.MuzzleFlashPosition.position)).normalized;
                // Any rigidbody is pushed, tagged or not. Effects and damage below apply only to
                // tagged colliders.
                if (hit.rigidbody)
                {
                    hit.rigidbody.AddForceAtPosition(-CurrentSelectedWeapon.Power * toMuzzle, hit.point);
                }
                //IMPACTS STUFF
                if (hit.collider != null && hit.collider.tag != null && hit.collider.tag != string.Empty && hit.collider.tag != "Untagged")
                {   
                    // A random roll decides whether the generic impact sound is tried, and
                    // lastTimePlayedFX then limits it to once per second.
                    int number = Random.Range(0, 6);
                    if (number == 0 || number == 3 || number == 6)
                    {
                        if (lastTimePlayedFX < Time.time)
                        {
                            lastTimePlayedFX = Time.time + 1.0f;
                            TPSA_Utils.PlaySoundAtPosition(TPSA_Sounds.Instance.SelectRandomFxAudio(), hit.point, 1.0f, hit.transform, 1.0f);
                        }
                    }
                    //Hit particle
                    GameObject hitParticleP = TPSA_HitParticle.Instance.SelectHitParticle(hit.collider.tag);
                    // The hit effect is chosen by the collider's tag, and a tag with no mapped
                    // effect spawns nothing.
                    if (hitParticleP != null)
                    {
                        InstantiateParticle(hit, hitParticleP);
                    }
                    //Hit sounds
                    if (lastTimePlayedHit < Time.time)
                    {
                        // Hit sounds are capped at one every 0.3 seconds, so pellets from one shot
                        // don't stack their audio.
                        lastTimePlayedHit = Time.time + 0.3f;
                        TPSA_Utils.PlaySoundAtPosition(TPSA_Sounds.Instance.SelectHitAudio(hit.collider.tag), hit.point, 1.0f, hit.transform, 1.6f);
                    }
                    //Damage Handling
                    TPSA_Damage d = new TPSA_Damage();
                    d.hit = hit;
                    d.collider = hit.collider;
                    d.ray = ray;
                    d.Damage = CurrentSelectedWeapon.Damage;
                    d.Power = CurrentSelectedWeapon.Power;
                    // The damage record carries the pellet's ray and hit, so a receiver can read
                    // where and from which direction the target was struck.
                    hit.collider.SendMessageUpwards("ReceiveDamage", d, SendMessageOptions.DontRequireReceiver);
                    hitParticleP = null;
                }
            }
        }
    }

    void PhysicsFire() //Physics fire
    {
        // Fires only when the weapon has both a projectile prefab and a spawn point. Otherwise the
        // round is spent with no projectile.
        if (CurrentSelectedWeapon.PhysicsFireObject != null && CurrentSelectedWeapon.PhysicsFireObjectPosition != null)
        {
            TPSA_Damage d = new TPSA_Damage();
            d.hit = new RaycastHit();
            d.collider = null;
            d.ray = new Ray();
            d.Damage = CurrentSelectedWeapon.Damage;
            d.Power = CurrentSelectedWeapon.Power;
            //Raycast
            RaycastHit hit;
            Ray ray = PController.PCamera.CameraObject.ViewportPointToRay(new Vector3(0.5f + Random.Range(-CurrentSelectedWeapon.Accuracy, CurrentSelectedWeapon.Accuracy), 0.5f + Random.Range(-CurrentSelectedWeapon.Accuracy, CurrentSelectedWeapon.Accuracy), 0));
            Physics.Raycast(ray, out hit, CurrentSelectedWeapon.ShootRange);
            //Bullet instance
            GameObject clone = (GameObject)GameObject.Instantiate(CurrentSelectedWeapon.PhysicsFireObject, CurrentSelectedWeapon.PhysicsFireObjectPosition.position, CurrentSelectedWeapon.PhysicsFireObjectPosition.rotation);
            // The projectile prefab must have TPSA_PhysicsFireObject, a Rigidbody and a Collider.
            // It carries the damage record and presumably applies it on contact.
            TPSA_PhysicsFireObject physF = clone.GetComponent<TPSA_PhysicsFireObject>();
            physF.DamageInformation = d;
            Rigidbody rb = clone.GetComponent<Rigidbody>();
            // Switches the projectile to a solid, simulated body so it collides with the world.
            rb.isKinematic = false;
            rb.GetComponent<Collider>().isTrigger = false;
            // Storing the clone lets FixedUpdate push it forward each physics step while it stays
            // active.
            lastPhysicsFireObject = clone;
        }
    }

    void TrajectoryFire() //Trajectory fire
    {
        // Unlike PhysicsFire, this path does not check that the prefab or spawn point exists.
        TPSA_Damage d = new TPSA_Damage();
        d.hit = new RaycastHit();
        d.collider = null;
        d.ray = new Ray();
        d.Damage = CurrentSelectedWeapon.Damage;
        d.Power = CurrentSelectedWeapon.Power;
        //Bullet instance
        GameObject clone = (GameObject)GameObject.Instantiate(CurrentSelectedWeapon.PhysicsFireObject, CurrentSelectedWeapon.PhysicsFireObjectPosition.position, CurrentSelectedWeapon.PhysicsFireObjectPosition.rotation);
        TPSA_PhysicsFireObject physF = clone.GetComponent<TPSA_PhysicsFireObject>();
        physF.DamageInformation = d;
        Rigidbody rb = clone.GetComponent<Rigidbody>();
        rb.isKinematic = false;
        rb.GetComponent<Collider>().isTrigger = false;
        // Clearing velocity first means the launch comes only from the impulse below, and any
        // speed the prefab had does not carry over.
        clone.GetComponent<Rigidbody>().velocity = Vector3.zero;
        // A single impulse from PController.GetStartingVelocity sets the arc. The clone is not
        // stored in lastPhysicsFireObject, so FixedUpdate adds no force to it.
        clone.GetComponent<Rigidbody>().AddForce(PController.GetStartingVelocity(), ForceMode.Impulse);
    }
}
