/*
 * Builds the main menu scene from code and holds the shop setup that the mission scene reuses.
 * Menu creates the native controller, the save holder with its starting data and the camera, then
 * fills a MenuController with the customization slots, options widgets and a shop, followed by the
 * multiplayer pages, the NetworkManager that works with them, and the profile panel. Every object
 * is made through the small builders in Scenes.cs. Parts of the loaded row and button templates
 * are found by name with Part, so those names must match the children of the templates.
 */
using UnityEngine;
using UnityEngine.UI;

// Build index 0: the main menu.
public static partial class Scenes
{
	/// <summary>
	/// Item builds one shop entry. Its sprite comes from Icon(key), so the sprite's name equals the
	/// key. addCoins stays 0 except on coin packs; for example, "1000 coins" costs 0.99 and sets
	/// AddCoins to 1000.
	/// </summary>
	static ItemInShop Item(string name, string key, Category cat, BuyItemType buy, float price, int addCoins = 0)
	{
		ItemInShop i = new ItemInShop();
		i.Name = name;
		i.Key = key;
		i.Category = cat;
		i.BuyType = buy;
		i.Price = price;
		i.AddCoins = addCoins;
		i.Icon = Icon(key);
		return i;
	}

	// One item of each category and buy type; first-aid kit and armor sit with the ammo (the in-game shop's page).
	public static ItemInShop[] ShopItems()
	{
		// A new array of ten new entries is built on each call, so each shop that MakeShop creates
		// gets its own item objects.
		return new ItemInShop[]
		{
			Item("AK ammo", "AKAmmo", Category.Ammo, BuyItemType.Coins, 50),
			Item("Pistol", "Pistol", Category.Weapon, BuyItemType.Coins, 300),
			Item("Knife", "Knife", Category.Melee, BuyItemType.Coins, 100),
			Item("Helmet", "Helmet1", Category.Cloth, BuyItemType.Coins, 150),
			Item("Shirt", "Shirt2", Category.Cloth, BuyItemType.Coins, 80),
			Item("First-aid kit", "Aptechka", Category.Ammo, BuyItemType.Coins, 40),
			Item("Armor", "Armor", Category.Ammo, BuyItemType.Coins, 200),
			Item("Pistol ammo", "PistolAmmo", Category.Ammo, BuyItemType.Coins, 20),
			Item("1000 coins", "coins_1000", Category.Coins, BuyItemType.Consumed, 0.99f, 1000),
			Item("Premium", "premium", Category.Coins, BuyItemType.NoConsumed, 4.99f, 5000),
		};
	}

	// A shop: its list holder, the row template (prefab "ShopRow") and the coins text.
	public static Shop MakeShop(bool inGame, Weapons weapons, MainHealth health)
	{
		// The menu passes (false, null, null), while the mission passes true with the player's
		// Weapons and MainHealth.
		Shop s = Add<Shop>("Shop");
		s.InGame = inGame;
		s.Weapon = weapons;
		s.Health = health;
		s.Items = ShopItems();
		s.WeaponInBase = WeaponData();
		s.ChildHere = UI<RectTransform>("ShopList", s.transform);
		s.Coins = Label("Coins", s.transform);
		// The row template is loaded through Resources. Its ShopBuy gets a back-reference to this
		// shop, and ItemShopReady records the template's parts. If "RowAmmoAll" is missing, Part
		// returns null and the .gameObject access throws NullReferenceException.
		GameObject row = Asset("ShopRow");
		s.ReadyBuyKey = row.GetComponent<ShopBuy>();
		s.ReadyBuyKey.Shop = s;
		ItemShopReady ready = new ItemShopReady();
		ready.All = row;
		ready.button = row.GetComponent<Button>();
		ready.Icon = Part<Image>(row, "RowIcon");
		ready.Name = Part<Text>(row, "RowName");
		ready.Price = Part<Text>(row, "RowPrice");
		ready.Coins = Part<Image>(row, "RowCoin");
		ready.Other = Part<Text>(row, "RowCurrency");
		ready.AmmoAll = Part<RectTransform>(row, "RowAmmoAll").gameObject;
		ready.AmmoHas = Part<Text>(row, "RowAmmo");
		s.ItemReady = ready;
		return s;
	}

	// The kept save: starting progress in Mission1 (full health, every weapon's ammo) and starting purchases.
	static SaveLoader Saver()
	{
		// These values are the defaults. When Save.ks or Garanted.ks exists, SaveLoader.Awake
		// reads the file in place of them, and a second SaveLoader made while one is kept destroys
		// itself.
		SaveLoader sl = Add<SaveLoader>("SaveLoader");
		sl.Save = new SaveInfo();
		sl.Save.SceneName = "Mission1";
		sl.Save.Health = 100;
		WeaponClass[] all = WeaponData();
		sl.Save.Weapons = new WeaponInfo[all.Length];
		for (int i = 0; i < all.Length; i++)
		{
			// There is one WeaponInfo per WeaponData entry, in the same order, holding its name,
			// AmmoIn and AmmoHas.
			sl.Save.Weapons[i] = new WeaponInfo(all[i].Name, all[i].AmmoIn, all[i].AmmoHas);
		}
		GarantedInfo g = new GarantedInfo();
		// There are eleven entries: hair, face, then one for each of the nine ClothChanger slots
		// that Menu builds. "None" leaves a slot empty.
		g.Cloths = new string[] { "Hair1", "Face1", "None", "None", "Shirt1", "None", "None", "None", "None", "Pants1", "Shoes1" };
		g.ClothBuyed = new string[] { "Shirt1", "Pants1", "Shoes1" };
		// Clone gives each field its own array, so editing the owned list leaves the equipped list
		// and Loadout unchanged.
		g.Weapons = (string[])Loadout.Clone();
		g.WeaponBuyed = (string[])Loadout.Clone();
		g.Coins.Value = 500;
		sl.GarantedSave = g;
		return sl;
	}

	public static NativeController Native()
	{
		return Add<NativeController>("Native");
	}

	/// <summary>
	/// Each slot sits 60 units below the previous one, so i = 3 gives anchored y = -180. The Image
	/// goes on the slot itself, and the ammo label is a child named name + "Ammo".
	/// </summary>
	static ClothChanger Changer(string name, Transform parent, ClothType type, int i)
	{
		ClothChanger c = new ClothChanger();
		c.position = UI<RectTransform>(name, parent);
		c.position.anchoredPosition3D = new Vector3(0, -60 * i, 0);
		c.Image = c.position.gameObject.AddComponent<Image>();
		c.ClothType = type;
		c.AmmoInfo = Label(name + "Ammo", c.position);
		return c;
	}

	static void Menu()
	{
		Native();
		Saver();
		GameObject camera = MainCamera("MenuCamera");
		Add<ReloadLvl>("Debug");

		MenuController mc = Add<MenuController>("Menu");
		mc.Menu = CurMainMenu.Menu;
		mc.animator = mc.gameObject.AddComponent<Animator>();
		mc.CameraPosition = camera.transform;
		// Go with no parent sets world positions: the menu view at (0, 1.5, -5) and the close face
		// view at (0, 1.7, -1).
		mc.CameraPositions = new Transform[] { Go("CameraMenu", null, 0, 1.5f, -5).transform, Go("CameraFace", null, 0, 1.7f, -1).transform };
		// Off hides the loading panel, so its two child images start hidden as well.
		mc.Loading = Off(UI("Loading", mc.transform));
		mc.LoadingState = UI<Image>("LoadingState", mc.Loading.transform);
		mc.LoadingImage = UI<Image>("LoadingImage", mc.Loading.transform);
		mc.Hairs = new string[] { "Hair1", "Hair2", "Hair3" };
		mc.Faces = new string[] { "Face1", "Face2" };

		Transform custom = UI("Customize", mc.transform).transform;
		mc.CurHair = Label("CurHair", custom);
		mc.CurFace = Label("CurFace", custom);
		mc.PlayerReady = Off(Go("PlayerReady"));
		mc.PlayerRotator = Go("PlayerRotator", mc.PlayerReady.transform).transform;
		mc.ClothSyncer = Clothes(mc.PlayerReady, mc.PlayerRotator, mc.PlayerReady.AddComponent<PhotonView>(), true);
		mc.Changer = new ClothChanger[9];
		// Slots 0 to 8 map to ClothType values 2 to 10, and each GameObject name uses the enum's
		// name.
		for (int i = 0; i < 9; i++)
		{
			mc.Changer[i] = Changer("Slot" + (ClothType)(i + 2), custom, (ClothType)(i + 2), i);
		}
		mc.WeaponsInBase = WeaponData();
		mc.WeaponChangers = new ClothChanger[Loadout.Length];
		// Weapon slots start again at i = 0 under the same parent, so WeaponSlot0 shares the
		// anchored position of the first cloth slot.
		for (int i = 0; i < Loadout.Length; i++)
		{
			mc.WeaponChangers[i] = Changer("WeaponSlot" + i, custom, ClothType.None, i);
		}
		Droper d = new Droper();
		d.gameObject = Off(UI("DropDown", custom));
		d.transform = d.gameObject.transform;
		d.rect = d.gameObject.GetComponent<RectTransform>();
		d.Dropdown = d.gameObject.AddComponent<Dropdown>();
		mc.DropDown = d;

		Transform options = UI("Options", mc.transform).transform;
		// The three images are ordered low, medium, high; Seted and Normal are the two colours
		// given to mark them.
		mc.qualitySettings = new Image[] { UI<Image>("QualityLow", options), UI<Image>("QualityMedium", options), UI<Image>("QualityHigh", options) };
		mc.Seted = Color.green;
		mc.Normal = Color.white;
		mc.Sensetivity = UI<Slider>("Sensetivity", options);
		// The sensitivity slider runs from 0.5 to 5.
		mc.Sensetivity.minValue = 0.5f;
		mc.Sensetivity.maxValue = 5;

		mc.shop = MakeShop(false, null, null);

		// Multiplayer pages
		MultiPlayer mp = Add<MultiPlayer>("MultiPlayer");
		Transform mt = mp.transform;
		// There is one page per MPMenu value 0 to 3, each named "Page" plus the enum name. Index 0
		// holds the server list, 1 the create form, 2 the connecting text and 3 the password
		// prompt.
		mp.Pages = new MPPage[4];
		for (int i = 0; i < 4; i++)
		{
			mp.Pages[i] = new MPPage();
			mp.Pages[i].MyMenu = (MPMenu)i;
			mp.Pages[i].Name = ((MPMenu)i).ToString();
			mp.Pages[i].All = UI("Page" + mp.Pages[i].Name, mt);
		}
		Transform list = mp.Pages[0].All.transform, create = mp.Pages[1].All.transform;
		mp.TryConnect = Label("TryConnectText", mp.Pages[2].All.transform);
		mp.TTryConnect = Tr(mp.gameObject, "Connecting", "Подключение");
		mp.wrongPassword = Label("WrongPassword", mp.Pages[3].All.transform, "Wrong password").gameObject;
		UI<InputField>("PasswordInput", mp.Pages[3].All.transform);
		mp.UsePassword = UI<Toggle>("UsePassword", create);
		// The password option starts unticked.
		mp.UsePassword.isOn = false;
		mp.PasswordField = UI<InputField>("ServerPasswordInput", create).gameObject;

		NetworkManager nm = Add<NetworkManager>("NetworkManager");
		nm.menu = mc;
		nm.MP = mp;
		nm.UsernameInput = UI<InputField>("UsernameInput", create);
		Map map = new Map();
		map.ShowName = "Desert";
		// The single map loads MapScene, the name that Register binds to Map.
		map.LoadName = MapScene;
		nm.Maps = new Map[] { map };
		nm.GameModes = new string[] { "FFA" };
		// The server button template is the shared source: the fields set by name and the text and
		// lock parts all come from it.
		GameObject button = Asset("ServerButton");
		Set(nm, "playerObject", Asset("Player"));
		Set(nm, "buttonPrefab", button);
		Set(nm, "Handle", button.GetComponent<ServerButtonHandler>());
		Set(nm, "buttonListHolder", UI("ServerListHolder", list).transform);
		nm.SName = Part<Text>(button, "ServerName");
		nm.HPlayer = Part<Text>(button, "ServerPlayers");
		nm.Map = Part<Text>(button, "ServerMap");
		nm.GameMode = Part<Text>(button, "ServerMode");
		nm.password = Part<Image>(button, "ServerLock");

		ProfileControl pf = Add<ProfileControl>("Profile");
		GameObject all = UI("ProfileAll", pf.transform);
		pf.All = all;
		pf.PlayerImg = UI<Image>("ProfileImage", all.transform);
		pf.Username = Label("ProfileName", all.transform);
	}
}
