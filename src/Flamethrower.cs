/*
 * Drives a flamethrower on a tick that runs once a second: NoUpdate reschedules itself with Invoke
 * while the object is active, and End restarts the loop after the weapon is shown again. Each tick
 * with the button held and ammo loaded spends one round and damages every collider in a box at the
 * first-person fire point. It also starts the first-person particles, and through an RPC the
 * third-person particles on other clients. Reloading moves ammo from reserve into the tank and is
 * refused while firing.
 */
using UnityEngine;
using System.Collections;

#pragma warning disable 168
#pragma warning disable 219
#pragma warning disable 414



public class Flamethrower : MonoBehaviour
{	
	public string Name;
	public string AmmoName;
	public Mobile Mobile;
	public Weapons Weapons;
	public Animator FirstPerson;
	public Animator ThirdPerson;
	public AudioSource Source;
	public AudioClip Fire;
	public AudioClip Reload;
	bool InNetwork;
	public ParticleSystem FireSystemFirst;
	public ParticleSystem FireSystemThird;
	bool LastFire;
	
	//Network
	
	
	public PhotonView View;
	bool Mine;
	
	//DMG
	
	public Transform FirePointFirst;
	public Transform FirePointThird;
	public Vector3 FirstBox;
	public LayerMask Layers;
	public float DMG;
	
	
	
	WeaponClass MyInfo
    {
        get { return Weapons.GetWeapon(Name); }
    }
	void Start()
	{
		InNetwork = Virtual.inNetwork;
		Mine = View.isMine;
		// Only the owner, or any copy offline, starts the damage tick.
		if (Mine && InNetwork || !InNetwork)
        {
            go = gameObject;
            if (!NawNoUpdate)
            NoUpdate();
        }
    }
    bool NawNoUpdate = false;
    void NoUpdate()
    {
        NawNoUpdate = true;
        Weapons.AmmoInfo.text = MyInfo.AmmoIn+"/"+MyInfo.AmmoHas;
		if (Mobile.GetKey(KeyCode.Mouse0) && MyInfo.AmmoIn > 0)
		{
			Source.PlayOneShot(Fire);
			// Particles and the RPC start only on the first tick of a burst; LastFire records that
			// a burst is running.
			if (!LastFire)
			{
				FireSystemFirst.Play();
				if (InNetwork)
				{
					View.RPC("StartFire",PhotonTargets.Others);
				}
			}
			FirstPerson.SetBool("Fire",true);
			// OverlapBox takes half-extents, so FirstBox is half the box size, turned with the
			// fire point's rotation.
			Collider[] cols = Physics.OverlapBox(FirePointFirst.position,FirstBox,FirePointFirst.rotation,Layers);
			MainHealth health = null;
			ToAI toai = null;
			DamageRegion dr = null;
			foreach (Collider c in cols)
			{
				health = c.GetComponent<MainHealth>();
				toai = c.GetComponent<ToAI>();
				dr = c.GetComponent<DamageRegion>();
				bool Playered = false; 
				if (dr)
				{
					// Damage per tick is DMG, as the tick comes once a second.
					dr.FlamethrowerDMG(DMG);
				}
				else if (health)
				{
					if (!Virtual.inNetwork)
					{
						health.ApplyDamage(DMG, true);
					}
					else
					{
						health.View.RPC("MPApplyDamage",PhotonTargets.All,DMG,true,View.owner,Name);
					}
					Playered = true;
				}
				else if (toai)
				{
					toai.FlamethrowerDMG(DMG);
					Playered = true;
				}
				if (Playered)
				{
					if (!Virtual.inNetwork || View.isMine)
					{
						Virtual.Weapons.WasHited();
					}
				}
			}
			LastFire = true;
			Weapons.MinusCurWeaponAmmo(1);
		}
		else if (LastFire)
		{
			// Letting go of the button, or running out of loaded ammo, ends the burst once, here
			// and on other clients.
			FirstPerson.SetBool("Fire",false);
			FireSystemFirst.Stop();
			FireSystemThird.Stop();
			Source.Stop();
			if (InNetwork)
			{
				View.RPC("StopFire",PhotonTargets.Others);
			}
			LastFire = false;
		}
		// An inactive object stops the loop and clears NawNoUpdate so that End can start it again.
		if (gameObject.activeSelf)
		Invoke("NoUpdate",1);
		else
		NawNoUpdate = false;
	}
	void End()
	{
        if (!NawNoUpdate)
        NoUpdate();
	}
	void Update()
	{
		if (Mobile.GetKeyDown(KeyCode.R) && !ReloadingNaw && !LastFire && MyInfo.NeedReloading && MyInfo.AmmoHas > 0 && MyInfo.AmmoIn < MyInfo.MaxAmmo)
		{
            ReloadingNaw = true;
            Source.clip = Reload;
            Source.Play();
            LastReloading = Time.timeSinceLevelLoad + ReloadClip.length + 1;
            StartCoroutine("Reloading");
        }
	}
	bool ReloadingNaw = false;
	float LastReloading = 0;
	public AnimationClip ReloadClip;
	IEnumerator Reloading()
	{
		FirstPerson.SetBool("Fire",false);
		FireSystemFirst.Stop();
		FireSystemThird.Stop();
		Source.Stop();
		if (LastFire)
		{
			FireSystemFirst.Stop();
			FireSystemThird.Stop();
			Source.Stop();
			if (InNetwork)
			{
				View.RPC("StopFire",PhotonTargets.Others);
			}
			LastFire = false;
		}
		FirstPerson.SetTrigger("Reload");
		ThirdPerson.SetTrigger("Reload");
		yield return new WaitForSeconds(Reload.length);
		// Reserve and loaded ammo are pooled. With 30 in reserve, 5 loaded and MaxAmmo 20, the
		// tank gets 20 and 15 stay in reserve. With 10 and 5, the tank gets 15 and the reserve
		// drops to 0.
		int AllHasAmmo = MyInfo.AmmoHas+MyInfo.AmmoIn;
			if (AllHasAmmo >= MyInfo.MaxAmmo)
			{
                Weapons.SetCurWeaponAmmo(MyInfo.MaxAmmo);
                Weapons.SetCurWeaponHasAmmo(AllHasAmmo - MyInfo.MaxAmmo);
			}
			else 
			{
                Weapons.SetCurWeaponAmmo(AllHasAmmo);
                Weapons.SetCurWeaponHasAmmo(0);
			}
		Source.Stop();
		// The extra half second keeps R from starting another reload at once.
		yield return new WaitForSeconds(0.5f);
		ReloadingNaw = false;
	}
	void LateUpdate()
	{
		float xAxis = Mobile.Move.x;
		float yAxis = Mobile.Move.y;
		FirstPerson.SetFloat("SpeedX",xAxis);
		FirstPerson.SetFloat("SpeedY",yAxis);
	}
	
	[PunRPC]
	void StartFire()
	{
		FireSystemThird.Play();
	}
	[PunRPC]
	void StopFire()
	{
		FireSystemThird.Stop();
	}
	void OnDrawGizmos()
	{
        Gizmos.DrawWireCube(FirePointFirst.position, FirstBox);
    }
	
   GameObject go;
}
