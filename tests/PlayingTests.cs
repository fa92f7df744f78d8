/*
 * Checks single-player play on mission 8 through scripted input and timed waits. Mission(8) loads
 * the level, and Do sends key, axis, touch and wait commands to the player. The asserts read the
 * player's Controller, Weapons and MainHealth, plus the level's barrel, turret and soldier. W
 * fetches the player's Weapons again on each use. Drop places an ammo item beside the player's
 * start at (100, 0, 100), and Throw fires once and waits for the result. PickupInRoomReducesItem
 * runs the shared pickup check on a hosted room's player.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PlayingTests : GameTest
{
	Weapons W
	{
		// It is looked up on each use, so after a restart it finds the new player; tests that read
		// it often keep a copy in w.
		get { return Get<Weapons>("Player"); }
	}

	ItemInfer Drop(float x, string name)
	{
		// Every item comes from the DroppedAK asset at z 100. With the player at x 100, x 101 puts
		// it 1 m away and x 102.5 puts it 2.5 m away.
		ItemInfer item = ((GameObject)Object.Instantiate(Scenes.Asset("DroppedAK"), new Vector3(x, 0, 100), Quaternion.identity)).GetComponent<ItemInfer>();
		// The name, not the asset, sets which weapon the ammo is for.
		item.Name = name;
		return item;
	}

	void Throw()
	{
		// One click, then 1.5 seconds for the throw to land and resolve.
		Do("Player SetKeyDown Mouse0", "wait 1.5");
	}

	[Fact]
	public void WalkRunStrafeCrouch()
	{
		Mission(8);
		Transform p = Obj("Player").transform;
		Controller c = Get<Controller>("Player");
		Do("axis Vertical 1", "wait 1", "axis Vertical 0");
		// One second of walking covers 3.5 to 4.5 m on z, and one second of sprint must add 6.5 to
		// 7.5 m more.
		float walk = p.position.z - 100;
		Do("Player SetKey LeftShift", "wait 1", "Player SetKeyUp LeftShift");
		Assert.InRange(walk, 3.5f, 4.5f);
		Assert.InRange(p.position.z - 100 - walk, 6.5f, 7.5f);
		Do("axis Horizontal -1", "wait 1", "axis Horizontal 0");
		// One second of strafing left moves x from 100 to about 96.
		Assert.InRange(p.position.x, 95.5f, 96.5f);
		Do("Player SetKeyDown C", "wait 0.5");
		Assert.Equal(ControllerSpeedState.Crouch, c.State);
		Assert.Equal(c.Speed.CrouchSpeed, c.Speed.curSpeed);
		// The camera sits lower while crouched, below 1.2, and back above 1.4 when standing.
		Assert.True(Obj("PlayerCamera").transform.localPosition.y < 1.2f);
		Do("Player SetKeyDown C", "wait 0.5");
		Assert.Equal(ControllerSpeedState.Stand, c.State);
		Assert.True(Obj("PlayerCamera").transform.localPosition.y > 1.4f);
		float ground = p.position.y;
		Do("Player SetKeyDown Space", "wait 0.3");
		Assert.True(p.position.y > ground + 0.5f);
		Do("wait 1");
		// After the jump rises at least 0.5 m, the player lands back at the same height, to 2
		// decimal places.
		Assert.Equal(ground, p.position.y, 2);
	}

	// Touch look: a drag on the right half turns the player, only while the HUD (Game) is up.
	[Fact]
	public void TouchLookOnRightHalfOnlyInGame()
	{
		Mission(8);
		Transform p = Obj("Player").transform;
		// Switches to the Android runtime so touch input is read.
		Do("Player Runtime Android");
		// A 50-pixel drag starting at x 1000, on the right half, turns the player by 40 to 50
		// degrees.
		Do("touch 1000,300 50,0", "wait 0.2");
		float yaw = p.eulerAngles.y;
		Assert.InRange(yaw, 40, 50);
		Do("GameController ChangeMenu GameMode", "wait 0.2");
		Assert.Equal(yaw, p.eulerAngles.y);
		// A drag at x 300, on the left half, does not turn the player even after the HUD is back;
		// "touch" with no arguments then ends the touch.
		Do("touch 300,300 50,0", "GameController ChangeMenu Game", "wait 0.2");
		Assert.Equal(yaw, p.eulerAngles.y);
		Do("touch");
	}

	[Fact]
	public void WeaponSwitchStepsThroughLoadout()
	{
		Mission(8);
		Weapons w = W;
		// The AK plays Down first, and the Axe takes over with Up only after the one-second swap.
		Do("Player SetKeyDown Alpha1", "wait 0.2");
		Assert.True(w.UpDown.IsPlaying("Down"));
		Assert.Equal("AK", w.CurWeaponBase.Name);
		Do("wait 1");
		Assert.Equal("Axe", w.curWeapon);
		Assert.True(w.UpDown.IsPlaying("Up"));
		Assert.Equal("Axe", w.WeaponImage.sprite.name);
		Assert.True(w.GetWeapon("Axe").AllFirst.activeSelf);
		Assert.False(w.GetWeapon("AK").AllFirst.activeSelf);
		Assert.True(w.Character.GetBool("Axe") && !w.Character.GetBool("Weapon"));
		Assert.False(w.AmmoInfo.enabled);
		// Alpha0 steps backwards, from Axe to AK, then from AK to Grenade at the end of the
		// loadout.
		Do("Player SetKeyDown Alpha0", "wait 1", "Player SetKeyDown Alpha0", "wait 1");
		Assert.Equal("Grenade", w.curWeapon);
		Assert.True(w.Character.GetBool("Grenade") && !w.Character.GetBool("Axe"));
		Assert.True(w.AmmoInfo.enabled);
		// The grenade count shows as a plain number, with no reserve part.
		Assert.Equal("3", w.AmmoInfo.text);
	}

	// A second press during the lower/raise is ignored; the last weapon wraps to the first.
	[Fact]
	public void PressDuringSwapIgnoredAndWraps()
	{
		Mission(8);
		Weapons w = W;
		// The second press falls inside the swap, so only one step is taken, from AK to Grenade.
		Do("Player SetKeyDown Alpha0", "Player SetKeyDown Alpha0", "wait 1");
		Assert.Equal("Grenade", w.curWeapon);
		Do("Player SetKeyDown Alpha1", "wait 1");
		Assert.Equal("AK", w.curWeapon);
	}

	[Fact]
	public void GunQueueFireEmptyClickReloadAndHit()
	{
		Mission(8);
		Weapons w = W;
		WeaponClass ak = w.GetWeapon("AK");
		Gun gun = ak.AllFirst.GetComponent<Gun>();
		// Half a second of fire takes the 30-round magazine down to 20 to 28 rounds and leaves the
		// 90-round reserve untouched.
		Do("Player SetKey Mouse0", "wait 0.5", "Player SetKeyUp Mouse0", "wait 0.5");
		Assert.InRange(ak.AmmoIn, 20, 28);
		Assert.Equal(90, ak.AmmoHas);
		Assert.Equal(ak.AmmoIn + "/90", w.AmmoInfo.text);
		Assert.True(Get<Exploser>("Barrel").Explosed);
		Assert.True(w.Hited.enabled);
		// Six seconds of fire empties the magazine, and the gun stays empty until R is pressed.
		Do("Player SetKey Mouse0", "wait 6", "Player SetKeyUp Mouse0", "wait 1");
		Assert.Equal(0, ak.AmmoIn);
		Assert.False(gun.Source.isPlaying);
		Do("Player SetKeyDown Mouse0");
		// A click on an empty magazine plays the gun's sound.
		Assert.True(gun.Source.isPlaying);
		// The reload moves 30 rounds, so 90 in reserve becomes 60.
		Do("Player SetKeyDown R", "wait 2.5");
		Assert.Equal(30, ak.AmmoIn);
		Assert.Equal(60, ak.AmmoHas);
		Assert.Equal("30/60", w.AmmoInfo.text);
		// Turning to face +x and firing puts sparks where the shots land.
		Do("Player rotation 0,90,0", "Player SetKey Mouse0", "wait 0.3", "Player SetKeyUp Mouse0");
		Assert.NotNull(Obj("Sparks(Clone)"));
	}

	// Too little for a full magazine: all of it goes in, the reserve is emptied.
	[Fact]
	public void ReloadWithShortReserveTakesAll()
	{
		Mission(8);
		WeaponClass ak = W.GetWeapon("AK");
		ak.AmmoIn = 5;
		ak.AmmoHas = 20;
		Do("Player SetKeyDown R", "wait 2.5");
		// Only 20 rounds are left for a 25-round gap, so the magazine gets 5 + 20 = 25 and the
		// reserve drops to 0.
		Assert.Equal(25, ak.AmmoIn);
		Assert.Equal(0, ak.AmmoHas);
	}

	[Fact]
	public void AxeSwingDamagesTurret()
	{
		Mission(8);
		TrutterControl turret = Get<TrutterControl>("Turret");
		// One press from AK selects the Axe, and the player is placed right beside the turret,
		// facing it along +x.
		Do("Player SetKeyDown Alpha1", "wait 1", "Player position 198.5,0,100", "Player rotation 0,90,0");
		Do("Player SetKey Mouse0", "wait 0.5", "Player SetKeyUp Mouse0", "wait 0.5");
		Assert.Equal(20, turret.Health);
		Assert.NotNull(Obj("HitDust(Clone)"));
		// The swing leaves the player's own health untouched.
		Assert.Equal(100, Get<MainHealth>("Player").Health);
	}

	[Fact]
	public void FlamethrowerBurnsSoldierAndUsesFuel()
	{
		Mission(8);
		Soldier_Main s = Get<Soldier_Main>("Soldier");
		WeaponClass f = W.GetWeapon("Flamethrower");
		// Two presses step from AK to Axe and then to the Flamethrower.
		Do("Player position 109,0,166", "Player SetKeyDown Alpha1", "wait 1", "Player SetKeyDown Alpha1", "wait 1", "Player SetKey Mouse0");
		// Polls in 0.02 s steps, up to 60 times, until the first fuel is used, so the later waits
		// count from the first tick.
		for (int i = 0; i < 60 && f.AmmoIn == 100; i++)
		{
			Do("wait 0.02");
		}
		Do("Player SetKeyUp Mouse0", "wait 2");
		// The first tick uses one unit of fuel, taking 100 to 99, with 200 in reserve.
		Assert.Equal(99, f.AmmoIn);
		Assert.Equal("99/200", W.AmmoInfo.text);
		Assert.InRange(s.Health, 40, 50);
		Assert.True(s.FireObject.activeSelf);
		// Once a second while held: two more seconds, two more ticks.
		Do("Player SetKey Mouse0", "wait 2.5", "Player SetKeyUp Mouse0");
		Assert.Equal(97, f.AmmoIn);
	}

	// The flame's damage per once-a-second tick is its DMG (50): the turret (60) is left at 10.
	[Fact]
	public void FlamethrowerTickDealsFullDamage()
	{
		Mission(8);
		TrutterControl turret = Get<TrutterControl>("Turret");
		Do("Player SetKeyDown Alpha1", "wait 1", "Player SetKeyDown Alpha1", "wait 1", "Player position 197,0,100", "Player rotation 0,90,0", "Player SetKey Mouse0", "wait 1", "Player SetKeyUp Mouse0");
		// One second of holding gives one tick of 50, so the turret goes from 60 to 10.
		Assert.Equal(10, turret.Health);
	}

	[Fact]
	public void GrenadeExplodesOnContactDamagesInRadius()
	{
		Mission(8);
		Do("Player SetKeyDown Alpha0", "wait 1", "Player SetKeyDown Mouse0", "wait 0.3");
		// Throwing takes the grenades from 3 to 2.
		Assert.Equal(2, W.GetWeapon("Grenade").AmmoHas);
		Assert.NotNull(Obj("ThrownGrenade(Clone)"));
		Do("wait 1");
		Assert.Null(Obj("ThrownGrenade(Clone)"));
		Assert.NotNull(Obj("Explosion(Clone)"));
		// The player stands inside the blast radius and takes 50 from their own grenade.
		Assert.Equal(50, Get<MainHealth>("Player").Health);
		Assert.True(Get<Exploser>("Barrel").Explosed);
	}

	// A grenade's damage to a player is its DMG.
	[Fact]
	public void GrenadeDamagesPlayerByItsDMG()
	{
		// DMG is set on the asset before the mission loads, so the thrown copy uses 20, and 100 −
		// 20 leaves 80.
		Scenes.Asset("ThrownGrenade").GetComponent<GrenadeExploser>().DMG = 20;
		Mission(8);
		Do("Player SetKeyDown Alpha0", "wait 1");
		Throw();
		Assert.Equal(80, Get<MainHealth>("Player").Health);
	}

	// The AK's reserve (105 of 120) takes what fits from a dropped 30-round item, which keeps the rest.
	void PickupTakesWhatFits(Weapons weapons)
	{
		WeaponClass ak = weapons.GetWeapon("AK");
		ak.AmmoHas = 105;
		ItemInfer item = Drop(101, "AK");
		Do("wait 3.1");
		// 105 + 15 reaches the 120 cap, so 15 of the item's 30 stay on it.
		Assert.Equal(120, ak.AmmoHas);
		Assert.Equal(15, item.Ammo);
	}

	[Fact]
	public void AmmoPickupTakesWhatFits()
	{
		Mission(8);
		PickupTakesWhatFits(W);
	}

	// A small item is emptied; one too far (over 2 m) or of a weapon not held is left alone.
	[Fact]
	public void PickupEmptiesSmallItemSkipsFarAndUnheld()
	{
		Mission(8);
		WeaponClass ak = W.GetWeapon("AK");
		ak.AmmoHas = 60;
		ItemInfer near = Drop(101, "AK");
		ItemInfer far = Drop(102.5f, "AK");
		ItemInfer pistol = Drop(99, "Pistol");
		Do("wait 3.1");
		// The near item's 30 rounds take the reserve from 60 to 90. The far item, 2.5 m away, and
		// the Pistol item both keep their 30, and the Pistol reserve stays at 36.
		Assert.Equal(90, ak.AmmoHas);
		Assert.Equal(0, near.Ammo);
		Assert.Equal(30, far.Ammo);
		Assert.Equal(30, pistol.Ammo);
		Assert.Equal(36, W.GetWeapon("Pistol").AmmoHas);
	}

	// In a room the item is reduced here too, so it cannot fill the reserve again.
	[Fact]
	public void PickupInRoomReducesItem()
	{
		HostRoom("Ann", "R21");
		// Moves the hosted player to the single-player start, so the item at x 101 is 1 m away as
		// in the shared check.
		Do("Player(Clone) position 100,0,100");
		PickupTakesWhatFits(Get<Weapons>("Player(Clone)"));
	}

	// Added ammo fills the magazine up to its size (30), the rest goes to the reserve.
	[Fact]
	public void AddWeaponAmmoFillsMagazineThenReserve()
	{
		Mission(8);
		WeaponClass ak = W.GetWeapon("AK");
		ak.AmmoIn = 10;
		ak.AmmoHas = 0;
		W.AddWeaponAmmo(5, "AK");
		// 10 + 5 makes 15 in the magazine. Then 15 of the next 30 fill the magazine to 30, and the
		// other 15 go to the reserve.
		Assert.Equal((15, 0), (ak.AmmoIn, ak.AmmoHas));
		W.AddWeaponAmmo(30, "AK");
		Assert.Equal((30, 15), (ak.AmmoIn, ak.AmmoHas));
	}

	[Fact]
	public void ArmorFirstThenHealthThenDeath()
	{
		Mission(8);
		MainHealth h = Get<MainHealth>("Player");
		Do("Player Armor 30", "Player SetKeyDown Alpha0", "wait 1");
		Throw();
		Assert.Equal(0, h.Armor);
		// The grenade's 50 damage first uses up the 30 armor, and the remaining 20 take health to
		// 80.
		Assert.Equal(80, h.Health);
		Do("Player Health 40");
		Throw();
		// With health at 40, the next 50 kills the player and leaves a DeadPlayer body.
		Assert.Null(Obj("Player"));
		Assert.NotNull(Obj("DeadPlayer(Clone)"));
	}

	[Fact]
	public void HudTimerShowsMinutesSeconds()
	{
		Mission(8);
		Weapons w = W;
		Do("Player ReadyTimer 125.5");
		// 125.5 seconds is 2 minutes 5 seconds, and the screen shows "2:5" with no zero padding.
		Assert.Contains("2:5", Screen);
		Assert.False(w.Bomb.enabled);
		Do("Player ReadyExplosion 3");
		Assert.Contains("0:2", Screen);
		// Starting the explosion countdown shows the bomb icon, and the whole timer hides once it
		// runs out.
		Assert.True(w.Bomb.enabled);
		Do("wait 3");
		Assert.False(w.TimerAll.activeSelf);
	}

	[Fact]
	public void InGameMenuPagesRestartAndMainMenu()
	{
		Mission(8);
		GameController gc = Get<GameController>("GameController");
		Do("GameController ChangeMenu GameMode");
		Assert.Equal(GameMenu.GameMode, gc.curMenu);
		// Menus is indexed by the GameMenu value.
		Assert.True(gc.Menus[(int)GameMenu.GameMode].activeSelf);
		Do("GameController ChangeMenu Game");
		Assert.False(gc.Menus[(int)GameMenu.GameMode].activeSelf);
		GameObject old = Obj("Player");
		// The player walks off the start before the restart, so being back at (100, 0, 100) shows
		// that a new player spawned.
		Do("axis Vertical 1", "wait 1", "axis Vertical 0", "GameController ChangeMenu Restart", "wait 0.1");
		Assert.Equal("Mission1", SceneManager.GetActiveScene().name);
		Assert.NotSame(old, Obj("Player"));
		Assert.Equal(new Vector3(100, 0, 100), Obj("Player").transform.position);
		Do("GameController ChangeMenu MainMenu", "wait 0.1");
		Assert.Equal("Menu", SceneManager.GetActiveScene().name);
		Assert.NotNull(Obj("Menu"));
	}
}
