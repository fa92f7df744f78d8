/*
 * Describes a room so it can be packed into a room name with protobuf and unpacked again.
 */
using System;
using System.IO;
using ProtoBuf;

[Serializable]
[ProtoContract]
public class ServerInfo
{
    [ProtoMember(1)]
    public string Name;

    [ProtoMember(2)]
    public string Password;

    /// <summary>
    /// Protobuf tags, not field order, set the wire format, so the protection flag stays tag 5
    /// though it is declared third.
    /// </summary>
    [ProtoMember(5)]
    public bool password;

    [ProtoMember(3)]
    public int Map;

    [ProtoMember(4)]
    public int GameMode;

    public ServerInfo()
    {
    }

    public ServerInfo(string text)
    {
        // Text that is not base64 makes FromBase64String throw FormatException.
        var bytes = Convert.FromBase64String(text);
        using (var stream = new MemoryStream(bytes))
        {
            var info = Serializer.Deserialize<ServerInfo>(stream);
            Name = info.Name;
            Password = info.Password;
            password = info.password;
            Map = info.Map;
            GameMode = info.GameMode;
        }
    }
    public ServerInfo(string Name, string Password, int Map, int Gamemode,bool passwordProtected)
    {
        this.Name = Name;
        this.Password = Password;
        this.password = passwordProtected;
        this.Map = Map;
        this.GameMode = Gamemode;
    }
}
