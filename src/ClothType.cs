/*
 * Clothing slot kinds; None comes last, with the value 11.
 */
using UnityEngine;

public enum ClothType
{
    HairStyle, Face, Helmet, Mask, Shirt, Backpack, Bodykit, Bag, Vest, Pants, Shoes, None
}
