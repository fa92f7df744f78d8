/*
 * Runs the mission list one entry at a time. Each frame, Update activates the current mission,
 * checks its end condition and advances when it is done. MissionBase holds each mission's settings
 * and progress, and save loading sets WasLoaded.
 */
using System;
using UnityEngine;

public class MissionLocal : MonoBehaviour
{
    public BombController[] Bombs;
    public int CurMission;
    public MissionBase[] Missions;

    void Awake()
    {
        Virtual.LocalMission = this;
    }

    void Update()
    {
        // Once past the last mission, nothing runs.
        if (CurMission >= Missions.Length)
        {
            return;
        }
        MissionBase Mission = Missions[CurMission];
        // A mission restored from a save is activated again: the scene it set going was reloaded.
        if (!Mission.Ended && (!Mission.Sended || Mission.WasLoaded))
        {
            // Sended makes ActivateMission go out once per mission.
            Mission.Sended = true;
            Mission.WasLoaded = false;
            if (Mission.MissionObject)
            {
                // SendMessage's default option logs an error if no component handles
                // ActivateMission.
                Mission.MissionObject.SendMessage("ActivateMission");
            }
        }
        // A Kill mission ends once Killed reaches NeedKill, so NeedKill 0 ends it at once.
        if (Mission.MissionType == MissionType.Kill && Mission.Killed >= Mission.NeedKill)
        {
            Mission.Ended = true;
        }
        if (Mission.MissionType == MissionType.Destroy)
        {
            // A Destroy mission ends only when every bomb has exploded; an empty Bombs array ends
            // it on the first frame. Other types never end here.
            Mission.Ended = true;
            foreach (BombController Bomb in Mission.Bombs)
            {
                if (!Bomb.Explosed)
                {
                    Mission.Ended = false;
                }
            }
        }
        if (Mission.Ended)
        {
            // At most one mission ends per frame.
            CurMission++;
        }
    }
}

[Serializable]
public class MissionBase
{
    public string Name;
    public MissionType MissionType;
    public GameObject MissionObject;
    public int NeedKill;
    public BombController[] Bombs;
    public bool Ended;
    public int Killed;
    public bool WasLoaded;
    public bool Sended;
}
