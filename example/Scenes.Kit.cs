/*
 * Adds the third-person kit. KitPrefabs makes the inventory slot, shell casing, hit effects and
 * the two projectile prefabs. Kit builds the ground, the hit particle and sound tables, a
 * KitPlayer with controller, camera, weapon, inventory, key and melee components, the inventory
 * and HUD canvas, a line of pickups and two targets. KitWeapon chooses each weapon's setup by
 * bullet and fire type, and Pickup builds one collectible.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// Build index 3: the third-person kit (TPSA_*): a player, a pickup of each TPSA_Object type, a dummy and a crate.
public static partial class Scenes
{
	static void KitPrefabs()
	{
		// KitPrefabs is called at the end of MakePrefabs. The Slot built here is later handed to
		// the inventory through Asset("Slot").
		GameObject slot = Prefab("Slot");
		slot.AddComponent<RectTransform>();
		UI<RawImage>("SlotImage", slot.transform);
		UI<RawImage>("ItemImage", slot.transform);
		Label("Qty", slot.transform);
		Body(Prefab("Shell"), true).gameObject.AddComponent<SphereCollider>().radius = 0.02f;
		Effect("MuzzleFlash", 0.1f);
		Effect("BodyHit", 1);
		Effect("MetalHit", 1);
		Effect("DustHit", 1);
		Projectile("Rocket", false);
		Projectile("KitGrenade", true);
	}

	/// <summary>
	/// Rocket passes false and KitGrenade true to Body. Otherwise they match: a 0.1 sphere, a
	/// damage range of 4, and an impact check against all layers (~0).
	/// </summary>
	static void Projectile(string name, bool gravity)
	{
		GameObject p = Prefab(name);
		Body(p, gravity);
		p.AddComponent<SphereCollider>().radius = 0.1f;
		TPSA_PhysicsFireObject f = p.AddComponent<TPSA_PhysicsFireObject>();
		f.ImpactPrefab = Asset("Explosion");
		f.ImpactAudio = Sound("Boom", 1);
		f.DamageRange = 4;
		f.CheckLayer = ~0;
	}

	// Sets a private [SerializeField] field, as the inspector does.
	public static void Set(object o, string field, object value)
	{
		// If no instance field of that name exists, GetField returns null and the call throws. The
		// name must match the field exactly.
		o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(o, value);
	}

	static TPSA_WeaponConfig KitWeapon(Transform root, int id, string name, TPSA_BulletType.Type bullet, TPSA_FireType.Type fire, int max, float damage, float power)
	{
		TPSA_WeaponConfig w = new TPSA_WeaponConfig();
		w.WeaponId = id;
		w.Name = name;
		w.BulletType = bullet;
		w.FireType = fire;
		// MaxBullets and BulletsLeft are assigned together, so each weapon starts fully loaded.
		w.MaxBullets = w.BulletsLeft = max;
		w.Damage = damage;
		w.Power = power;
		w.ShootRange = 100;
		w.ShootTimeout = 0.25f;
		w.CapsuleForce = 50;
		w.WeaponGM = Go(name, root, 0.3f, 1.3f, 0.4f);
		w.Weapon = w.WeaponGM.transform;
		w.LeftHandIK = Go("LeftHand", w.Weapon).transform;
		w.MuzzleFlashPosition = Go("Muzzle", w.Weapon, 0, 0, 0.6f).transform;
		w.WeaponGUI = Tex(name);
		w.ShootSound = Sound("Shot");
		w.NoBulletsSound = Sound("Click", 0.2f);
		// Three cases. A None bullet type gives a melee ray from 0.2 to 2.5 ahead, which is the
		// Knife. Raycast gives the shell and muzzle flash, for the Pistol and Sniper. Any other
		// fire type spawns a projectile at the muzzle point: Rocket for Physics and KitGrenade
		// otherwise, which is the Trajectory grenades.
		if (bullet == TPSA_BulletType.Type.None)
		{
			w.MeleeRayStartPoint = Go("RayStart", w.Weapon, 0, 0, 0.2f).transform;
			w.MeleeRayEndPoint = Go("RayEnd", w.Weapon, 0, 0, 2.5f).transform;
		}
		else if (fire == TPSA_FireType.Type.Raycast)
		{
			w.Capsule = Asset("Shell");
			w.MuzzleFlash = Asset("MuzzleFlash");
		}
		else
		{
			w.PhysicsFireObject = Asset(fire == TPSA_FireType.Type.Physics ? "Rocket" : "KitGrenade");
			w.PhysicsFireObjectPosition = w.MuzzleFlashPosition;
		}
		return w;
	}

	static void Pickup(string name, TPSA_Object.Type type, int id, int qty, float x)
	{
		// Each pickup sits on the root at (x, 0, 0) with a unit box raised 0.5.
		GameObject g = Go(name, null, x, 0, 0);
		Box(g, new Vector3(0, 0.5f, 0), Vector3.one, true);
		Body(g, false);
		TPSA_Object o = g.AddComponent<TPSA_Object>();
		o.ObjectType = type;
		o.Id = id;
		o.Name = name;
		o.Description = name + " (" + type + ")";
		o.Quantity = qty;
		o.InventoryImage = Tex(name);
	}

	static void Kit()
	{
		GameObject ground = Ground(0, 0, 100);
		ground.tag = "Concrete";
		Add<ReloadLvl>("Debug");

		TPSA_HitParticle hp = Add<TPSA_HitParticle>("HitParticles");
		hp.BodyParticle = Asset("BodyHit");
		hp.MetalParticle = hp.BoxParticle = Asset("MetalHit");
		hp.ConcreteParticle = hp.WoodParticle = hp.WaterParticle = Asset("DustHit");
		TPSA_Sounds snd = Add<TPSA_Sounds>("Sounds");
		snd.FxAudios = new AudioClip[] { Sound("Ricochet") };
		snd.BodyAudios = new AudioClip[] { Sound("BodyHit") };
		snd.MetalAudios = snd.BoxAudios = new AudioClip[] { Sound("MetalHit") };
		snd.ConcreteAudios = new AudioClip[] { Sound("ConcreteHit") };

		GameObject p = Go("KitPlayer");
		p.tag = "Player";
		Transform t = p.transform;
		Box(p, new Vector3(0, 0.5f, 0), new Vector3(0.6f, 1, 0.6f));
		TPSA_PlayerController pc = p.AddComponent<TPSA_PlayerController>();
		TPSA_WeaponController wc = p.AddComponent<TPSA_WeaponController>();
		TPSA_PlayerInventory inv = p.AddComponent<TPSA_PlayerInventory>();
		TPSA_PlayerKeysController keys = p.AddComponent<TPSA_PlayerKeysController>();
		TPSA_KeyConfig key = new TPSA_KeyConfig();
		// KeyId 1 matches the id of the Key pickup below.
		key.KeyId = 1;
		keys.Keys = new TPSA_KeyConfig[] { key };
		TPSA_MeleeWeapon melee = p.AddComponent<TPSA_MeleeWeapon>();
		melee.Pc = pc;
		melee.Player = t;
		melee.hitLayer = ~0;

		GameObject cam = MainCamera("KitCamera", t, 1.6f);
		TPSA_PlayerCamera pcam = cam.AddComponent<TPSA_PlayerCamera>();
		pcam.MCamera = cam.transform;
		pcam.CameraObject = cam.GetComponent<Camera>();
		pcam.CameraObject.fieldOfView = 60;
		pc.PCamera = pcam;
		pc.PWController = wc;
		pc.PInventory = inv;
		pc.AimController.Character = t;

		wc.PController = pc;
		wc.WeaponRoot = Go("WeaponRoot", t).transform;
		wc.ValidLayers = ~0;
		wc.Crosshair = Tex("Crosshair");
		wc.ScopeTexture = Tex("Scope");
		Transform r = wc.WeaponRoot;
		// The sniper is built apart so UseScope can be set before it goes into the array.
		TPSA_WeaponConfig sniper = KitWeapon(r, 2, "Sniper", TPSA_BulletType.Type.Sniper, TPSA_FireType.Type.Raycast, 5, 50, 200);
		sniper.UseScope = true;
		wc.Weapons = new TPSA_WeaponConfig[]
		{
			KitWeapon(r, 1, "Pistol", TPSA_BulletType.Type.Pistol, TPSA_FireType.Type.Raycast, 7, 10, 50),
			sniper,
			KitWeapon(r, 3, "RocketLauncher", TPSA_BulletType.Type.RocketLauncher, TPSA_FireType.Type.Physics, 1, 80, 500),
			KitWeapon(r, 4, "Grenades", TPSA_BulletType.Type.Grenade, TPSA_FireType.Type.Trajectory, 3, 60, 300),
			KitWeapon(r, 5, "Knife", TPSA_BulletType.Type.None, TPSA_FireType.Type.None, 0, 30, 10),
		};

		// Inventory panels (hidden until I)
		Transform canvas = UI("KitCanvas", null).transform;
		inv.PController = pc;
		inv.LockedTexture = Tex("Locked");
		inv.SlotTexture = Tex("Slot");
		inv.SlotTMoveTexture = Tex("SlotMove");
		inv.SlotPrefab = Asset("Slot");
		inv.LeftUpPanel = UI("InventoryItems", canvas);
		inv.LeftDownPanel = UI("InventoryWeapons", canvas);
		inv.RightUpPanel = UI("InventoryInfo", canvas);
		inv.ItemsList = UI("ItemsList", inv.LeftUpPanel.transform);
		inv.WeaponsList = UI("WeaponsList", inv.LeftDownPanel.transform);
		inv.SelectedSlotPrefab = UI("SelectedSlot", canvas);
		inv.SelectedSlotPrefab.AddComponent<TPSA_InventorySelectedItem>();
		inv.ItemDescriptionName = Label("ItemName", inv.RightUpPanel.transform);
		inv.ItemDescription = Label("ItemDescription", inv.RightUpPanel.transform);
		inv.ItemDescriptionImage = UI<RawImage>("ItemImage", inv.RightUpPanel.transform);
		inv.SelectAudio = Sound("Select", 0.1f);

		// HUD
		TPSA_PlayerGUI gui = UI<TPSA_PlayerGUI>("KitHUD", canvas);
		gui.PController = pc;
		gui.Bullets = Label("Bullets", gui.transform);
		gui.Weapon = UI<RawImage>("WeaponIcon", gui.transform);
		// Eight textures, Bullets0 through Bullets7.
		gui.WeaponBullets = new Texture[8];
		for (int i = 0; i < gui.WeaponBullets.Length; i++)
		{
			gui.WeaponBullets[i] = Tex("Bullets" + i);
		}
		gui.WeaponBulletsSource = UI<RawImage>("BulletIcons", gui.transform);
		// HealthCircle, start and end are set through Set, so they are assigned by field name via
		// reflection.
		Set(gui, "HealthCircle", UI<Image>("HealthCircle", gui.transform));
		Set(gui, "start", Color.red);
		Set(gui, "end", Color.green);
		gui.ItemsContainer = UI("ItemsContainer", gui.transform);
		gui.PickupMessage = UI<RawImage>("PickupMessage", gui.transform);
		gui.PickupMessageTexture = UI<RawImage>("PickupImage", gui.PickupMessage.transform);
		gui.PickupMessageObjectName = Label("PickupName", gui.PickupMessage.transform);
		// The pickup message is built and then switched off.
		Off(gui.PickupMessage.gameObject);

		// Pickups along +x: move the player onto one to take it (KitPlayer position 5,0,0).
		Pickup("Pistol", TPSA_Object.Type.Weapon, 1, 1, 5);
		Pickup("PistolAmmo", TPSA_Object.Type.BulletBox, 1, 2, 10);
		Pickup("Medkit", TPSA_Object.Type.Item, 10, 1, 15);
		Pickup("Key", TPSA_Object.Type.Key, 1, 1, 20);
		Pickup("Sniper", TPSA_Object.Type.Weapon, 2, 1, 25);
		Pickup("RocketLauncher", TPSA_Object.Type.Weapon, 3, 1, 30);
		Pickup("Grenades", TPSA_Object.Type.Weapon, 4, 1, 35);
		Pickup("Knife", TPSA_Object.Type.Weapon, 5, 1, 40);

		// Targets straight ahead: a dummy that takes damage, a crate that is pushed.
		GameObject dummy = Go("Dummy", null, 0, 0, 8);
		dummy.tag = "Enemy";
		Box(dummy, new Vector3(0, 1, 0), new Vector3(1, 2, 1));
		// The dummy gets its own TPSA_PlayerController with CanControll set false.
		dummy.AddComponent<TPSA_PlayerController>().CanControll = false;
		GameObject crate = Go("Crate", null, 2, 0, 8);
		crate.tag = "Box";
		Box(crate, new Vector3(0, 0.5f, 0), Vector3.one);
		// The crate gets a physics body, tagged Box, 2 units to the dummy's side.
		Body(crate, false);
	}
}
