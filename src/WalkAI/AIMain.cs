/*
 * Drives a melee NPC that patrols a loop of ground-snapped waypoints, chases the nearest object
 * tagged EnemyName once it comes within aggro range, strikes it on a cooldown, burns after
 * flamethrower hits, and dies into a ragdoll or a death animation. Only the owner runs the logic
 * when networked, and the single instance runs it offline: Start squares the ranges and starts the
 * Invoke loops GetMoreEnemy, ChangeState and AutoSync, and Update steers the NavMeshAgent.
 * Animation, melee, fire and death are mirrored to other clients through Photon RPCs, and
 * DamageRegion components on the model's colliders route hits into ApplyDamage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace WalkAI
{
    public class AIMain : Photon.MonoBehaviour
    {
        public string EnemyName = "Player";
        public float GetEnemyTime = 1f;
        /// <summary>
        /// MaxGo, Agr and StopDistance are entered as plain distances and squared in Start on the
        /// simulating side, because every comparison uses the squared horizontal distance from
        /// Distance.
        /// </summary>
        public float MaxGo = 30f;
        public float Agr = 10f;
        public float AttackRange = 1f;
        public float DMG = 1000f;
        /// <summary>
        /// Seconds to pause at each waypoint.
        /// </summary>
        public float WaypointWait = 2f;
        public float StopDistance = 2f;
        public float Speed = 2f;
        public string DamageName = "ApplyDamage";
        public bool FindEnemy = true;

        NavMeshAgent agent;
        public Transform Model;
        Mobile myEnemy;
        /// <summary>
        /// Targets are held as their Mobile component. A transform without Mobile leaves no target,
        /// so the getter then returns null.
        /// </summary>
        public Transform curEnemy {
            get {
                return myEnemy ? myEnemy.transform : null;
            }
            set {
                myEnemy = value.GetComponent<Mobile>();
            }
        }
        public AIState AiState;
        GameObject[] MyEnemys;
        Transform myTransform;
        Vector3[] wayPoints;
        float nextAttackTime;
        int lastWayPoint;
        public Animator anim;
        float nawWait;
        public GameObject Meat;
        public Transform HeadSpawnPoint;
        public GameObject HeadDisable;
        public GameObject SpawnBloodHead;
        public Transform BloodHeadPos;
        public GameObject Head;
        bool Dead;
        PhotonView View;
        AudioSource AttackSound;
        public AudioClip[] AttackClips;
        RandomTex RT;
        bool InNetwork;
        /// <summary>
        /// AddHealth runs on every client so that hits can be registered anywhere; the rest of
        /// Start runs only on the owner or offline.
        /// </summary>
        void Start()
        {
            RT = GetComponentInChildren<RandomTex>();
            InNetwork = Virtual.InNetwork();
            View = GetComponent<PhotonView>();
            AttackSound = GetComponent<AudioSource>();
            AddHealth();
            agent = GetComponent<NavMeshAgent>();
            if ((View.isMine && InNetwork) || !InNetwork)
            {
                // Health is multiplied by ten only on the simulating side, so the default of 5
                // becomes 50.
                Health = Health * 10;
                // Example: MaxGo 30 becomes 900, so an enemy 25 units away horizontally (625) is
                // still chased.
                MaxGo = MaxGo * MaxGo;
                Agr = Agr * Agr;
                StopDistance = StopDistance * StopDistance;
                myTransform = transform;
                // Without a death animation, the bones start kinematic and are released on death.
                if (!DeathAnimation)
                {
                    SetRagdoll(0);
                }
                if (FindEnemy)
                {
                    if ((View.isMine && InNetwork) || !InNetwork)
                    {
                        GetMoreEnemy();
                        ChangeState();
                    }
                }
                agent.speed = Speed;
                List<Vector3> wp = new List<Vector3>(0);
                // Each waypoint is shifted by a random whole number from -10 to 9 on x and z, then
                // dropped onto whatever lies within 20 units below a point 10 units above it.
                // Waypoints whose ray hits nothing are left out, so wayPoints can be shorter than
                // the list.
                foreach (GameObject go in GetComponentInChildren<WaypointManager>().waypointList)
                {
                    Vector3 rayStart = go.transform.position;
                    rayStart.y += 10;
                    rayStart.x += UnityEngine.Random.Range(-10, 10);
                    rayStart.z += UnityEngine.Random.Range(-10, 10);
                    RaycastHit hit;
                    if (Physics.Raycast(rayStart, Vector3.down, out hit, 20f))
                    {
                        wp.Add(hit.point);
                        // The waypoint object itself is moved as well, so WaypointManager's gizmo
                        // shows the snapped route.
                        go.transform.position = hit.point;
                    }
                }
                wayPoints = wp.ToArray();
                AutoSync();
            }
        }
        /// <summary>
        /// Squared distance on the horizontal plane, ignoring y. For example, (3, 5, 4) gives 9 +
        /// 16 = 25, which is then compared against the squared ranges.
        /// </summary>
        float Distance(Vector3 v)
        {
            return v.x * v.x + v.z * v.z;
        }
        /// <summary>
        /// Runs every 2 seconds. While burning, each tick deals 10 damage, so a full 20 second burn
        /// deals about 100. Once the burn time passes, the flag clears. The fire effect is toggled
        /// and sent to other clients only when the flag changes and the NPC is alive.
        /// </summary>
        void AutoSync()
        {
            if(FireNaw && BurnEndTime<Time.timeSinceLevelLoad)
            {
                FireNaw = false;
            }
            else if(FireNaw)
            {
                ApplyDamage(10, false, false);
            }
            if(FireNaw != LastFireNaw && !Dead)
            {
                LastFireNaw = FireNaw;
                FireObject.SetActive(FireNaw);
                if (InNetwork)
                {
                    View.RPC("SyncFire",PhotonTargets.Others, FireNaw);
                }
            }
            Invoke("AutoSync", 2f);
        }
        /// <summary>
        /// Applies the owner's fire state on the other clients.
        /// </summary>
        [PunRPC]
        void SyncFire(bool fireNaw)
        {
            FireObject.SetActive(fireNaw);
        }
        /// <summary>
        /// Keeps itself scheduled every GetEnemyTime seconds while alive. It only ever falls back
        /// to Patrol and never picks a target.
        /// </summary>
        void ChangeState()
        {
            if ((View.isMine && InNetwork) || !InNetwork)
            {
                if (!Dead)
                {
                    Invoke("ChangeState", GetEnemyTime);
                    // Chasing ends when the target is gone or has moved beyond MaxGo (squared).
                    if (curEnemy == null || (AiState == AIState.GoTo && Distance(curEnemy.position - myTransform.position) > MaxGo))
                    {
                        AiState = AIState.Patrol;
                    }
                }
            }
        }
        /// <summary>
        /// Rescheduled every GetEnemyTime seconds while alive. It searches only while patrolling,
        /// so a chase keeps its target until ChangeState or Update drops it.
        /// </summary>
        void GetMoreEnemy()
        {
            if (!Dead)
            {
                Invoke("GetMoreEnemy", GetEnemyTime);
                if (AiState == AIState.Patrol)
                {
                    MyEnemys = GameObject.FindGameObjectsWithTag(EnemyName);
                    float minDist = Mathf.Infinity;
                    Transform enemyTrans = null;
                    foreach (GameObject t in MyEnemys)
                    {
                        if (t != null)
                        {
                            Transform temp = t.transform;
                            float dist = Distance(temp.position - myTransform.position);
                            if (dist < minDist)
                            {
                                minDist = dist;
                                enemyTrans = temp;
                            }
                        }
                    }
                    // The nearest tagged object wins, but only inside Agr squared. With Agr 10, an
                    // enemy at a horizontal offset of (6, 8) gives exactly 100 and is ignored.
                    if (enemyTrans && MyEnemys.Length > 0 && minDist < Agr)
                    {
                        curEnemy = enemyTrans;
                        AiState = AIState.GoTo;
                    }
                }
            }
        }
        public float Health = 5f;
        /// <summary>
        /// Runs only on the simulating side. When networked, the animation speed of every frame is
        /// sent to all clients by RPC.
        /// </summary>
        void Update()
        {
            if ((View.isMine && InNetwork) || !InNetwork)
            {
                if (!Dead)
                {
                    // Resumes the agent only when stops changes to false.
                    if(lastStop != stops)
                    {
                        if (!stops)
                        {
                            agent.Resume();
                        }
                        lastStop = stops;
                    }
                    // Keeps the visual model at the root's origin while alive.
                    Model.localPosition = Vector3.zero;
                    Model.localRotation = Quaternion.identity;
                    time = Time.timeSinceLevelLoad;
                    if (AiState == AIState.Patrol)
                    {
                        curWp = wayPoints[lastWayPoint];
                        wayDist = Distance(myTransform.position - curWp);
                        // Reaching a waypoint advances the index, wrapping to 0 after the last
                        // one, and starts a WaypointWait pause. Speed, the animation blend value,
                        // eases toward 0 or 1 at one unit per second.
                        if (wayDist < StopDistance)
                        {
                            lastWayPoint++;
                            if (lastWayPoint == wayPoints.Length)
                            {
                                lastWayPoint = 0;
                            }
                            stops = true;
                            speed -= Time.deltaTime;
                            if (speed < 0f)
                            {
                                speed = 0;
                            }
                            if (!InNetwork)
                            {
                                AnimSpeed(speed,true);
                            }
                            else
                            {
                                View.RPC("AnimSpeed", PhotonTargets.All, speed,true);
                            }
                            nawWait = time + WaypointWait;
                        }
                        else
                        {
                            // After the pause, the agent heads to the current waypoint and speed
                            // ramps back up, capped at 1.
                            if (nawWait < time )
                            {
                                speed += Time.deltaTime;
                                if (speed > 1)
                                {
                                    speed = 1;
                                }
                                agent.SetDestination(curWp);
                                if (!InNetwork)
                                {
                                    AnimSpeed(speed,true);
                                }
                                else
                                {
                                    View.RPC("AnimSpeed", PhotonTargets.All, speed,true);
                                }
                            }
                            else
                            {
                                speed -= Time.deltaTime;
                                if (speed < 0f)
                                {
                                    speed = 0;
                                }
                                if (!InNetwork)
                                {
                                    AnimSpeed(speed,true);
                                }
                                else
                                {
                                    View.RPC("AnimSpeed", PhotonTargets.All, speed,true);
                                }
                            } 
                        }

                    }
                    else if (AiState == AIState.GoTo)
                    {
                        // A destroyed target, or one without Mobile, sends the NPC back to patrol
                        // and skips the rest of this frame.
                        if (curEnemy == null)
                        {
                            AiState = AIState.Patrol;
                            return;
                        }
                        enemyPos = curEnemy.position;
                        enemyDist = Distance(myTransform.position - enemyPos);
                        // Within StopDistance (squared), the NPC attacks whenever the cooldown has
                        // passed and otherwise slows its animation while it waits.
                        if (enemyDist < StopDistance)
                        {
                            stops = true;
                            if (nextAttackTime < time)
                            {
                                Attack();
                            }
                            else
                            {
                                speed -= Time.deltaTime;
                                if (speed < 0f)
                                {
                                    speed = 0;
                                }
                                if (!InNetwork)
                                {
                                    AnimSpeed(speed, true);
                                }
                                else
                                {
                                    View.RPC("AnimSpeed", PhotonTargets.All, speed, true);
                                }
                                stops = true;
                            }
                        }
                        else
                        {
                            // Out of reach, the agent is steered to the enemy's current position
                            // every frame.
                            agent.destination = enemyPos;
                            speed += Time.deltaTime;
                            if (speed > 1)
                            {
                                speed = 1;
                            }
                            if (!InNetwork)
                            {
                                AnimSpeed(speed, true);
                            }
                            else
                            {
                                View.RPC("AnimSpeed", PhotonTargets.All, speed, true);
                            }
                        }
                    }
                    // On death, the body is ragdolled on every client unless a death animation is
                    // used, and then Die runs. When networked, the Die RPC is sent only if this
                    // client is also the master client.
                    if (Health <= 0f)
                    {
                        if (!DeathAnimation)
                        {
                            if (!InNetwork)
                            {
                                SetRagdoll(1);
                            }
                            else
                            {
                                View.RPC("SetRagdoll", PhotonTargets.All, 1);
                            }
                        }
                        if (!InNetwork)
                        {
                            Die();
                        }
                        else if (PhotonNetwork.isMasterClient)
                        {
                            View.RPC("Die", PhotonTargets.All);
                        }
                    }
                }
            }
        }
        bool lastStop;
        /// <summary>
        /// Guarded by Dead, so repeated RPCs or frames have no further effect. Die puts out the
        /// fire, stops and disables the agent, and ends animation and melee. It spawns Meat offline
        /// or on the master client, and the owner destroys the object 10 seconds later.
        /// </summary>
        [PunRPC]
        void Die()
        {
            if (!Dead)
            {
                FireNaw = false;
                FireObject.SetActive(FireNaw);
                if (InNetwork)
                {
                    View.RPC("SyncFire", PhotonTargets.Others, FireNaw);
                }
                agent.Stop();
                agent.enabled = false;
                if (!InNetwork)
                {
                    AnimSpeed(0,false);
                }
                else
                {
                    View.RPC("AnimSpeed", PhotonTargets.All, 0f,false);
                }
                if (!InNetwork)
                {
                    SetMelee(false);
                }
                else
                {
                    View.RPC("SetMelee", PhotonTargets.All, false);
                }
                if ((Meat && !InNetwork) || (PhotonNetwork.isMasterClient && Meat))
                {
                    Virtual.Instantiate(Meat, myTransform.position, myTransform.rotation,Where.OnServer);
                }
                if ((View.isMine && InNetwork) || !InNetwork)
                {
                    Invoke("DestroyMe", 10f);
                }
                Dead = true;
            }
        }
        /// <summary>
        /// With ragdoll deaths, enabl false turns the Animator off so physics takes over the bones.
        /// With DeathAnimation the Animator stays on, and false sets the Die bool and the Death
        /// trigger instead.
        /// </summary>
        [PunRPC]
        void AnimSpeed(float spd,bool enabl)
        {
            anim.SetFloat("Speed", spd);
            if (!DeathAnimation)
            {
                anim.enabled = enabl;
            }
            else
            {
                if(!enabl)
                {
                    anim.SetBool("Die", true);
                    anim.SetTrigger("Death");
                }
            }
        }
        [PunRPC]
        void SetMelee(bool st)
        {
            anim.SetBool("DoMelee", st);
        }
        void DestroyMe()
        {
            Virtual.Destroy(gameObject);
        }
        void Attack()
        {
           StartCoroutine("_Attack");
        }
        /// <summary>
        /// Sets the cooldown first, using AttackRange as the number of seconds until the next
        /// attack. It then plays a random clip, raises DoMelee, deals DMG and lowers DoMelee after
        /// one fixed update. Offline it calls MainHealth directly; networked it sends the RPC named
        /// DamageName to all clients through the target's view.
        /// </summary>
        IEnumerator _Attack()
        {
            if (!InNetwork || (View.isMine && InNetwork))
            {
                nextAttackTime = Time.timeSinceLevelLoad + AttackRange;
                if (AttackSound && AttackClips.Length > 0)
                {
                    AttackSound.PlayOneShot(AttackClips[UnityEngine.Random.Range(0, AttackClips.Length)]);
                }
                if (!InNetwork)
                {
                    SetMelee(true);
                }
                else
                {
                    View.RPC("SetMelee", PhotonTargets.All, true);
                }
                if (!InNetwork)
                {
                    curEnemy.GetComponent<MainHealth>().ApplyDamage(DMG, false);
                }
                else
                {
                    curEnemy.GetComponent<PhotonView>().RPC(DamageName ,PhotonTargets.All, DMG,false);
                }
                yield return new WaitForFixedUpdate();
                if (!InNetwork)
                {
                    SetMelee(false);
                }
                else
                {
                    View.RPC("SetMelee", PhotonTargets.All, false);
                }
            }
        }
        float BurnEndTime;
        /// <summary>
        /// A head hit sets Health to zero whatever the amount, and Update then runs death on the
        /// owner.
        /// </summary>
        [PunRPC]
        public void ApplyDamage(float dmg, bool head,bool flamethrower)
        {
            Health -= dmg;
            if (head)
            {
                Health = 0;
                // When a Head prefab is set, the model's head is hidden. Offline or on the master
                // client, blood and a detached head are spawned, and the head uses the same
                // RandomTex index so that it matches the body.
                if (Head)
                {
                    HeadDisable.SetActive(false);
                    if (PhotonNetwork.isMasterClient || !InNetwork)
                    {
                        Virtual.Instantiate(SpawnBloodHead, BloodHeadPos.position, BloodHeadPos.rotation, Where.OnServer);
                        GameObject go;
                        if (!InNetwork)
                        {
                            go = (GameObject)Instantiate(Head, HeadSpawnPoint.position, HeadSpawnPoint.rotation);
                        }
                        else
                        {
                            go = PhotonNetwork.Instantiate(Head.name, HeadSpawnPoint.position, HeadSpawnPoint.rotation,0);
                        }
                        go.GetComponent<Renderer>().material.mainTexture = RT.Texture2[RT.RandomT];
                    }
                }
            }
            if (flamethrower)
            {
                // Each flamethrower hit restarts a 20 second burn, which AutoSync handles.
                BurnEndTime = Time.timeSinceLevelLoad + 20;
                FireNaw = true;
            }
        }
        bool FireNaw;
        bool LastFireNaw;
        public GameObject FireObject;
        void OnDrawGizmos()
        {
            Gizmos.color = Color.red;
            // Start squares the owner's radii (and sets myTransform).
            Gizmos.DrawWireSphere(transform.position, myTransform ? Mathf.Sqrt(StopDistance) : StopDistance);
            Gizmos.color = Color.green;
            Gizmos.DrawWireSphere(transform.position, myTransform ? Mathf.Sqrt(MaxGo) : MaxGo);
            Gizmos.color = Color.yellow;
            Gizmos.DrawWireSphere(transform.position, myTransform ? Mathf.Sqrt(Agr) : Agr);
        }
        RagdollState Ragdoll = RagdollState.Ragdolled;
        /// <summary>
        /// Ragdolled makes every rigidbody under Model kinematic, and any other value makes them
        /// all physics-driven. Start passes 0 and the death path passes 1.
        /// </summary>
        [PunRPC]
        void SetRagdoll(int _ragdol)
        {
            RagdollState ragd = (RagdollState)_ragdol;
            if (ragd == RagdollState.Ragdolled)
            {
                Rigidbody[] Rigds = Model.GetComponentsInChildren<Rigidbody>();
                foreach (Rigidbody r in Rigds)
                {
                    r.isKinematic = true;
                }
            }
            else
            {
                Rigidbody[] Rigds = Model.GetComponentsInChildren<Rigidbody>();
                foreach (Rigidbody r in Rigds)
                {
                    r.isKinematic = false;
                }
            }
            Ragdoll = ragd;
        }
        /// <summary>
        /// Adds a DamageRegion to every collider under Model, marks the collider named Head as a
        /// head hit, and points each region back to this AIMain.
        /// </summary>
        void AddHealth()
        {
            Collider[] Cols = Model.GetComponentsInChildren<Collider>();
            foreach (Collider c in Cols)
            {
                DamageRegion dr = c.gameObject.AddComponent<DamageRegion>();
                if (c.name == "Head")
                {
                    dr.head = true;
                }
                dr.healthManager = this;
            }
        }
        /// <summary>
        /// Animation blend value, kept between 0 and 1.
        /// </summary>
        float speed;
        public bool DeathAnimation;
        bool stops;
        Vector3 curWp;
        float wayDist;
        float time;
        Vector3 enemyPos;
        float enemyDist;
    }
}

/// <summary>
/// Checks targets in order: an Exploser, then a TrutterControl, then the AIMain; the first one
/// assigned takes the hit. Networked hits on the NPC go only to the master client.
/// </summary>
public class DamageRegion : MonoBehaviour
{
    public WalkAI.AIMain healthManager;
    public TrutterControl Trutter;
    public Exploser exploser;
    public bool head;
    public void ApplyDamage(float amount)
    {
        if (exploser != null)
        {
            exploser.ApplyDamage(amount);
        }
        else if (Trutter != null)
        {
            Trutter.ApplyDamage(amount);
        }
        else if (!Virtual.InNetwork())
        {
            healthManager.ApplyDamage(amount, head, false);
        }
        else
        {
            healthManager.GetComponent<PhotonView>().RPC("ApplyDamage", PhotonTargets.MasterClient, amount, head, false);
        }
    }
    /// <summary>
    /// Uses the same routing as ApplyDamage, but flags the hit as flamethrower damage and never as
    /// a head hit.
    /// </summary>
    public void FlamethrowerDMG(float amount)
    {
        if (exploser != null)
        {
            exploser.ApplyDamage(amount);
        }
        else if (Trutter != null)
        {
            Trutter.ApplyDamage(amount);
        }
        else if (!Virtual.InNetwork())
        {
            healthManager.ApplyDamage(amount, false, true);
        }
        else
        {
            healthManager.GetComponent<PhotonView>().RPC("ApplyDamage", PhotonTargets.MasterClient, amount, false, true);
        }
    }
}
