/*
 * Internal enumeration of room join modes, visible only inside this assembly.
 */
using UnityEngine;

internal enum JoinType
{
    CreateGame,
    JoinGame,
    JoinRandomGame,
    JoinOrCreateOnDemand
}
