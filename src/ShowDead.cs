/*
 * Shows the latest kill entries from Virtual.DeadSyncer in the Ready rows during a network game.
 * Start destroys the component offline; otherwise Update shows as many rows as Syncer.Players has
 * entries and fills the first three with killer, victim and weapon.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[Serializable]
public class DeadReady
{
    public GameObject All;
    public Text Killer;
    public Text Dead;
    public Image Weapon;
}
public class ShowDead : MonoBehaviour {
    DeadSyncer Syncer;
    public DeadReady[] Ready;
    int Count=0;
    public Color Enemy = Color.red;
    public Color Friend = Color.green;
    public Color Team1;
    public Color Team2;
    bool online = false;

	// Use this for initialization
	void Start () {
        Syncer = Virtual.DeadSyncer;
        enabled = Virtual.inNetwork;
        if (!enabled)
        {
            Destroy(this);
            online = false;
        }
        else
        {
            online = true;
        }
	}
	void Update () {
        if (online)
        {
            Count = Syncer.Players.Count;
            // Rows past the entry count are hidden, e.g. two entries show only Ready[0] and
            // Ready[1].
            for (int i = 0; i < Ready.Length; i++) Ready[i].All.SetActive(i < Count);
            if (Count > 0)
            {
                DeadPlayerSync Ds = null;
                // Only the first three entries are drawn, so Ready needs at least three rows once
                // three entries exist.
                for (int i = 0; i < 3; i++)
                {
                    if (Syncer.Players.Count > i)
                    {
                        Ds = Syncer.Players[i];
                        Ready[i].All.SetActive(true);
                        Ready[i].Killer.text = Ds.Killer.name;
                        // A name is coloured Friend when it belongs to the local player and Enemy
                        // otherwise.
                        if (Ds.Killer.isLocal)
                        {
                            Ready[i].Killer.color = Friend;
                        }
                        else
                        {
                            Ready[i].Killer.color = Enemy;
                        }
                        if (Ds.Dead.isLocal)
                        {
                            Ready[i].Dead.color = Friend;
                        }
                        else
                        {
                            Ready[i].Dead.color = Enemy;
                        }
                        Ready[i].Dead.text = Ds.Dead.name;
                        // The weapon icon comes from Virtual.Weapons, looked up by the entry's
                        // Weapon value.
                        Ready[i].Weapon.sprite = Virtual.Weapons.GetWeapon(Ds.Weapon).Texture;
                    }
                }
            }
        }
	}
}
