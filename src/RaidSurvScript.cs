/*
 * A squad member's health in a raid fight, the raid's twin of BattleSurvScript: zombie bites
 * subtract from shealth, and once it is zero or below Update spends medkits from the raid's
 * raidmedstext counter to revive the survivor, or Die marks them dead: it adds the name to the
 * raid's dead list, deletes the survivor from Raidpeople, frees their guns, raises the saved Dead
 * counter and disables their Raid gun component. Gun and level come from the survivor's Raidpeople
 * row.
 */
using UnityEngine;
using System.Collections;

public class RaidSurvScript : MonoBehaviour {
	public string survname;
	public int shealth = 100;
	public int lvl = 1;
	public string gun;
	public GameObject BloodParticles;

	private bool dead;

	void Start () {
		string[] row = GameObject.Find("Main Camera").GetComponent<SQL>().Query("SELECT Gun, Lvl FROM Raidpeople WHERE Name=@p0", 2, survname);
		gun = row[0];
		lvl = int.Parse(row[1]);
		shealth = 40 * lvl;
	}

	void Update () {
		if (shealth <= 0 & !dead) {
			NewRaid raid = GameObject.Find("Main Camera").GetComponent<NewRaid>();
			while (shealth <= 0) {
				if (raid.raidmedstext.text == "0") {
					dead = true;
					this.gameObject.tag = "SurvDead";
					StartCoroutine(Die(raid));
					break;
				}
				raid.raidmedstext.text = (int.Parse(raid.raidmedstext.text) - 1).ToString();
				shealth = shealth + 40 * lvl;
			}
		}
	}

	/// <summary>
	/// A bite from a zombie; it shows blood and leaves the death check to Update.
	/// </summary>
	public void Bite(int damage) {
		if (!dead) {
			Instantiate(BloodParticles, this.gameObject.transform.position, BloodParticles.transform.rotation);
			shealth = shealth - damage;
		}
	}

	IEnumerator Die(NewRaid raid) {
		this.gameObject.GetComponent<Animation>().Stop();
		this.gameObject.GetComponent<Animation>()["SurvDead"].enabled = true;
		this.gameObject.GetComponent<Animation>()["SurvDead"].speed = 0.5f;
		this.gameObject.GetComponent<Animation>().Play("SurvDead");
		raid.deadsurvs.Add(survname);
		SQL sql = GameObject.Find("Main Camera").GetComponent<SQL>();
		sql.NonQuery("DELETE FROM Raidpeople WHERE Name=@p0", survname);
		sql.NonQuery("UPDATE Raidguns set Owner = '0' where Owner = @p0", survname);
		raid.dead = raid.dead + 1;
		sql.NonQuery("UPDATE Progress set Value=@p0 WHERE Name='Dead'", raid.dead.ToString());
		((Behaviour)this.gameObject.GetComponent("Raid" + gun)).enabled = false;
		yield return new WaitForSeconds(0.2f);
	}
}
