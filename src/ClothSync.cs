/*
 * Shows the character's outfit by matching the clothing names in Cloths against the ClothBase
 * entries and switching their GameObjects on or off. The local owner, or any copy when offline,
 * reads the names from the guaranteed save, sends them to other clients through a buffered RPC,
 * and applies a first-person view that keeps ThirdOnly hidden and shows only shoes and pants.
 * Remote copies get the full look through UpdateCloth, while an OnlySync instance rereads the
 * saved names every 0.2 seconds and applies them. Items marked CantHair suppress the hairstyle.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClothSync : MonoBehaviour
{
    /// <summary>
    /// Indexed by ClothType, so the hairstyle name is read from slot (int)ClothType.HairStyle, and
    /// the array must be long enough to hold that slot.
    /// </summary>
    public string[] Cloths = new string[11];
    public GameObject ThirdOnly;
    public ClothBase[] ClothBase;
    public PhotonView View;
    public bool OnlySync;

    void Start()
    {
        if(!OnlySync)
        {
            if(View.isMine || !Virtual.inNetwork)
            {
                Cloths = Virtual.Save.GarantedSave.Cloths;
            }
            if (View.isMine && Virtual.inNetwork)
            {
                // OthersBuffered keeps the call on the server, so players who join later also
                // receive this outfit.
                View.RPC("UpdateCloth", PhotonTargets.OthersBuffered, (object[])Cloths);
            }
            if (View.isMine && Virtual.inNetwork || !Virtual.inNetwork)
            {
                UpdateOwnCloth(Cloths);
            }
        }
        else
        {
            NoUpdate();
        }
    }
    void NoUpdate()
    {
        UpdateCloth(Virtual.Save.GarantedSave.Cloths);
        // Reschedules itself, so once started it repeats every 0.2 seconds for the life of the
        // component.
        Invoke("NoUpdate", 0.2f);
    }
    void UpdateOwnCloth(string[] Cloths)
    {
        ThirdOnly.SetActive(false);
        foreach (ClothBase Base in ClothBase)
        {
            Base.Cloth.SetActive(false);
        }
        bool hairHidden = false;
        foreach (string cloth in Cloths)
        {
            foreach (ClothBase Base in ClothBase)
            {
                if (Base.ClothName == cloth)
                {
                    // Only shoes and pants are shown in the owner's own view, and every other item
                    // stays hidden. A matching item with CantHair still hides the hairstyle, so
                    // CantHair pants leave the hair off.
                    if (Base.Type == ClothType.Shoes || Base.Type == ClothType.Pants)
                    {
                        if (Base.Type != ClothType.None)
                        {
                            Base.Cloth.SetActive(true);
                            if (Base.CantHair)
                            {
                                hairHidden = true;
                            }
                            break;
                        }
                    }
                }
            }
        }
        if (!hairHidden && Cloths[(int)ClothType.HairStyle] != "None")
        {
            foreach (ClothBase Base in ClothBase)
            {
                if (Base.ClothName == Cloths[(int)ClothType.HairStyle])
                {
                    Base.Cloth.SetActive(true);
                }
            }
        }
    }
    [PunRPC]
    void UpdateCloth(string[] Cloths)
    {
        ThirdOnly.SetActive(true);
        foreach (ClothBase Base in ClothBase)
        {
            Base.Cloth.SetActive(false);
        }
        bool hairHidden = false;
        foreach (string cloth in Cloths)
        {
            foreach (ClothBase Base in ClothBase)
            {
                // Each name turns on the first non-None entry with that name, and break stops
                // there, so entries later in ClothBase with the same name stay off.
                if (Base.Type != ClothType.None && Base.ClothName == cloth)
                {
                    Base.Cloth.SetActive(true);
                    if (Base.CantHair)
                    {
                        hairHidden = true;
                    }
                    break;
                }
            }
        }
        // Hair is shown only when no active item had CantHair and the slot is not "None". Every
        // entry with that name is turned on, since this loop has no break.
        if (!hairHidden && Cloths[(int)ClothType.HairStyle] != "None")
        {
            foreach (ClothBase Base in ClothBase)
            {
                if (Base.ClothName == Cloths[(int)ClothType.HairStyle])
                {
                    Base.Cloth.SetActive(true);
                }
            }
        }
    }
    /// <summary>
    /// Linear search that returns the first entry with the given name, or null when nothing
    /// matches.
    /// </summary>
    public ClothBase GetClothBase(string name)
    {
        foreach(ClothBase Base in ClothBase)
        {
            if(Base.ClothName == name)
            {
                return Base;
            }
        }
        return null;
    }
}

[System.Serializable]
public class ClothBase
{
    public string ClothName;
    public ClothType Type;
    public GameObject Cloth;
    public Sprite Icon;
    public bool CantHair;

    public ClothBase(string name,GameObject go,ClothType type)
    {
        ClothName = name;
        Cloth = go;
        Type = type;
    }
}
