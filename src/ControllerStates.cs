/*
 * Walk transition states and standing or crouching speed states for a character controller.
 */
using UnityEngine;

public enum ControllerWalkState
{
    None,
    ToWalk,
    ToCrouch
}
public enum ControllerSpeedState
{
    Crouch,
    Stand,
    None
}
