/*
 * Small game enumerations for choices, explosions, multiplayer menu pages, missions, mouse axes,
 * screen anchors and camera targets; only MPMenu is marked Serializable.
 */
using System;

public enum ChoiceType
{
    Predominant,
    Probable
}
public enum ExplosionType
{
    Disable,
    Enable
}
[Serializable]
public enum MPMenu
{
    ServerList,
    CreateServer,
    TryConnect,
    Password
}
public enum MissionDoType
{
    Normal,
    Add
}
public enum MissionType
{
    GoHere,
    GoAndWait,
    Wait,
    Kill,
    Use,
    Destroy
}
public enum MouseCodeEnum
{
    None,
    ScrollWheel,
    X,
    Y
}
/// <summary>
/// Nine anchors in row order, top row first, so the value divided by 3 gives the row and the
/// remainder gives the column; for example, LowerMiddle is 7, which is row 2, column 1.
/// </summary>
public enum ScreenPosition
{
    UpperLeft,
    UpperMiddle,
    UpperRight,
    Left,
    Middle,
    Right,
    LowerLeft,
    LowerMiddle,
    LowerRight
}
public enum TargetEnum
{
    Height,
    Distance,
    PanX,
    PanY,
    Pivot
}
