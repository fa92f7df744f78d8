/*
 * Data classes for the two save files, written as JSON by SaveLoader. SaveInfo holds scene
 * progress, and GarantedInfo holds purchases, clothing and coins. Vectors and quaternions are
 * stored as float arrays.
 */
using System;
using System.Text.Json.Serialization;
using UnityEngine;

[Serializable]
public class SaveInfo
{
    public bool HasInfo;
    public string SceneName;
    public SaveTransform transform;
    public int HasBombs;
    public SaveControlPoint[] SaveControlPoint;
    public TrutterSave[] Trutter;
    public BombSave[] Bombs;
    public int curMission;
    public MissionSave[] Missions;
    public float Health;
    public float Armor;
    /// <summary>
    /// Starts empty rather than null.
    /// </summary>
    public WeaponInfo[] Weapons = new WeaponInfo[0];
    public float WeatherTime;
    public bool MissionIntroSawed;
}

[Serializable]
public class SaveTransform
{
    public float[] Position;
    public float[] Rotation;
    /// <summary>
    /// The computed Vector3 and Quaternion are kept out of the JSON; only the arrays are stored.
    /// The getters need at least 3 and 4 elements.
    /// </summary>
    [JsonIgnore]
    public Vector3 position { get { return new Vector3(Position[0], Position[1], Position[2]); } }
    [JsonIgnore]
    public Quaternion rotation { get { return new Quaternion(Rotation[0], Rotation[1], Rotation[2], Rotation[3]); } }

    /// <summary>
    /// The empty constructor gives the deserializer a way to create the object.
    /// </summary>
    public SaveTransform()
    {
    }
    public SaveTransform(Vector3 position, Quaternion rotation)
    {
        Position = new float[] { position.x, position.y, position.z };
        // The order x, y, z, w matches the rotation getter.
        Rotation = new float[] { rotation.x, rotation.y, rotation.z, rotation.w };
    }
}

[Serializable]
public class SaveControlPoint
{
    public int Id;
    public bool Activated;

    public SaveControlPoint(int Id, bool Activated)
    {
        this.Id = Id;
        this.Activated = Activated;
    }
}

[Serializable]
public class TrutterSave
{
    public int id;
    public bool Explosed;

    public TrutterSave(int id, bool Explosed)
    {
        this.id = id;
        this.Explosed = Explosed;
    }
}

[Serializable]
public class BombSave
{
    public string Name;
    public bool Explosed;
    public bool[] Actived;

    public BombSave(string Name, bool Explosed, bool[] Actived)
    {
        this.Name = Name;
        this.Explosed = Explosed;
        this.Actived = Actived;
    }
}

[Serializable]
public class MissionSave
{
    public string MissionName;
    public bool Ended;
    public int Killed;
    public bool Sended;

    public MissionSave(string MissionName, bool Ended, int Killed, bool Sended)
    {
        this.MissionName = MissionName;
        this.Ended = Ended;
        this.Killed = Killed;
        this.Sended = Sended;
    }
}

[Serializable]
public class WeaponInfo
{
    public string Name;
    public int Ammo;
    public int HasAmmo;

    public WeaponInfo(string Name, int Ammo, int HasAmmo)
    {
        this.Name = Name;
        this.Ammo = Ammo;
        this.HasAmmo = HasAmmo;
    }
}

[Serializable]
public class GarantedInfo
{
    // Hair, face, then one per ClothChanger slot.
    public string[] Cloths = new string[11];
    public string[] ClothBuyed;
    public string[] Weapons;
    public string[] WeaponBuyed;
    public Money Coins = new Money();
}

[Serializable]
public class Money
{
    public int Value;

    public int GetValue()
    {
        return Value;
    }
    /// <summary>
    /// Both operators return a new Money rather than changing Coins, so Coins += n replaces the
    /// reference. The int arithmetic is not overflow-checked.
    /// </summary>
    public static Money operator +(Money Coins, int Add)
    {
        return new Money { Value = Coins.Value + Add };
    }
    public static Money operator -(Money Coins, int Take)
    {
        return new Money { Value = Coins.Value - Take };
    }
}
