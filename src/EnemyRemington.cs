/*
 * Runs an enemy gun that fires one bullet trail per shot. It uses the same cycle as the other
 * enemy gun scripts here, but with a tighter spread and a one-for-one draw on the shared
 * EnemyBulletsCount pool. Start scales stats from lvl, Update fires while a Surv object exists,
 * and an emptied clip triggers Wait and then ReloadGun.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class EnemyRemington : MonoBehaviour
{
    public GameObject[] enemies;

    public float fireRate = 2f;
    public int damage = 500;
    public int clipsize = 3;

    public float distance = 100f;

    AudioSource ShotSound;
    Transform firePoint;
    public GameObject BulletTrailPrefab;
    float timeToFire;
    public int lvl;
    bool reload;
    int clip;
    void Start()
    {
        firePoint = transform.FindChild("Gun").FindChild("FirePoint");
        ShotSound = GetComponent<AudioSource>();

        // The interval starts at 4 s and drops 0.2 s per level: level 5 gives 3.2 s, level 18
        // gives 0.6 s, and from level 19 the 0.5 s floor applies.
        fireRate = 4 - 0.2f * (lvl - 1);
        if (fireRate < 0.5f)
        {
            fireRate = 0.5f;
        }

        // Level 5 gives RoundToInt(3.6) = 4 rounds and RoundToInt(88.8) = 89 damage, while level 1
        // gives 3 and 74.
        clipsize = Mathf.RoundToInt(3 + 0.15f * (lvl - 1));
        damage = Mathf.RoundToInt(74 + 3.7f * (lvl - 1));
        reload = false;
        clip = clipsize;
        timeToFire = Time.time + 1;
    }
    void Update()
    {
        enemies = GameObject.FindGameObjectsWithTag("Surv");
        // The break limits this to one shot attempt per frame, and with no Surv objects there is
        // neither firing nor a sound reset.
        for (int i = 0; i < enemies.Length; i++)
        {
            if (!reload)
            {
                if (Time.time > timeToFire)
                {
                    if (clip > 0)
                    {
                        timeToFire = Time.time + fireRate;
                        if (!ShotSound.isPlaying)
                        {
                            ShotSound.Play();
                        }
                        // The single trail gets a random z rotation within ±2.01 degrees.
                        GameObject BulletTrail = Instantiate(BulletTrailPrefab, firePoint.position, Quaternion.Euler(0, 0, Random.Range(-2.01f, 2.01f)));
                        BulletTrail.GetComponent<EnemyMoveTrail>().damage = damage;
                        GetComponent<Animation>()["ERemingtonShooting"].enabled = true;
                        GetComponent<Animation>().Play("ERemingtonShooting");
                        // Firing the last round sets reload and queues ReloadGun 0.5 s later.
                        if (clip != 1)
                        {
                            clip = clip - 1;
                        }
                        else
                        {
                            clip = clip - 1;
                            reload = true;
                            StartCoroutine(Wait());
                        }
                    }
                    else
                    {
                        // When clip is 0 without reload set, a further delayed reload is queued
                        // each interval until one refills the clip.
                        timeToFire = Time.time + fireRate;
                        StartCoroutine(Wait());
                    }
                }
                break;
            }
            else
            {
                if (reload && !ShotSound.isPlaying)
                {
                    ShotSound.clip = Resources.Load<AudioClip>("GunSounds/RemingtonShooting");
                    reload = false;
                }
            }
        }
    }
    void ReloadGun()
    {
        ShotSound.Stop();
        // The clip takes one pool round per clip round, so a full refill at level 1 costs 3.
        if (int.Parse(GameObject.Find("EnemyBulletsCount").GetComponent<Text>().text) >= clipsize)
        {
            GameObject.Find("EnemyBulletsCount").GetComponent<Text>().text = (int.Parse(GameObject.Find("EnemyBulletsCount").GetComponent<Text>().text) - clipsize).ToString();
            clip = clipsize;
            ShotSound.clip = Resources.Load<AudioClip>("GunSounds/RemingtonReload");
            GetComponent<Animation>()["ERemingtonReload"].enabled = true;
            GetComponent<Animation>().Play("ERemingtonReload");
            ShotSound.Play();
        }
        else if (int.Parse(GameObject.Find("EnemyBulletsCount").GetComponent<Text>().text) > 0)
        {
            // A partial pool goes entirely into the clip: a pool of 2 gives a clip of 2 and leaves
            // the pool at 0.
            clip = int.Parse(GameObject.Find("EnemyBulletsCount").GetComponent<Text>().text);
            GameObject.Find("EnemyBulletsCount").GetComponent<Text>().text = (int.Parse(GameObject.Find("EnemyBulletsCount").GetComponent<Text>().text) - int.Parse(GameObject.Find("EnemyBulletsCount").GetComponent<Text>().text)).ToString();
            ShotSound.clip = Resources.Load<AudioClip>("GunSounds/RemingtonReload");
            GetComponent<Animation>()["ERemingtonReload"].enabled = true;
            GetComponent<Animation>().Play("ERemingtonReload");
            ShotSound.Play();
        }
        else
        {
            // With nothing in the pool the clip stays at 0.
            reload = false;
        }
    }
    IEnumerator Wait()
    {
        yield return new WaitForSeconds(0.5f);
        ReloadGun();
    }
}
