/*
 * Runs a turret that aims at and shoots Virtual.HeadPoint when it comes within Radius. NoUpdate
 * refreshes the target distance every 3 s and sets ActiveNaw. While it is active, Update turns the
 * rotators toward the target and fires bullets, and it hides All once Death is set. ApplyDamage
 * lowers Health and spawns the explosion once.
 */
using UnityEngine;

public class TrutterControl : MonoBehaviour {
    public Transform XRotator, YRotator, FirePoint;
    bool ActiveNaw = false;
    /// <summary>
    /// Starts at MaxValue so the turret stays idle until a distance is measured.
    /// </summary>
    float DistanceNaw = float.MaxValue;
    public float Radius, BulletForce = 10f, add = -3f;
    public GameObject MyBullet;
    Transform MyPlayer;
    Vector2 myPosition;
    /// <summary>
    /// Spawn position; the distance, the aiming height and the explosion position use it, not the
    /// live transform.
    /// </summary>
    Vector3 MyPosition;
    public GameObject Explosion;
    Vector3 PlayerPosition;
    public Transform LineFromHere;
    RaycastHit hit;
    public float Health;
    public bool Death = false;
    float nextFireTime = 0;
    public int MyId;
    public AudioSource PlayHere;
    public AudioClip FireClip;
    public GameObject All;

	// Use this for initialization
	void Start () {
        ActiveNaw = false;
        myPosition = transform.position;
        MyPosition = transform.position;
        NoUpdate();
	}
	
	// Update is called once per frame
	void Update () {
        if (ActiveNaw)
        {
            PlayerPosition = MyPlayer.position;
            XRotator.LookAt(new Vector3(PlayerPosition.x, MyPosition.y, PlayerPosition.z));
            // The pitch target drops below the player by the square root of the distance, e.g. 16
            // units away aims 4 units lower.
            YRotator.LookAt(new Vector3(MyPosition.x, (PlayerPosition.y) - Mathf.Sqrt((DistanceNaw)), MyPosition.z));
            // Fires at most every 0.5 s, and only when a linecast from LineFromHere first hits a
            // collider tagged Player or PlayerHead.
            if (nextFireTime < Time.timeSinceLevelLoad)
            {
                if (Physics.Linecast(LineFromHere.position, PlayerPosition, out hit))
                {
                    if (hit.collider.tag == "PlayerHead" || hit.collider.tag == "Player")
                    {
                        GameObject bullet = (GameObject)Instantiate(MyBullet, FirePoint.position, FirePoint.rotation);
                        PlayHere.PlayOneShot(FireClip);
                        // Force is BulletForce times 50 along the barrel, so the default 10 gives
                        // 500.
                        bullet.GetComponent<Rigidbody>().AddForce(FirePoint.forward * BulletForce * 50);
                        nextFireTime = Time.timeSinceLevelLoad + 0.5f;
                    }
                }
            }
        }
        if (Death)
        {
            enabled = false;
            All.SetActive(false);
        }
    }
    // Unity calls Reset when the component is added in the editor; the scene keeps the id (Random may not run in a field initializer).
    void Reset()
    {
        MyId = Random.Range(int.MinValue, int.MaxValue);
    }
    void NoUpdate()
    {
        // The first call only picks up the target, so the distance is first measured on the next
        // call, 3 s later.
        if (MyPlayer)
        {
            DistanceNaw = Vector3.Distance(MyPlayer.position, MyPosition);
        }
        else
        {
            if (Virtual.HeadPoint)
            {
                MyPlayer = Virtual.HeadPoint;
            }
            else
            {
                ActiveNaw = false;
                DistanceNaw = float.MaxValue;
            }
        }
        if (DistanceNaw < Radius)
        {
            ActiveNaw = true;
        }
        else
        {
            ActiveNaw = false;
        }
        Invoke("NoUpdate", 3f);
    }
    public void ApplyDamage(float DMG)
    {
        Health -= DMG;
        // Death blocks repeat explosions; Update then disables the component and All.
        if (Health <= 0)
        {
            if (!Death)
            {
                Die();
                Death = true;
            }
        }
    }
    void Die()
    {
        Instantiate(Explosion, MyPosition, Quaternion.identity);
    }
    void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(transform.position, Radius);
    }
}
