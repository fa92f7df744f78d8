using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class TPSA_PlayerInventory : MonoBehaviour
{
    public bool Visible;


    public List<TPSA_InventoryItem> Items = new List<TPSA_InventoryItem>();
    public List<TPSA_InventoryItem> Weapons = new List<TPSA_InventoryItem>();

    /// <summary>
    /// Each row actually holds ItemsPerLine + 1 slots, so the defaults give 3 rows of 6, or 18 item
    /// slots.
    /// </summary>
    public int ItemsPerLine = 5, NumberOfLines = 3;

    /// <summary>
    /// Set by SetMovingItem and cleared by MoveItem. MoveItem does nothing unless it is true and
    /// movingItem is set.
    /// </summary>
    public bool IsMovingItem = false;

    public TPSA_PlayerController PController;

    public Texture LockedTexture;
    public Texture SlotTexture;
    public Texture SlotTMoveTexture;

    public GameObject ItemsList;
    public GameObject WeaponsList;

    public GameObject SlotPrefab;
    public GameObject SelectedSlotPrefab;
    private Transform selectedTransform;

    public GameObject LeftUpPanel;
    public GameObject LeftDownPanel;
    public GameObject RightUpPanel;

    /// <summary>
    /// The slot picked as the move source. It stays referenced until MoveItem completes a swap.
    /// </summary>
    public TPSA_InventoryItem movingItem = null;

    public Text ItemDescriptionName;
    public Text ItemDescription;
    public RawImage ItemDescriptionImage;

    public AudioClip SelectAudio;

    /// <summary>
    /// Layout cursor in local UI units, shared by both grid builders. Each builder resets it before
    /// laying out its slots.
    /// </summary>
    private int x = 9, y = -10;


    // Use this for initialization
    void Start()
    {
        movingItem = null;
        // Both grids must exist before the first Update, which walks Items and Weapons every
        // visible frame.
        GenerateItems();
        GenerateWeapons();
        selectedTransform = SelectedSlotPrefab.transform;
    }

    /// <summary>
    /// Actvates all the cursos blocks
    /// </summary>
    /// <param name="yes"></param>
    private void ActivatePanels(bool yes)
    {
        LeftUpPanel.SetActive(yes);
        LeftDownPanel.SetActive(yes);
        RightUpPanel.SetActive(yes);
    }

	// Update is called once per frame
	void Update () {

        if (Input.GetKeyDown(KeyCode.I))
        {
            if (Visible)
            {
                Visible = false;
            } else
            {
                Visible = true;
            }
        }

        if (Visible == false)
        {
            // The panels are switched only when their state differs, and LeftUpPanel stands in for
            // all three.
            if (LeftUpPanel.activeSelf)
            {
                ActivatePanels(false);
            }

            // Control is handed back on every hidden frame, so other code that turns these flags
            // off is overridden while the inventory is closed.
            PController.CanControll = true;
            PController.PCamera.CanControll = true;
            return;
        }

        if (LeftUpPanel.activeSelf == false)
        {
            ActivatePanels(true);
        }

        PController.CanControll = false;
        PController.PCamera.CanControll = false;

        UpdateItemslist();
        UpdateWeapons();
    }


    /// <summary>
    /// Syncs each item slot's GameObject, frame texture, icon and count text with its data.
    /// </summary>
    private void UpdateItemslist()
    {
        foreach(TPSA_InventoryItem item in Items)
        {
            if(item.Active == false)
            {
                if(item.SlotItem.activeSelf == true)
                {
                    item.SlotItem.SetActive(false);
                }
            } else
            {
                if(item.SlotItem.activeSelf == false)
                {
                    item.SlotItem.SetActive(true);
                }
            }

            // The frame texture follows a fixed priority: locked, then moving, then normal.
            if (item.Locked == true)
            {
                item.SlotImage.texture = LockedTexture;
            }
            else if (item.isMoving == true)
            {
                item.SlotImage.texture = SlotTMoveTexture;
            }
            else
            {
                item.SlotImage.texture = SlotTexture;
            }

            // The icon needs a positive Id and both textures assigned. An Empty slot still hides
            // the icon and clears its count text, which is how used-up or dropped entries vanish
            // without their data being erased.
            if(item.Id > 0 && item.InventoryImage != null && item.InventoryImageObj != null)
            {
                item.InventoryImageObj.enabled = true;
                item.InventoryImageObj.texture = item.InventoryImage;

                if(item.Empty == true)
                {
                    item.InventoryImageObj.enabled = false;
                    item.ItemQtd.text = string.Empty;
                }
            } else if(item.InventoryImageObj != null)
            {
                item.InventoryImageObj.enabled = false;
            }
        }
    }

    /// <summary>
    /// Updates the weapons.
    /// </summary>
    private void UpdateWeapons()
    {
        // Mirrors UpdateItemslist for the weapon slots, with the same visibility, frame and icon
        // rules.
        foreach (TPSA_InventoryItem item in Weapons)
        {
            if (item.Active == false)
            {
                if (item.SlotItem.activeSelf == true)
                {
                    item.SlotItem.SetActive(false);
                }
            }
            else
            {
                if (item.SlotItem.activeSelf == false)
                {
                    item.SlotItem.SetActive(true);
                }
            }

            if (item.Locked == true)
            {
                item.SlotImage.texture = LockedTexture;
            }
            else if (item.isMoving == true)
            {
                item.SlotImage.texture = SlotTMoveTexture;
            }
            else
            {
                item.SlotImage.texture = SlotTexture;
            }

            if (item.Id > 0 && item.InventoryImage != null && item.InventoryImageObj != null)
            {
                item.InventoryImageObj.enabled = true;
                item.InventoryImageObj.texture = item.InventoryImage;

                if (item.Empty == true)
                {
                    item.InventoryImageObj.enabled = false;
                    item.ItemQtd.text = string.Empty;
                }
            }
            else if (item.InventoryImageObj != null)
            {
                item.InventoryImageObj.enabled = false;
            }
        }
    }

    /// <summary>
    /// Sets the selected transform parent.
    /// </summary>
    /// <param name="prnt">Prnt.</param>
    public void SetSelectedTransformParent(Transform prnt)
    {
        // Moves the shared selection highlight under another slot, so it is drawn there.
        selectedTransform.SetParent(prnt);
    }

    /// <summary>
    /// Sets the moving item.
    /// </summary>
    /// <param name="mitem">Mitem.</param>
    public void SetMovingItem(TPSA_InventoryItem mitem)
    {
        // Only records the source slot. Nothing changes on screen or in the lists until MoveItem
        // is called with a target.
        IsMovingItem = true;
        movingItem = mitem;
    }


    /// <summary>
    /// Move an item from one place to another.
    /// </summary>
    /// <param name="target">target</param>
    public void MoveItem(TPSA_InventoryItem target)
    {
        if (IsMovingItem == false || movingItem == null)
        {
            return;
        }

        // The target's contents are copied out first, because the target slot is overwritten
        // before the source slot receives them.
        int newPositionForItem = movingItem.Position;
        string itname = target.Name;
        string itemDesc = target.Desciption;
        TPSA_Object.Type type = target.Type;
        Texture img = target.InventoryImage;
        int id = target.Id;
        int qtd = target.Qtd;


        // The list is chosen by the moving item's type, so a weapon moves within Weapons and
        // anything else within Items. Both Positions are used as indices into that list, so they
        // must match each slot's index there.
        if (movingItem.Type != TPSA_Object.Type.Weapon)
        {
            Items[target.Position].Name = movingItem.Name;
            Items[target.Position].Desciption = movingItem.Desciption;
            Items[target.Position].Type = movingItem.Type;
            Items[target.Position].InventoryImage = movingItem.InventoryImage;
            Items[target.Position].Id = movingItem.Id;
            Items[target.Position].Qtd = movingItem.Qtd;
            Items[target.Position].isMoving = false;
            Items[newPositionForItem].Name = itname;
            Items[newPositionForItem].Desciption = itemDesc;
            Items[newPositionForItem].Type = type;
            Items[newPositionForItem].InventoryImage = img;
            Items[newPositionForItem].Id = id;
            Items[newPositionForItem].Qtd = qtd;
            Items[newPositionForItem].isMoving = false;
        }
        else
        {
            Weapons[target.Position].Name = movingItem.Name;
            Weapons[target.Position].Desciption = movingItem.Desciption;
            Weapons[target.Position].Type = movingItem.Type;
            Weapons[target.Position].InventoryImage = movingItem.InventoryImage;
            Weapons[target.Position].Id = movingItem.Id;
            Weapons[target.Position].Qtd = movingItem.Qtd;
            Weapons[target.Position].isMoving = false;
            Weapons[newPositionForItem].Name = itname;
            Weapons[newPositionForItem].Desciption = itemDesc;
            Weapons[newPositionForItem].Type = type;
            Weapons[newPositionForItem].InventoryImage = img;
            Weapons[newPositionForItem].Id = id;
            Weapons[newPositionForItem].Qtd = qtd;
            Weapons[newPositionForItem].isMoving = false;
        }

        // Empty, Locked and the count text live on the slot objects, not in the copied fields, so
        // they are swapped separately to keep each slot consistent with its new contents.
        bool empty = target.Empty, locked = target.Locked;
        target.Empty = movingItem.Empty; target.Locked = movingItem.Locked;
        movingItem.Empty = empty; movingItem.Locked = locked;
        string qtdText = target.ItemQtd.text; target.ItemQtd.text = movingItem.ItemQtd.text; movingItem.ItemQtd.text = qtdText;

        itname = null;
        itemDesc = null;
        img = null;

        // Clears the move state so the next move must start with SetMovingItem again.
        movingItem = null;
        IsMovingItem = false;
    }

    /// <summary>
    /// Generates the items.
    /// </summary>
    private void GenerateItems()
    {
        // Replaces the list without destroying earlier slot objects, so this is meant to run once,
        // from Start.
        Items = new List<TPSA_InventoryItem>();
        int itemPosition = 0;
        

        x = 9;
        y = -10;


        // Gives the shared selection highlight a link back to this inventory before any slot can
        // be selected.
        TPSA_InventorySelectedItem sItem = SelectedSlotPrefab.GetComponent<TPSA_InventorySelectedItem>();
        sItem.Inventory = this;


        for (int j = 0; j < NumberOfLines; j++)
         {
                // The inner bound is inclusive of ItemsPerLine, so each row gets ItemsPerLine + 1
                // slots.
                for (int i = 0; i < ItemsPerLine + 1; i++)
                {

                //Generate a new slot
                    GameObject newItem = Instantiate(SlotPrefab);
                    newItem.transform.SetParent(ItemsList.transform);

                    newItem.GetComponent<RectTransform>().localPosition = new Vector3(x, y, 0.0f);

                    //Add the config clas
                    TPSA_InventoryItem niConfig = newItem.AddComponent(typeof(TPSA_InventoryItem)) as TPSA_InventoryItem;
                    niConfig.Name = "Item";
                    niConfig.Locked = true;
                    niConfig.Active = true;
                    niConfig.Empty = true;
                    // Position equals the slot's index in Items. MoveItem and AddItem index the
                    // list with it.
                    niConfig.Position = itemPosition;
                    niConfig.SlotItem = newItem;


                    // The slot prefab must have its frame image, icon image and count text as
                    // children 0, 1 and 2, in that order.
                    RawImage img = newItem.transform.GetChild(0).GetComponent<RawImage>();

                    niConfig.SlotImage = img;

                    img = newItem.transform.GetChild(1).GetComponent<RawImage>();

                    niConfig.InventoryImageObj = img;

                    Text tx = newItem.transform.GetChild(2).GetComponent<Text>();
                    tx.text = string.Empty;

                    niConfig.ItemQtd = tx;

                    niConfig.Inventory = this;

                    niConfig.x = x;
                    niConfig.y = y;

                    Items.Add(niConfig);

                    // Slots are 92 units apart across and rows are 70 apart down. With
                    // ItemsPerLine 5, slot 5 sits at x = 9 + 5 × 92 = 469, and slot 6 starts the
                    // next row at (9, -80).
                    x += 92;


                    if (i == ItemsPerLine)
                    {
                        x = 9;
                        y -= 70;
                    }


                    itemPosition++;
                }
         }

        // Parents the highlight under the item grid once every slot exists.
        SelectedSlotPrefab.transform.SetParent(ItemsList.transform);
    }

    /// <summary>
    /// Generates the weapons.
    /// </summary>
    private void GenerateWeapons()
    {
        Weapons = new List<TPSA_InventoryItem>();
        int itemPosition = 0;
        

        // The weapon grid is sized from the weapon controller's array, capped by the same grid
        // dimensions as the items.
        int weaponCount = PController.PWController.Weapons.Length;

        x = 9;
        y = -10;


        for (int j = 0; j < NumberOfLines; j++)
        {
            // A slot is created only while itemPosition + 1 is below the weapon count. For
            // example, 4 configured weapons yield 3 slots, and 0 or 1 weapons yield none.
            if(itemPosition + 1 >= weaponCount)
            {
                break;
            }

            for (int i = 0; i < ItemsPerLine + 1; i++)
            {

                //Check if not close to end of array
                if(itemPosition + 1 >= weaponCount)
                {
                    break;
                }

                //Generate a new slot
                GameObject newItem = Instantiate(SlotPrefab);
                newItem.transform.SetParent(WeaponsList.transform);

                newItem.GetComponent<RectTransform>().localPosition = new Vector3(x, y, 0.0f);

                //Add the config clas
                TPSA_InventoryItem niConfig = newItem.AddComponent(typeof(TPSA_InventoryItem)) as TPSA_InventoryItem;
                niConfig.Name = "Item";
                niConfig.Locked = true;
                niConfig.Active = true;
                niConfig.Empty = true;
                niConfig.Position = itemPosition;
                niConfig.SlotItem = newItem;


                RawImage img = newItem.transform.GetChild(0).GetComponent<RawImage>();

                niConfig.SlotImage = img;

                img = newItem.transform.GetChild(1).GetComponent<RawImage>();

                niConfig.InventoryImageObj = img;

                Text tx = newItem.transform.GetChild(2).GetComponent<Text>();
                tx.text = string.Empty;

                niConfig.ItemQtd = tx;

                niConfig.Inventory = this;

                niConfig.x = x;
                niConfig.y = y;

                Weapons.Add(niConfig);

                x += 92;


                if (i == ItemsPerLine)
                {
                    x = 9;
                    y -= 70;
                }


                itemPosition++;
            }
        }
    }

    /// <summary>
    /// Add a new item
    /// </summary>
    /// <param name="name"></param>
    /// <param name="id"></param>
    /// <param name="type"></param>
    public void AddItem(string name, int id, TPSA_Object.Type type, string descr, int qtd, Texture img, bool sumQtd = true)
    {
        bool hasFound = false;


        //Check if item already exists in the player's inventory
        foreach(TPSA_InventoryItem itemFound in Items)
        {

            // The first pass looks for a filled slot with the same name, id and type. Empty slots
            // with matching data are skipped, so they can be refilled by the second pass.
            if(itemFound.Name == name &&
                itemFound.Id == id &&
                itemFound.Type == type)
            {
                if(itemFound.Empty == false)
                {
                    hasFound = true;
                    // With sumQtd the amounts add up, so 3 held plus 2 picked up gives 5. Without
                    // it the slot is set to the new amount, 2.
                    if (sumQtd == true)
                    {
                        itemFound.Qtd += qtd;
                    }
                    else
                    {
                        itemFound.Qtd = qtd;
                    }


                   itemFound.ItemQtd.text = itemFound.Qtd.ToString();
                    break;
                }
            }
        }


        //Check if doesnt have the item then fill with it if theres a place empty
        if(hasFound == false)
        {
            // Fills the first active empty slot in list order. If every slot is full or inactive,
            // the item is silently not added.
            foreach (TPSA_InventoryItem niconfig in Items)
            {
                if(niconfig.Active == true && niconfig.Empty == true)
                {
                    // Indexes the list by Position, which equals niconfig's own index, so this
                    // writes to the same slot object.
                    Items[niconfig.Position].Locked = false;
                    Items[niconfig.Position].Empty = false;
                    Items[niconfig.Position].Name = name;
                    Items[niconfig.Position].Id = id;
                    Items[niconfig.Position].Type = type;
                    Items[niconfig.Position].Desciption = descr;
                    Items[niconfig.Position].Qtd = qtd;
                    Items[niconfig.Position].InventoryImage = img;
                    Items[niconfig.Position].ItemQtd.text = qtd.ToString();
                    break;
                }
            }
        }
    }


    /// <summary>
    /// Uses the item and updates interface
    /// </summary>
    /// <param name="name"></param>
    /// <param name="id"></param>
    /// <param name="type"></param>
    /// <param name="qtdLeft"></param>
    public void UseItem(string name, int id, TPSA_Object.Type type, int qtdLeft = -1)
    {


        // Acts on the first slot matching name, id and type, even if it is already marked empty.
        foreach (TPSA_InventoryItem itemF in Items)
        {

            if (itemF.Name == name &&
                itemF.Id == id &&
                itemF.Type == type)
            {
                // A qtdLeft of 0 or more sets the count directly. The default of -1 uses up one,
                // so a count of 1 drops to 0.
                if (qtdLeft > -1)
                {
                    itemF.Qtd = qtdLeft;
                }
                else
                {
                    itemF.Qtd--;
                }


                itemF.ItemQtd.text = itemF.Qtd.ToString();


                // A slot at zero or less becomes Empty. Its data stays, but the icon is hidden and
                // AddItem may reuse the slot.
                if (itemF.Qtd <= 0)
                {
                    itemF.Empty = true;
                }
                break;
            }
        }
    }

    /// <summary>
    /// Adds a weapon.
    /// </summary>
    /// <param name="id">Identifier.</param>
    /// <param name="description">Description.</param>
    /// <param name="texture">Texture.</param>
    /// <param name="name">Name.</param>
    public void AddWeapon(int id, string description, Texture texture, string name = "")
    {
        bool hasFound = false;

        foreach (TPSA_InventoryItem itemFound in Weapons)
        {
            // Weapons are matched by id alone. Owning a non-empty slot with this id blocks a
            // second copy.
            if (itemFound.Id == id)
            {
                if (itemFound.Empty == false)
                {
                    hasFound = true;
                    break;
                }
            }
        }

        if(hasFound == false)
        {
            foreach (TPSA_InventoryItem niconfig in Weapons)
            {
                if (niconfig.Active == true && niconfig.Empty == true)
                {
                    // The weapon config is looked up by id only to supply a default name when none
                    // is passed.
                    TPSA_WeaponConfig wt = PController.PWController.GetWeaponById(id);

                    Weapons[niconfig.Position].Locked = false;
                    Weapons[niconfig.Position].Empty = false;
                    if(name.Length > 0)
                    {
                        Weapons[niconfig.Position].Name = name;
                    } else
                    {
                        Weapons[niconfig.Position].Name = wt.Name;
                    }
                    Weapons[niconfig.Position].Id = id;
                    Weapons[niconfig.Position].Type = TPSA_Object.Type.Weapon;
                    Weapons[niconfig.Position].Desciption = description;
                    Weapons[niconfig.Position].InventoryImage = texture;
                    // Weapon slots show no count, so the quantity text is cleared.
                    Weapons[niconfig.Position].ItemQtd.text = string.Empty;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Drops the weapon.
    /// </summary>
    /// <param name="id">Identifier.</param>
    public void DropWeapon(int id)
    {
        // Empties only the first filled slot with this id. The slot keeps its data, which
        // UpdateWeapons then hides.
        foreach (TPSA_InventoryItem itemF in Weapons)
        {
            if (itemF.Id == id)
            {
                if (itemF.Empty == false)
                {
                    itemF.Empty = true;
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Gets the I config by position.
    /// </summary>
    /// <returns>The I config by position.</returns>
    /// <param name="pos">Position.</param>
    /// <param name="weapon">If set to <c>true</c> weapon.</param>
    public TPSA_InventoryItem GetIInventorytemByPosition(int pos, bool weapon = false)
    {
        //Check itens
        if (weapon == false)
        {
            // List indexing throws ArgumentOutOfRangeException when pos is negative or not below
            // the list's count, so pos must be a valid slot index.
            if(Items[pos] != null)
            {
                return Items[pos];
            }
        }
        else
        {
            if (Weapons[pos] != null)
            {
                return Weapons[pos];
            }
        }

        return null;
    }
    /// <summary>
    /// Gets the I config by type.
    /// </summary>
    /// <returns>The I config by type.</returns>
    /// <param name="type">Type.</param>
    /// <param name="id">Identifier.</param>
    public TPSA_InventoryItem GetIInventoryItemByType(TPSA_Object.Type type, int id = 0)
    {
        // Scans in list order and returns the first match, whether or not the slot is empty. It
        // returns null when nothing matches.
        int itemCount = Items.Count;

        if(itemCount > 0)
        {
            for(int i = 0; i < itemCount; i++)
            {
                // A positive id must match as well. An id of 0 or less matches on type alone.
                if(id > 0)
                {
                    if(Items[i].Type == type && Items[i].Id == id)
                    {
                        return Items[i];
                    }
                } else
                {
                    if (Items[i].Type == type)
                    {
                        return Items[i];
                    }
                }
            }
        }

        return null;
    }
}
