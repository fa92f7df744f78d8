/*
 * Lists ItemInShop entries by category as spawned UI rows and grants items bought with in-game
 * coins or through Android in-app purchases. Awake registers the item keys with the purchase
 * manager only while the NativeController flag AllProductsAdded is unset. It then subscribes to
 * purchase and billing events and loads the store; a successful billing setup chains into
 * retrieving product details. Both kinds of purchase end in AddItem, which applies the effect to
 * save data, or to the live Weapons and MainHealth when InGame is set. AddItem then deducts coins,
 * saves and rebuilds the list. The static shop field lets the static billing callbacks reach the
 * instance.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class Shop : MonoBehaviour
{
    public ItemInShop[] Items;
    /// <summary>
    /// Category currently shown; AddItem rebuilds the list with it after each purchase.
    /// </summary>
    Category curCategory;
    public RectTransform ChildHere;
    /// <summary>
    /// Rows spawned by the last SetCategory call, destroyed before the next rebuild.
    /// </summary>
    List<ReadyItem> ReadyItems = new List<ReadyItem>(0);
    public ItemShopReady ItemReady;
    Vector2 listSize;
    NativeController Native;
    public ShopBuy ReadyBuyKey;
    SaveLoader Save;
    /// <summary>
    /// Set by the most recent Awake; OnProcessingPurchasedProduct routes granted items through it.
    /// </summary>
    public static Shop shop;
    /// <summary>
    /// Chooses between menu mode (save data, WeaponInBase, wide row spacing) and in-game mode (live
    /// Weapons and MainHealth, compact rows).
    /// </summary>
    public bool InGame;
    public Text Coins;

    public WeaponClass[] WeaponInBase;

    public Weapons Weapon;

    public MainHealth Health;

    private void Awake()
    {
        shop = this;
        Save = FindObjectOfType<SaveLoader>();
        NoSecurity.Init();
        Native = FindObjectOfType<NativeController>();
        // Registration runs only once; the flag on NativeController stays set for any later Shop
        // that awakes.
        if (!Native.AllProductsAdded)
        {
            for (int i = 0; i < Items.Length; i++)
            {
                ItemInShop Item = Items[i];
                ReadyBuyKey.id = i;
                SA_Singleton<AndroidInAppPurchaseManager>.Instance.AddProduct(Item.Key);
            }
            Native.AllProductsAdded = true;
        }
        // The handlers are static. OnBillingConnected unsubscribes itself after its first result,
        // while OnProductPurchased stays subscribed.
        AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
        AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;
        SA_Singleton<AndroidInAppPurchaseManager>.Instance.LoadStore(AndroidNativeSettings.Instance.base64EncodedPublicKey);
    }
    /// <summary>
    /// The menu shop opens on All, the in-game shop on Ammo.
    /// </summary>
    private void Start()
    {
        if (!InGame)
        {
            SetCategory((int)Category.All);
        }
        else
        {
            SetCategory((int)Category.Ammo);
        }
    }
    /// <summary>
    /// Unsubscribes itself, so it handles one retrieval only, and just logs the loaded products.
    /// </summary>
    private static void OnRetrieveProductsFinised(BillingResult result)
    {
        AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetrieveProductsFinised;

        if (result.isSuccess)
        {
            //getting list of loaded producs
            Debug.Log("Loaded products names");
            foreach (GoogleProductTemplate p in SA_Singleton<AndroidInAppPurchaseManager>.Instance.inventory.products)
            {
                Debug.Log(p.title);
                Debug.Log(p.originalJson);
            }

        }

        //logging response
        Debug.Log("Connection Responce: " + result.response.ToString() + " " + result.message);
    }
    /// <summary>
    /// On a successful setup, requests product details and subscribes the handler that logs them.
    /// </summary>
    private static void OnBillingConnected(BillingResult result)
    {
        AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;

        //checking if billing is available.
        if (result.isSuccess)
        {
            //Store connection is Successful. Next we loading product and customer purchasing details
            SA_Singleton<AndroidInAppPurchaseManager>.Instance.retrieveProducDetails();

            AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveProductsFinised;

        }
        //logging response
        Debug.Log("Connection Responce: " + result.response.ToString() + " " + result.message);
    }
    private static void OnProductPurchased(BillingResult result)
    {
        if (result.isSuccess && NoSecurity.CheckKey(result.purchase.developerPayload))
        {
            OnProcessingPurchasedProduct(result.purchase);
        }

        //logging response
        Debug.Log("Purchased Responce: " + result.response.ToString() + " " + result.message);
    }
    private static void OnProcessingPurchasedProduct(GooglePurchaseTemplate purchase)
    {
        shop.AddItem(purchase.SKU);
    }

    /// <summary>
    /// Finds the live weapon by name in Weapon.WeaponBase, or null.
    /// </summary>
    WeaponClass GetInGameWeaponClass(string Key)
    {
        foreach (WeaponClass Item in Weapon.WeaponBase)
        {
            if (Item.Name == Key)
            {
                return Item;
            }
        }
        return null;
    }
    /// <summary>
    /// Finds the saved weapon entry by name, or null.
    /// </summary>
    WeaponInfo GetSaveWeaponInfo(string Key)
    {
        foreach (WeaponInfo Item in Save.Save.Weapons)
        {
            if (Item.Name == Key)
            {
                return Item;
            }
        }
        return null;
    }
    /// <summary>
    /// Applies a bought item by key; Key must exist in Items, since FindItem returns null
    /// otherwise. For coin items, Add records whether anything changed, so a duplicate cloth or
    /// weapon costs nothing. Store items only credit their AddCoins.
    /// </summary>
    public void AddItem(string Key)
    {
        ItemInShop Item = FindItem(Key);
        if (Item.BuyType == BuyItemType.Coins)
        {
            bool Add = false;

            // Aptechka and Armor are matched by key before the category switch and refill health
            // or armor to 100, in the save in the menu or on MainHealth in game.
            if (Item.Key == "Aptechka")
            {
                if (!InGame)
                {
                    Save.Save.Health = 100;
                }
                else
                {
                    Health.Health = 100;
                }
                Add = true;
                SetCategory((int)curCategory);
            }
            else if (Item.Key == "Armor")
            {
                if (!InGame)
                {
                    Save.Save.Armor = 100;
                }
                else
                {
                    Health.Armor = 100;
                }
                Add = true;
                SetCategory((int)curCategory);
            }
            else {
                switch (Item.Category)
                {
                    case Category.Cloth:
                        // ClothBuyed is an array, so it is copied to a list to check and append,
                        // then stored back.
                        List<string> InList = new List<string>(Save.GarantedSave.ClothBuyed);
                        if (!InList.Contains(Item.Key))
                        {
                            InList.Add(Item.Key);
                            Save.GarantedSave.ClothBuyed = InList.ToArray();
                            Add = true;
                        }
                        break;
                    // Finds the weapon whose AmmoName equals the item key, then adds its MaxAmmo
                    // to each entry with that weapon's name, e.g. MaxAmmo 30 on HasAmmo 10 gives
                    // 40. The entries are in the save's Weapons in the menu, or in
                    // Weapon.WeaponBase in game. With no matching entry, Add stays false and no
                    // coins are taken.
                    case Category.Ammo:
                        if (!InGame)
                        {
                            if (Save.Save != null && Save.Save.Weapons != null && Save.Save.Weapons.Length > 0)
                            {
                                WeaponClass curClass = GetWeaponBaseByAmmo(Item.Key);
                                foreach (WeaponInfo Info in Save.Save.Weapons)
                                {
                                    if (Info.Name == curClass.Name)
                                    {
                                        Info.HasAmmo += curClass.MaxAmmo;
                                        Add = true;
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (Weapon.WeaponBase.Length > 0)
                            {
                                WeaponClass curClass = GetWeaponBaseByAmmo(Item.Key);
                                foreach (WeaponClass w in Weapon.WeaponBase)
                                {
                                    if (w.Name == curClass.Name)
                                    {
                                        w.AmmoHas += curClass.MaxAmmo;
                                        Add = true;
                                    }
                                }
                            }
                        }
                        break;
                    // Weapons and melee items both join WeaponBuyed; AddNewWeapon returns false
                    // for a duplicate.
                    case Category.Weapon:
                        Add = AddNewWeapon(Item.Key);
                        break;
                    case Category.Melee:
                        Add = AddNewWeapon(Item.Key);
                        break;
                }
            }
            if (Add)
            {
                Save.GarantedSave.Coins -= (int)Item.Price;
            }
            // Saving and rebuilding happen even when nothing was added, so the rows show current
            // ammo and health.
            Save.SaveGaranted();
            SetCategory((int)curCategory);
        }
        else
        {
            // Store purchases credit AddCoins through Virtual.Save rather than the Save field.
            Virtual.Save.GarantedSave.Coins += Item.AddCoins;
            Virtual.Save.SaveGaranted();
        }
    }
    /// <summary>
    /// Appends a weapon name to WeaponBuyed through a list copy; returns true only when the name
    /// was new.
    /// </summary>
    private bool AddNewWeapon(string name)
    {
        List<string> InList = new List<string>(Save.GarantedSave.WeaponBuyed);
        if (!InList.Contains(name))
        {
            InList.Add(name);
            Save.GarantedSave.WeaponBuyed = InList.ToArray();
            return true;
        }
        return false;
    }
    /// <summary>
    /// Finds a weapon definition by name, in WeaponInBase in the menu or in the live
    /// Weapon.WeaponBase in game; returns null when absent.
    /// </summary>
    WeaponClass GetWeaponBase(string Name)
    {
        if (!InGame)
        {
            foreach (WeaponClass Class in WeaponInBase)
            {
                if (Class.Name == Name)
                {
                    return Class;
                }
            }
        }
        else
        {
            foreach (WeaponClass Class in Weapon.WeaponBase)
            {
                if (Class.Name == Name)
                {
                    return Class;
                }
            }
        }
        return null;
    }
    /// <summary>
    /// Same lookup as GetWeaponBase, but matches the ammo item key against AmmoName.
    /// </summary>
    WeaponClass GetWeaponBaseByAmmo(string Name)
    {
        if (!InGame)
        {
            foreach (WeaponClass Class in WeaponInBase)
            {
                if (Class.AmmoName == Name)
                {
                    return Class;
                }
            }
        }
        else
        {
            foreach (WeaponClass Class in Weapon.WeaponBase)
            {
                if (Class.AmmoName == Name)
                {
                    return Class;
                }
            }
        }
        return null;
    }
    public void TryBuy(int id)
    {
        ItemInShop Item = Items[id];
        switch (Item.BuyType)
        {
            case BuyItemType.Consumed:
            case BuyItemType.NoConsumed:
                SA_Singleton<AndroidInAppPurchaseManager>.Instance.Purchase(Item.Key, NoSecurity.GenerateKey());
                break;
            case BuyItemType.Coins:
                // An equal balance is enough, e.g. a price of 100 with 100 coins succeeds.
                if (Item.Price <= Save.GarantedSave.Coins.GetValue())
                {
                    Save.SaveGaranted();
                    AddItem(Item.Key);
                }
                break;
        }
    }
    /// <summary>
    /// Rebuilds the list for a category: destroys previous rows, then for each matching item fills
    /// the shared ItemReady template and clones its All object under ChildHere. The template is
    /// changed before each Instantiate, so each clone copies the values set for its own item.
    /// Choosing Coins reloads the store first.
    /// </summary>
    public void SetCategory(int categoryIndex)
    {
        Category category = (Category)categoryIndex;
        if (category == Category.Coins)
        {
            SA_Singleton<AndroidInAppPurchaseManager>.Instance.LoadStore(AndroidNativeSettings.Instance.base64EncodedPublicKey);
        }
        curCategory = category;
        if (ReadyItems.Count > 0)
        {
            foreach (ReadyItem Item in ReadyItems)
            {
                Destroy(Item.Spawned);
            }
            ReadyItems.Clear();
            listSize = ChildHere.sizeDelta;
            listSize.y = 0;
        }
        // id is each item's position in Items; added counts only the rows shown and drives the
        // layout.
        int id = 0;
        int added = 0;
        RectTransform rt;
        Vector3 Where = new Vector3(0, 0);
        foreach (ItemInShop Item in Items)
        {
            if (Item.Category == category || category == Category.All)
            {
                // Ammo and weapon rows show the related weapon's reserve ammo: from the save in
                // the menu, with 0 when absent, or from the live weapon in game.
                if (Item.Category == Category.Ammo)
                {
                    WeaponClass Class = GetWeaponBaseByAmmo(Item.Key);
                    if (Class != null)
                    {
                        ItemReady.AmmoAll.SetActive(Class.NeedAmmoShow);
                        if (!InGame)
                        {
                            WeaponInfo Info = GetSaveWeaponInfo(Class.Name);
                            ItemReady.AmmoHas.text = Info != null ? "" + Info.HasAmmo : "0";
                        }
                        else
                        {
                            ItemReady.AmmoHas.text = "" + GetInGameWeaponClass(Class.Name).AmmoHas;
                        }
                    }
                    else
                    {
                        ItemReady.AmmoAll.SetActive(false);
                    }
                }
                else if (Item.Category == Category.Weapon)
                {
                    WeaponClass Class = GetWeaponBase(Item.Key);
                    if (Class != null)
                    {
                        ItemReady.AmmoAll.SetActive(Class.NeedAmmoShow);
                        if (!InGame)
                        {
                            WeaponInfo Info = GetSaveWeaponInfo(Class.Name);
                            ItemReady.AmmoHas.text = Info != null ? "" + Info.HasAmmo : "0";
                        }
                        else
                        {
                            ItemReady.AmmoHas.text = "" + GetInGameWeaponClass(Class.Name).AmmoHas;
                        }
                    }
                    else
                    {
                        ItemReady.AmmoAll.SetActive(false);
                    }
                }
                else
                {
                    ItemReady.AmmoAll.SetActive(false);
                }

                ReadyItem Ready = new ReadyItem();
                ItemReady.Icon.sprite = Item.Icon;
                ItemReady.Name.text = Item.Name;
                ItemReady.Price.text = "" + Item.Price;
                // Coin items show the coin marker and the configured Price. Store items show the
                // store's price and currency code once product details are loaded, and the
                // configured Price until then.
                if (Item.BuyType == BuyItemType.Coins)
                {
                    ItemReady.Coins.enabled = true;
                    ItemReady.Other.enabled = false;
                }
                else
                {
                    ItemReady.Coins.enabled = false;
                    ItemReady.Other.enabled = true;
                    GoogleProductTemplate product = SA_Singleton<AndroidInAppPurchaseManager>.Instance.inventory.GetProductDetails(Item.Key);
                    if (product != null)
                    {
                        ItemReady.Price.text = "" + product.Price;
                        ItemReady.Other.text = product.PriceCurrencyCode;
                    }
                }
                // Set to the item's position in Items, not its row number, just before cloning.
                ReadyBuyKey.id = id;
                GameObject game = Instantiate(ItemReady.All);
                rt = game.GetComponent<RectTransform>();
                game.transform.SetParent(ChildHere.transform);
                ReadyItems.Add(Ready);
                // Rows stack downward: menu rows every 100 units from -50, in-game rows every 52
                // from -25. E.g. the third menu row (added = 2) sits at y = -250.
                if (!InGame)
                {
                    Where.y = -50 + -100 * added;
                }
                else
                {
                    Where.y = -25 + -52 * added;
                }
                Where.z = 0;

                rt.localScale = Vector3.one;
                rt.anchoredPosition3D = Where;
                rt.rotation = ChildHere.rotation;

                Ready.Key = Item.Key;
                Ready.Name = Item.Name;
                Ready.Spawned = game;
                added++;
            }
            id++;
        }
        // Content height grows with the row count: 100 per row in the menu, matching the spacing,
        // or 33 per row in game.
        listSize = ChildHere.sizeDelta;
        if (!InGame)
        {
            listSize.y = 100 * added;
        }
        else
        {
            listSize.y = 33 * added;
        }
        ChildHere.sizeDelta = listSize;
    }
    /// <summary>
    /// Refreshes the coin label every frame from GarantedSave.
    /// </summary>
    private void LateUpdate()
    {
        Coins.text = "" + Save.GarantedSave.Coins.GetValue();
    }
    /// <summary>
    /// Linear search by key; returns the first match or null.
    /// </summary>
    public ItemInShop FindItem(string Key)
    {
        foreach (ItemInShop Item in Items)
        {
            if (Item.Key == Key)
            {
                return Item;
            }
        }
        return null;
    }
}
