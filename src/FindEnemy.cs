/*
 * Periodically scans a sphere around the soldier while it patrols, and when an enemy-tagged
 * collider lies inside the eye's view cone, hands that target to Soldier_Main and alerts nearby
 * allies. Start sets a random interval and begins the AutoUpdate loop, which reschedules itself
 * through Invoke. Allies receive the target by SendMessage to SetEnemy, which each of them
 * forwards to its own AIMain.
 */
using UnityEngine;
using UnityEngine.Networking;

public class FindEnemy : MonoBehaviour {
    public Soldier_Main AIMain;
    public float Radius = 50f;
    public float MaxAngle = 35f;
    public float EngageDistance = 50.0f;
    string EnemyTag;
    [Header("Место глаза")]
    public Transform Eye;
    public LayerMask Mask;
    Transform enemy;
    Transform myTransform;
    Collider[] hitColliders;
    float scanInterval;
    void Start()
    {
        
        // Each soldier draws its own 2–3 second interval, so scans from many soldiers are spread
        // out rather than aligned.
        scanInterval = Random.Range(2f, 3f);
        myTransform = transform;
        EnemyTag = AIMain.EnemyTag;
        AutoUpdate();
    }
    void AutoUpdate()
    {
        if (AIMain.AI_Target == Soldier_AI.Patrul)
        {
            hitColliders = Physics.OverlapSphere(transform.position, Radius);
            foreach (var hitCollider in hitColliders)
            {
                if (hitCollider != null && hitCollider.tag == EnemyTag)
                {
                   enemy = hitCollider.transform;
                    // Compares the angle between the eye's forward and the direction to the enemy;
                    // MaxAngle 35 gives a 70 degree cone.
                    if (Vector3.Angle(enemy.position - Eye.position, Eye.forward) < MaxAngle)
                    {
                        AIMain.SetEnemy(enemy);
                        GameObject[] gos;
                        // Allies are objects carrying this object's own tag. Those within
                        // EngageDistance get the target, with squared lengths compared.
                        gos = GameObject.FindGameObjectsWithTag(tag);
                        Vector3 position = myTransform.position;
                        foreach (GameObject go in gos)
                        {
                            if ((go.transform.position - position).sqrMagnitude < EngageDistance * EngageDistance)
                            {

                                go.SendMessage("SetEnemy", enemy);
                            }
                        }
                    }
                    // Only the first enemy-tagged collider found is checked; if it is outside the
                    // cone, this scan ends without a target.
                    break;
                }
            }
        }
        if (!AIMain)
        {
            Destroy(this);
        }
        Invoke("AutoUpdate", scanInterval);
    }
    void SetEnemy(Transform enemy)
    {
        AIMain.SetEnemy(enemy);
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.magenta;
       Gizmos.DrawWireSphere(transform.position, EngageDistance);
    }
}
