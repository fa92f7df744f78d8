/*
 * Builds the game's prefabs, plus the first-person player and the AI soldier, in code by adding
 * components and filling their fields. MakePrefabs creates effects, bullets, the thrown grenade,
 * ragdoll, dead player, player, soldier and UI row templates, then calls KitPrefabs. Within it,
 * each name later handed to Asset is built before the object that asks for it. Player puts
 * movement, look, health, clothing, sync and HUD on one object, then attaches a Gun, Flamethrower
 * or Axe for each WeaponData entry through the Gun, Flame and Melee helpers. MakeSoldier equips a
 * NavMeshAgent soldier with a hitbox, a waypoint square and an AK.
 */
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	// Layer 6 is the local player's (grenades ignore it), 9 the soldiers' hit boxes.
	public const int PlayerLayer = 6, SoldierLayer = 9;

	// Name, ammo name, type, magazine, in magazine, reserve, max reserve, shows ammo, reloads.
	public static WeaponClass[] WeaponData()
	{
		// Builds a fresh array of new WeaponClass objects on every call, so each Player gets its
		// own copies. The Grenade row has a one-round magazine that starts empty, with 3 in
		// reserve and a cap of 5. The melee rows are all zeros and show no ammo.
		return new WeaponClass[]
		{
			W("AK", "AKAmmo", WeaponType.Gun, 30, 30, 90, 120, true, true),
			W("Pistol", "PistolAmmo", WeaponType.Gun, 12, 12, 36, 60, true, false),
			W("Axe", "", WeaponType.Axe, 0, 0, 0, 0, false, false),
			W("Knife", "", WeaponType.Axe, 0, 0, 0, 0, false, false),
			W("Flamethrower", "Fuel", WeaponType.Gun, 100, 100, 200, 300, true, true),
			W("Grenade", "Grenades", WeaponType.Grenade, 1, 0, 3, 5, true, false),
		};
	}

	/// <summary>
	/// Copies the arguments into a new WeaponClass. Texture and Texture2D share the icon looked up
	/// by the weapon name, and AmmoTexture2D uses the icon for the ammo name.
	/// </summary>
	static WeaponClass W(string name, string ammo, WeaponType type, int max, int inMag, int has, int maxHas, bool show, bool reload)
	{
		WeaponClass w = new WeaponClass();
		w.Name = name;
		w.AmmoName = ammo;
		w.Type = type;
		w.MaxAmmo = max;
		w.AmmoIn = inMag;
		w.AmmoHas = has;
		w.MaxHasAmmo = maxHas;
		w.NeedAmmoShow = show;
		w.NeedReloading = reload;
		w.Texture = w.Texture2D = Icon(name);
		w.AmmoTexture2D = Icon(ammo);
		return w;
	}

	/// <summary>
	/// Four of the six WeaponData names. Player hands a clone to Weapons, so changes to a player's
	/// list never reach this shared array.
	/// </summary>
	public static readonly string[] Loadout = { "AK", "Axe", "Flamethrower", "Grenade" };

	// Cloth name and slot type (hair is None: ClothSync shows it only when no worn cloth hides it); the 11 worn slots are hair, face, then Helmet..Shoes.
	public static readonly string[] ClothNames = { "Hair1", "Hair2", "Hair3", "Helmet1", "Mask1", "Shirt1", "Shirt2", "Backpack1", "Bodykit1", "Bag1", "Vest1", "Pants1", "Pants2", "Shoes1", "Shoes2" };
	/// <summary>
	/// Parallel to ClothNames by index, and both hold 15 entries. Clothes reads both with the same
	/// index, so adding a cloth means adding to both arrays in the same position.
	/// </summary>
	public static readonly ClothType[] ClothTypes = { ClothType.None, ClothType.None, ClothType.None, ClothType.Helmet, ClothType.Mask, ClothType.Shirt, ClothType.Shirt, ClothType.Backpack, ClothType.Bodykit, ClothType.Bag, ClothType.Vest, ClothType.Pants, ClothType.Pants, ClothType.Shoes, ClothType.Shoes };

	// A ClothSync with one model object per cloth under parent.
	public static ClothSync Clothes(GameObject g, Transform parent, PhotonView view, bool onlySync)
	{
		// The component is added to g, but each cloth model and the ThirdOnly holder are created
		// under parent.
		ClothSync cs = g.AddComponent<ClothSync>();
		cs.View = view;
		cs.OnlySync = onlySync;
		cs.ThirdOnly = Go("ThirdOnly", parent);
		// One ClothBase per ClothNames entry, in the same order, so an index into ClothNames also
		// indexes this array.
		cs.ClothBase = new ClothBase[ClothNames.Length];
		for (int i = 0; i < ClothNames.Length; i++)
		{
			cs.ClothBase[i] = new ClothBase(ClothNames[i], Go(ClothNames[i], parent), ClothTypes[i]);
			cs.ClothBase[i].Icon = Icon(ClothNames[i]);
			// Only the Helmet entry gets CantHair true. Every other type, Mask included, gets
			// false.
			cs.ClothBase[i].CantHair = ClothTypes[i] == ClothType.Helmet;
		}
		return cs;
	}

	static void MakePrefabs()
	{
		Effect("Blood");
		Effect("HitDust");
		Effect("Sparks");
		Effect("Explosion");
		Effect("HeadBlood");
		Effect("Meat", 10);

		// The dropped AK carries 30 rounds, one full AK magazine. The soldier's weapon uses this
		// prefab through Asset("DroppedAK").
		GameObject item = Prefab("DroppedAK");
		item.tag = "Item";
		item.AddComponent<PhotonView>();
		ItemInfer inf = item.AddComponent<ItemInfer>();
		inf.Name = "AK";
		inf.Ammo = 30;

		// ~(1 << 6) clears only bit 6, so the player's bullet checks every layer except
		// PlayerLayer. The soldier's bullet instead skips layer 9, where soldier hitboxes sit.
		// Player bullets deal 20 damage, soldier bullets 10.
		MakeBullet("Bullet", ~(1 << PlayerLayer), false, 20);
		MakeBullet("SoldierBullet", ~(1 << SoldierLayer), true, 10);

		GameObject gr = Prefab("ThrownGrenade");
		gr.AddComponent<PhotonView>();
		// The thrown grenade is a physics body with a 0.1 sphere collider. Its explosion effect
		// was created earlier in this method.
		Body(gr, true);
		gr.AddComponent<SphereCollider>().radius = 0.1f;
		GrenadeExploser ge = gr.AddComponent<GrenadeExploser>();
		ge.Explosion = Asset("Explosion");
		ge.View = gr.GetComponent<PhotonView>();
		// ~0 sets every bit, so the explosion considers all layers, the player's own included.
		ge.Layers = ~0;

		GameObject rag = Prefab("Ragdoll");
		Body(rag, true);
		Box(rag, new Vector3(0, 0.25f, 0), new Vector3(0.5f, 0.5f, 1.8f));
		RandomTex rt = Add<RandomTex>("Skin", rag.transform);
		rt.Texture1 = new Texture[] { Tex("SoldierA"), Tex("SoldierB") };
		rt.Render1 = rt.gameObject.AddComponent<MeshRenderer>();

		GameObject head = Prefab("ZombieHead");
		head.AddComponent<MeshRenderer>();
		Body(head, true);
		head.AddComponent<SphereCollider>().radius = 0.2f;

		GameObject player = Prefab("Player");
		GameObject dead = Prefab("DeadPlayer");
		// The Respawner holds a reference to the Player prefab object, which is only filled in by
		// the Player call below.
		Respawner rs = dead.AddComponent<Respawner>();
		rs.View = dead.AddComponent<PhotonView>();
		rs.Player = player;
		rs.Timer = Label("RespawnTimer", dead.transform);
		// The DeadCamera sits 2 units up and gets the same HideOther settings as the player's
		// camera and HUD.
		Hide(MainCamera("DeadCamera", dead.transform, 2), rs.View, true, false);
		// This runs after DeadPlayer exists because Player reads Asset("DeadPlayer") for
		// MainHealth.
		Player(player);

		MakeSoldier(Prefab("Soldier"), false);

		// UI templates: rows cloned into lists.
		GameObject sb = Prefab("ServerButton");
		// Each row template gets a RectTransform before its labels and images are parented under
		// it.
		sb.AddComponent<RectTransform>();
		sb.AddComponent<ServerButtonHandler>();
		Label("ServerName", sb.transform);
		Label("ServerPlayers", sb.transform);
		Label("ServerMap", sb.transform);
		Label("ServerMode", sb.transform);
		UI<Image>("ServerLock", sb.transform);

		GameObject row = Prefab("ShopRow");
		row.AddComponent<RectTransform>();
		row.AddComponent<ShopBuy>();
		row.AddComponent<Button>();
		UI<Image>("RowIcon", row.transform);
		Label("RowName", row.transform);
		Label("RowPrice", row.transform);
		UI<Image>("RowCoin", row.transform);
		Label("RowCurrency", row.transform);
		// RowAmmo is nested inside its own RowAmmoAll container rather than directly under the
		// row.
		Label("RowAmmo", UI("RowAmmoAll", row.transform).transform);

		GameObject ffa = Prefab("FFARow");
		ffa.AddComponent<RectTransform>();
		Label("RowUser", ffa.transform);
		Label("RowKills", ffa.transform);
		Label("RowDeaths", ffa.transform);
		Label("RowScore", ffa.transform);

		KitPrefabs();
	}

	static void MakeBullet(string name, int layers, bool bySoldier, float dmg)
	{
		// Both bullet prefabs come from here and differ only in layer mask, owner flags and
		// damage.
		GameObject p = Prefab(name);
		Bullet b = p.AddComponent<Bullet>();
		b.View = p.AddComponent<PhotonView>();
		b.rg = Body(p, false);
		b.Layers = layers;
		b.BySoldier = bySoldier;
		// Playered is always the opposite of BySoldier.
		b.Playered = !bySoldier;
		b.DMG = dmg;
		// Removes a missed bullet after the longest flight (300 m at 60 m/s)
		p.AddComponent<DestroyTime>().destroyTime = 6;
		b.Default = Asset("HitDust");
		// Two hit entries: Blood has no textures and spawns the Blood effect, and Metal is keyed
		// to the Metal texture and spawns Sparks. Default is HitDust.
		BulletHit blood = new BulletHit();
		blood.Name = "Blood";
		blood.HitTextures = new Texture2D[0];
		blood.Spawn = new GameObject[] { Asset("Blood") };
		BulletHit metal = new BulletHit();
		metal.Name = "Metal";
		metal.HitTextures = new Texture2D[] { Tex("Metal") };
		metal.Spawn = new GameObject[] { Asset("Sparks") };
		b.HitBase = new BulletHit[] { blood, metal };
	}

	// HideOther: off when the network state (and, online, the ownership) is as given.
	static void Hide(GameObject g, PhotonView view, bool network, bool mine)
	{
		HideOther h = g.AddComponent<HideOther>();
		h.View = view;
		h.NetworkState = network;
		h.MineState = mine;
	}

	static Animator Animator(GameObject g)
	{
		return g.AddComponent<Animator>();
	}

	// The first-person player: movement, look, health, weapons, HUD; in a scene (Mission1) or the "Player" prefab.
	public static GameObject Player(GameObject p)
	{
		// Called for the "Player" prefab in MakePrefabs.
		Transform t = p.transform;
		p.tag = "Player";
		p.layer = PlayerLayer;
		PhotonView view = p.AddComponent<PhotonView>();
		CharacterController cc = p.AddComponent<CharacterController>();
		// A capsule of height 2 centered at y 1 spans y 0 to 2, so the object's origin is at the
		// feet.
		cc.height = 2;
		cc.radius = 0.5f;
		cc.center = new Vector3(0, 1, 0);

		// Online, another player's copy brings no second camera or HUD.
		GameObject camGo = MainCamera("PlayerCamera", t, 1.6f);
		Hide(camGo, view, true, false);
		Transform cam = camGo.transform;
		Animator bob = Animator(camGo);
		camGo.AddComponent<UnityStandardAssets.ImageEffects.SunShafts>();
		// The head point, crouch and stand points and every weapon's AllThird are children of the
		// root and Body objects, not the camera.
		Transform head = Go("HeadPoint", t, 0, 1.6f, 0).transform;
		GameObject bodyGo = Go("Body", t);
		Animator third = Animator(bodyGo);

		Mobile m = p.AddComponent<Mobile>();
		m.Runtime = RuntimePlatform.PC;
		m.tr = t;
		m.View = view;
		m.NeedGameControl = true;
		m.HeadPoint = head;

		Controller c = p.AddComponent<Controller>();
		c.CC = cc;
		c.mobile = m;
		c.View = view;
		c.State = ControllerSpeedState.Stand;
		c.Speed = new ControllerSpeed();
		c.Speed.CrouchSpeed = 2;
		c.Speed.WalkSpeed = 4;
		c.Speed.RunSpeed = 7;
		c.Speed.JumpSpeed = 5;
		c.ThirdAnimator = third;
		c.MainCamera = cam;
		c.Bob = bob;
		c.CrouchPoint = Go("CrouchPoint", t, 0, 1f, 0).transform;
		c.StandPoint = Go("StandPoint", t, 0, 1.6f, 0).transform;

		// Look is split across two MouseLook components: the X axis on the root and the Y axis on
		// the camera child, both reading the same Mobile.
		MouseLook lx = p.AddComponent<MouseLook>();
		lx.axes = MouseLook.RotationAxes.MouseX;
		lx.mobile = m;
		MouseLook ly = camGo.AddComponent<MouseLook>();
		ly.axes = MouseLook.RotationAxes.MouseY;
		ly.mobile = m;

		MainHealth h = p.AddComponent<MainHealth>();
		h.View = view;
		h.DeadPlayer = Asset("DeadPlayer");

		DisableEffectUnderWater water = p.AddComponent<DisableEffectUnderWater>();
		water._SunShaftsEffect = camGo.GetComponent<UnityStandardAssets.ImageEffects.SunShafts>();

		// onlySync is false here. Clothes puts the ClothSync on the player root and builds the
		// cloth models under Body.
		Clothes(p, bodyGo.transform, view, false);

		// What other clients see of this player
		p.AddComponent<SyncPos>().Type = SyncType.Both;
		EnemyShower es = bodyGo.AddComponent<EnemyShower>();
		es.View = view;
		es.render = bodyGo.AddComponent<MeshRenderer>();
		es.Green = Tex("Green");
		es.Red = Tex("Red");
		// The nick label floats at 2.2, above the 2-unit capsule.
		GameObject nick = Go("Nick", t, 0, 2.2f, 0);
		NickControl nc = nick.AddComponent<NickControl>();
		nc.View = view;
		nc.Text = nick.AddComponent<TextMesh>();
		// The nick gets two HideOther components, one for each state pair given.
		Hide(nick, view, false, false);
		Hide(nick, view, true, true);

		// HUD
		Transform hud = UI("HUD", t).transform;
		Hide(hud.gameObject, view, true, false);
		Weapons ws = p.AddComponent<Weapons>();
		ws.View = view;
		ws.mobile = m;
		ws.Character = third;
		ws.SpawnPoint = cam;
		ws.UpDown = camGo.AddComponent<Animation>();
		ws.AmmoInfo = Label("AmmoInfo", hud);
		ws.WeaponImage = UI<Image>("WeaponImage", hud);
		// HitMarker, BombIcon and the Timer group are HUD elements held by Weapons.
		ws.Hited = UI<Image>("HitMarker", hud);
		ws.Bomb = UI<Image>("BombIcon", hud);
		ws.TimerAll = UI("Timer", hud);
		ws.TimerText = Label("TimerText", ws.TimerAll.transform);
		// A cloned copy, so this player's changes stay out of the static Loadout.
		ws.WeaponHas = (string[])Loadout.Clone();
		ws.WeaponBase = WeaponData();
		foreach (WeaponClass w in ws.WeaponBase)
		{
			// First-person models hang off the camera at (0.3, -0.3, 0.5). Third-person copies
			// hang off Body at (0.3, 1.2, 0.3).
			w.AllFirst = Go(w.Name, cam, 0.3f, -0.3f, 0.5f);
			w.AllThird = Go(w.Name + "Third", bodyGo.transform, 0.3f, 1.2f, 0.3f);
			// The PhotonView, Animator and AudioSource must exist before the switch, because Gun,
			// Flame and Melee fetch them with GetComponent.
			w.AllFirst.AddComponent<PhotonView>();
			Animator(w.AllFirst);
			w.AllFirst.AddComponent<AudioSource>();
			// The default branch only ever receives Axe and Knife, the two remaining WeaponData
			// names. Pistol fires semi-automatic with force 60, and Grenade reuses Gun with the
			// ThrownGrenade prefab and force 10.
			switch (w.Name)
			{
				case "AK": Gun(w, ws, m, cam, "Bullet", FireType.Queue, 60); break;
				case "Pistol": Gun(w, ws, m, cam, "Bullet", FireType.Semi, 60); break;
				case "Grenade": Gun(w, ws, m, cam, "ThrownGrenade", FireType.Semi, 10); break;
				case "Flamethrower": Flame(w, ws, m, third); break;
				default: Melee(w, ws, m, cam, third); break;
			}
		}

		// Loader is added last and receives the MainHealth and Weapons built above.
		Loader ld = p.AddComponent<Loader>();
		ld.Health = h;
		ld.Weapon = ws;
		return p;
	}

	static void Gun(WeaponClass w, Weapons ws, Mobile m, Transform cam, string bullet, FireType type, float force)
	{
		// A second Animator is added on the third-person object. The first-person Animator is the
		// one the Player loop already added.
		Gun g = w.AllFirst.AddComponent<Gun>();
		g.Name = w.Name;
		g.AmmoName = w.AmmoName;
		g.Weapons = ws;
		g.Mobile = m;
		g.FType = type;
		g.BulletForce = force;
		g.Animator = Animator(w.AllThird);
		g.firstAnimator = w.AllFirst.GetComponent<Animator>();
		g.Source = w.AllFirst.GetComponent<AudioSource>();
		g.Anim = new Animations();
		g.Anim.Fire = Anim("Fire", 0.1f);
		g.Anim.Reload = Anim("Reload", 2f);
		g.Clips = new AudioClip[] { Sound("Shot") };
		g.ReloadClip = Sound("Reload", 2);
		g.Empty = Sound("Empty", 0.2f);
		g.Bullet = Asset(bullet);
		g.FirstCamera = cam;
		g.FirstFirePoint = Go("FirePoint", w.AllFirst.transform, 0, 0, 0.5f).transform;
		g.FirstMuzzle = Go("Muzzle", w.AllFirst.transform, 0, 0, 0.5f);
		// The third-person fire point is the AllThird transform itself. The first-person one is
		// 0.5 ahead of the model.
		g.FirePoint = w.AllThird.transform;
		g.Muzzle = Go("Muzzle", w.AllThird.transform);
	}

	static void Melee(WeaponClass w, Weapons ws, Mobile m, Transform cam, Animator third)
	{
		Axe a = w.AllFirst.AddComponent<Axe>();
		a.Type = WeaponType.Axe;
		a.anim = third;
		a.firstAnim = w.AllFirst.GetComponent<Animator>();
		a.mobile = m;
		a.weapons = ws;
		a.fire = Anim("Swing", 0.8f);
		// Axe deals 40 damage and Knife 25, both within a radius of 2.
		a.Damage = w.Name == "Axe" ? 40 : 25;
		a.Radius = 2;
		a.AttackClips = new AudioClip[] { Sound("Swing") };
		a.FirstCam = cam;
		a.Blood = new GameObject[] { Asset("Blood") };
		a.Default = Asset("HitDust");
	}

	static void Flame(WeaponClass w, Weapons ws, Mobile m, Animator third)
	{
		// The flame reaches 2 units ahead of the first-person model through a 1×1×2 box. Like the
		// player's Bullet, it skips PlayerLayer and deals 50 damage.
		Flamethrower f = w.AllFirst.AddComponent<Flamethrower>();
		f.Name = w.Name;
		f.AmmoName = w.AmmoName;
		f.Mobile = m;
		f.Weapons = ws;
		f.View = w.AllFirst.GetComponent<PhotonView>();
		f.Source = w.AllFirst.GetComponent<AudioSource>();
		f.FirstPerson = w.AllFirst.GetComponent<Animator>();
		f.ThirdPerson = third;
		f.Fire = Sound("Flame", 1);
		f.Reload = Sound("FlameReload", 1.5f);
		f.ReloadClip = Anim("FlameReload", 1.5f);
		f.FireSystemFirst = Add<ParticleSystem>("Flame", w.AllFirst.transform);
		f.FireSystemThird = Add<ParticleSystem>("Flame", w.AllThird.transform);
		f.FirePointFirst = Go("FirePoint", w.AllFirst.transform, 0, 0, 2).transform;
		f.FirstBox = new Vector3(1, 1, 2);
		f.Layers = ~(1 << PlayerLayer);
		f.DMG = 50;
	}

	// A soldier (scene one counts for the Kill mission; the prefab comes with the helicopter).
	public static Soldier_Main MakeSoldier(GameObject s, bool mission)
	{
		// mission is false for the prefab and is copied to NeedMission. The mission type and id
		// are always Kill and 0.
		Transform t = s.transform;
		s.tag = "Soldier";
		NavMeshAgent agent = s.AddComponent<NavMeshAgent>();
		agent.speed = 3;
		Soldier_Main sm = s.AddComponent<Soldier_Main>();
		sm.Agent = agent;
		sm.View = s.AddComponent<PhotonView>();
		sm.Audio = s.AddComponent<AudioSource>();
		sm.animator = Animator(s);
		sm.StopDistance = 2.5f;
		// Excludes bit 9, the layer of this soldier's own hitbox. FindEnemy below is given the
		// same mask.
		sm.Mask = ~(1 << SoldierLayer);
		sm.Ragdoll = Asset("Ragdoll");
		sm.NeedMission = mission;
		sm.MissionType = MissionType.Kill;
		sm.MyMissionId = 0;
		GameObject hit = Go("Hitbox", t);
		hit.layer = SoldierLayer;
		// The hitbox is a separate 0.8×2×0.8 child. ToAI on it points back to Soldier_Main.
		Box(hit, new Vector3(0, 1, 0), new Vector3(0.8f, 2, 0.8f));
		hit.AddComponent<ToAI>().AI = sm;
		sm.Texture = Add<RandomTex>("Skin", t);
		sm.Texture.NeedRandom = true;
		sm.Texture.Texture1 = new Texture[] { Tex("SoldierA"), Tex("SoldierB") };
		sm.Texture.Render1 = sm.Texture.gameObject.AddComponent<MeshRenderer>();
		// The Burning child starts switched off.
		sm.FireObject = Off(Go("Burning", t));
		sm.HitPosition = Go("Eyes", t, 0, 1.6f, 0).transform;
		Soldier_Waypoints wp = Add<Soldier_Waypoints>("Waypoints", t);
		// Four waypoints form a 10×10 square at local (0,0,0), (10,0,0), (10,0,10) and (0,0,10).
		wp.Waypoints = new Transform[] { Go("WP0", wp.transform).transform, Go("WP1", wp.transform, 10, 0, 0).transform, Go("WP2", wp.transform, 10, 0, 10).transform, Go("WP3", wp.transform, 0, 0, 10).transform };
		GameObject cast = Go("Cast", wp.transform, 5, 2, -5);
		// Euler(90,0,0) turns the cast's forward axis from +z to straight down.
		cast.transform.rotation = Quaternion.Euler(90, 0, 0);
		wp.RandomCasts = new Transform[] { cast.transform };
		sm.WaypointManager = wp;
		Soldier_Weapon w = new Soldier_Weapon();
		w.Name = "AK";
		w.Prefab = Asset("DroppedAK");
		w.MainObject = Go("Gun", t, 0.3f, 1.2f, 0.5f);
		w.Bullet = Asset("SoldierBullet");
		w.BulletSpawnPos = Go("Muzzle", t, 0, 1.5f, 0.8f).transform;
		w.MinFireDistance = 1;
		w.MaxFireDistance = 40;
		w.FireSound = new AudioClip[] { Sound("Shot") };
		w.ReloadSound = Sound("Reload", 2);
		// The magazine starts full: 30 of 30 rounds, one per shot.
		w.AmmoIn = w.AmmoMax = 30;
		w.AmmoOneFire = 1;
		w.Force = 30;
		w.Anim = new Soldier_AnimPack();
		w.Anim.Reload = Anim("Reload", 2);
		sm.Weapon = w;
		FindEnemy fe = s.AddComponent<FindEnemy>();
		fe.AIMain = sm;
		// FindEnemy looks from the same Eyes point, 1.6 up, that the soldier uses as HitPosition.
		fe.Eye = sm.HitPosition;
		fe.Mask = sm.Mask;
		return sm;
	}
}
