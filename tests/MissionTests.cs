/*
 * Plays Mission1 through text events and checks each part of it: the mission chain and helicopter
 * waves, the checkpoint save and its reload, the intro, soldiers, zombies, the turret, bombs,
 * barrels and weather. Most tests start with Mission(3.1), because a first visit plays a 3 s intro
 * before the soldier and HUD exist. Until advances time in 0.25 s steps, so movement tests wait
 * only as long as they need. Tests move the player by setting its position and deal damage through
 * ApplyDamage events on named parts.
 */
using System;
using System.IO;
using System.Text.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using WalkAI;
using Xunit;

public class MissionTests : GameTest
{
	MainHealth Health
	{
		get { return Get<MainHealth>("Player"); }
	}

	// Runs the game a quarter second at a time until the condition holds (at most the given seconds).
	void Until(Func<bool> done, float seconds)
	{
		// The condition is checked before each step, so a 5 s limit allows at most 20 steps, and
		// none if the condition already holds.
		for (float t = 0; t < seconds && !done(); t += 0.25f)
		{
			Do("wait 0.25");
		}
		Assert.True(done());
	}

	[Fact]
	public void KillAndDestroyMissionsEndThenHelicopterWaves()
	{
		Mission(3.1f);
		MissionLocal ml = Get<MissionLocal>("Missions");
		Assert.Null(Obj("Helicopter"));
		// Killing the hitbox moves CurMission to 1; arming both bombs and waiting out the 20 s
		// timer moves it to 2 and brings the helicopter.
		Do("Hitbox ApplyDamage 100", "wait 0.1");
		Assert.Equal(1, ml.CurMission);
		Do("Bomb1 Armed true", "Bomb2 Armed true", "wait 20.5");
		Assert.Equal(2, ml.CurMission);
		Assert.NotNull(Obj("Helicopter"));
		// The next countdown then reads 0:5x, and after 30 s more the helicopter has dropped a
		// second soldier.
		Assert.Contains(Screen, s => s.StartsWith("0:5"));
		Assert.Single(UnityEngine.Object.FindObjectsOfType<Soldier_Main>());
		Do("wait 30");
		Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<Soldier_Main>().Length);
	}

	[Fact]
	public void CheckpointSavesOnceAndReloadRestores()
	{
		Mission(3.1f);
		// From 100,0,108 one shot blows up the barrel (health 50) and item 6 buys armor 100; the
		// mission, bomb and turret changes then happen before the checkpoint at z 85 saves.
		Do("Player position 100,0,108", "wait 1", "Player SetKey Mouse0", "Player SetKeyUp Mouse0", "wait 0.5",
			"Shop TryBuy 6", "Hitbox ApplyDamage 100", "Bomb1 Armed true", "TurretModel ApplyDamage 60",
			"Player position 100,0,85", "wait 0.2");
		string file = Path.Combine(Data, "Save.ks");
		string text = File.ReadAllText(file);
		SaveInfo s = JsonSerializer.Deserialize<SaveInfo>(text, new JsonSerializerOptions { IncludeFields = true });
		Assert.True(s.HasInfo);
		Assert.Equal("Mission1", s.SceneName);
		Assert.Equal(85, s.transform.Position[2], 2);
		Assert.Equal(new float[] { 50, 100 }, new[] { s.Health, s.Armor });
		Assert.Equal(29, s.Weapons[0].Ammo);
		Assert.True(s.SaveControlPoint[0].Activated);
		Assert.True(s.Trutter[0].Explosed);
		Assert.Equal(new[] { true, false }, s.Bombs[0].Actived);
		Assert.Equal(1, s.curMission);
		Assert.Equal(1, s.Missions[0].Killed);
		// A second visit after new changes leaves the file identical, because the checkpoint saves
		// once.
		Do("Bomb2 Armed true", "Player position 100,0,100", "wait 0.1", "Player position 100,0,85", "wait 0.1");
		Assert.Equal(text, File.ReadAllText(file));

		// A restart with the same data folder loads the save, restoring position, health, ammo,
		// the checkpoint, the destroyed turret and each bomb's state.
		Program.Start();
		Mission(3.1f);
		Assert.Equal(85, Obj("Player").transform.position.z, 2);
		Assert.Equal(new float[] { 50, 100 }, new[] { Health.Health, Health.Armor });
		Assert.Equal(29, Get<Weapons>("Player").WeaponBase[0].AmmoIn);
		Assert.True(Get<ControlPoint>("Checkpoint").WasActivated);
		Assert.Null(Obj("TurretModel"));
		Assert.True(Get<BombMain>("Bomb1").Armed);
		Assert.False(Get<BombMain>("Bomb2").Armed);
		Assert.Equal(1, Get<MissionLocal>("Missions").CurMission);
		Assert.True(Get<MissionLocal>("Missions").Missions[0].Ended);
	}

	[Fact]
	public void IntroPlaysOnceThenStartsTheLevel()
	{
		// At 0.1 s the intro runs with LOD bias 5 and there is no soldier or HUD yet; a restart
		// skips the intro.
		Mission(0.1f);
		Assert.NotNull(Obj("Intro"));
		Assert.Equal(5, QualitySettings.lodBias);
		Assert.Null(Obj("Soldier"));
		Assert.Null(Obj("HUD"));
		Do("wait 3");
		Assert.Null(Obj("Intro"));
		Assert.NotNull(Obj("Soldier"));
		Assert.NotNull(Obj("HUD"));
		Do("GameController ChangeMenu Restart", "wait 0.1");
		Assert.Null(Obj("Intro"));
		Assert.NotNull(Obj("Soldier"));
	}

	[Fact]
	public void SoldierPatrolsSpotsFiresAndDies()
	{
		Mission(3.1f);
		Soldier_Main s = Get<Soldier_Main>("Soldier");
		Until(() => s.transform.position.x > 100, 5);
		// Back near WP0 (100,170) after WP3 (100,180).
		Until(() => s.transform.position.z > 179.5f && s.transform.position.x < 102, 20);
		Until(() => s.transform.position.z < 172 && s.transform.position.x < 102, 12);
		Do("Player position 100,0,140");
		Until(() => Health.Health < 100, 8);
		Assert.Equal(Soldier_AI.Attack, s.AI_Target);
		Texture skin = s.Texture.Render1.material.mainTexture;
		// The soldier's death pays 50 (500 to 550), drops an AK and a ragdoll with the same skin,
		// and logs an achievement.
		Do("Hitbox ApplyDamage 100", "wait 0.1");
		Assert.Null(Obj("Soldier"));
		Assert.Equal(550, Virtual.Save.GarantedSave.Coins.Value);
		Assert.NotNull(Obj("DroppedAK(Clone)"));
		Assert.Equal(skin.name, Obj("Ragdoll(Clone)").GetComponentInChildren<RandomTex>().Render1.material.mainTexture.name);
		Assert.Contains("unlock achievement ACHIEVEMENT_ID_1", Log);
	}

	// Soldier cases: the view cone, the alert of allies, the random move, helicopter spawn points, a remote copy's shot.
	[Fact]
	public void SoldierSeesOnlyAheadAndAlertsAnAllyThirtyAway()
	{
		Mission(3.1f);
		Soldier_Main s = Get<Soldier_Main>("Soldier");
		// At 100,0,150 the player stays unseen for 8 s.
		Do("Player position 100,0,150", "wait 8");
		Assert.Equal(Soldier_AI.Patrul, s.AI_Target);
		// The soldier walks +x to WP1 (110,170); the ally faces +z, away from the player.
		GameObject ally = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Soldier"), new Vector3(110, 0, 200), Quaternion.identity);
		// From 135,0,170 the patrolling soldier sees the player, and the ally 30 away joins the
		// attack without seeing it.
		Do("Player position 135,0,170", "wait 4");
		Assert.Equal(Soldier_AI.Attack, s.AI_Target);
		Assert.Equal(Soldier_AI.Attack, ally.GetComponent<Soldier_Main>().AI_Target);
	}

	[Fact]
	public void SoldierTooCloseToFireMovesToTheGroundUnderItsCast()
	{
		Mission(3.1f);
		Soldier_Main s = Get<Soldier_Main>("Soldier");
		// On its head, too close to fire: the soldier moves to the ground under its cast (105,0,165).
		Do("Player position 100,2,170.3");
		// SetEnemy is called directly instead of waiting for the soldier to see the player.
		s.SetEnemy(Obj("Player").transform);
		Until(() => s.AI_Target == Soldier_AI.ChangePos, 5);
		Until(() => s.AI_Target != Soldier_AI.ChangePos, 5);
		Assert.True(Vector3.Distance(new Vector3(105, 0, 165), s.transform.position) < 2.5f);
	}

	[Fact]
	public void HelicopterWavesTakeTheSpawnPointsInTurn()
	{
		Mission(3.1f);
		HelicopterBack h = Get<HelicopterBack>("HelicopterMission");
		Transform second = new GameObject("Drop2").transform;
		second.position = new Vector3(150, 0, 100);
		// A second drop point is added at 150,0,100; the wave after 30.1 s lands a soldier exactly
		// on it.
		h.Soldiers = new[] { h.Soldiers[0], second };
		Do("HelicopterMission ActivateMission", "wait 30.1");
		Assert.Contains(UnityEngine.Object.FindObjectsOfType<Soldier_Main>(), x => x.transform.position == second.position);
	}

	[Fact]
	public void RemoteSoldiersShotPlaysWithoutASecondBullet()
	{
		HostRoom("Ann", "Soldier7");
		// A remote soldier's SpawnBullet rpc plays the shot sound but creates no bullet on this
		// side.
		Do("remote join Bob", "remote spawn Bob Soldier 0,0,30", "wait 0.5", "remote rpc Soldier(Clone) SpawnBullet 0,1.5,30 0,0,-1");
		Assert.True(Get<AudioSource>("Soldier(Clone)").isPlaying);
		Assert.Null(Obj("SoldierBullet(Clone)"));
	}

	[Fact]
	public void ZombieChasesBitesGivesUpAndDies()
	{
		Mission(3.1f);
		AIMain z = Get<AIMain>("Zombie");
		// Near the zombie at 45,0,100 it bites and chases (GoTo); after a move back to 100,0,100
		// it patrols again within 1.2 s.
		Do("Player position 45,0,100");
		Until(() => Health.Health < 100, 5);
		Assert.Equal(AIState.GoTo, z.AiState);
		Do("Player position 100,0,100", "wait 1.2");
		Assert.Equal(AIState.Patrol, z.AiState);
		// 50 on the torso kills the zombie, drops meat and makes the torso rigidbody
		// non-kinematic.
		Do("Torso ApplyDamage 50", "wait 0.1");
		Assert.NotNull(Obj("Meat(Clone)"));
		Assert.False(Obj("Torso").GetComponent<Rigidbody>().isKinematic);
	}

	[Fact]
	public void ZombieBodyHitBelowHealthLivesHeadShotKillsAndDropsHead()
	{
		Mission(3.1f);
		// 20 on the torso is below its health, but even 1 on the head kills and drops the head.
		Do("Torso ApplyDamage 20", "wait 0.1");
		Assert.Null(Obj("Meat(Clone)"));
		Do("Head ApplyDamage 1", "wait 0.1");
		Assert.NotNull(Obj("Meat(Clone)"));
		Assert.NotNull(Obj("ZombieHead(Clone)"));
		Assert.Null(Obj("HeadMesh"));
	}

	[Fact]
	public void ZombiePatrolWalksToEachWaypointInTurn()
	{
		Mission(3.1f);
		AIMain z = Get<AIMain>("Zombie");
		// The private wayPoints field is read by reflection; the zombie must come within 2 of
		// points 0, 1 and 0 again, with 25 s for each.
		Vector3[] wp = (Vector3[])typeof(AIMain).GetField("wayPoints", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(z);
		foreach (int i in new[] { 0, 1, 0 })
		{
			Until(() => Vector3.Distance(z.transform.position, wp[i]) < 2, 25);
		}
	}

	[Fact]
	public void TurretWakesNearFiresAndExplodes()
	{
		Mission(3.1f);
		TrutterControl tc = Get<TrutterControl>("Turret");
		// At 200,0,400 the turret fires nothing for 3.5 s; at 180,0,100 it hurts the player, and
		// two hits of 30 destroy it.
		Do("Player position 200,0,400", "wait 3.5");
		Assert.Null(Obj("SoldierBullet(Clone)"));
		Do("Player position 180,0,100");
		Until(() => Health.Health < 100, 5);
		Do("TurretModel ApplyDamage 30", "wait 0.1");
		Assert.False(tc.Death);
		Do("TurretModel ApplyDamage 30", "wait 0.1");
		Assert.True(tc.Death);
		Assert.Null(Obj("TurretModel"));
		Assert.NotNull(Obj("Explosion(Clone)"));
	}

	[Fact]
	public void ArmedSiteShowsTimerThenExplodesAndIsRemoved()
	{
		Mission(3.1f);
		BombController site = Get<BombController>("BombSite");
		// Item 6 buys armor 100 before the player stands at 100,0,60; both bombs start a 20 s
		// timer shown as 0:19.
		Do("Shop TryBuy 6", "Player position 100,0,60", "Bomb1 Armed true", "Bomb2 Armed true", "wait 0.1");
		Assert.Contains("0:19", Screen);
		Assert.True(Get<Weapons>("Player").Bomb.enabled);
		Assert.NotNull(Obj("Armed"));
		Do("wait 20");
		Assert.True(site.Explosed);
		Assert.NotNull(Obj("Explosion(Clone)"));
		// The blast takes all 100 armor and no health, removes the site model and the target, and
		// leaves smoke.
		Assert.Equal(new float[] { 100, 0 }, new[] { Health.Health, Health.Armor });
		Assert.Null(Obj("BombSiteModel"));
		Assert.Null(Obj("Target"));
		Assert.NotNull(Obj("Smoke"));
	}

	[Fact]
	public void OneBombOfTwoStartsNoTimerAndDisarmShowsUnarmed()
	{
		Mission(3.1f);
		BombMain b = Get<BombMain>("Bomb1");
		// One armed bomb only swaps its model to Bomb[1]; disarming swaps it back.
		Do("Bomb1 Armed true", "wait 0.1");
		Assert.True(b.Bomb[1].activeSelf);
		Assert.False(Get<BombController>("BombSite").StartExplosion);
		Assert.Null(Obj("Timer"));
		Do("Bomb1 Armed false", "wait 0.1");
		Assert.True(b.Bomb[0].activeSelf);
		Assert.False(b.Bomb[1].activeSelf);
	}

	[Fact]
	public void ShotBarrelExplodesDamagesAroundAndHides()
	{
		Mission(3.1f);
		Exploser ex = Get<Exploser>("Barrel");
		// The same shot as in the checkpoint test: the blast takes player health from 100 to 50
		// and disables the barrel's renderers.
		Do("Player position 100,0,108", "wait 1", "Player SetKey Mouse0", "Player SetKeyUp Mouse0", "wait 0.5");
		Assert.True(ex.Explosed);
		Assert.NotNull(Obj("Explosion(Clone)"));
		Assert.Equal(50, Health.Health);
		Assert.Null(Obj("BarrelModel"));
		Assert.False(ex.dr[0].enabled);
	}

	[Fact]
	public void BarrelNeedsItsHealthExplodesOnceAndSparesFarPlayer()
	{
		Mission(3.1f);
		Exploser ex = Get<Exploser>("Barrel");
		// 5 damage does not explode the barrel but 15 in all does, only one explosion appears, and
		// the far player keeps 100.
		Do("Barrel ApplyDamage 5", "wait 0.1");
		Assert.False(ex.Explosed);
		Do("Barrel ApplyDamage 5", "Barrel ApplyDamage 5", "wait 0.1");
		Assert.True(ex.Explosed);
		Assert.Null(Obj("Explosion(Clone)#1"));
		Assert.Equal(100, Health.Health);
	}

	[Fact]
	public void WeatherFollowsSavesSunShaftsWaterAndLevelKeys()
	{
		Mission(3.1f);
		Behaviour shafts = Get<UnityStandardAssets.ImageEffects.SunShafts>("PlayerCamera");
		Do("key R down", "key R up");
		Assert.InRange(Virtual.Weather.weatherForecaster, 1, 12);
		// The weather anchor follows the player; sun shafts stay off until start time 0.75, which
		// the checkpoint at z 85 saves.
		Do("Player position 85,0,100", "wait 0.1");
		Assert.Equal(Obj("Player").transform.position, Obj("WeatherPosition").transform.position);
		Assert.False(shafts.enabled);
		Do("UniStormSystemEditor startTime 0.75", "Player position 100,0,85", "wait 0.1");
		Assert.True(shafts.enabled);
		Assert.Equal(0.75f, Virtual.Save.Save.WeatherTime);
		// Key 0 returns to the menu and key 9 reloads Mission1.
		Do("key 0 down", "key 0 up", "wait 0.1");
		Assert.Equal("Menu", SceneManager.GetActiveScene().name);
		Do("key 9 down", "key 9 up", "wait 0.1");
		Assert.Equal("Mission1", SceneManager.GetActiveScene().name);
	}
}
