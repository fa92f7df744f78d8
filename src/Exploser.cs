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
        MainHealth Hit;
        DamageRegion R;
        ToAI I;
        foreach (Collider item in Hits)
        {
            Hit = item.GetComponent<MainHealth>();
            if (Hit)
            {
                if (!Virtual.inNetwork)
                {
                    Hit.ApplyDamage(DMG, false);
                }
                else
                {
                    Hit.View.RPC("ApplyDamage", PhotonTargets.All, DMG, false);
                }
                continue;
            }
            R = item.GetComponent<DamageRegion>();
            if (R)
            {
                R.ApplyDamage(DMG);
                continue;
            }
            I = item.GetComponent<ToAI>();
            if (I)
            {
                I.ApplyDamage(DMG);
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
