using UnityEngine;

/// <summary>
/// A pickup in the world. When the player (the object with TPSA_PlayerController) enters its trigger
/// it goes to the weapons, the inventory or the keys by its type, shows the pickup message and is gone.
/// A bullet box's Id is the id of the weapon it loads.
/// </summary>
public class TPSA_Object : MonoBehaviour
{
    public enum Type
    {
        Item,
        Weapon,
        BulletBox,
        Key
    }

    public Type ObjectType = Type.Item;
    public int Id;
    public string Name = "";
    public string Description = "";
    public int Quantity = 1;
    public Texture InventoryImage;

    void OnTriggerEnter(Collider other)
    {
        TPSA_PlayerController pc = other.GetComponent<TPSA_PlayerController>();

        if (pc == null)
        {
            return;
        }

        switch (ObjectType)
        {
            case Type.Weapon:
                pc.PWController.PickUpWeapon(Id);
                pc.PInventory.AddWeapon(Id, Description, InventoryImage, Name);
                break;

            case Type.Key:
                pc.GetComponent<TPSA_PlayerKeysController>().PickupKey(Quantity, Id);
                break;

            default:
                pc.PInventory.AddItem(Name, Id, ObjectType, Description, Quantity, InventoryImage);
                break;
        }

        TPSA_PlayerGUI.Instance.ShowPickupObject(InventoryImage, Name);
        Destroy(this.gameObject);
    }
}
