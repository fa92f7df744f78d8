/*
 * Holds the player's weapon list and ammo counts and handles switching. Number keys step through
 * owned weapons, and setWeapon lowers the view and swaps the first-person model. It then tells
 * other clients, through a buffered RPC, which third-person model to show, and sets the
 * character's animator flags. Weapon scripts reach this through Virtual.Weapons to read and change
 * the current weapon's ammo, which is indexed by curWeaponBaseId as set by SetCurWeapon. It also
 * shows the Hited image and a countdown, and every three seconds takes reserve ammo from nearby
 * items.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Weapons: MonoBehaviour
{
	public WeaponClass[] WeaponBase;
	public string[] WeaponHas;
	public string curWeapon;
	public WeaponClass CurWeaponBase;
	public int curWeaponId;
	int curWeaponBaseId;
	public Mobile mobile;
	public Transform SpawnPoint;
	public Animation UpDown;
	bool NawEditWeapon;
	public Text AmmoInfo;
	public Image WeaponImage;
	public Animator Character;
	public PhotonView View;
	bool inNetwork = false;
	public Image Hited;
	public int HasBombs;
	public Image Bomb;
	public GameObject TimerAll;
	public Text TimerText;
	/// <summary>
	/// Start replaces this with 0.4 s, so lowering and raising each wait 0.4 s.
	/// </summary>
	WaitForSeconds waitUpDown = new WaitForSeconds(0.8f);
    public bool CheckWeapon(string Name)
    {
	    foreach (string w in WeaponHas)
	    {
            if (w == Name)
            {
                return true;
            }
	    }
	    return false;
	}
		
	void Start () 
	{
		tr = transform;
		Hited.enabled = false;
		inNetwork = Virtual.inNetwork;
		waitUpDown = new WaitForSeconds(0.4f);
		foreach(WeaponClass wep in WeaponBase)
		{
			wep.AllFirst.SetActive(false);
			wep.AllThird.SetActive(false);
		}
		// Only the local player's copy becomes Virtual.Weapons, which the weapon scripts call when
		// they hit something.
		if (!inNetwork ||inNetwork && View.isMine)
		{
			Virtual.Weapons = this;
		}
		if (!inNetwork)
		       WeaponHas = Virtual.Save.GarantedSave.Weapons;
		curWeapon = WeaponHas[0];
		// Remote copies stop here and only react to the sync RPCs.
		if (!View.isMine && inNetwork)
		{
			enabled = false;
			return;
		}
		StartCoroutine(setWeapon());
		AutoScanAmmo();
	}

	float Timer;
	public void ReadyTimer(float time)
	{
		ShowExplosion = false;
		Timer = Time.time+time;
	}
	public void ReadyExplosion(float time)
	{
		ShowExplosion = true;
		Timer = Time.time+time;
	}
	void Update () 
	{
		if (Timer > Time.time)
		{
			Bomb.enabled = ShowExplosion;
			TimerAll.SetActive(true);
			// With 75.4 s left, sec is 15 and min is 1, giving "1:15"; seconds are not
			// zero-padded, so 65 s shows "1:5".
			int sec = (int)((Timer-Time.time)%60);
			int min = (int)(Timer-Time.time)/60;
			TimerText.text = min+":"+sec;
		}
		else
		{
			TimerAll.SetActive(false);
		}
	    // Keys are ignored while a switch runs, so one switch ends before the next begins.
	    if (!NawEditWeapon)
	    {
            if (mobile.GetKeyDown(KeyCode.Alpha0))
            {
                ChangeWeapon(-1);
            }
            else if (mobile.GetKeyDown(KeyCode.Alpha1))
            {
                ChangeWeapon(1);
            }
        }
	}
	public void WasHited()
	{
		Hited.enabled = true;
		// Each call queues its own DisableHited, so a second hit 1 s after the first is hidden 0.5
		// s later by the first call's timer.
		Invoke("DisableHited", 1.5f);
	}
	void DisableHited()
	{
		Hited.enabled = false;
	}
    /// <summary>
    /// A positive step goes forward and a negative step goes back, both wrapping round. Zero keeps
    /// the index and re-applies the same weapon. Example with 3 weapons: stepping back from 0 gives
    /// 2.
    /// </summary>
    public void ChangeWeapon(int step)
    {
        NawEditWeapon = true;       
        if (step > 0)
        {
            if (curWeaponId < WeaponHas.Length - 1)
            {
                curWeaponId++;
            }
            else
            {
                curWeaponId = 0;
            }
        }
        else if (step < 0)
        {
            if (curWeaponId > 0)
            {
                curWeaponId--;
            }
            else
            {
                curWeaponId = WeaponHas.Length - 1;
            }
        }
        curWeapon = WeaponHas[curWeaponId];
        StartCoroutine(setWeapon());
    }
	IEnumerator setWeapon()
	{
		UpDown.Play("Down");
		yield return waitUpDown;

		if (CurWeaponBase.AllFirst != null)
		CurWeaponBase.AllFirst.SetActive(false);
		// This also sets curWeaponBaseId, through which every ammo Set and Minus method writes.
		CurWeaponBase = SetCurWeapon(curWeapon);
		WeaponImage.sprite = CurWeaponBase.Texture;
		CurWeaponBase.AllFirst.SetActive(true);
		if (inNetwork)
		View.RPC("SyncNewWeapon", PhotonTargets.AllBuffered,curWeaponBaseId);
		UpDown.Play("Up");
		yield return waitUpDown;
		// Lets the new weapon's script restart work it stopped while inactive, such as the
		// flamethrower's tick.
		CurWeaponBase.AllFirst.SendMessage("End",SendMessageOptions.DontRequireReceiver);
		AmmoInfo.enabled = CurWeaponBase.NeedAmmoShow;
		if (CurWeaponBase.Type == WeaponType.Gun)
		{
			Character.SetBool("Weapon", true);
			Character.SetBool("Axe", false);
			Character.SetBool("Grenade", false);
		}
		else if (CurWeaponBase.Type == WeaponType.Axe)
		{
			Character.SetBool("Weapon", false);
			Character.SetBool("Axe", true);
			Character.SetBool("Grenade", false);
		}
		else 
		{
			Character.SetBool("Weapon", false);
			Character.SetBool("Axe", false);
			Character.SetBool("Grenade", true);
		}
		NawEditWeapon = false;
	}
	[PunRPC]
	void SyncNewWeapon(int id)
	{
		if (id < 0 || id >= WeaponBase.Length)
		{
			return;
		}
		// The owner has already set its own model and flags in setWeapon.
		if (!View.isMine)
		{
			foreach(WeaponClass wep  in WeaponBase)
			{
				wep.AllThird.SetActive(false);
			}
			WeaponBase[id].AllThird.SetActive(true);
			if (WeaponBase[id].Type ==WeaponType.Gun)
			{
				Character.SetBool("Weapon", true);
				Character.SetBool("Axe", false);
				Character.SetBool("Grenade", false);
			}
			else if (WeaponBase[id].Type == WeaponType.Axe)
			{
				Character.SetBool("Weapon", false);
				Character.SetBool("Axe", true);
				Character.SetBool("Grenade", false);
			}
			else 
			{
				Character.SetBool("Weapon", false);
				Character.SetBool("Axe", false);
				Character.SetBool("Grenade", true);
			}
		}
	}
	public WeaponClass GetWeapon(string Name)
	{
		foreach (WeaponClass wep in WeaponBase)
		{
			if (wep.Name == Name)
			{
				return wep;
			}
		}
		return null;
	}
	WeaponClass SetCurWeapon(string Name)
	{
		for (int i = 0; i < WeaponBase.Length; i++)
		{
			if (WeaponBase[i].Name == Name)
			{
				curWeaponBaseId = i;
				return WeaponBase[i];
			}
		}
		// On no match curWeaponBaseId keeps its old value.
		return null;
	}
	void AddWeaponHasAmmo(string Name,int ammo)
	{
		for (int i = 0;i<WeaponBase.Length;i++)
		{
			if (WeaponBase[i].Name == Name)
			{
				WeaponBase[i].AmmoHas +=ammo;
				break;
			}
		}
	}
	public void MinusCurWeaponAmmo(int howMuch)
	{
		WeaponBase[curWeaponBaseId].AmmoIn-=howMuch;
	}
	public void MinusCurWeaponHasAmmo(int howMuch)
	{
		WeaponBase[curWeaponBaseId].AmmoHas-=howMuch;
	}
    public void SetCurWeaponAmmo(int howMuch)
    {
        WeaponBase[curWeaponBaseId].AmmoIn = howMuch;
    }
    public void SetCurWeaponHasAmmo(int howMuch)
    {
        WeaponBase[curWeaponBaseId].AmmoHas = howMuch;
    }
	public void AddWeaponAmmo(int howMuch,string Name)
	{
		foreach (WeaponClass w in WeaponBase)
		{
			if (w.Name == Name)
			{
				int AllowedHas = w.MaxHasAmmo;
				int AllowedInMagazine = w.MaxAmmo;
				// The magazine is filled first only when the amount fits under the reserve cap.
				// Example: MaxHasAmmo 90, MaxAmmo 30, AmmoIn 10, 50 added: 20 go to the magazine
				// and 30 to the reserve, which is then capped at 90. Above 90, everything goes to
				// the reserve and is capped.
				if (AllowedHas >= howMuch)
				{
					int willAdd = Mathf.Min(AllowedInMagazine-w.AmmoIn, howMuch);
					howMuch-=willAdd;
					w.AmmoIn += willAdd;
				}
				w.AmmoHas+=howMuch;
				if (w.AmmoHas > AllowedHas)
				    w.AmmoHas = AllowedHas;
				break;
			}
		}
	}
	[PunRPC]
	void SyncWeapon(int id)
	{
		if (id < 0 || id >= WeaponBase.Length)
		{
			return;
		}
		foreach(WeaponClass wep  in WeaponBase)
		{
			wep.AllThird.SetActive(false);
		}
		WeaponClass curWep = WeaponBase[id];
		curWep.AllThird.SetActive(true);
		// Unlike SyncNewWeapon, this runs on every copy and sets only the Axe and Weapon flags.
		if (curWep.Type == WeaponType.Axe)
		{
			Character.SetBool("Axe",true);
			Character.SetBool("Weapon",false);
		}
		else
		{
			Character.SetBool("Axe",false);
			Character.SetBool("Weapon",true);
		}
	}
	
	GameObject[] Items;
	void AutoScanAmmo()
	{
		Items = GameObject.FindGameObjectsWithTag("Item");
		Vector3 myPos = tr.position;
		ItemInfer inf = null;
		if (Items.Length > 0)
		{
			foreach(GameObject it in Items)
			{
				// Distance is squared, so under 4 means within 2 units on the ground plane; height
				// is ignored.
				if (it!=null && Distance(it.transform.position-myPos) < 4)
				{
					inf = it.GetComponent<ItemInfer>();
					for (int i = 0;i<WeaponHas.Length;i++)
					{					
						if (inf.Name == WeaponHas[i])
						{
							WeaponClass wep = GetWeapon(WeaponHas[i]);
							// Tops the reserve up to MaxHasAmmo: with a cap of 90, 70 held and 50
							// in the item, 20 are taken and 30 stay in the item.
							if (inf.Ammo > 0 && wep.AmmoHas < wep.MaxHasAmmo)
							{
								int toMax = wep.MaxHasAmmo-wep.AmmoHas;
								if (inf.Ammo >= toMax)
								{
									AddWeaponHasAmmo(inf.Name,toMax);
									if (!inNetwork)
									{
										inf.Ammo-=toMax;
									}
									else
									{
										// In a network game the item count is reduced on every client,
										// this one too, through a buffered RPC.
										inf.GetComponent<PhotonView>().RPC("MinusAmmo",PhotonTargets.AllBuffered,toMax);
									}
								}
								else
								{
									AddWeaponHasAmmo(inf.Name,inf.Ammo);
									if (!inNetwork)
									{
										inf.Ammo = 0;
									}
									else
									{
										inf.GetComponent<PhotonView>().RPC("MinusAmmo",PhotonTargets.AllBuffered,inf.Ammo);
									}
								}
							}
							// An item feeds at most one owned weapon, the first whose name
							// matches.
							break;
						}
					}
				}
			}
		}
		// Runs again in 3 s, which makes this a repeating scan.
		Invoke("AutoScanAmmo",3);
	}
	
	
	Transform tr;
	float Distance(Vector3 v)
	{
		// Squared distance over x and z only, with no square root.
		return v.x*v.x+v.z*v.z;
	}
	
	bool ShowExplosion;
	
}
