using UnityEngine;
using System.Collections;

public class Gun : MonoBehaviour
{

	public Animator Animator;


	public Animator firstAnimator;

	public Weapons Weapons;

	private bool FireNaw;
	private bool ReloadingNaw;
	private bool Aim;
	private float aim;


	public Animations Anim;
	public string Name;
	public string AmmoName;

	public GameObject Muzzle;
	public GameObject FirstMuzzle;

	public Transform FirePoint;
	public Transform FirstFirePoint;
	public GameObject Bullet;
	private Transform ThirdCamera;
	public Transform FirstCamera;

	private float lastFiring;
	public float BulletForce = 60f;

	public AudioClip[] Clips;
	public AudioClip ReloadClip;
	public AudioClip Empty;
	public AudioSource Source;
	public Mobile Mobile;
	public float ReloadSpeed = 0.75f;
	private bool CanDo;

	private float ReloadEnds;
	public FireType FType;
	private PhotonView View;
	private bool InNetwork;
	public float ShakeForce = 0.2f;
	public float FireSpawnTime = 1f;

	/// <summary>
	/// Re-read through Weapons on every access, so it always reflects whichever weapon is current
	/// at that moment.
	/// </summary>
	WeaponClass MyInfo {
		get{ return Weapons.CurWeaponBase;}

	}

	public GameObject FirstObjectActive;
	private bool FirstObject;

	void Start ()
	{
		

		// A UnityEngine.Object converts to true only when it is assigned and not destroyed, so
		// this caches whether a first-person object was set.
		FirstObject = FirstObjectActive;

		View = GetComponent<PhotonView> ();


		InNetwork = Virtual.InNetwork ();
		if (InNetwork) {
			// On a networked copy that this client does not own, the component is disabled, so
			// Update and LateUpdate only process local input on the owner.
			enabled = View.isMine;
		}

		FirstMuzzle.SetActive (false);
	} 

	void End ()
	{
		// CanDo starts false, so aiming, firing and reloading input are ignored until End runs;
		// Stop turns them off again.
		CanDo = true;
	}

	void Stop ()
	{
		CanDo = false;
	}


	private float EndFire;

	void Update ()
	{




		if (MyInfo.NeedReloading) {
			Weapons.AmmoInfo.text = MyInfo.AmmoIn + "/" + MyInfo.AmmoHas;

		} else {
			Weapons.AmmoInfo.text = MyInfo.AmmoHas.ToString();
		}
		if (FireNaw) {
			// EndFire is a fallback that clears FireNaw even if the fire coroutine does not reach
			// its end.
			if (EndFire < Time.time) {
				FireNaw = false;
				FirstMuzzle.SetActive (false);

			}

		}
		if (FirstObject) {
			FirstObjectActive.SetActive (true);
		}


		if (ReloadingNaw) {
			if (ReloadEnds < Time.timeSinceLevelLoad) {

				ReloadingNaw = false;

			}
		}


		// The ammo text and the fire and reload timeouts above still update while input is
		// blocked.
		if (!CanDo)
			return;
	

		if (Mobile.GetKeyDown (KeyCode.Mouse1)) {
			Aim = !Aim;
		}

		if (Aim) {
			// Aim moves toward its target at one unit per second, so a full transition takes about
			// one second; the value can pass 1 or 0 for a single frame before it is clamped.
			if (aim < 1f) {
				aim += Time.deltaTime;
			} else {
				aim = 1f;
			}
		} else {
			if (aim > 0f) {
				aim -= Time.deltaTime;
			} else {
				aim = 0f;
			}
		}

		firstAnimator.SetFloat ("Aim", aim);




		// && binds tighter than ||, so this is two separate cases: Semi fires once per press and
		// checks AmmoHas, while Queue fires while the button is held and checks AmmoIn. Each case
		// matches the counter that fire decrements.
		if (Mobile.GetKeyDown (KeyCode.Mouse0) && FType == FireType.Semi && MyInfo.AmmoHas > 0
		    || Mobile.GetKey (KeyCode.Mouse0) && FType == FireType.Queue && MyInfo.AmmoIn > 0) {

			if (!FireNaw && !ReloadingNaw) {
				Fire ();


			}

		}

		if (Mobile.GetKeyDown (KeyCode.Mouse0) && !Source.isPlaying && !FireNaw && !ReloadingNaw && MyInfo.AmmoIn == 0) {
			Source.PlayOneShot (Empty);

		}




		if (Mobile.GetKeyDown (KeyCode.R) && !ReloadingNaw && !FireNaw

		    && MyInfo.NeedReloading && MyInfo.AmmoHas > 0 && MyInfo.AmmoIn < MyInfo.MaxAmmo) {
			

			Reload ();
			// Update clears ReloadingNaw when this full-length deadline passes, even if the
			// coroutine has not finished yet.
			ReloadEnds = Time.timeSinceLevelLoad + Anim.Reload.length;


			ReloadingNaw = true;
		}

	}

	void LateUpdate ()
	{
		float h = Mobile.Move.x;
		float v = Mobile.Move.y;
		firstAnimator.SetFloat ("SpeedX", h);
		firstAnimator.SetFloat ("SpeedY", v);
	}


	private void Reload ()
	{
		
		StartCoroutine (Reloading ());
	}


	IEnumerator Reloading ()
	{
		ReloadEnds = Time.timeSinceLevelLoad + Anim.Reload.length;
		ReloadingNaw = true;

		Source.PlayOneShot (ReloadClip);
		if (InNetwork) {
			View.RPC ("StartReload", PhotonTargets.All);

		}
		Animator.SetTrigger ("Reload");
		firstAnimator.SetTrigger ("Reload");

		// The ammo transfer happens partway through the animation. For example, a 2 s clip with
		// ReloadSpeed 0.75 waits 1.5 s.
		yield return new WaitForSeconds (Anim.Reload.length * ReloadSpeed);


		int AllHasAmmo = MyInfo.AmmoHas + MyInfo.AmmoIn;


		// With AmmoHas 40, AmmoIn 5 and MaxAmmo 30, the total is 45, so the weapon gets 30 loaded
		// and 15 in reserve. With AmmoHas 20, the total is 25, so all 25 are loaded and the
		// reserve becomes 0.
		if (AllHasAmmo >= MyInfo.MaxAmmo)
		{ 
			
			Weapons.SetCurWeaponAmmo (MyInfo.MaxAmmo);
			Weapons.SetCurWeaponHasAmmo (AllHasAmmo - MyInfo.MaxAmmo);
		} else {
			Weapons.SetCurWeaponAmmo (AllHasAmmo);
			Weapons.SetCurWeaponHasAmmo (0);


		}

		yield return new WaitForSeconds (0.5f);

		ReloadingNaw = false;

	}

	[PunRPC]
	private void StartReload ()
	{
		// This plays only the third-person reload; the call targets All, so the sender runs it
		// too.
		Animator.SetTrigger ("Reload"); 
	}


	void Fire ()
	{
		StartCoroutine ("fire");


	}


	IEnumerator fire ()
	{
		// The deadline is one second past the fire clip length, giving the coroutine time to clear
		// FireNaw first.
		EndFire =  Time.time + 1.0f + Anim.Fire.length;


		FireNaw = true;
		if (FType == FireType.Queue) {
			Weapons.MinusCurWeaponAmmo (1);
		} else {
			Weapons.MinusCurWeaponHasAmmo (1);
		} 

		yield return new WaitForEndOfFrame ();

		Animator.SetTrigger ("Fire");
		firstAnimator.SetTrigger ("Fire");

		int clipId = Random.Range (0, Clips.Length);
		Source.PlayOneShot (Clips [clipId]);
		if (FirstMuzzle) {
			FirstMuzzle.SetActive (true);
		}

		if (View.isMine && InNetwork) {
			View.RPC ("SyncStartFire", PhotonTargets.Others, clipId);

		}


		// The bullet spawns after Anim.Fire.length / FireSpawnTime. For example, a 0.4 s clip with
		// FireSpawnTime 2 gives 0.2 s.
		yield return new WaitForSeconds (Anim.Fire.length / FireSpawnTime);
		yield return new WaitForEndOfFrame ();
		FirstMuzzle.SetActive (false);
		yield return new WaitForEndOfFrame ();

		GameObject bullet;
		if (!InNetwork) {
			bullet = Instantiate (Bullet, FirstFirePoint.position, FirstCamera.rotation) as GameObject;
			// The impulse follows the first-person camera's facing. With the default BulletForce
			// of 60, the force is 3000.
			bullet.GetComponent<Rigidbody> ().AddForce (FirstCamera.forward * BulletForce * 50);
			if (bullet.GetComponent<Bullet> ()!=null) {
				bullet.GetComponent<Bullet> ().WeaponName = Name;
			}
			if (bullet.GetComponent<GrenadeExploser> ()!=null) {
				bullet.GetComponent<GrenadeExploser> ().WeaponName = Name;
			}

		} else {
			// The networked spawn is looked up by the prefab's name in interest group 0.
			bullet =  PhotonNetwork.Instantiate (Bullet.name, FirstFirePoint.position, FirstCamera.rotation, 0);
			bullet.GetComponent<Rigidbody> ().AddForce (FirstCamera.forward * BulletForce * 50);
			if (bullet.GetComponent<Bullet> ()!=null) {
				bullet.GetComponent<Bullet> ().WeaponName = Name;
			}
			if (bullet.GetComponent<GrenadeExploser> ()!=null) {
				bullet.GetComponent<GrenadeExploser> ().WeaponName = Name;
			}
		}

		if (FireSpawnTime != 1f) {
			
			yield return new WaitForSeconds (Anim.Fire.length / FireSpawnTime);
		}
		yield return new WaitForEndOfFrame ();
		FireNaw = false;
		FirstMuzzle.SetActive (false);
	}

	[PunRPC]
	void SyncStartFire (int clipId)
	{

		Animator.SetTrigger ("Fire");
		// The sender's clip index is used when it is in range; otherwise a random clip plays
		// instead.
		if (clipId >= 0 && clipId < Clips.Length) {
			Source.PlayOneShot (Clips [clipId]);
		} else {
			Source.PlayOneShot (Clips [Random.Range (0, Clips.Length)]);
		}

		Muzzle.SetActive (true);
	}

	[PunRPC]
	void SyncStopFire ()
	{

		Muzzle.SetActive (false);
	}

}
