/*
 * Serializable holders for shop UI references and shop item records, which the inspector fills in.
 * They tie clothing slots, dropdowns, item rows and category buttons to their UI elements.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

[System.Serializable]
public class ClothChanger
{
    public RectTransform position;
    public Image Image;
    public ClothType ClothType;
    public Text AmmoInfo;
}

[System.Serializable]
public class Droper
{
    public Transform transform;
    public RectTransform rect;
    public GameObject gameObject;
    public Dropdown Dropdown;
}

[System.Serializable]
public class ReadyItem
{
    public string Name;
    public string Key;
    public GameObject Spawned;
}

[System.Serializable]
public class ItemInShop : ICloneable
{
    public string Name;
    public string Key;
    public Category Category;
    public BuyItemType BuyType;
    public float Price;
    public Sprite Icon;
    public int AddCoins;
    /// <summary>
    /// Defaults to 1 when no other value is assigned.
    /// </summary>
    public int howMuch = 1;
    
    /// <summary>
    /// A shallow copy: strings and the Icon sprite reference are shared with the original.
    /// </summary>
    public object Clone()
    {
        return this.MemberwiseClone();
    }
}

[System.Serializable]
public class CategoryButton
{
    public Text Categoty;
    public Category category;
}

[System.Serializable]
public class ItemShopReady
{
    public GameObject All;
    public Text Name;
    public Image Icon;
    public Text Price;
    public Button button;
    public Image Coins;
    public Text Other;
    public GameObject AmmoAll;
    public Text AmmoHas;
}
