/*
 * Runs an enemy gun that fires a fan of eight bullet trails per shot. Start scales the fire
 * interval, clip size and damage from lvl. Update fires while at least one object tagged Surv
 * exists, the interval has passed and the clip holds rounds. The shot that empties the clip sets
 * reload and starts Wait, whose ReloadGun refills the clip from the shared EnemyBulletsCount text
 * at four pool rounds per clip round. Update clears reload once the audio source is silent.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class EnemyMossberg : MonoBehaviour
{
    public GameObject[] enemies;

    public float fireRate = 2f;
    public int damage = 50;
    public int clipsize = 9;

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

        // The interval drops 0.1 s per level down to a 0.5 s floor: level 1 gives 2 s, level 5
        // gives 1.6 s, and level 16 reaches 0.5 s.
        fireRate = 2 - 0.1f * (lvl - 1);
        if (fireRate < 0.5f)
        {
            fireRate = 0.5f;
        }

        // These overwrite the inspector defaults. Level 5 gives RoundToInt(10.8) = 11 rounds and
        // RoundToInt(50.4) = 50 damage per trail, while level 1 gives 9 and 42.
        clipsize = Mathf.RoundToInt(9 + 0.45f * (lvl - 1));
        damage = Mathf.RoundToInt(42 + 2.1f * (lvl - 1));
        reload = false;
        clip = clipsize;
        // The first shot comes no sooner than one second after Start.
        timeToFire = Time.time + 1;
    }
    void Update()
    {
        enemies = GameObject.FindGameObjectsWithTag("Surv");
        // The loop only checks that a survivor exists. The break allows one shot attempt per
        // frame, and an empty list skips both firing and the sound reset.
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
                        // All eight trails leave the fire point with independent random z
                        // rotations within ±5.01 degrees, so they spread out, and each carries the
                        // current damage.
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
                        GetComponent<Animation>()["EMossbergShooting"].enabled = true;
                        GetComponent<Animation>().Play("EMossbergShooting");
                        // The shot that spends the last round enters reload mode and queues
                        // ReloadGun; clip reaches 0 in either branch.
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
                        // This is reached when clip is 0 but reload is clear, as after an empty
                        // pool. timeToFire is advanced so that one delayed reload is queued per
                        // interval.
                        timeToFire = Time.time + fireRate;
                        StartCoroutine(Wait());
                    }
                }
                break;
            }
            else
            {
                // Puts the shooting clip back in place of the reload clip and leaves reload mode.
                if (reload && !ShotSound.isPlaying)
                {
                    ShotSound.clip = Resources.Load<AudioClip>("GunSounds/MossbergShooting");
                    reload = false;
                }
            }
        }
    }
    /// <summary>
    /// The pool is the integer shown in the EnemyBulletsCount text. It is parsed and written back
    /// on each access, so it is shared with the other enemy gun scripts that read it.
    /// </summary>
    void ReloadGun()
    {
        ShotSound.Stop();
        // A full refill costs clipsize * 4 pool rounds, which is 36 at level 1.
        if (int.Parse(GameObject.Find("EnemyBulletsCount").GetComponent<Text>().text) >= clipsize * 4)
        {
            GameObject.Find("EnemyBulletsCount").GetComponent<Text>().text = (int.Parse(GameObject.Find("EnemyBulletsCount").GetComponent<Text>().text) - clipsize * 4).ToString();
            clip = clipsize;
            ShotSound.clip = Resources.Load<AudioClip>("GunSounds/MossbergReload");
            GetComponent<Animation>()["EMossbergReload"].enabled = true;
            GetComponent<Animation>().Play("EMossbergReload");
            ShotSound.Play();
        }
        else if (int.Parse(GameObject.Find("EnemyBulletsCount").GetComponent<Text>().text) > 0)
        {
            // A partial refill gives the clip the pool divided by four in integer division and
            // sets the pool to 0: a pool of 10 gives 2 rounds, and a pool of 1 to 3 gives 0.
            clip = Mathf.RoundToInt(int.Parse(GameObject.Find("EnemyBulletsCount").GetComponent<Text>().text) / 4);
            GameObject.Find("EnemyBulletsCount").GetComponent<Text>().text = (int.Parse(GameObject.Find("EnemyBulletsCount").GetComponent<Text>().text) - int.Parse(GameObject.Find("EnemyBulletsCount").GetComponent<Text>().text)).ToString();
            ShotSound.clip = Resources.Load<AudioClip>("GunSounds/MossbergReload");
            GetComponent<Animation>()["EMossbergReload"].enabled = true;
            GetComponent<Animation>().Play("EMossbergReload");
            ShotSound.Play();
        }
        else
        {
            // With an empty pool the clip stays at 0, so Update keeps queuing attempts.
            reload = false;
        }
    }
    IEnumerator Wait()
    {
        yield return new WaitForSeconds(0.5f);
        ReloadGun();
    }
}
