/*
 * Blows up an object once its health runs out. ApplyDamage lowers Health and calls Die the first
 * time Health reaches zero or below. Die spawns the effect, damages everything inside Radius and
 * sets the All object active or inactive by Explosiontype. It then turns off the dr regions and
 * this component.
 */
using UnityEngine;

public class Exploser : MonoBehaviour {
    public GameObject Explosion, All;
    public bool Explosed;
    public Transform ExplosionPoint;
    public float Health = 10;
    public float DMG = 50, Radius;
    public ExplosionType Explosiontype;
    public DamageRegion[] dr;
    public void ApplyDamage(float dmg)
    {
        Health -= dmg;
        if (Health <= 0)
        {
            // Explosed stops later hits from exploding again: with Health 10, hits of 4 leave 6,
            // 2, then -2, and only that third hit calls Die.
            if (!Explosed)
            {
                Die();
            }
        }
    }
    void Die()
    {
        Explosed = true;
        Virtual.Instantiate(Explosion, ExplosionPoint.position, Quaternion.identity, Where.Local);
        Collider[] Hits = Physics.OverlapSphere(transform.position, Radius);
        MainHealth health;
        DamageRegion region;
        ToAI ai;
        foreach (Collider item in Hits)
        {
            health = item.GetComponent<MainHealth>();
            if (health)
            {
                if (!Virtual.inNetwork)
                {
                    health.ApplyDamage(DMG, false);
                }
                else
                {
                    health.View.RPC("ApplyDamage", PhotonTargets.All, DMG, false);
                }
                continue;
            }
            region = item.GetComponent<DamageRegion>();
            if (region)
            {
                region.ApplyDamage(DMG);
                continue;
            }
            ai = item.GetComponent<ToAI>();
            if (ai)
            {
                ai.ApplyDamage(DMG);
            }
        }
        if (Explosiontype == ExplosionType.Disable)
        {
            All.SetActive(false);
        }
        else
        {
            All.SetActive(true);
        }
        foreach (var item in dr)
        {
            item.enabled = false;
        }
        enabled = false;
        
    }
    void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(transform.position, Radius);
    }
}
