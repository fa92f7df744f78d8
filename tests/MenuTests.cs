/*
 * Checks the menu scene and the shop through text events: page changes, clothes and weapons chosen
 * from the shared dropdown, options, coin and real-money purchases, and the signed-out leaderboard
 * path. G holds bought items and coins, which survive DeleteSave and are written to Garanted.ks.
 * Virtual.Save.Save holds progress in Save.ks. The purchase tests count from a starting balance of
 * 500 coins.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
	static GarantedInfo G
	{
		get { return Virtual.Save.GarantedSave; }
	}

	/// <summary>
	/// Reads the option texts of the menu's dropdown as the last Show call filled them.
	/// </summary>
	static string[] Options()
	{
		return Get<MenuController>("Menu").DropDown.Dropdown.options.Select(o => o.text).ToArray();
	}

	[Fact]
	public void MainMenuChangesPagesOpensBoardsAndQuits()
	{
		MenuController mc = Get<MenuController>("Menu");
		// Each plain page switches Menu and keeps the ready player hidden; Customize shows it.
		foreach (string page in new[] { "Options", "Multiplayer", "Shop", "Menu" })
		{
			Do("Menu ChangeMenu " + page);
			Assert.Equal(page, mc.Menu.ToString());
			Assert.False(mc.PlayerReady.activeSelf);
		}
		Do("Menu ChangeMenu Customize");
		Assert.True(mc.PlayerReady.activeSelf);
		Do("Menu ChangeMenu Loading");
		Assert.True(mc.Loading.activeSelf);
		// Top and Achivement only log what they open; Exit raises the host's quit flag.
		Do("Menu ChangeMenu Top", "Menu ChangeMenu Achivement");
		Assert.Contains("Google Play: show leaderboard YOUR_LEADERBOARD_ID", Log);
		Assert.Contains("Google Play: show achievements", Log);
		Assert.False(Host.QuitRequested);
		Do("Menu ChangeMenu Exit");
		Assert.True(Host.QuitRequested);
	}

	[Fact]
	public void CustomizeChangesHairFaceClothAndWeapon()
	{
		// Items 4 and 3 buy Shirt2 and Helmet1; hair steps forward to Hair2 and face steps back to
		// Face2, stored in Cloths 0 and 1.
		Do("Shop TryBuy 4", "Shop TryBuy 3", "Menu ChangeMenu Customize", "Menu ChangeHair 1", "Menu ChangeFace -1");
		Assert.Equal("Hair2", G.Cloths[0]);
		Assert.Equal("Face2", G.Cloths[1]);
		// Slot 2 lists None and the bought shirts, with the worn Shirt1 at index 1; saving index 2
		// stores Shirt2 in Cloths 4 and swaps the models within 0.5 s.
		Do("Menu ShowDropDown 2");
		Assert.True(Obj("DropDown").activeSelf);
		Assert.Equal(new[] { "None", "Shirt1", "Shirt2" }, Options());
		Assert.Equal(1, Get<Dropdown>("DropDown").value);
		Do("Menu SaveChange 2", "wait 0.5");
		Assert.Equal("Shirt2", G.Cloths[4]);
		Assert.NotNull(Obj("Shirt2"));
		Assert.Null(Obj("Shirt1"));
		Do("Menu ShowWeaponDropDown 0");
		Assert.Equal(new[] { "AK", "Axe", "Flamethrower", "Grenade" }, Options());
		// Index 2 of weapon slot 0 is Flamethrower, shown as 100/200.
		Do("Menu SaveChange 2");
		Assert.Equal("Flamethrower", G.Weapons[0]);
		Assert.Equal("100/200", Get<Text>("WeaponSlot0Ammo").text);
	}

	[Fact]
	public void CustomizeSlotListsOnlyItsTypeAndNoneTakesClothOff()
	{
		Do("Shop TryBuy 4", "Shop TryBuy 3", "Menu ChangeMenu Customize", "Menu ShowDropDown 0");
		// Head slot 0 lists only None and Helmet1, with None selected; choosing Helmet1 removes
		// the hair model.
		Assert.Equal(new[] { "None", "Helmet1" }, Options());
		Assert.Equal(0, Get<Dropdown>("DropDown").value);
		Assert.NotNull(Obj(G.Cloths[0]));
		Do("Menu SaveChange 1", "wait 0.5");
		Assert.NotNull(Obj("Helmet1"));
		Assert.Null(Obj(G.Cloths[0]));
		Do("Menu ShowDropDown 0");
		Assert.Null(Obj("DropDown"));
		// None stores the word None and takes off the shirt but not the pants.
		Do("Menu ShowDropDown 2", "Menu SaveChange 0", "wait 0.5");
		Assert.Equal("None", G.Cloths[4]);
		Assert.Null(Obj("Shirt1"));
		Assert.NotNull(Obj("Pants1"));
	}

	[Fact]
	public void OptionsQualitySensetivityAndDeleteSave()
	{
		MenuController mc = Get<MenuController>("Menu");
		// The quality buttons turn the chosen one green and the rest white; sensitivity starts at
		// 1.5 and is written to PlayerPrefs.
		Assert.Equal(1.5f, mc.Sensetivity.value);
		Do("Menu ChangeMenu Options", "Menu ChangeQuality 0");
		Assert.Equal(Color.green, Get<Image>("QualityLow").color);
		Assert.Equal(Color.white, Get<Image>("QualityHigh").color);
		Do("Menu ChangeQuality 2");
		Assert.Equal(Color.white, Get<Image>("QualityLow").color);
		Assert.Equal(Color.green, Get<Image>("QualityHigh").color);
		Do("Menu ChangeSensetivity 3");
		Assert.Equal(3f, PlayerPrefs.GetFloat("Sensetivity"));
		Do("Shop TryBuy 3");
		Virtual.Save.Save.HasInfo = true;
		Virtual.Save.Save.curMission = 2;
		Do("SaveLoader SavePlayerInfo");
		Assert.True(File.Exists(Path.Combine(Data, "Save.ks")));
		// DeleteSave removes Save.ks and resets progress but keeps Garanted.ks and the bought
		// helmet.
		Do("Menu DeleteSave");
		Assert.False(File.Exists(Path.Combine(Data, "Save.ks")));
		Assert.False(Virtual.Save.Save.HasInfo);
		Assert.Equal(0, Virtual.Save.Save.curMission);
		Assert.Contains("Helmet1", G.ClothBuyed);
		Assert.Contains("Helmet1", File.ReadAllText(Path.Combine(Data, "Garanted.ks")));
		Do("Menu ChangeMenu Shop", "Shop SetCategory 1", "Shop SetCategory 3");
		Assert.Contains("AK ammo", Screen);
		Do("Menu ChangeMenu Customize", "wait 0.1");
		Assert.False(Get<Text>("WeaponSlot0Ammo").enabled);
		Do("Menu ChangeMenu Singleplayer", "wait 1");
		// The mission's Mobile keeps sensitivity in a private field, read here by reflection; the
		// restart reads 3 back from PlayerPrefs.
		Assert.Equal(3f, (float)typeof(Mobile).GetField("Sensetivity", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Get<Mobile>("Player")));
		Program.Start();
		Assert.Equal(3f, Get<MenuController>("Menu").Sensetivity.value);
	}

	[Fact]
	public void ShopListsAndBuysWithCoinsAndSaves()
	{
		Do("Menu ChangeMenu Shop", "Shop SetCategory 1");
		Assert.Contains("Pistol", Screen);
		Assert.DoesNotContain("Knife", Screen);
		Do("Shop SetCategory 3");
		Assert.Contains("AK ammo", Screen);
		Assert.Contains("90", Screen);
		// 2000 coins buy the first seven rows of category 0 for 920, leaving 1080. The weapons and
		// cloths join the bought lists, AK ammo reaches 120, and health 20 and armor are filled to
		// 100.
		G.Coins.Value = 2000;
		Virtual.Save.Save.Health = 20;
		Do("Shop SetCategory 0");
		for (int i = 0; i < 7; i++)
		{
			Do("ShopRow(Clone)#" + i + " TryBuy");
		}
		Assert.Contains("Pistol", G.WeaponBuyed);
		Assert.Contains("Knife", G.WeaponBuyed);
		Assert.Contains("Helmet1", G.ClothBuyed);
		Assert.Contains("Shirt2", G.ClothBuyed);
		Assert.Equal(120, Virtual.Save.Save.Weapons.First(w => w.Name == "AK").HasAmmo);
		Assert.Equal(100, Virtual.Save.Save.Health);
		Assert.Equal(100, Virtual.Save.Save.Armor);
		Assert.Equal(2000 - 920, G.Coins.Value);
		Assert.Contains("1080", Screen);
		string file = File.ReadAllText(Path.Combine(Data, "Garanted.ks"));
		Assert.Contains("Knife", file);
		Assert.Contains("1080", file);
		// The mission then shows 30 loaded over 120 held, and armor 100.
		Mission(3.1f);
		Assert.Equal("30/120", Get<Weapons>("Player").AmmoInfo.text);
		Assert.Equal(100, Get<MainHealth>("Player").Armor);
	}

	[Fact]
	public void ShopTakesCoinsOnlyWhenItBuys()
	{
		// Item 4 costs 80: at 79 nothing happens, at 80 the shirt is bought and 0 is left, and
		// once it is owned a buy at 500 charges nothing.
		G.Coins.Value = 79;
		Do("Shop TryBuy 4");
		Assert.DoesNotContain("Shirt2", G.ClothBuyed);
		Assert.Equal(79, G.Coins.Value);
		G.Coins.Value = 80;
		Do("Shop TryBuy 4");
		Assert.Contains("Shirt2", G.ClothBuyed);
		Assert.Equal(0, G.Coins.Value);
		G.Coins.Value = 500;
		Do("Shop TryBuy 4");
		Assert.Equal(500, G.Coins.Value);
	}

	// Billing answers unpaid; only a paid answer carrying a payload the game issued adds the pack, and only once.
	[Fact]
	public void RealMoneyNeedsAPaidAnswerWithTheIssuedPayload()
	{
		string payload = null;
		// The handler captures the payload the game issued with its purchase request.
		Action<BillingResult> capture = r => payload = r.purchase.developerPayload;
		AndroidInAppPurchaseManager.ActionProductPurchased += capture;
		try
		{
			Do("Shop TryBuy 8");
		}
		finally
		{
			AndroidInAppPurchaseManager.ActionProductPurchased -= capture;
		}
		// The unpaid answer (logged response 3) leaves the 500 coins unchanged.
		Assert.Contains("Purchased Responce: 3", Log);
		Assert.Equal(500, G.Coins.Value);
		Assert.NotNull(payload);
		// A field-like event's private backing field holds the game's handler, so the test can
		// raise billing answers itself.
		Action<BillingResult> raise = (Action<BillingResult>)typeof(AndroidInAppPurchaseManager).GetField("ActionProductPurchased", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		// All three answers share code 0 and the SKU; only the issued payload adds 1000 and saves
		// it, and a second use of that payload adds nothing.
		raise(new BillingResult(0, "forged", new GooglePurchaseTemplate { SKU = "coins_1000", developerPayload = "forged" }));
		Assert.Equal(500, G.Coins.Value);
		raise(new BillingResult(0, "paid", new GooglePurchaseTemplate { SKU = "coins_1000", developerPayload = payload }));
		Assert.Equal(1500, G.Coins.Value);
		Assert.Contains("1500", File.ReadAllText(Path.Combine(Data, "Garanted.ks")));
		raise(new BillingResult(0, "replayed", new GooglePurchaseTemplate { SKU = "coins_1000", developerPayload = payload }));
		Assert.Equal(1500, G.Coins.Value);
	}

	[Fact]
	public void SingleplayerShowsLoadingAndLoadsMission1()
	{
		GameObject loading = Get<MenuController>("Menu").Loading;
		Do("Menu ChangeMenu Singleplayer", "wait 0.5");
		Assert.True(loading.activeSelf);
		Assert.Equal("Mission1", SceneManager.GetActiveScene().name);
		Assert.NotNull(Obj("Player"));
	}

	[Fact]
	public void InGameShopFillsHeldWeaponsAndPlayer()
	{
		// In a mission, item 0 adds 30 to the held AK and items 5 and 6 fill health and armor, for
		// 290 coins in all.
		Mission(0.5f);
		MainHealth health = Get<MainHealth>("Player");
		WeaponClass ak = Get<Weapons>("Player").WeaponBase.First(w => w.Name == "AK");
		int ammo = ak.AmmoHas;
		health.Health = 30;
		health.Armor = 0;
		Do("Shop TryBuy 0", "Shop TryBuy 5", "Shop TryBuy 6");
		Assert.Equal(ammo + 30, ak.AmmoHas);
		Assert.Equal(100, health.Health);
		Assert.Equal(100, health.Armor);
		Assert.Equal(500 - 290, G.Coins.Value);
	}

	[Fact]
	public void GooglePlaySignedOut()
	{
		// Signed out, the game still submits score 1 after 3 s, logs the failure, keeps a
		// Player-plus-digits name and hides the profile panel.
		Do("wait 3", "Native ShowAllLeaderboard");
		Assert.Contains("Google Play: submit score 1 to leaderboard YOUR_LEADERBOARD_ID", Log);
		Assert.Contains("Google Play: sign-in failed", Log);
		Assert.Contains("Google Play: show leaderboards", Log);
		Assert.False(Virtual.Native.Authericated);
		Assert.Matches(new Regex("^Player[0-9]+$"), Virtual.NetworkManager.UsernameInput.text);
		Assert.Null(Obj("ProfileAll"));
		Assert.False(Get<ProfileControl>("Profile").All.activeSelf);
	}
}
