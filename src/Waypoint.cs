/*
 * Enumerations for server, client or local placement and for weapon kinds; WeaponType.None is 2.
 */
using UnityEngine;

public enum Where
{
    OnServer,
    OnClient,
    Local
}
public enum WeaponType
{
    Axe,
    Gun,
    None,
    Grenade
}
