/*
 * Serializable enumerations for kinds of purchasable item and for shop categories.
 */
using UnityEngine;
using System;
[Serializable]
public enum BuyItemType
{
    Consumed,NoConsumed,Coins
}
[Serializable]
public enum Category
{
    All,Weapon,Melee,Ammo,Cloth,Coins
}
