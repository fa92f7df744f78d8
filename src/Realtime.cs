/// <summary>
/// Connection states and server kinds; Disconnected and MasterServer are the defaults.
/// </summary>
public enum ConnectionState
{
    Disconnected,
    Connecting,
    Connected,
    Disconnecting,
    InitializingApplication,
}
public enum ServerConnection
{
    MasterServer,
    GameServer,
    NameServer
}
