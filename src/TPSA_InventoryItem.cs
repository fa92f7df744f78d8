using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One inventory slot, added by TPSA_PlayerInventory. The UI calls OnClick when the slot is clicked
/// and OnPointerEnter when the pointer is over it.
/// </summary>
public class TPSA_InventoryItem : MonoBehaviour
{
    public string Name;
    public string Desciption;
    public TPSA_Object.Type Type;
    public Texture InventoryImage;
    public int Id;
    public int Qtd;

    public bool isMoving = false;
    public bool Locked = false;
    public bool Active = false;
    public bool Empty = true;
    public int Position;

    public GameObject SlotItem;
    public RawImage SlotImage;
    public RawImage InventoryImageObj;
    public Text ItemQtd;

    public TPSA_PlayerInventory Inventory;

    public int x, y;

    /// <summary>
    /// The first click picks the slot's item up, the next click on a slot of the same panel drops it there.
    /// </summary>
    public void OnClick()
    {
        if (Inventory.IsMovingItem)
        {
            if (Inventory.Weapons.Contains(this) == Inventory.Weapons.Contains(Inventory.movingItem))
            {
                Inventory.MoveItem(this);
            }
        }
        else if (Empty == false && Locked == false)
        {
            isMoving = true;
            Inventory.SetMovingItem(this);
        }
    }

    /// <summary>
    /// Moves the selection frame to this slot and describes its item.
    /// </summary>
    public void OnPointerEnter()
    {
        Inventory.SetSelectedTransformParent(this.transform);
        Inventory.SelectedSlotPrefab.transform.localPosition = Vector3.zero;

        if (Empty)
        {
            Inventory.ItemDescriptionName.text = string.Empty;
            Inventory.ItemDescription.text = string.Empty;
            Inventory.ItemDescriptionImage.texture = null;
        }
        else
        {
            Inventory.ItemDescriptionName.text = Name;
            Inventory.ItemDescription.text = Desciption;
            Inventory.ItemDescriptionImage.texture = InventoryImage;
        }

        TPSA_Utils.PlaySoundAtPosition(Inventory.SelectAudio, this.transform.position, 1.0f, null, 1.0f);
    }
}
