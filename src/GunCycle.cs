/*
 * The shared fire and reload cycle of the guns that have no file of their own, worked the same way
 * as BattleWinchester, EnemyMossberg and EnemyRemington. The gun's name is its class name without
 * the Battle, Enemy or Raid prefix. Each gun has a level-1 fire interval, clip size and damage:
 * Remington, Mossberg and Winchester take theirs from those files, the others are placed by the rank
 * of BattleScript.LoadChange's prices (pistols, then submachine guns, assault rifles, rifles);
 * every level above 1 takes 5% of the interval off (down to a floor of 0.5 s, or half the interval
 * for faster guns) and adds 5% to the clip and the damage, as in the given guns. Shotguns fire
 * eight trails with ±5.01 degree spread and draw four pool rounds per clip round; other guns fire
 * one trail with ±2.01 degree spread and draw one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public abstract class GunCycle : MonoBehaviour {
	public GameObject[] enemies;
	public float fireRate;
	public int damage;
	public int clipsize;
	public float distance = 100f;
	public GameObject BulletTrailPrefab;
	public int lvl;

	Transform firePoint;
	AudioSource ShotSound;
	float timeToFire;
	bool reload;
	int clip;
	string gun;
	int pellets;

	// Level-1 fire interval, clip size and damage per gun.
	static readonly Dictionary<string, float[]> stats = new Dictionary<string, float[]> {
		{"Makarov", new float[] {1.2f, 8, 22}}, {"Glock", new float[] {0.8f, 17, 18}},
		{"DE", new float[] {1.2f, 7, 35}}, {"Ingram", new float[] {0.25f, 30, 12}},
		{"MP5", new float[] {0.3f, 30, 15}}, {"AK47", new float[] {0.4f, 30, 24}},
		{"M16", new float[] {0.35f, 30, 22}}, {"Dragunov", new float[] {3.5f, 10, 80}},
		{"M21", new float[] {3.5f, 20, 78}}, {"Remington", new float[] {4f, 3, 74}},
		{"Ithaca", new float[] {2f, 4, 40}}, {"Mossberg", new float[] {2f, 9, 42}},
		{"Winchester", new float[] {2f, 5, 36}}
	};

	protected abstract string Target { get; }
	protected abstract string Pool { get; }
	protected abstract string AnimPrefix { get; }
	protected abstract void SetDamage(GameObject trail);

	void Start () {
		firePoint = transform.FindChild("Gun").FindChild("FirePoint");
		ShotSound = GetComponent<AudioSource>();
		gun = GetType().Name.Replace("Battle", "").Replace("Enemy", "").Replace("Raid", "");
		pellets = gun == "Ithaca" || gun == "Mossberg" || gun == "Winchester" ? 8 : 1;
		float[] s = stats[gun];
		fireRate = Mathf.Max(s[0] - 0.05f * s[0] * (lvl - 1), Mathf.Min(0.5f, s[0] / 2));
		clipsize = Mathf.RoundToInt(s[1] + 0.05f * s[1] * (lvl - 1));
		damage = Mathf.RoundToInt(s[2] + 0.05f * s[2] * (lvl - 1));
		reload = false;
		clip = clipsize;
		timeToFire = Time.time + 1f;
	}

	void Update () {
		enemies = GameObject.FindGameObjectsWithTag(Target);
		for (int i = 0; i < enemies.Length; i++) {
			if (!reload) {
				if (Time.time > timeToFire) {
					if (clip > 0) {
						timeToFire = Time.time + fireRate;
						if (!ShotSound.isPlaying) {
							ShotSound.Play();
						}
						float spread = pellets == 8 ? 5.01f : 2.01f;
						for (int p = 0; p < pellets; p++) {
							SetDamage(Instantiate(BulletTrailPrefab, firePoint.position, Quaternion.Euler(0, 0, Random.Range(-spread, spread))));
						}
						GetComponent<Animation>()[AnimPrefix + gun + "Shooting"].enabled = true;
						GetComponent<Animation>().Play(AnimPrefix + gun + "Shooting");
						clip = clip - 1;
						if (clip == 0) {
							reload = true;
							StartCoroutine(Wait());
						}
					} else {
						timeToFire = Time.time + fireRate;
						StartCoroutine(Wait());
					}
				}
				break;
			} else if (!ShotSound.isPlaying) {
				ShotSound.clip = Resources.Load<AudioClip>("GunSounds/" + gun + "Shooting");
				reload = false;
			}
		}
	}

	// Refills the clip from the pool text named by Pool; a pool too short for a full clip gives
	// what it covers and is emptied.
	void ReloadGun() {
		ShotSound.Stop();
		Text pool = GameObject.Find(Pool).GetComponent<Text>();
		int draw = pellets == 8 ? 4 : 1;
		if (int.Parse(pool.text) >= clipsize * draw) {
			pool.text = (int.Parse(pool.text) - clipsize * draw).ToString();
			clip = clipsize;
		} else if (int.Parse(pool.text) / draw > 0) {
			clip = int.Parse(pool.text) / draw;
			pool.text = "0";
		} else {
			reload = false;
			return;
		}
		ShotSound.clip = Resources.Load<AudioClip>("GunSounds/" + gun + "Reload");
		GetComponent<Animation>()[AnimPrefix + gun + "Reload"].enabled = true;
		GetComponent<Animation>().Play(AnimPrefix + gun + "Reload");
		ShotSound.Play();
	}

	IEnumerator Wait() {
		yield return new WaitForSeconds(0.5f);
		ReloadGun();
	}
}

/// <summary>A squad gun: shoots at Enemy objects from the MyBulletsCount pool.</summary>
public abstract class SquadGun : GunCycle {
	protected override string Target { get { return "Enemy"; } }
	protected override string Pool { get { return "MyBulletsCount"; } }
	protected override string AnimPrefix { get { return ""; } }
	protected override void SetDamage(GameObject trail) { trail.GetComponent<MoveTrail>().damage = damage; }
}

/// <summary>An enemy gun: shoots at Surv objects from the EnemyBulletsCount pool.</summary>
public abstract class EnemyGun : GunCycle {
	protected override string Target { get { return "Surv"; } }
	protected override string Pool { get { return "EnemyBulletsCount"; } }
	protected override string AnimPrefix { get { return "E"; } }
	protected override void SetDamage(GameObject trail) { trail.GetComponent<EnemyMoveTrail>().damage = damage; }
}

public class BattleAK47 : SquadGun {}
public class BattleM16 : SquadGun {}
public class BattleMP5 : SquadGun {}
public class BattleIngram : SquadGun {}
public class BattleDE : SquadGun {}
public class BattleMakarov : SquadGun {}
public class BattleGlock : SquadGun {}
public class BattleRemington : SquadGun {}
public class BattleDragunov : SquadGun {}
public class BattleM21 : SquadGun {}
public class BattleIthaca : SquadGun {}
public class BattleMossberg : SquadGun {}

public class EnemyAK47 : EnemyGun {}
public class EnemyM16 : EnemyGun {}
public class EnemyMP5 : EnemyGun {}
public class EnemyIngram : EnemyGun {}
public class EnemyDE : EnemyGun {}
public class EnemyMakarov : EnemyGun {}
public class EnemyGlock : EnemyGun {}
public class EnemyDragunov : EnemyGun {}
public class EnemyM21 : EnemyGun {}
public class EnemyIthaca : EnemyGun {}

// The raid squad's guns fire the same way as in battle, at the Enemy-tagged zombies.
public class RaidAK47 : BattleAK47 {}
public class RaidM16 : BattleM16 {}
public class RaidMP5 : BattleMP5 {}
public class RaidIngram : BattleIngram {}
public class RaidDE : BattleDE {}
public class RaidMakarov : BattleMakarov {}
public class RaidGlock : BattleGlock {}
public class RaidRemington : BattleRemington {}
public class RaidDragunov : BattleDragunov {}
public class RaidM21 : BattleM21 {}
public class RaidIthaca : BattleIthaca {}
public class RaidMossberg : BattleMossberg {}
public class RaidWinchester : BattleWinchester {}
