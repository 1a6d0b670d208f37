/*
 * Runs an enemy gun that fires a fan of eight bullet trails per shot, on the shared enemy gun
 * cycle. Start derives the interval, clip size and damage from lvl. Update shoots while any Surv
 * object exists and the clip has rounds. The emptying shot sets reload and starts Wait, whose
 * ReloadGun draws four pool rounds per clip round from the EnemyBulletsCount text.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class EnemyWinchester : MonoBehaviour
{
    public GameObject[] enemies;

    public float fireRate = 2f;
    public int damage = 50;

    public int clipsize = 5;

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

        // The interval is 2 s minus 0.1 s per level with a 0.5 s floor, so level 10 gives 1.1 s.
        fireRate = 2 - 0.1f * (lvl - 1);
        if (fireRate < 0.5f)
        {
            fireRate = 0.5f;
        }

        // Level 5 gives RoundToInt(6.0) = 6 rounds and RoundToInt(43.2) = 43 damage, while level 1
        // gives 5 and 36.
        clipsize = Mathf.RoundToInt(5 + 0.25f * (lvl - 1));
        damage = Mathf.RoundToInt(36 + 1.8f * (lvl - 1));
        reload = false;
        clip = clipsize;
        timeToFire = Time.time + 1;
    }
    void Update()
    {
        enemies = GameObject.FindGameObjectsWithTag("Surv");
        // The loop only checks that a target exists. The break allows one shot attempt per frame,
        // and an empty Surv list skips both firing and the sound reset.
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
                        // The eight trails are each rotated independently up to 5.01 degrees
                        // either way about z, and all carry the same damage.
                        GameObject BulletTrail = Instantiate(BulletTrailPrefab, firePoint.position, Quaternion.Euler(0, 0, Random.Range(-5.01f, 5.01f)));
                        BulletTrail.GetComponent<EnemyMoveTrail>().damage = damage;
                        GameObject BulletTrail1 = Instantiate(BulletTrailPrefab, firePoint.position, Quaternion.Euler(0, 0, Random.Range(-5.01f, 5.01f)));
                        BulletTrail1.GetComponent<EnemyMoveTrail>().damage = damage;
                        GameObject BulletTrail2 = Instantiate(BulletTrailPrefab, firePoint.position, Quaternion.Euler(0, 0, Random.Range(-5.01f, 5.01f)));
                        BulletTrail2.GetComponent<EnemyMoveTrail>().damage = damage;
                        GameObject BulletTrail3 = Instantiate(BulletTrailPrefab, firePoint.position, Quaternion.Euler(0, 0, Random.Range(-5.01f, 5.01f)));
                        BulletTrail3.GetComponent<EnemyMoveTrail>().damage = damage;
                        GameObject BulletTrail4 = Instantiate(BulletTrailPrefab, firePoint.position, Quaternion.Euler(0, 0, Random.Range(-5.01f, 5.01f)));
                        BulletTrail4.GetComponent<EnemyMoveTrail>().damage = damage;
                        GameObject BulletTrail5 = Instantiate(BulletTrailPrefab, firePoint.position, Quaternion.Euler(0, 0, Random.Range(-5.01f, 5.01f)));
                        BulletTrail5.GetComponent<EnemyMoveTrail>().damage = damage;
                        GameObject BulletTrail6 = Instantiate(BulletTrailPrefab, firePoint.position, Quaternion.Euler(0, 0, Random.Range(-5.01f, 5.01f)));
                        BulletTrail6.GetComponent<EnemyMoveTrail>().damage = damage;
                        GameObject BulletTrail7 = Instantiate(BulletTrailPrefab, firePoint.position, Quaternion.Euler(0, 0, Random.Range(-5.01f, 5.01f)));
                        BulletTrail7.GetComponent<EnemyMoveTrail>().damage = damage;
                        GetComponent<Animation>()["EWinchesterShooting"].enabled = true;
                        GetComponent<Animation>().Play("EWinchesterShooting");
                        // clip drops by one per shot even though each shot spends eight trails,
                        // and the emptying shot enters reload mode.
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
                        // This is reached when clip is 0 but reload is clear, as after a failed
                        // refill. Another ReloadGun is queued each interval until a refill sets
                        // clip.
                        timeToFire = Time.time + fireRate;
                        StartCoroutine(Wait());
                    }
                }
                break;
            }
            else
            {
                // Once the audio source stops, this restores the shooting clip and clears reload.
                if (reload && !ShotSound.isPlaying)
                {
                    ShotSound.clip = Resources.Load<AudioClip>("GunSounds/WinchesterShooting");
                    reload = false;
                }
            }
        }
    }
    /// <summary>
    /// Runs 0.5 s after Wait starts. The pool is the integer shown in the EnemyBulletsCount text,
    /// parsed and written back here.
    /// </summary>
    void ReloadGun()
    {
        ShotSound.Stop();
        // A full refill costs clipsize * 4 pool rounds, which is 20 at level 1.
        if (int.Parse(GameObject.Find("EnemyBulletsCount").GetComponent<Text>().text) >= clipsize * 4)
        {
            GameObject.Find("EnemyBulletsCount").GetComponent<Text>().text = (int.Parse(GameObject.Find("EnemyBulletsCount").GetComponent<Text>().text) - clipsize * 4).ToString();
            clip = clipsize;
            ShotSound.clip = Resources.Load<AudioClip>("GunSounds/WinchesterReload");
            GetComponent<Animation>()["EWinchesterReload"].enabled = true;
            GetComponent<Animation>().Play("EWinchesterReload");
            ShotSound.Play();
        }
        else if (Mathf.RoundToInt(int.Parse(GameObject.Find("EnemyBulletsCount").GetComponent<Text>().text) / 4) > 0)
        {
            clip = Mathf.RoundToInt(int.Parse(GameObject.Find("EnemyBulletsCount").GetComponent<Text>().text) / 4);
            GameObject.Find("EnemyBulletsCount").GetComponent<Text>().text = (int.Parse(GameObject.Find("EnemyBulletsCount").GetComponent<Text>().text) - int.Parse(GameObject.Find("EnemyBulletsCount").GetComponent<Text>().text)).ToString();
            ShotSound.clip = Resources.Load<AudioClip>("GunSounds/WinchesterReload");
            GetComponent<Animation>()["EWinchesterReload"].enabled = true;
            GetComponent<Animation>().Play("EWinchesterReload");
            ShotSound.Play();
        }
        else
        {
            // With too few rounds for even one clip round, the clip stays at 0 and Update keeps
            // queuing attempts.
            reload = false;
        }
    }
    /// <summary>
    /// This delays the refill by 0.5 s, and the reload sound starts only then.
    /// </summary>
    IEnumerator Wait()
    {
        yield return new WaitForSeconds(0.5f);
        ReloadGun();
    }
}
