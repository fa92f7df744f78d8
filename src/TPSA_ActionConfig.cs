/*
 * Defines the weapon bullet and fire-mode enums and three MonoBehaviours that resolve hits.
 * TPSA_HitParticle is a scene-wide lookup, reached through its static Instance, that maps a
 * surface tag to an impact effect prefab. TPSA_MeleeWeapon casts a line each frame between the
 * selected weapon's two melee points and passes the first hit to the player controller.
 * TPSA_PhysicsFireObject is a fired body. On its first collision with a layer in its mask, it
 * spawns an effect and a sound, sends ReceiveDamage to every collider in a sphere, pushes their
 * rigidbodies away and destroys itself.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The different types of bullets.
/// </summary>
[System.Serializable]
public class TPSA_BulletType
{
    /// <summary>
    /// Type.
    /// </summary>
    public enum Type
    {
        /// <summary>
        /// None marks a weapon without ammunition: TPSA_MeleeWeapon only casts its melee line for
        /// this value, and the player GUI hides the bullet counter for it.
        /// </summary>
        None,

        /// <summary>
        /// The pistol.
        /// </summary>
        Pistol,

        /// <summary>
        /// The A k47.
        /// </summary>
        AK47,

        /// <summary>
        /// The um p45.
        /// </summary>
        UMP45,

        /// <summary>
        /// The m4a1.
        /// </summary>
        M4A1,

        /// <summary>
        /// The sniper.
        /// </summary>
        Sniper,

        /// <summary>
        /// The shotgun.
        /// </summary>
        Shotgun,

        /// <summary>
        /// The rocket launcher.
        /// </summary>
        RocketLauncher,

        /// <summary>
        /// The grenade.
        /// </summary>
        Grenade
    }
}

[System.Serializable]
public class TPSA_FireType
{
    public enum Type
    {
        None,
        Raycast,
        Physics,
        Trajectory
    }
}

/// <summary>
/// T ps a_ hit particle.
/// </summary>
public class TPSA_HitParticle : MonoBehaviour
{

    /// <summary>
    /// Set in Awake, so if several instances exist in a scene, the one that wakes last is the one
    /// callers reach.
    /// </summary>
    public static TPSA_HitParticle Instance;

    public GameObject MetalParticle; 
    public GameObject BodyParticle;
    public GameObject WaterParticle;
    public GameObject ConcreteParticle;
    public GameObject BoxParticle;
    public GameObject WoodParticle;

    /// <summary>
    /// Registers this component as the shared instance before any Start or Update code asks for a
    /// hit effect.
    /// </summary>
    void Awake()
    {
        Instance = this;
    }


    /// <summary>
    /// Get the correct hit effect 
    /// </summary>
    /// <param name="HitTag"></param>
    /// <returns></returns>
    public GameObject SelectHitParticle(string HitTag)
    {
        GameObject toReturn = null;

        // Several tags share one prefab: Body and Enemy give BodyParticle, Box and Carpet give
        // BoxParticle, Water and Wet give WaterParticle.
        switch(HitTag)
        {
            case "Concrete":
                toReturn = ConcreteParticle;
                break;

            case "Body":
                toReturn = BodyParticle;
                break;

            case "Enemy":
                toReturn = BodyParticle;
                break;

            case "Water":
                toReturn = WaterParticle;
                break;

            case "Box":
                toReturn = BoxParticle;
                break;

            case "Carpet":
                toReturn = BoxParticle;
                break;

            case "Metal":
                toReturn = MetalParticle;
                break;

            case "Wet":
                toReturn = WaterParticle;
                break;

            case "Wood":
                toReturn = WoodParticle;
                break;
        }

        // Any tag not listed, including null, leaves toReturn null, so callers must handle a hit
        // with no effect.
        return toReturn;
    }
}

/// <summary>
/// T ps a_ melee weapon.
/// </summary>
public class TPSA_MeleeWeapon : MonoBehaviour
{
    public TPSA_PlayerController Pc;

    public Transform Player;
    public GameObject Teste;
    public LayerMask hitLayer;

    /// <summary>
    /// Refreshed from the selected weapon on every frame the melee check runs, and cleared whenever
    /// it does not.
    /// </summary>
    Transform RaycastStartPosition;
    Transform RaycastEndPosition;
	
	// Update is called once per frame
	void Update ()
    {
        // All four conditions must hold: melee is in use, a weapon is selected, that weapon has no
        // bullet type, and it has a melee start point.
        if (Pc.UseMelee == true &&
            Pc.PWController.CurrentSelectedWeapon != null &&
            Pc.PWController.CurrentSelectedWeapon.BulletType == TPSA_BulletType.Type.None &&
            Pc.PWController.CurrentSelectedWeapon.MeleeRayStartPoint != null)
        {
            RaycastStartPosition = Pc.PWController.CurrentSelectedWeapon.MeleeRayStartPoint;
            RaycastEndPosition = Pc.PWController.CurrentSelectedWeapon.MeleeRayEndPoint;

            RaycastHit Rayhit;

            // The linecast only considers colliders in hitLayer and reports the first one along
            // the line. While the blade stays inside a collider, the hit is reported again on each
            // frame.
            if (Physics.Linecast(RaycastStartPosition.position, RaycastEndPosition.position, out Rayhit, hitLayer))
            {
                // Passes both the hit object and the full RaycastHit, so the controller can use
                // the contact point and normal as well as the target.
                Pc.HitEnemyWithMelee(Rayhit.collider.gameObject, Rayhit);
            }
        } else
        {
            RaycastStartPosition = null;
            RaycastEndPosition = null;
        }
    }
}

/// <summary>
/// T ps a_ physics fire object.
/// </summary>
public class TPSA_PhysicsFireObject : MonoBehaviour
{
    public Transform selfTransform;
    public Rigidbody SelfRigidBody;

    public TPSA_Damage DamageInformation;

    public AudioClip ImpactAudio;
    public GameObject ImpactPrefab;

    /// <summary>
    /// Radius of the damage sphere, of the explosion force falloff and of the impact sound.
    /// </summary>
    public float DamageRange = 50.0f;
    public LayerMask CheckLayer;

    /// <summary>
    /// Latches the first qualifying collision, so the damage and effects run only once even if more
    /// contacts arrive before the object is gone.
    /// </summary>
    bool impactStarted = false;

    // Use this for initialization
    void Start ()
    {
        selfTransform = this.transform;
        SelfRigidBody = this.GetComponent<Rigidbody>();
	}

    /// <summary>
    /// Collisions with layers outside CheckLayer are ignored and leave the object flying or
    /// resting.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        if (impactStarted == false)
        {
            int otherLayer = collision.collider.gameObject.layer;
            // Tests whether the other object's layer bit is set in the mask. For example, layer 8
            // gives 1 << 8 = 256, and the test passes only if bit 256 is set in CheckLayer.
            if((CheckLayer.value & (1 << otherLayer)) == (1 << otherLayer))
            {
                impactStarted = true;
                impactReaction();
            }
        }
    }

    private void impactReaction()
    {
        // The sphere is gathered before the impact prefab is spawned, so the prefab's own
        // colliders are not damaged. No layer mask is applied here, so colliders on every layer
        // are included.
        Collider[] enemies = Physics.OverlapSphere(selfTransform.position, DamageRange);

        if (ImpactPrefab != null)
        {
            GameObject IP = (GameObject)Instantiate(ImpactPrefab, selfTransform.position, selfTransform.rotation);

            Destroy(this.gameObject, 6.0f);
        }

        if (ImpactAudio != null)
        {
            TPSA_Utils.PlaySoundAtPosition(ImpactAudio, selfTransform.position, 1.0f, null, DamageRange);
        }

        foreach (Collider enemy in enemies)
        {

            // Sent upwards, so a handler on a parent receives it. An object made of several
            // colliders in range receives the message once for each collider.
            enemy.SendMessageUpwards("ReceiveDamage", DamageInformation, SendMessageOptions.DontRequireReceiver);

            Rigidbody rb = enemy.GetComponent<Rigidbody>();

            if (rb == null)
            {
                continue;
            }

            // VelocityChange ignores mass, so light and heavy bodies get the same speed change.
            // The force scales with Power and falls off toward DamageRange.
            rb.AddExplosionForce(DamageInformation.Power, selfTransform.position, DamageRange, 0.0f, ForceMode.VelocityChange);

            rb = null;
        }

        Destroy(this.gameObject);
    }
}
