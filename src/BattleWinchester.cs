/*
 * Fires a shotgun automatically while any object tagged Enemy exists. Each shot spawns eight
 * bullet trails with random spread, each carrying the level-scaled damage, and uses one clip
 * round. Emptying the clip sets reload and starts Wait, which calls ReloadGun half a second later
 * to refill from the MyBulletsCount text. Update then clears reload once the reload sound has
 * stopped and restores the shot clip.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;


public class BattleWinchester : MonoBehaviour {

	public GameObject[] enemies;

	private Transform firePoint;
	public GameObject BulletTrailPrefab;
	public float fireRate = 2f;
	public int damage = 50;
	public int clipsize = 5;
	public float distance = 100f;
	private float timeToFire;

	private AudioSource ShotSound;
	public int lvl;

	// Use this for initialization

	private bool reload;
	private int clip;


	void Start () {
		firePoint = transform.FindChild("Gun").FindChild("FirePoint");
		ShotSound = GetComponent<AudioSource>();

		// Level scaling overrides the inspector values. At lvl 5, fireRate = 1.6 s, clipsize =
		// RoundToInt(6) = 6 and damage = RoundToInt(43.2) = 43. The 0.5 s floor is reached at lvl
		// 16.
		fireRate = 2f - 0.1f * (lvl - 1);
		if (fireRate < 0.5f) {
			fireRate = 0.5f;
		}

		clipsize = Mathf.RoundToInt(5f + 0.25f * (lvl - 1));
		
		damage = Mathf.RoundToInt(36f + 1.8f * (lvl - 1));
		


		reload = false;
		clip = clipsize;
		// The first shot is delayed one second after Start.
		timeToFire = Time.time + 1f;
	

	}
	
	// Update is called once per frame
	void Update () {
		// The enemy list only gates the loop. While not reloading, the body runs once and breaks;
		// while reloading, the else branch runs once per enemy. With no enemies, nothing runs, not
		// even the end of a reload.
		enemies = GameObject.FindGameObjectsWithTag ("Enemy");
		for (int i = 0; i < enemies.Length; i++) {
 			if (!reload) {
		  	if (Time.time > timeToFire) {
					if (clip > 0) {
						timeToFire = Time.time + fireRate;

						if (!ShotSound.isPlaying) {
							ShotSound.Play ();
						}
					
						// Each pellet gets a random z rotation of about ±5 degrees, which spreads
						// the eight trails.
						GameObject Bullet_Trail = Instantiate(BulletTrailPrefab, firePoint.position, Quaternion.Euler(0, 0, Random.Range(-5.01f, 5.01f)));
						Bullet_Trail.GetComponent<MoveTrail>().damage = damage;
						GameObject Bullet_Trail2 = Instantiate(BulletTrailPrefab, firePoint.position, Quaternion.Euler(0, 0, Random.Range(-5.01f, 5.01f)));
						Bullet_Trail2.GetComponent<MoveTrail>().damage = damage;
						GameObject Bullet_Trail3 = Instantiate(BulletTrailPrefab, firePoint.position, Quaternion.Euler(0, 0, Random.Range(-5.01f, 5.01f)));
						Bullet_Trail3.GetComponent<MoveTrail>().damage = damage;
						GameObject Bullet_Trail4 = Instantiate(BulletTrailPrefab, firePoint.position, Quaternion.Euler(0, 0, Random.Range(-5.01f, 5.01f)));
						Bullet_Trail4.GetComponent<MoveTrail>().damage = damage;
						GameObject Bullet_Trail5 = Instantiate(BulletTrailPrefab, firePoint.position, Quaternion.Euler(0, 0, Random.Range(-5.01f, 5.01f)));
						Bullet_Trail5.GetComponent<MoveTrail>().damage = damage;
						GameObject Bullet_Trail6 = Instantiate(BulletTrailPrefab, firePoint.position, Quaternion.Euler(0, 0, Random.Range(-5.01f, 5.01f)));
						Bullet_Trail6.GetComponent<MoveTrail>().damage = damage;
						GameObject Bullet_Trail7 = Instantiate(BulletTrailPrefab, firePoint.position, Quaternion.Euler(0, 0, Random.Range(-5.01f, 5.01f)));
						Bullet_Trail7.GetComponent<MoveTrail>().damage = damage;
						GameObject Bullet_Trail8 = Instantiate(BulletTrailPrefab, firePoint.position, Quaternion.Euler(0, 0, Random.Range(-5.01f, 5.01f)));
						Bullet_Trail8.GetComponent<MoveTrail>().damage = damage;

						gameObject.GetComponent<Animation>()["WinchesterShooting"].enabled = true;
						gameObject.GetComponent<Animation>().Play("WinchesterShooting");
						

						// Both branches use a round; only the last round sets reload and schedules
						// Wait.
						if (clip != 1) {
							clip = clip - 1;
						} else {
							clip = clip - 1;
							reload = true;
							StartCoroutine (Wait());
						}
					} else {
						// An empty clip with no reload pending happens after ReloadGun found too
						// little ammo. A new reload attempt is scheduled here once each fireRate
						// while the clip stays empty.
						timeToFire = Time.time + fireRate;
						StartCoroutine (Wait());
					}
				} 
				break;
		  } else {
  
			// A reload counts as finished when the reload sound stops playing; the shot clip is
			// then restored and firing resumes.
			if (reload)  
				if (!ShotSound.isPlaying) {
				ShotSound.clip = Resources.Load<AudioClip>("GunSounds/WinchesterShooting");
				reload = false;

				}
			}

		}

	}

	void ReloadGun() {
		ShotSound.Stop();
		// One clip round costs four from the MyBulletsCount text, so a full reload with clipsize 6
		// needs and removes 24.
		if (int.Parse(GameObject.Find("MyBulletsCount").GetComponent<Text>().text) >= clipsize * 4) {
			GameObject.Find("MyBulletsCount").GetComponent<Text>().text = (int.Parse(GameObject.Find("MyBulletsCount").GetComponent<Text>().text) - clipsize * 4).ToString();
			clip = clipsize;
			ShotSound.clip = Resources.Load<AudioClip>("GunSounds/WinchesterReload");
			gameObject.GetComponent<Animation>()["WinchesterReload"].enabled = true;
			gameObject.GetComponent<Animation>().Play("WinchesterReload");

			ShotSound.Play();
		} else if (Mathf.RoundToInt(int.Parse(GameObject.Find("MyBulletsCount").GetComponent<Text>().text) / 4) > 0) {
			clip = Mathf.RoundToInt(int.Parse(GameObject.Find("MyBulletsCount").GetComponent<Text>().text) / 4);
			GameObject.Find("MyBulletsCount").GetComponent<Text>().text = (int.Parse(GameObject.Find("MyBulletsCount").GetComponent<Text>().text) - int.Parse(GameObject.Find("MyBulletsCount").GetComponent<Text>().text)).ToString();
			ShotSound.clip = Resources.Load<AudioClip>("GunSounds/WinchesterReload");
			gameObject.GetComponent<Animation>()["WinchesterReload"].enabled = true;
			gameObject.GetComponent<Animation>().Play("WinchesterReload");

			ShotSound.Play();
		} else {
			// With nothing to load, reload is cleared and clip stays 0, which leads to the retry
			// in Update.
			reload = false;
		}
	}

	IEnumerator Wait()  
	{
		yield return new WaitForSeconds(0.5f);
		ReloadGun();
	}


}
