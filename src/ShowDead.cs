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
    DeadSyncer Dead;
    public DeadReady[] Ready;
    int Count=0;
    public Color Enemy = Color.red;
    public Color Friend = Color.green;
    public Color Team1;
    public Color Team2;
    bool e = false;

	// Use this for initialization
	void Start () {
        Dead = Virtual.DeadSyncer;
        enabled = Virtual.inNetwork;
        if (!enabled)
        {
            Destroy(this);
            e = false;
        }
        else
        {
            e = true;
        }
	}
	void Update () {
        if (e)
        {
            Count = Dead.Players.Count;
            for (int i = 0; i < Ready.Length; i++) Ready[i].All.SetActive(i < Count);
            if (Count > 0)
            {
                DeadPlayerSync Ds = null;
                for (int i = 0; i < 3; i++)
                {
                    if (Dead.Players.Count > i)
                    {
                        Ds = Dead.Players[i];
                        Ready[i].All.SetActive(true);
                        Ready[i].Killer.text = Ds.Killer.name;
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
                        Ready[i].Weapon.sprite = Virtual.Weapons.GetWeapon(Ds.Weapon).Texture;
                    }
                }
            }
        }
	}
}
