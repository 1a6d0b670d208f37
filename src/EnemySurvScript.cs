/*
 * Handles an enemy fighter's health and death. Start sets health to 40 per level, and collisions
 * with objects tagged Bullet subtract that bullet's MoveTrail damage. Update turns a health of
 * zero or below into medkit use, drawn from the enemymedstext counter on the Main Camera's
 * BattleScript. When no medkits are left, Die records the gun as loot, raises and saves the kill
 * count, and disables the gun component named by gun.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemySurvScript : MonoBehaviour
{
    public int shealth = 100;
    public int lvl = 1;

    public string survname;
    public string gun;
    public string gunlvl;

    public GameObject BloodParticles;

    /// <summary>
    /// This is set once at death; it keeps Die from running twice and stops further bullets from
    /// doing damage.
    /// </summary>
    bool dead;
    void Start()
    {
        shealth = 40 * lvl;
    }
    void Update()
    {
        if (shealth <= 0 && !dead)
        {
            if (GameObject.Find("Main Camera").GetComponent<BattleScript>().enemymedstext.text != "0")
            {
                // Each medkit restores 40 * lvl until health is positive. For example, lvl 2 at
                // -100 with 5 medkits goes to -20 and then 60, leaving 3 medkits. If the counter
                // reaches 0 first, the enemy dies instead.
                while (shealth <= 0)
                {
                    if (GameObject.Find("Main Camera").GetComponent<BattleScript>().enemymedstext.text == "0")
                    {
                        dead = true;
                        gameObject.tag = "SurvDead";
                        StartCoroutine(Die());
                        break;
                    }
                    GameObject.Find("Main Camera").GetComponent<BattleScript>().enemymedstext.text = (int.Parse(GameObject.Find("Main Camera").GetComponent<BattleScript>().enemymedstext.text) - 1).ToString();
                    shealth = shealth + 40 * lvl;
                }
            }
            else
            {
                dead = true;
                gameObject.tag = "SurvDead";
                StartCoroutine(Die());
            }
        }
    }
    /// <summary>
    /// Everything before the final wait runs in the frame in which StartCoroutine is called.
    /// </summary>
    IEnumerator Die()
    {
        gameObject.GetComponent<Animation>().Stop();
        gameObject.GetComponent<Animation>()["EnemyDead"].enabled = true;
        gameObject.GetComponent<Animation>()["EnemyDead"].speed = 0.5f;
        gameObject.GetComponent<Animation>().Play("EnemyDead");
        // The loot and the kill count go to the Main Camera's BattleScript, and the new kill total
        // is then written to the Progress row named Killed.
        GameObject.Find("Main Camera").GetComponent<BattleScript>().foundguns.Add(gun);
        GameObject.Find("Main Camera").GetComponent<BattleScript>().foundgunlvls.Add(gunlvl);
        GameObject.Find("Main Camera").GetComponent<BattleScript>().killed = GameObject.Find("Main Camera").GetComponent<BattleScript>().killed + 1;
        GameObject.Find("Main Camera").GetComponent<SQL>().NonQuery("UPDATE Progress set Value='" + GameObject.Find("Main Camera").GetComponent<BattleScript>().killed + "' WHERE Name='Killed'");
        // Only the component matching gun is disabled, which stops the dead enemy firing; a gun
        // name not in this list leaves every gun script running.
        switch (gun)
        {
            case "AK47":
                GetComponent<EnemyAK47>().enabled = false;
                break;
            case "M16":
                GetComponent<EnemyM16>().enabled = false;
                break;
            case "MP5":
                GetComponent<EnemyMP5>().enabled = false;
                break;
            case "Ingram":
                GetComponent<EnemyIngram>().enabled = false;
                break;
            case "DE":
                GetComponent<EnemyDE>().enabled = false;
                break;
            case "Makarov":
                GetComponent<EnemyMakarov>().enabled = false;
                break;
            case "Glock":
                GetComponent<EnemyGlock>().enabled = false;
                break;
            case "Remington":
                GetComponent<EnemyRemington>().enabled = false;
                break;
            case "Dragunov":
                GetComponent<EnemyDragunov>().enabled = false;
                break;
            case "M21":
                GetComponent<EnemyM21>().enabled = false;
                break;
            case "Ithaca":
                GetComponent<EnemyIthaca>().enabled = false;
                break;
            case "Mossberg":
                GetComponent<EnemyMossberg>().enabled = false;
                break;
            case "Winchester":
                GetComponent<EnemyWinchester>().enabled = false;
                break;
        }
        yield return new WaitForSeconds(0.2f);
    }
    void OnCollisionEnter2D(Collision2D other)
    {
        // Bullets that hit a dead enemy are neither counted nor destroyed here.
        if (other.gameObject.tag == "Bullet" && !dead)
        {
            Instantiate(BloodParticles, gameObject.transform.position, BloodParticles.transform.rotation);
            shealth = shealth - other.gameObject.GetComponent<MoveTrail>().damage;
            Destroy(other.gameObject);
        }
    }
}
