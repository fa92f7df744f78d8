/*
 * Runs the third-person kit scene through text events. Kit loads the scene and walks the player
 * onto pickups along x, then each test presses keys, mouse buttons or slot clicks and checks the
 * inventory, the weapon controller, the HUD and the dummy's health. inv and wc are set only by
 * Kit, so every test calls it first.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The third-person kit scene, reached from the menu with the debug key 7 (ReloadLvl).
public class KitTests : GameTest
{
	TPSA_PlayerInventory inv;
	TPSA_WeaponController wc;

	/// <summary>
	/// Each pickup x moves the player there, and a 0.1 s wait lets it collect; the last weapon
	/// picked up ends selected, so Kit(5, 10, 25) leaves the sniper.
	/// </summary>
	void Kit(params int[] pickups)
	{
		Do("key 7 down", "key 7 up");
		inv = Get<TPSA_PlayerInventory>("KitPlayer");
		wc = Get<TPSA_WeaponController>("KitPlayer");
		foreach (int x in pickups)
		{
			Do("KitPlayer position " + x + ",0,0", "wait 0.1");
		}
		Do("KitPlayer position 0,0,0", "wait 0.1");
	}

	float Dummy
	{
		get { return Get<TPSA_PlayerController>("Dummy").Health; }
	}

	[Fact]
	public void InventoryOpensMovesAndDescribes()
	{
		Kit(5, 10, 15);
		Assert.Equal(18, inv.Items.Count);
		Assert.False(inv.LeftUpPanel.activeSelf);
		Do("key I down", "key I up");
		Assert.True(inv.LeftUpPanel.activeSelf);
		Assert.False(Get<TPSA_PlayerController>("KitPlayer").CanControll);
		Assert.Equal(new[] { "PistolAmmo", "Medkit" }, new[] { inv.Items[0].Name, inv.Items[1].Name });
		Do("Slot(Clone)#1 OnPointerEnter");
		Assert.Contains("Medkit (Item)", Screen);
		Assert.Equal("Medkit", Get<Text>("ItemName").text);
		// Clicking slot 0 then slot 1 swaps them, leaving the medkit at 0 and the 2 bullet boxes
		// at 1; moving that stack onto empty slot 5 carries its count.
		Do("Slot(Clone)#0 OnClick", "Slot(Clone)#1 OnClick");
		Assert.Equal("Medkit", inv.GetIInventorytemByPosition(0).Name);
		Assert.Equal(2, inv.GetIInventoryItemByType(TPSA_Object.Type.BulletBox, 1).Qtd);
		Assert.False(inv.IsMovingItem);
		Do("Slot(Clone)#1 OnClick", "Slot(Clone)#5 OnClick");
		Assert.False(inv.Items[5].Empty);
		Assert.True(inv.Items[1].Empty);
		Assert.Equal("2", inv.Items[5].ItemQtd.text);
		// Slot 18 lies past the 18 items, so this pair leaves the move pending and slot 6 empty.
		Do("Slot(Clone)#18 OnClick", "Slot(Clone)#6 OnClick");
		Assert.True(inv.IsMovingItem);
		Assert.True(inv.Items[6].Empty);
		Do("key I down", "key I up");
		Assert.True(Get<TPSA_PlayerController>("KitPlayer").CanControll);
		Assert.False(inv.LeftUpPanel.activeSelf);
	}

	[Fact]
	public void InventoryStacksUsesAndTracksWeapons()
	{
		// Kit(5) collects only the pistol, so medkits of 1 and 2 stack to 3 in slot 0, while the
		// same name as a BulletBox takes slot 1.
		Kit(5);
		inv.AddItem("Medkit", 10, TPSA_Object.Type.Item, "", 1, null);
		inv.AddItem("Medkit", 10, TPSA_Object.Type.Item, "", 2, null);
		inv.AddItem("Medkit", 10, TPSA_Object.Type.BulletBox, "", 1, null);
		Assert.Equal(3, inv.Items[0].Qtd);
		Assert.Equal("3", inv.Items[0].ItemQtd.text);
		Assert.Equal(inv.Items[1], inv.GetIInventoryItemByType(TPSA_Object.Type.BulletBox));
		inv.UseItem("Medkit", 10, TPSA_Object.Type.Item);
		Assert.False(inv.Items[0].Empty);
		inv.UseItem("Medkit", 10, TPSA_Object.Type.Item, 0);
		Assert.True(inv.Items[0].Empty);
		Assert.Null(inv.GetIInventoryItemByType(TPSA_Object.Type.Key));
		// Weapon 1 is already held, so the pistol stays at position 0 and no second weapon slot
		// fills.
		inv.AddWeapon(1, "again", null);
		Assert.Equal("Pistol", inv.GetIInventorytemByPosition(0, true).Name);
		Assert.True(inv.Weapons[1].Empty);
		inv.DropWeapon(1);
		Assert.True(inv.Weapons[0].Empty);
	}

	[Fact]
	public void WeaponsFireReloadSelectAndScope()
	{
		Kit(5, 10, 25);
		Assert.Equal("Sniper", wc.CurrentSelectedWeapon.Name);
		Do("key Q down", "key Q up");
		Assert.Equal("Pistol", wc.CurrentSelectedWeapon.Name);
		// One pistol shot takes bullets from 7 to 6 and the dummy from 100 to 90; the reload takes
		// one of the 2 boxes.
		Do("mouse 0 down", "wait 0.1", "mouse 0 up");
		Assert.Equal(90, Dummy);
		Assert.Equal(6, wc.CurrentSelectedWeapon.BulletsLeft);
		Assert.NotNull(Obj("BodyHit(Clone)"));
		Do("key R down", "key R up");
		Assert.Equal(7, wc.CurrentSelectedWeapon.BulletsLeft);
		Assert.Equal(1, inv.Items[0].Qtd);
		// Aiming zooms the field of view from 60 to 8; a second E leaves no weapon selected.
		Do("key E down", "key E up", "mouse 1 down", "wait 0.1");
		Assert.Equal(8, Get<Camera>("KitCamera").fieldOfView);
		Assert.True(wc.DrawCrosshair && wc.ActivateScope);
		Assert.Equal("Player", Obj("KitPlayer").tag);
		Do("mouse 1 up", "wait 0.1");
		Assert.Equal(60, Get<Camera>("KitCamera").fieldOfView);
		Do("key E down", "key E up");
		Assert.Null(wc.CurrentSelectedWeapon);
		Do("KitPlayer SelectWeapon 2");
		Assert.Equal("Sniper", wc.CurrentSelectedWeapon.Name);
		Assert.True(wc.GetWeaponById(2).WeaponGM.activeSelf);
		Assert.False(wc.GetWeaponById(1).WeaponGM.activeSelf);
	}

	[Fact]
	public void EmptyGunClicksAndNoBoxNoReload()
	{
		// No bullet box was collected, so the reload has nothing to refill the emptied magazine
		// from.
		Kit(5);
		wc.CurrentSelectedWeapon.BulletsLeft = 0;
		Do("mouse 0 down", "wait 0.1", "mouse 0 up", "key R down", "key R up");
		Assert.Equal(100, Dummy);
		Assert.Equal(0, wc.CurrentSelectedWeapon.BulletsLeft);
	}

	[Fact]
	public void HudShowsBulletsWeaponHealthAndPickup()
	{
		Kit(5);
		// Bullets read as magazine / reserve; health 50 of 100 fills the circle to 0.5.
		Assert.Contains("7 / 0", Screen);
		Assert.Contains("Pistol", Screen);
		Assert.Equal("Pistol", Get<RawImage>("WeaponIcon").texture.name);
		Assert.Equal("Bullets7", Get<RawImage>("BulletIcons").texture.name);
		Do("KitPlayer Health 50", "wait 0.1");
		Assert.Equal(0.5f, Get<Image>("HealthCircle").fillAmount);
		Do("wait 2");
		Assert.DoesNotContain("Pistol", Screen);
		Assert.False(Get<TPSA_PlayerGUI>("KitHUD").PickupMessage.gameObject.activeSelf);
		Do("KitPlayer position 40,0,0", "wait 0.1");
		Assert.False(Get<Text>("Bullets").enabled);
	}

	[Fact]
	public void KeysMeleeAndProjectiles()
	{
		Kit(20, 30, 35, 40);
		TPSA_KeyConfig key = Get<TPSA_PlayerKeysController>("KitPlayer").Keys[0];
		Assert.True(key.HasKey);
		Assert.Equal(1, key.Quantity);
		// Within reach at z 6 a press takes 30; weapon 3's projectile takes the other 70, pushes
		// the crate along +x and spares the player.
		Do("KitPlayer position 0,0,6", "mouse 0 down", "wait 0.1", "mouse 0 up", "wait 0.3");
		Assert.Equal(70, Dummy);
		Do("KitPlayer position 0,0,0", "KitPlayer SelectWeapon 3", "mouse 0 down", "wait 0.1", "mouse 0 up", "wait 1");
		Assert.Equal(0, Dummy);
		Assert.NotNull(Obj("Explosion(Clone)"));
		Assert.True(Get<Rigidbody>("Crate").velocity.x > 0);
		Assert.Equal(100, Get<TPSA_PlayerController>("KitPlayer").Health);
	}

	[Fact]
	public void GrenadeFollowsTheAimedTrajectory()
	{
		Kit(35);
		// Aim, throw, then wait 2 s: the grenade has taken 60 and is gone.
		Do("mouse 1 down", "wait 0.1", "mouse 0 down", "wait 0.1", "mouse 0 up", "mouse 1 up", "wait 2");
		Assert.Equal(40, Dummy);
		Assert.Null(Obj("KitGrenade(Clone)"));
		Assert.Equal(2, wc.CurrentSelectedWeapon.BulletsLeft);
	}
}
