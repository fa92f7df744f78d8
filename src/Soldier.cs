/*
 * Soldier movement state, AI behaviour and walk transition enumerations.
 */
using UnityEngine;

public enum Soldier_State
{
    Go,
    Idle
}
public enum Soldier_AI
{
    Attack, Patrul, ChangePos
}
public enum Soldier_WalkState
{
    None, Start, Stop
}
