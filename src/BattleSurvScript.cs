/*
 * Tracks a survivor's health during a raid: bullets tagged EnemyBullet subtract their damage, and
 * once health drops to zero or below, Update spends medkits from the battle's med counter to
 * revive the survivor, or marks them dead. Die plays the death animation, adds the name to the
 * battle's dead list, deletes the survivor from Raidpeople, frees their guns, raises the saved
 * Dead counter and disables the gun component named by gun. The med count exists only as the text
 * of mymedstext, which is parsed and rewritten on each use.
 */
using UnityEngine;
using System.Collections;


public class BattleSurvScript : MonoBehaviour {
	public string survname;

	public int shealth = 100;
	public int lvl = 1;
	public string gun;

	private bool dead;

	public GameObject BloodParticles;


  	// Use this for initialization
  	void Start () {
		// The inspector value of shealth is overwritten here, so lvl must be set before Start
		// runs; lvl 3 gives 120.
		shealth = 40 * lvl;

   	}
   
  	// Update is called once per frame
  	void Update () {
	  	// The dead flag and the SurvDead tag make the death branch run once; later hits are
	  	// ignored by OnCollisionEnter2D.
	  	if (shealth <= 0 & !dead) {

			if (GameObject.Find("Main Camera").GetComponent<BattleScript> ().mymedstext.text != "0") {
				// Each medkit adds 40 * lvl until health is positive. At lvl 2 and health -100,
				// the first kit gives -20 and the second gives 60, so two kits are used. If the
				// count reaches "0" mid-loop, the kits already spent are kept and the survivor
				// dies anyway.
				while (shealth <= 0) {
					if (GameObject.Find("Main Camera").GetComponent<BattleScript> ().mymedstext.text == "0") {
						dead = true;
						this.gameObject.tag = "SurvDead";
						StartCoroutine (Die ());
						break;
					}
					GameObject.Find("Main Camera").GetComponent<BattleScript> ().mymedstext.text = (int.Parse(GameObject.Find("Main Camera").GetComponent<BattleScript> ().mymedstext.text) - 1).ToString() ;
		   			shealth = shealth + 40 * lvl;
				}
		   	} else {
		   		dead = true;
				this.gameObject.tag = "SurvDead";
				StartCoroutine(Die ());
		   	}


		}
  	}

  	IEnumerator Die() {
		this.gameObject.GetComponent<Animation>().Stop();
		this.gameObject.GetComponent<Animation>()["SurvDead"].enabled = true;
		this.gameObject.GetComponent<Animation>()["SurvDead"].speed = 0.5f;
		this.gameObject.GetComponent<Animation>().Play("SurvDead");

		GameObject.Find("Main Camera").GetComponent<BattleScript> ().deadsurvs.Add (survname);


		// Escape doubles single quotes so a name containing an apostrophe stays inside the SQL
		// literal.
		GameObject.Find("Main Camera").GetComponent<SQL> ().NonQuery ("DELETE FROM Raidpeople WHERE Name='" + Escape(survname) + "'");
		// Owner '0' marks a gun as unowned, which ChangeGun displays as "---".
		GameObject.Find("Main Camera").GetComponent<SQL> ().NonQuery ("UPDATE Raidguns set Owner = '0' where Owner = '" + Escape(survname) + "'");

		GameObject.Find("Main Camera").GetComponent<BattleScript> ().dead = GameObject.Find("Main Camera").GetComponent<BattleScript> ().dead + 1;
		GameObject.Find("Main Camera").GetComponent<SQL> ().NonQuery ("UPDATE Progress set Value='" + GameObject.Find("Main Camera").GetComponent<BattleScript> ().dead.ToString() + "' WHERE Name='Dead'");

		// Only the component whose name matches gun is disabled; an unlisted name leaves every gun
		// component running.
		switch(gun)
		{
		case "AK47":
			this.gameObject.GetComponent<BattleAK47>().enabled = false;
			break;
		case "M16":
			this.gameObject.GetComponent<BattleM16>().enabled = false;
			break; 
		case "MP5":
			this.gameObject.GetComponent<BattleMP5>().enabled = false;
			break;
		case "Ingram":
			this.gameObject.GetComponent<BattleIngram>().enabled = false;
			break;
		case "DE":
			this.gameObject.GetComponent<BattleDE>().enabled = false;
			break;
		case "Makarov":
			this.gameObject.GetComponent<BattleMakarov>().enabled = false;
			break;
		case "Glock":
			this.gameObject.GetComponent<BattleGlock>().enabled = false;
			break;
		case "Remington":
			this.gameObject.GetComponent<BattleRemington>().enabled = false;
			break;
		case "Dragunov":
			this.gameObject.GetComponent<BattleDragunov>().enabled = false;
			break;
		case "M21":
			this.gameObject.GetComponent<BattleM21>().enabled = false;
			break;
		case "Ithaca":
			this.gameObject.GetComponent<BattleIthaca>().enabled = false;
			break;
		case "Mossberg":
			this.gameObject.GetComponent<BattleMossberg>().enabled = false;
			break;
		case "Winchester":
			this.gameObject.GetComponent<BattleWinchester>().enabled = false;
			break;
		}

		yield return new WaitForSeconds (0.2f);
  	}

  	private static string Escape(string value) {
		return value == null ? null : value.Replace("'", "''");
  	}

  	/// <summary>
  	/// Health is only reduced here; the death check happens on the next Update.
  	/// </summary>
  	void OnCollisionEnter2D(Collision2D other) {
  		if (other.gameObject.tag == "EnemyBullet" & !dead) {
			Instantiate(BloodParticles, this.gameObject.transform.position, BloodParticles.transform.rotation);
			shealth = shealth - other.gameObject.GetComponent<EnemyMoveTrail>().damage;
			Destroy(other.gameObject);
		}
  	}

}
