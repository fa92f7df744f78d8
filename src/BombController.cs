/*
 * Tracks a set of bombs until every one is armed, then counts down and detonates. Each frame
 * before detonation, Update counts the armed bombs and swaps each bomb's two visual objects only
 * when its Armed flag has changed. When the count matches Bombs.Length, it passes Timer to
 * Virtual.Weapons.ReadyExplosion, sets StartExplosion and schedules explosion after Timer seconds.
 * explosion spawns an effect at every bomb and damages colliders within Radius of ExplosionPoint.
 * On the next Update, the root objects are hidden, smoke is optionally shown and the component
 * switches itself off.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class BombController : MonoBehaviour {
	public string Name;

	public BombMain[] Bombs;

	public bool Explosed;

	public float Timer = 20f,
	Radius = 15;

	public Transform ExplosionPoint;

	public GameObject Explosion, All;
	public bool StartExplosion;
	public GameObject DestroyObject;
	public float DMG;
	public AudioSource Audio;
	public AudioClip ExplosionClip;

	public GameObject ExplosedSmoke;
	public ExplosionType Explosiontype;
	bool Enabled;
	
	// Unity calls Reset when the component is added in the editor; the scene keeps the name (Random may not run in a field initializer).
	void Reset () {
		Name = "" + Random.Range (-9223372036854775005f, 9223372036854775807f);
	}

	void Start () {
		All.SetActive(true);
		DestroyObject.SetActive(true);
		Enabled = true;
	}
	
	void Update () {
		if (!Explosed) {
			if (!StartExplosion && !Explosed) {
				var armedCount = 0;
				foreach (var bomb in Bombs) {
					if (bomb.Armed) {
						// Comparing with LastArmed calls SetActive only on the frame the state
						// changes: Bomb[1] is shown when armed and Bomb[0] when unarmed.
						if (bomb.Armed != bomb.LastArmed) {
							bomb.Bomb[0].SetActive(false);
							bomb.Bomb[1].SetActive(true);
						}
						armedCount++;
					}else if (bomb.Armed != bomb.LastArmed) {
						bomb.Bomb[0].SetActive(true);
						bomb.Bomb[1].SetActive(false);
					}
					
					bomb.LastArmed = bomb.Armed;
				}
				// An empty Bombs array gives 0 == 0, so the countdown starts on the first frame.
				if (armedCount == Bombs.Length) {
					Virtual.Weapons.ReadyExplosion(Timer);
					// Setting this flag stops later frames from counting again and scheduling
					// explosion a second time.
					StartExplosion = true;
					Invoke ("explosion", Timer);
				}
			}
		}else{
			// Enabled makes this teardown run once, on the first frame after explosion sets
			// Explosed.
			if (Enabled) {
				All.SetActive(false);
				DestroyObject.SetActive(false);
				if (Explosiontype == ExplosionType.Enable) {
					ExplosedSmoke.SetActive(true);
				}
				enabled = false;
				Enabled = false;
			}
		}
	}

	void explosion () {
		Explosed = true;
		foreach (BombMain b in Bombs) {
			Virtual.Instantiate(Explosion, b.transform.position, b.transform.rotation,Where.Local);
		}
		// Each collider is handled on its own, so an object with several colliders in the sphere
		// is damaged once per collider, and one with both ToAI and MainHealth takes both.
		Collider[] cols = Physics.OverlapSphere (ExplosionPoint.position, Radius);
		MainHealth health = null;
		ToAI ai = null;
		foreach (var c in cols) {
			ai = c.GetComponent<ToAI>();
			health = c.GetComponent<MainHealth> ();
			if (ai) {ai.ApplyDamage (DMG);}
			if (health) {
				if (!Virtual.inNetwork){health.ApplyDamage(DMG, false);}else{
					health.View.RPC ("ApplyDamage", PhotonTargets.All, DMG, false);}
			}
		}
		Audio.PlayOneShot (ExplosionClip);
	}

	/// <summary>
	/// Draws the damage sphere in the editor so Radius can be tuned.
	/// </summary>
	void OnDrawGizmos () {
		Gizmos.DrawWireSphere (ExplosionPoint.position, Radius);
	}
}
