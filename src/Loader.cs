/*
 * Restores a saved game into the current scene on start and writes the scene's state back into the
 * save through AutoSave. Offline, when the active scene matches the saved scene, the player's
 * transform, checkpoints, trutters, bombs and missions are restored if the save holds data, and
 * health, armor and ammo are restored either way. Weapon ownership always comes from the
 * guaranteed save. In a network session only ammo and owned weapons are restored. Start registers
 * this instance as Virtual.Loader, which ControlPoint uses to call AutoSave.
 */
using System.Collections.Generic;
using UnityEngine;
using RVP;

public class Loader : MonoBehaviour
{
    #region  bib
    Transform tr;
    public MainHealth Health;
    public Weapons Weapon;
    SaveLoader Save;
    /// <summary>
    /// A property rather than a stored copy, so every read and write goes straight to the current
    /// Save.Save record.
    /// </summary>
    SaveInfo Info
    {
        get
        {
            return Save.Save;
        }
        set
        {
            Save.Save = value;
        }
    }
    BombController[] Bombs;
    MissionLocal Mission;
    TrutterControl[] trutters;
    ControlPoint[] Points;
    bool inNetwork;
    #endregion

    void Start()
    {
        Points = FindObjectsOfType<ControlPoint>();
        tr = transform;
        Virtual.Loader = this;
        inNetwork = Virtual.inNetwork;
        Save = Virtual.Save;
        if (!inNetwork)
        {
            Mission = FindObjectOfType<MissionLocal>();
            Bombs = Mission.Bombs;
            trutters = FindObjectsOfType<TrutterControl>();
            // A save made in another scene is ignored here, so its position and object states are
            // not applied to this map.
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == Info.SceneName)
            {
                if (Save.Save.HasInfo)
                {
                    tr.position = Info.transform.position;
                    tr.rotation = Info.transform.rotation;
                    Weapon.HasBombs = Info.HasBombs;
                    if (Info.SaveControlPoint != null && Info.SaveControlPoint.Length > 0)
                    {
                        foreach (ControlPoint Point in Points)
                        {
                            foreach (SaveControlPoint PointSave in Info.SaveControlPoint)
                            {
                                // Matching is by id; if the save holds the same id twice, the
                                // later entry wins because both are assigned in order.
                                if (PointSave.Id == Point.MyId)
                                {
                                    Point.WasActivated = PointSave.Activated;
                                }
                            }
                        }
                    }
                    if (Info.Trutter != null && Info.Trutter.Length > 0)
                    {
                        foreach (TrutterSave tSave in Info.Trutter)
                        {
                            foreach (TrutterControl Control in trutters)
                            {
                                if (Control.MyId == tSave.id)
                                {
                                    Control.Death = tSave.Explosed;
                                }
                            }
                        }
                    }
                    if (Info.Bombs != null && Info.Bombs.Length > 0)
                    {
                        foreach (BombSave bSave in Info.Bombs)
                        {
                            foreach (BombController Bomb in Bombs)
                            {
                                if (bSave.Name == Bomb.Name)
                                {
                                    Bomb.Explosed = bSave.Explosed;
                                    // Indexes Bomb.Bombs with every position of the saved Actived
                                    // array, so the controller must have at least as many bombs as
                                    // were saved.
                                    for (int I = 0; I < bSave.Actived.Length; I++)
                                    {
                                        Bomb.Bombs[I].Armed = bSave.Actived[I];
                                    }
                                }
                            }
                        }
                    }
                    Mission.CurMission = Info.curMission;
                    if (Info.Missions != null && Info.Missions.Length > 0)
                    {
                        for (int I = 0; I < Mission.Missions.Length; I++)
                        {
                            for (int Y = 0; Y < Info.Missions.Length; Y++)
                            {
                                if (Mission.Missions[I].Name == Info.Missions[Y].MissionName)
                                {
                                    Mission.Missions[I].Ended = Info.Missions[Y].Ended;
                                    Mission.Missions[I].Killed = Info.Missions[Y].Killed;
                                    // Only missions found in the save are flagged WasLoaded; any
                                    // others keep their scene values.
                                    Mission.Missions[I].WasLoaded = true;
                                    Mission.Missions[I].Sended = Info.Missions[Y].Sended;
                                }
                            }
                        }
                    }
                }
                // Health, armor and ammo are restored whenever the scene matches, even when
                // HasInfo is false, using whatever values the record holds.
                Health.Health = Info.Health;
                Health.Armor = Info.Armor;
                for (int I = 0; I < Info.Weapons.Length; I++)
                {
                    for (int V = 0; V < Weapon.WeaponBase.Length; V++)
                    {
                        if (Weapon.WeaponBase[V].Name == Info.Weapons[I].Name)
                        {
                            Weapon.WeaponBase[V].AmmoHas = Info.Weapons[I].HasAmmo;
                            Weapon.WeaponBase[V].AmmoIn = Info.Weapons[I].Ammo;
                        }
                    }
                }
                // Selects the first weapon once ammo has been restored.
                Weapon.ChangeWeapon(0);
            }
            Weapon.WeaponHas = Save.GarantedSave.Weapons;
            // A first visit with no saved data writes an initial snapshot right away.
            if (!Virtual.Save.Save.HasInfo)
            {
                AutoSave();
            }
        }
        else
        {
            for(int I = 0; I < Info.Weapons.Length;I++)
            {
                for(int Y = 0; Y < Weapon.WeaponBase.Length;Y++)
                {
                    if(Weapon.WeaponBase[Y].Name == Info.Weapons[I].Name)
                    {
                        Weapon.WeaponBase[Y].AmmoHas = Info.Weapons[I].HasAmmo;
                        Weapon.WeaponBase[Y].AmmoIn = Info.Weapons[I].Ammo;
                    }
                }
            }
            Weapon.WeaponHas = Save.GarantedSave.Weapons;
        }
    }

    /// <summary>
    /// Saves, then schedules itself again, so once called it keeps saving every 8 seconds.
    /// </summary>
    void ReAutoSave()
    {
        AutoSave();
        Invoke("ReAutoSave", 8);
    }
    /// <summary>
    /// Rebuilds every array in the save record from the scene's current state, replacing the old
    /// arrays rather than merging into them. It only fills the in-memory record, and ControlPoint
    /// follows it with the Save calls. Setting HasInfo and SceneName lets Start restore this state
    /// the next time the same scene loads.
    /// </summary>
    public void AutoSave()
    {
        List<SaveControlPoint> PointSaves = new List<SaveControlPoint>(0);
        foreach (ControlPoint Point in Points)
        {
            PointSaves.Add(new SaveControlPoint(Point.MyId, Point.WasActivated));
        }
        Info.SaveControlPoint = PointSaves.ToArray();
        Info.Health = Health.Health;
        Info.Armor = Health.Armor;
        Info.HasBombs = Weapon.HasBombs;
        Info.curMission = Mission.CurMission;
        List<MissionSave> TmpMission = new List<MissionSave>(0);
        foreach (MissionBase Base in Mission.Missions)
        {
            TmpMission.Add(new MissionSave(Base.Name, Base.Ended, Base.Killed, Base.Sended));
        }
        Info.Missions = TmpMission.ToArray();
        List<WeaponInfo> tmp = new List<WeaponInfo>(0);
        foreach(WeaponClass Class in Weapon.WeaponBase)
        {
            tmp.Add(new WeaponInfo(Class.Name,Class.AmmoIn,Class.AmmoHas));
        }
        Info.Weapons = tmp.ToArray();
        List<BombSave> SaveBombs = new List<BombSave>(0);
        List<bool> TmpBool = new List<bool>(0);
        foreach (BombController Controller in Bombs)
        {
            // One list is reused for every controller; ToArray copies it, so clearing it here does
            // not change BombSave arrays built earlier.
            TmpBool.Clear();
            foreach (BombMain Bomb in Controller.Bombs)
            {
                TmpBool.Add(Bomb.Armed);
            }
            SaveBombs.Add(new BombSave(Controller.Name, Controller.Explosed, TmpBool.ToArray()));
        }
        Info.Bombs = SaveBombs.ToArray();
        List<TrutterSave> TrutterSaves = new List<TrutterSave>(0);
        foreach (TrutterControl Control in trutters)
        {
            TrutterSaves.Add(new TrutterSave(Control.MyId, Control.Death));
        }
        Info.Trutter = TrutterSaves.ToArray();
        Info.transform = new SaveTransform(tr.position, tr.rotation);
        // Stores the weather's start time alongside the player state.
        Info.WeatherTime = Virtual.Weather.startTime;
        Info.SceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        Info.HasInfo = true;
        Info.MissionIntroSawed = true;
    }
}
