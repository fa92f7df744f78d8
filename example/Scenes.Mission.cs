using UnityEngine;
using UnityEngine.UI;

// Build index 1: the single-player mission. The player starts at (100, 0, 100) facing +z; the soldier is
// ahead (+z), the zombie to the west (-x), the turret to the east (+x), the bomb site behind (-z).
public static partial class Scenes
{
	public static readonly Vector3 Origin = new Vector3(100, 0, 100);

	static GameObject At(string name, float dx, float dz, Transform parent = null)
	{
		GameObject g = Go(name, parent);
		g.transform.position = new Vector3(Origin.x + dx, 0, Origin.z + dz);
		return g;
	}

	// The in-game menus of GameController, one per GameMenu (Game is the HUD: no page).
	static GameController Control()
	{
		GameController gc = Add<GameController>("GameController");
		gc.Menus = new GameObject[8];
		for (int i = 1; i < 8; i++)
		{
			gc.Menus[i] = Off(UI("Menu" + (GameMenu)i, gc.transform));
		}
		gc.curMenu = GameMenu.Game;
		return gc;
	}

	static void Mission()
	{
		Native();
		Ground(Origin.x, Origin.z);
		Control();
		// The intro starts before the player's Loader marks it seen.
		VideoControl intro = Add<VideoControl>("Intro");
		GameObject player = Player(At("Player", 0, 0));
		Weapons weapons = player.GetComponent<Weapons>();
		MakeShop(true, weapons, player.GetComponent<MainHealth>());
		Add<ReloadLvl>("Debug");
		Add<MapCamera>("MapCamera").Player = player.transform;

		// Intro: terrain distance and LOD for its length, then SceneStarter starts the enemies.
		GameObject enemies = Off(Go("Enemies"));
		SceneStarter starter = Add<SceneStarter>("SceneStarter");
		starter.StartObjects = new GameObject[] { enemies };
		GameObject terrain = Go("Terrain");
		intro.terrain = terrain.AddComponent<Terrain>();
		intro.TerrainObject = Go("Trees", terrain.transform);
		intro.BillboardDistance = 1000;
		intro.Length = 3;
		intro.DisableObjects = new GameObject[] { Part<RectTransform>(player, "HUD").gameObject };

		// Weather
		UniStormWeatherSystem_C storm = Add<UniStormWeatherSystem_C>("UniStormSystemEditor");
		storm.startTime = 0.5f;
		Add<RandomWeather>("Weather");
		Add<WetherPosier>("WeatherPosition");
		Add<DynamicSnow_Height_C>("Snow", null, Origin.x, 400, Origin.z).uniStormSystemScript = storm;
		GameObject water = At("Water", -15, 0);
		water.tag = "Water";
		Box(water, new Vector3(0, 1, 0), new Vector3(4, 2, 4), true);

		// Checkpoint behind the player
		GameObject cp = At("Checkpoint", 0, -15);
		Box(cp, new Vector3(0, 1, 0), new Vector3(4, 2, 4), true);
		cp.AddComponent<ControlPoint>().MyId = 1;

		// Explosive barrel ahead
		GameObject barrel = At("Barrel", 0, 12);
		Exploser ex = barrel.AddComponent<Exploser>();
		ex.Explosion = Asset("Explosion");
		ex.All = Go("BarrelModel", barrel.transform);
		ex.ExplosionPoint = barrel.transform;
		ex.Health = 10;
		ex.DMG = 50;
		ex.Radius = 5;
		ex.Explosiontype = ExplosionType.Disable;
		GameObject bc = Go("BarrelCollider", ex.All.transform);
		Box(bc, new Vector3(0, 0.75f, 0), new Vector3(1, 1.5f, 1));
		DamageRegion bdr = bc.AddComponent<DamageRegion>();
		bdr.exploser = ex;
		ex.dr = new DamageRegion[] { bdr };

		// Turret to the east
		GameObject turret = At("Turret", 100, 0);
		TrutterControl tc = turret.AddComponent<TrutterControl>();
		tc.MyId = 1;
		tc.Radius = 30;
		tc.Health = 60;
		tc.All = Go("TurretModel", turret.transform);
		Transform tt = tc.All.transform;
		// YRotator sits a little behind the pivot, so looking at a point below the pivot pitches it; the barrel
		// (FirePoint) runs along its up axis, towards the player.
		tc.XRotator = Go("XRotator", tt, 0, 1, 0).transform;
		tc.YRotator = Go("YRotator", tc.XRotator, 0, 0, -0.1f).transform;
		tc.FirePoint = Go("FirePoint", tc.YRotator, 0, 1.2f, 0).transform;
		tc.FirePoint.localRotation = Quaternion.Euler(-90, 0, 0);
		tc.LineFromHere = tc.FirePoint;
		tc.MyBullet = Asset("SoldierBullet");
		tc.BulletForce = 60;
		tc.Explosion = Asset("Explosion");
		tc.PlayHere = turret.AddComponent<AudioSource>();
		tc.FireClip = Sound("TurretShot");
		Box(tc.All, new Vector3(0, 1, 0), new Vector3(1.5f, 2, 1.5f));
		tc.All.AddComponent<DamageRegion>().Trutter = tc;

		// A metal crate to the east: bullets that hit it give sparks (Bullet picks the effect by texture)
		GameObject crate = At("MetalCrate", 8, 0);
		Box(crate, new Vector3(0, 1, 0), new Vector3(2, 2, 2));
		crate.AddComponent<MeshRenderer>().material.mainTexture = Tex("Metal");

		// Bomb site behind the player: arm both bombs (Bomb1 Armed true)
		GameObject site = At("BombSite", 0, -50);
		BombController bomb = site.AddComponent<BombController>();
		bomb.Name = "Site1";
		bomb.All = Go("BombSiteModel", site.transform);
		bomb.DestroyObject = Go("Target", site.transform);
		bomb.ExplosedSmoke = Off(Go("Smoke", site.transform));
		bomb.ExplosionPoint = site.transform;
		bomb.Explosion = Asset("Explosion");
		bomb.Timer = 20;
		bomb.Radius = 15;
		bomb.DMG = 100;
		bomb.Audio = site.AddComponent<AudioSource>();
		bomb.ExplosionClip = Sound("Boom", 2);
		bomb.Explosiontype = ExplosionType.Enable;
		bomb.Bombs = new BombMain[2];
		for (int i = 0; i < 2; i++)
		{
			BombMain b = Add<BombMain>("Bomb" + (i + 1), bomb.All.transform, i * 3, 0, 0);
			b.All = b.gameObject;
			b.Bomb = new GameObject[] { Go("Unarmed", b.transform), Off(Go("Armed", b.transform)) };
			bomb.Bombs[i] = b;
		}

		// Enemies (started by SceneStarter after the intro)
		Soldier_Main soldier = MakeSoldier(At("Soldier", 0, 70, enemies.transform), true);
		Zombie(At("Zombie", -60, 0, enemies.transform));

		// Helicopter mission: a 60 s timer, the helicopter and waves of soldiers
		HelicopterBack heli = Add<HelicopterBack>("HelicopterMission");
		heli.Helicopter = At("Helicopter", 50, 50);
		heli.HelicopterAnim = heli.Helicopter.AddComponent<Animator>();
		Add<RotorRotate>("Rotor", heli.Helicopter.transform, 0, 3, 0).Rotation = new Vector3(0, 720, 0);
		heli.Soldier = Asset("Soldier");
		heli.Soldiers = new Transform[] { At("HeliDrop", 50, 60).transform };

		MissionLocal ml = Add<MissionLocal>("Missions");
		ml.Bombs = new BombController[] { bomb };
		ml.Missions = new MissionBase[]
		{
			Task("Kill the soldier", MissionType.Kill, 1, null),
			Task("Blow up the site", MissionType.Destroy, 0, null),
			Task("Hold until the helicopter", MissionType.Wait, 0, heli.gameObject),
		};
		ml.Missions[1].Bombs = ml.Bombs;
	}

	static MissionBase Task(string name, MissionType type, int kills, GameObject target)
	{
		MissionBase m = new MissionBase();
		m.Name = name;
		m.MissionType = type;
		m.NeedKill = kills;
		m.MissionObject = target;
		m.Bombs = new BombController[0];
		return m;
	}

	static void Zombie(GameObject z)
	{
		Transform t = z.transform;
		z.tag = "Zombie";
		z.AddComponent<PhotonView>();
		z.AddComponent<NavMeshAgent>();
		z.AddComponent<AudioSource>();
		WalkAI.AIMain ai = z.AddComponent<WalkAI.AIMain>();
		ai.DMG = 20;
		ai.anim = z.AddComponent<Animator>();
		ai.Model = Go("Model", t).transform;
		GameObject headGo = Go("Head", ai.Model, 0, 1.7f, 0);
		headGo.AddComponent<SphereCollider>().radius = 0.3f;
		Body(headGo, true, true);
		GameObject torso = Go("Torso", ai.Model);
		Box(torso, new Vector3(0, 0.75f, 0), new Vector3(0.8f, 1.5f, 0.6f));
		Body(torso, true, true);
		ai.HeadDisable = Go("HeadMesh", headGo.transform);
		ai.HeadSpawnPoint = ai.BloodHeadPos = headGo.transform;
		ai.Head = Asset("ZombieHead");
		ai.SpawnBloodHead = Asset("HeadBlood");
		ai.Meat = Asset("Meat");
		ai.AttackClips = new AudioClip[] { Sound("Bite") };
		ai.FireObject = Off(Go("Burning", t));
		RandomTex rt = Add<RandomTex>("Skin", t);
		rt.NeedRandom = true;
		rt.Texture1 = new Texture[] { Tex("ZombieA"), Tex("ZombieB") };
		rt.Texture2 = new Texture[] { Tex("ZombieHeadA"), Tex("ZombieHeadB") };
		rt.Render1 = rt.gameObject.AddComponent<MeshRenderer>();
		rt.Render2 = ai.HeadDisable.AddComponent<MeshRenderer>();
		WaypointManager wm = Add<WaypointManager>("ZombieWaypoints", t);
		wm.waypointList = new GameObject[] { Go("ZWP0", wm.transform), Go("ZWP1", wm.transform, 0, 0, 8) };
	}
}
