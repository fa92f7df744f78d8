using System;

/// <summary>
/// Byte-backed with the value 1 unused, so the explicit numbers must stay as written.
/// </summary>
public enum LobbyType : byte
{
    /// <summary>Default Lobby uses LobbyName and LobbyType (used by clients).</summary>
    Default = 0,

    /// <summary>SQL Lobby behaves like a default lobby while not considering attached rooms, just: game properties.</summary>
    SqlLobby = 2,

    /// <summary>Async Random Lobby is a performance optimization for clients that do low latency Matchmakings with the MasterServer cluster.</summary>
    AsyncRandomLobby = 3,
}
