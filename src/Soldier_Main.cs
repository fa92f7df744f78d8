/*
 * Drives an enemy soldier through a NavMeshAgent and an Animator. Start runs the AI only on the
 * owning or offline copy. NoUpdate re-schedules itself with Invoke every 0.2 to 3 seconds instead
 * of running every frame, and it switches between patrolling waypoints, attacking TargetEnemy and
 * moving to a random point (ChangePos). LateUpdate runs on every copy and turns the body toward
 * the enemy each frame. Coroutines ease the walk blend value and the fire layer weight, and RPCs
 * copy walking, shots and burning to other clients. Death drops the weapon, spawns a ragdoll and
 * removes the soldier.
 */
using UnityEngine;
using System.Collections;

public class Soldier_Main: MonoBehaviour {

	public RandomTex Texture;

	public NavMeshAgent Agent;
	public Animator animator;
	
	public Soldier_Weapon Weapon;

	public Soldier_Waypoints WaypointManager;

	public PhotonView View;

	public Soldier_AI AI_Target;
	public Soldier_State State_Target;
	public Soldier_WalkState Walk_Target;

	public GameObject Ragdoll;

	public string EnemyTag = "Player";

	public float StopDistance = 1.5f;

	public float RandomTime = 10f;

	public float Health = 100f;

	private Mobile TargetMobile;

	/// <summary>
	/// Reading this returns the tr of the Mobile found above the assigned transform. It returns
	/// null when no Mobile was found or that Mobile has been destroyed, because the check uses
	/// Unity's object truth test.
	/// </summary>
	private Transform TargetEnemy {
		get{ 
			if (TargetMobile)
				return TargetMobile.tr;
			else
				return null;
		}
		set{ 
			EnemyHead = value;
			TargetMobile = value.GetComponentInParent<Mobile> ();
		}
	}

	private Transform EnemyHead;

	private Vector2 Walk;

	private int NextWaypoint;

	private bool InNetwork;

	private bool isMine;

	/// <summary>
	/// Sets c from the path status: white for complete, red for invalid, yellow for partial. A path
	/// with fewer than two corners leaves c unchanged.
	/// </summary>
	void DrawPath (NavMeshPath path) {
		if( path.corners.Length < 2 )
			return;

		switch (path.status) {
			case NavMeshPathStatus.PathComplete:
				c = Color.white;
				break;
			case NavMeshPathStatus.PathInvalid:
				c = Color.red;
				break;
			case NavMeshPathStatus.PathPartial:
				c = Color.yellow;
				break;
		}
	}

	private Transform tr;

	private Vector3 RandomPos;

	private float NextRandomTime;

	private float IdleTime;

	private float LastDist;

	private float FireLayer;

	private int AmmoFired;

	public AudioSource Audio;

	private Vector3 enemyPos;

	private Vector3 myPos;

	void Start() {
		tr = transform;

		InNetwork = Virtual.inNetwork;

		// The owning or offline copy turns the waypoint transforms into the WayPoints position
		// array that patrolling indexes.
		if( ( InNetwork && View.isMine ) || !InNetwork ) {
			var tempList = new System.Collections.Generic.List<Vector3>(0);
			foreach (Transform ts in WaypointManager.Waypoints) {
				tempList.Add(ts.position);
			}

			WaypointManager.WayPoints = tempList.ToArray();
		}

		isMine = View.isMine;

		// Only the controlling copy starts the NoUpdate and AutoSync loops. Each of them keeps
		// itself going with Invoke.
		if(isMine || !InNetwork) {
			NoUpdate();
			AutoSync();
		}

		if (!isMine && InNetwork) {
			// A remote copy turns off its agent so the local navmesh does not move it.
			Agent.enabled = false;
		}
	}

	public void SetEnemy(Transform e) {
		TargetEnemy = e;
		// The next NoUpdate tick acts on Attack.
		AI_Target = Soldier_AI.Attack;
	}

	private void StopAI() {
		// Changing Walk_Target makes any running StartAi loop exit, because that loop only runs
		// while the state is Start.
		Walk_Target = Soldier_WalkState.Stop;

		StartCoroutine(StopAi());
	}
	
	private void StartAI() {
		Walk_Target = Soldier_WalkState.Start;
		
		StartCoroutine(StartAi());
	}
	
	/// <summary>
	/// Adds 0.1 to the weight of animator layer 1 each frame until it reaches 1. Going from 0 takes
	/// about ten frames.
	/// </summary>
	IEnumerator StartFire() {
		while(FireLayer < 1f) {
			FireLayer += 0.1f;
			
			animator.SetLayerWeight(1, FireLayer);
			
			yield return new WaitForEndOfFrame(); 
		}
	}
	
	IEnumerator StopFire() {
		while(FireLayer > 0f) {
			FireLayer -= 0.1f;
			
			animator.SetLayerWeight(1, FireLayer);
			
			yield return new WaitForEndOfFrame(); 
		}
	}
	
	/// <summary>
	/// Lowers Walk.y at 5 per second, so going from 1 to 0 takes about 0.2 s. It then sets the
	/// state to None, which ends the loop, and sends the final value once more so remote animators
	/// settle at 0.
	/// </summary>
	IEnumerator StopAi() {
		while(Walk_Target == Soldier_WalkState.Stop) {	
			if(Walk.y > 0f) {
				Walk.y -= Time.deltaTime * 5f;
			}
			else {
				Walk.y = 0f;
				Walk_Target = Soldier_WalkState.None;
			}

			animator.SetFloat("Vertical", Walk.y);

			if(InNetwork && isMine) {
				View.RPC ("SyncWalk", PhotonTargets.Others, Walk);
			}
			
			yield return new WaitForEndOfFrame(); 
		}

		animator.SetFloat("Vertical", Walk.y);

		if(InNetwork && isMine) {
			View.RPC ("SyncWalk", PhotonTargets.Others, Walk);
		}
	}
	
	IEnumerator StartAi() {
		// The mirror of StopAi: raises Walk.y to 1 at the same rate and keeps running only while
		// Walk_Target is Start.
		while(Walk_Target == Soldier_WalkState.Start) {	
			if(Walk.y < 1f) {
				Walk.y += Time.deltaTime * 5f;
			}
			else {
				Walk.y = 1f;
				Walk_Target = Soldier_WalkState.None;
			}

			animator.SetFloat("Vertical", Walk.y);

			if(InNetwork && isMine) {
				View.RPC ("SyncWalk", PhotonTargets.Others, Walk);
			}

			yield return new WaitForEndOfFrame(); 
		}

		animator.SetFloat("Vertical", Walk.y);

		if(InNetwork && isMine) {
			View.RPC ("SyncWalk", PhotonTargets.Others, Walk);
		}
	}

	private bool FireNaw;
	
	private bool LastFireNaw;

	public GameObject FireObject;
	
	/// <summary>
	/// Runs every 2 s on the controlling copy. While burning, each tick deals 10 damage until
	/// BurnEndTime passes, so a full 20 s burn comes to about 10 ticks and 100 damage.
	/// </summary>
	void AutoSync() {
		if(FireNaw && BurnEndTime < Time.timeSinceLevelLoad) {
			FireNaw = false;
		}
		else if(FireNaw) {
			ApplyDamage(10f, false);
		}
		
		// SyncFire is only sent when the burning state changes, not on every tick.
		if(FireNaw != LastFireNaw) {
			LastFireNaw = FireNaw;
			
			FireObject.SetActive(FireNaw);

			if(InNetwork) {
				View.RPC ("SyncFire", PhotonTargets.Others, FireNaw);
			}
		}
		
		Invoke("AutoSync", 2f);
	}
	
	[PunRPC]
	
	void SyncFire(bool fireNaw) {
		// Lets remote copies show or hide the flames to match the owner.
		FireObject.SetActive(fireNaw);
	}

	[PunRPC]

	void SyncWalk(Vector2 walk) {
		// Remote animators get both axes. The local coroutines only set Vertical.
		animator.SetFloat("Vertical", walk.y);
		animator.SetFloat("Horizontal", walk.x);
	}

	Color c;

	public LayerMask Mask;
	public Transform HitPosition;

	/// <summary>
	/// Time since level load at which burning stops. ApplyDamage pushes it forward on each
	/// flamethrower hit.
	/// </summary>
	private float BurnEndTime;

	private bool Dead;

	void LateUpdate() {
		if(!Dead) {
			if(TargetEnemy != null) {
				if(AI_Target == Soldier_AI.Attack) {
					enemyPos = TargetEnemy.position;
					myPos = tr.position;
					
					// Only the yaw is turned toward the enemy. Quaternion.Lerp clamps its factor
					// to 1, so at 60 fps the soldier covers a quarter of the remaining angle each
					// frame, and below about 15 fps it snaps straight to the target.
					Vector3 tempView = Quaternion.Lerp(tr.rotation, Quaternion.LookRotation(enemyPos - myPos), 15f * Time.deltaTime).eulerAngles;
					Vector3 tempMine = tr.eulerAngles;
					
					tr.rotation = Quaternion.Euler(tempMine.x, tempView.y, tempMine.z);
				}
			}
			else {
				// A lost or destroyed target puts the soldier back on patrol.
				AI_Target = Soldier_AI.Patrul;
			}
		}
	}

	[PunRPC]
	private void SpawnBullet(Vector3 pos, Vector3 forward) {
		// Runs on other clients when the owner fires. Offline it spawns a plain local bullet, and
		// every copy plays a random fire sound.
		if(!InNetwork) {
			var bullet = (GameObject)Instantiate(Weapon.Bullet, pos, Quaternion.identity);

			bullet.transform.LookAt(enemyPos);

			bullet.GetComponent<Rigidbody>().AddForce(forward * 100 * Weapon.Force);
		}
		// A remote copy only plays the shot: the owner's networked bullet already reaches every client.
		else if(isMine) {
			var bullet = PhotonNetwork.Instantiate(Weapon.Bullet.name, pos, Quaternion.identity, 0);


			bullet.transform.LookAt(enemyPos);

			bullet.GetComponent<Rigidbody>().AddForce(forward * 100 * Weapon.Force);
		}

		// Any clip in FireSound can be picked, because the upper bound is excluded.
		Audio.PlayOneShot(Weapon.FireSound[Random.Range(0, Weapon.FireSound.Length)]);
	}

	/// <summary>
	/// The main AI tick. Each branch either re-schedules this method with Invoke or hands control
	/// to a coroutine (Reload) that calls it again.
	/// </summary>
	void NoUpdate() {
		if(!Dead) {
			// With no target, the soldier is forced to patrol and walk.
			if(TargetEnemy == null) {
				AI_Target = Soldier_AI.Patrul;
				State_Target = Soldier_State.Go;
			}

			if(AI_Target == Soldier_AI.Patrul) {
				if(State_Target == Soldier_State.Go) {
					// Arrival means the end of the current path lies within StopDistance of
					// HitPosition. With no path yet the soldier has not arrived.
					float Dist = Agent.path.corners.Length > 0 ? Vector3.Distance(Agent.path.corners[Agent.path.corners.Length - 1], HitPosition.position) : Mathf.Infinity;

					if(Dist <= StopDistance) {
						// The next tick comes 3 s later and then every 1 s until IdleTime has
						// strictly passed. For example, arriving at 10 s gives IdleTime 15, checks
						// at 13, 14, 15 and 16, and walking resumes at 16.
						IdleTime = Time.time + 5f;

						// After the last waypoint the index wraps to 0.
						if(NextWaypoint == WaypointManager.WayPoints.Length - 1) {
							NextWaypoint = 0;
						}
						else { 
							NextWaypoint++;
						}
						// The next destination is set before stopping, so Resume later heads
						// straight to the next waypoint.
						Agent.destination = WaypointManager.WayPoints[NextWaypoint];

						Agent.Stop();

						StopAI();

						State_Target = Soldier_State.Idle;

						Invoke("NoUpdate", 3f);

						// This skips the 1 s re-schedule below, because a 3 s tick was queued
						// above.
						return;
					}
					else {
						// While walking, the destination is set again each second and the walk
						// blend and fire layer are eased back.
						Agent.destination = WaypointManager.WayPoints[NextWaypoint];
						Agent.Resume();

						StartAI();

						if(FireLayer > 0f) {
							StartCoroutine("StopFire");
						}
					}
				}
				else {
					if(IdleTime < Time.time) {
						State_Target = Soldier_State.Go;

						StartAI();

						if(FireLayer > 0f) {
							StartCoroutine("StopFire");
						}

						Agent.Resume();
					}
				}

				Invoke("NoUpdate", 1f);
			}

			else if(AI_Target == Soldier_AI.Attack) {
				enemyPos = TargetEnemy.position;
				// Range and line of sight are measured from HitPosition, not from the root
				// transform.
				myPos = HitPosition.position;
				
				float dist = Vector3.Distance(enemyPos, myPos);

				if(Weapon.AmmoIn > 0) {
					RaycastHit hit;

					bool needfire = false;

					bool fired = false;

					if(Physics.Linecast(HitPosition.position, enemyPos, out hit, Mask)) {
						needfire = true;
					}
					else {
						needfire = true;
					}

					if(Weapon.MinFireDistance < dist && Weapon.MaxFireDistance > dist && needfire) {
						// Because && binds tighter than ||, the soldier fires if the line hit an
						// enemy-tagged collider or hit nothing at all.
						if(hit.collider != null && hit.collider.tag == EnemyTag || !hit.collider) {
							Agent.Stop();
						
							StopAI();
							
							if(FireLayer < 1f) {
								StartCoroutine("StartFire");
							}
							
							// Counts shots in the current burst. After three shots the tick pauses
							// for 1 s instead of 0.2 s.
							AmmoFired++;

							Weapon.AmmoIn -= Weapon.AmmoOneFire;
							
							//REAL FIRE
							GameObject bullet;

							if(!InNetwork) {
								bullet = (GameObject)Instantiate(Weapon.Bullet, Weapon.BulletSpawnPos.position, Quaternion.identity);
							}
							else {
								// Online, the bullet is created by prefab name, as
								// PhotonNetwork.Instantiate requires, so every client gets it.
								bullet = PhotonNetwork.Instantiate(Weapon.Bullet.name, Weapon.BulletSpawnPos.position, Quaternion.identity, 0);
							}

							bullet.transform.LookAt(enemyPos);
									
							bullet.GetComponent<Rigidbody>().AddForce(bullet.transform.forward * 100 * Weapon.Force);

							Audio.PlayOneShot(Weapon.FireSound[Random.Range(0, Weapon.FireSound.Length)]);

							if(InNetwork && isMine) {
								// Tells other copies to play the shot. Since they are not the
								// owner, SpawnBullet does not spawn a second bullet there.
								View.RPC ("SpawnBullet", PhotonTargets.Others, Weapon.BulletSpawnPos.position, bullet.transform.forward);
							}
							//REAL FIRE ENDED

							fired = true;
						}
					} 

					// The soldier chases when the enemy is past MaxFireDistance or the line is
					// blocked by a collider that is not the enemy. Closer than MinFireDistance, it
					// neither fires nor chases, and only the reposition roll below can move it.
					if(Weapon.MaxFireDistance < dist || !needfire || (hit.collider && hit.collider.tag != EnemyTag)) {
						StartAI();
						
						if(FireLayer > 0f) {
							StartCoroutine("StopFire");
						}
						
						Agent.destination = enemyPos;
						
						Agent.Resume();
					}
					else {
						if(!fired && NextRandomTime < Time.time) {
							// Prob ranges from -1000 to 999, so 999 of the 2000 values (just under
							// half) start a move to a random point.
							int Prob = Random.Range(-1000, 1000);

							if(Prob > 0) {
								AI_Target = Soldier_AI.ChangePos;

								Transform trRandom = WaypointManager.RandomCasts[Random.Range(0, WaypointManager.RandomCasts.Length)];

								// With no ground under the cast the soldier stays where it is.
								RandomPos = Physics.Raycast(trRandom.position, trRandom.forward, out hit, 10f) ? hit.point : tr.position;

								// Starting at infinity keeps the first ChangePos tick from passing
								// the "no progress" test, because infinity minus any distance is
								// never below 1.
								LastDist = Mathf.Infinity;
								
								Agent.destination = RandomPos;

								Agent.Resume();
							}
						}
					}
				}
				else {
					if(FireLayer > 0f) {
						StartCoroutine("StopFire");
					}

					// Reload resumes the tick itself after its animation, so no Invoke is queued
					// here.
					StartCoroutine("Reload");

					return;
				}

				// Ticks come every 0.2 s during a burst, whether or not a shot was fired.
				if(AmmoFired < 3) {
					Invoke("NoUpdate", 0.2f);
				}
				else {
					AmmoFired = 0;

					Invoke("NoUpdate", 1f);
				}
			}
			else {
				Debug.Log("Bad");

				float Dist = Vector3.Distance(tr.position, Agent.path.corners[Agent.path.corners.Length - 1]);

				// The move ends when the path end is within StopDistance, or when
				// remainingDistance has not shrunk by at least 1 since the last tick.
				if(Dist < StopDistance || LastDist - Agent.remainingDistance < 1f) {
					Agent.Stop();

					if(TargetEnemy != null) {
						AI_Target = Soldier_AI.Attack;
					}
					else {
						AI_Target = Soldier_AI.Patrul;
					}
				
					// This blocks another random move for RandomTime seconds (10 by default).
					NextRandomTime = Time.time + RandomTime;
				}
				else {
					// Saved for the progress test on the next tick. For example, 8 then 7.5 is a
					// 0.5 drop, which is below 1, so the move ends.
					LastDist = Agent.remainingDistance;

					Agent.destination = RandomPos;

					Agent.Resume();
				}

				Invoke("NoUpdate", 1f);
			}
			
			// Catches a soldier whose Health is at or below zero but who is still not marked Dead.
			if(Health <= 0f) {
				Die ();
			}
		}
	}
	
	/// <summary>
	/// Refills the ammo at once, then waits the length of the reload clip before returning to
	/// Attack and restarting the tick loop.
	/// </summary>
	IEnumerator Reload() {
		animator.SetTrigger("Reload");

		Audio.PlayOneShot(Weapon.ReloadSound);
		
		Weapon.AmmoIn = Weapon.AmmoMax;
		
		yield return new WaitForSeconds(Weapon.Anim.Reload.length);
		
		AI_Target = Soldier_AI.Attack;
		
		NoUpdate ();
	}

	#region MOTIONS

	public void ApplyDamage(float dmg, bool flamethrower) {
		// Every copy lowers Health, but only the owning or offline copy marks the soldier dead and
		// runs Die.
		Health -= dmg;
			
		if(Health <= 0f && !Dead) {
			if(!InNetwork || isMine) {
				Dead = true;
				
				Die ();
			}
		}
		
		if(flamethrower) {
			// Each flamethrower hit restarts a 20 s burn. AutoSync deals the damage over time.
			BurnEndTime = Time.timeSinceLevelLoad + 20f;
			
			FireNaw = true;
		}
	}

	public MissionType MissionType;

	public int MyMissionId;
	public bool NeedMission;

	/// <summary>
	/// Offline kills award 50 coins and every kill reports the achievements. The weapon prefab is
	/// dropped at the weapon's pose, and a kill mission counter goes up if one is set. The navmesh
	/// agent is stopped and removed, and the flames are put out on all copies. A ragdoll with the
	/// same texture index replaces the soldier, which is then removed: through Photon when online,
	/// so it disappears on every client.
	/// </summary>
	private void Die() {
		if (!InNetwork) {
			Virtual.Save.GarantedSave.Coins += 50;
		}

		Virtual.Native.OpenAchivement("ACHIEVEMENT_ID_1");
		Virtual.Native.OpenAchivementProgress("ACHIEVEMENT_ID_2");
		Virtual.Native.OpenAchivementProgress("ACHIEVEMENT_ID_3");

		Virtual.Instantiate(Weapon.Prefab, Weapon.MainObject.transform.position, Weapon.MainObject.transform.rotation, Where.Local);
		
		if(NeedMission) {
			if(MissionType == MissionType.Kill) {			
				Virtual.LocalMission.Missions[MyMissionId].Killed ++;
			}
		}

		Agent.Stop();
		
		Destroy(Agent);

		FireNaw = false;
		FireObject.SetActive(FireNaw);
		
		if(InNetwork) {
			View.RPC("SyncFire", PhotonTargets.Others, FireNaw);
		}
		
		Dead = true;

		GameObject ragdoll = null;

		if (!InNetwork) {
			ragdoll = (GameObject)Instantiate(Ragdoll, tr.position, tr.rotation);
			ragdoll.GetComponentInChildren<RandomTex>().SyncTexture(Texture.RandomT);
		}
		else {
			ragdoll = PhotonNetwork.Instantiate(Ragdoll.name, tr.position, tr.rotation, 0);
			// The texture index goes by RPC to all clients, so every ragdoll copy matches the
			// soldier.
			ragdoll.GetComponentInChildren<RandomTex>().GetComponent<PhotonView>().RPC("SyncTexture", PhotonTargets.All, Texture.RandomT);
		}
		
		if(!InNetwork) {
			Destroy(gameObject);
		}
		else {
			PhotonNetwork.Destroy(gameObject);
		}
	}

	#endregion
}

/// <summary>
/// Per-soldier weapon settings. AmmoIn is the rounds left and loses AmmoOneFire per shot. The fire
/// range excludes both MinFireDistance and MaxFireDistance. Force is multiplied by 100 when pushing
/// the bullet.
/// </summary>
[System.Serializable]
public class Soldier_Weapon {
	public string Name;

	public GameObject Prefab;

	public GameObject MainObject;

	public GameObject Bullet;

	public Transform BulletSpawnPos;

	public float MinFireDistance;
	public float MaxFireDistance;

	public AudioClip[] FireSound;
	public AudioClip ReloadSound;
	
	public int AmmoIn;
	public int AmmoMax;
	public int AmmoOneFire;

	public float Force;

	public Soldier_AnimPack Anim;
}

/// <summary>
/// The length of the Reload clip sets how long the soldier waits while reloading.
/// </summary>
[System.Serializable]
public class Soldier_AnimPack {
	public AnimationClip Fire;
	public AnimationClip Reload;
	public AnimationClip Switch;
}
