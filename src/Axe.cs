/*
 * Runs a melee swing for the local player. A mouse press starts the Fire coroutine, which plays
 * the attack animation and a random sound. It then waits half the clip, casts a ray from the
 * first-person camera, and damages the first collider hit. Other clients replay only the animation
 * and sound through the StartFire RPC. FireNaw blocks new swings until the coroutine clears it or
 * fireTime passes.
 */
using UnityEngine;
using System.Collections;

public class Axe : MonoBehaviour
{

	public Animator anim;
	public Animator firstAnim;
	public Mobile mobile;
	public AnimationClip fire;
	bool FireNaw;
	public WeaponType Type;

	Transform tr;
	public LayerMask mask;
	Vector3 myPos;
	Vector3 forward;
	float angle;
	public float Damage;
	public float Radius = 1.5f;
	public AudioClip[] AttackClips;
	AudioSource Source;
	PhotonView View;
	bool InNetwork = false;
	Terrain t;
	public bool NeedWood;
	public Weapons weapons;
	public float WeaponDamageByUse = 4;
	public Transform FirstCam;
	public GameObject[] Blood;
	public GameObject Default;

	void Start()
	{
		Source = GetComponent<AudioSource>();
		InNetwork = Virtual.InNetwork();
		View = GetComponent<PhotonView>();
		if (InNetwork)
		{
			// Remote copies are disabled, so only the owner reads input and swings.
			enabled = View.isMine;
		}
		tr = transform;
	}
	void Update()
	{
		if (FireNaw && fireTime < Time.timeSinceLevelLoad)
		{
			FireNaw = false;
		}
		if (!FireNaw && mobile.GetKey(KeyCode.Mouse0))
		{
			FireNaw = true;
			StartCoroutine("Fire");
		}
	}
	void LateUpdate()
	{
		float xAxis = mobile.Move.x;
		float yAxis = mobile.Move.y;
		if (mobile.GetKey(KeyCode.LeftShift))
		{
			// Shift adds 1 to the animator's forward speed, so full forward while sprinting gives
			// 2.
			yAxis++;
		}
		firstAnim.SetFloat("SpeedY", yAxis);
	}

	float fireTime = 0;
	IEnumerator Fire()
	{
		// With a 1 s clip the ray is cast at 0.5 s, FireNaw clears at 1 s, and the fireTime
		// backstop in Update passes at 2 s.
		fireTime = Time.timeSinceLevelLoad + fire.length + 1f;
		FireNaw = true;
		anim.SetTrigger("Fire");
		// With no clips this gives 0; the Length check below skips local playback and StartFire's
		// range check skips it remotely.
		int clip = Random.Range(0, AttackClips.Length);
		if (InNetwork)
		{
			View.RPC("StartFire", PhotonTargets.Others, clip);
		}
		firstAnim.SetTrigger("Fire");
		if (AttackClips.Length > 0)
		{
			Source.PlayOneShot(AttackClips[clip]);
		}

		yield return new WaitForSeconds(fire.length / 2f);
		myPos = tr.position;
		forward = tr.forward;
		bool hited = false;
		Collider col = null;
		RaycastHit hit;
		if (Physics.Raycast(FirstCam.position, FirstCam.forward, out hit,Radius))
		{
			col = hit.collider;
			MainHealth health = hit.collider.GetComponent<MainHealth>();
			MeshRenderer render = hit.collider.GetComponent<MeshRenderer>();
			ToAI toai = hit.collider.GetComponent<ToAI>();
			DamageRegion dr = hit.collider.GetComponent<DamageRegion>();
			GameObject spawnobject = Default;
			bool Playered = false;
			// The checks run in this order, so a DamageRegion wins over MainHealth, and ToAI
			// counts only on colliders without a MeshRenderer.
			if (dr)
			{
				dr.FlamethrowerDMG(Damage);
			}
			else if (health)
			{
				spawnobject = Blood[Random.Range(0, Blood.Length)];
				if (!Virtual.inNetwork)
				{
					health.ApplyDamage(Damage, false);
				}
				else
				{
					health.View.RPC("MPApplyDamage", PhotonTargets.All, Damage, false,View.owner,weapons.curWeapon);
				}
				Playered = true;
			}
			else if (render == null && toai != null)
			{
				toai.ApplyDamage(Damage);
				Playered = true;
			}
			// MainHealth targets get a random Blood prefab and everything else gets Default,
			// aligned to the surface normal.
			Virtual.Instantiate(spawnobject, hit.point, Quaternion.FromToRotation(Vector3.up, hit.normal), Where.Local);
			if (Playered)
			{
				if (!Virtual.inNetwork || View.isMine)
				{
					Virtual.Weapons.WasHited();
				}
			}
		}
		yield return new WaitForSeconds(fire.length / 2f);
		FireNaw = false;
	}
	[PunRPC]
	void StartFire(int id)
	{
		anim.SetTrigger("Fire");

		if (id >= 0 && id < AttackClips.Length)
		{
			Source.PlayOneShot(AttackClips[id]);
		}
	}
	void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(transform.position, Radius);
    }
}
