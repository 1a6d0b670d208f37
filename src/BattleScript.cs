/*
 * Runs one raid encounter: Start reads progress counters from SQLite and the bullet and medicine
 * counts from PlayerPrefs, then spawns the squad, spawns a random enemy group and opens either the
 * fight panel or the enemy's demand panel. Player and enemy stock live only in the UI Text fields,
 * which every method parses, changes and writes back. Pay, GoHome, ChangeYes and ShowResults save
 * that stock to PlayerPrefs as Base64 of the UTF-8 text. Time stays frozen until StartFight. The
 * fight ends through ShowResults, which moves loot, deletes carried guns on a loss and shows the
 * results canvas.
 */
#pragma warning disable 0618
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

/// <summary>
/// Scene controller wired to UI buttons; the Text fields double as the live model for bullets and
/// medicine.
/// </summary>
public class BattleScript : MonoBehaviour {
	public Text mymedstext;
	public Text mybulletstext;
	public Text enemymedstext;
	public Text enemybulletstext;
	public Text requestbullets;
	public Text requestmeds;
	public Text lpeople;
	public Text lguns;
	public Text lbullets;
	public Text lmeds;
	public Text fguns;
	public Text fbullets;
	public Text fmeds;
	public Text chbullets;
	public Text chmeds;
	public Text chheader;
	public Text warningtext;
	/// <summary>
	/// Progress counters loaded in Start from the Progress table's second column; this class only
	/// reads them.
	/// </summary>
	public int dead=0;
	public int killed=0;
	public SQL sql;
	public GameObject SRemington;
	public GameObject SAK47;
	public GameObject SDE;
	public GameObject SDragunov;
	public GameObject SGlock;
	public GameObject SIngram;
	public GameObject SIthaca;
	public GameObject SM16;
	public GameObject SM21;
	public GameObject SMakarov;
	public GameObject SMossberg;
	public GameObject SMP5;
	public GameObject SWinchester;


	public GameObject ERemington;
	public GameObject EAK47;
	public GameObject EDE;
	public GameObject EDragunov;
	public GameObject EGlock;
	public GameObject EIngram;
	public GameObject EIthaca;
	public GameObject EM16;
	public GameObject EM21;
	public GameObject EMakarov;
	public GameObject EMossberg;
	public GameObject EMP5;
	public GameObject EWinchester;
	public Canvas friendscanv;
	public Canvas enemiescanv;
	public Canvas resultscanv;
	public Canvas changecanv;
	public Canvas warningcanv;
	public AudioSource click;
	/// <summary>
	/// Scratch buffers for the Base64 round trip of the bullet and medicine strings stored in
	/// PlayerPrefs.
	/// </summary>
	private byte[] bytesToEncode;
	private byte[] decodedBytes;
	/// <summary>
	/// Reused result buffers for SQL queries; each use nulls and refills them, so no value survives
	/// between methods.
	/// </summary>
	string[] temp = null;
	string[] names = null;
	string[] guns = null;
	string[] lvls = null;
	/// <summary>
	/// Names of fallen squad members, listed in the results for every outcome.
	/// </summary>
	public List<string> deadsurvs= new List<string>();
	/// <summary>
	/// foundguns and foundgunlvls are read pairwise by index, so they must stay the same length.
	/// </summary>
	public List<string> foundguns= new List<string>();
	public List<string> foundgunlvls= new List<string>();
	private string ename;
	private int gamelvl;
	private string egun;
	/// <summary>
	/// Thirteen gun names; Random.Range(0, 13) draws an index over the whole array, and each entry
	/// matches a case in the prefab and price switches.
	/// </summary>
	private string[] GunsArray={"Makarov","Glock","Ingram","DE","AK47","M16","MP5","Dragunov","Remington","M21","Ithaca","Winchester","Mossberg"};
	private string egunlvl;
	private string eskin;
	/// <summary>
	/// Set after the first LoadChange so the offer, its price and the header text are generated
	/// only once per scene.
	/// </summary>
	private bool changeloaded;
	private string changegun;
	/// <summary>
	/// Stock at scene start, used by ShowResults to compute losses.
	/// </summary>
	private int startbullets;
	private int startmeds;
	private int enemycount;
	private int peoplecount;
	private int price;
	public Translate4 locale;
	private string changegunlvl;
	public Image gunpic;

	SpriteRenderer[] bodyparts;
	GameObject Surv;
	GameObject Enemy;
	/// <summary>
	/// Raw log2 of the total kill count, kept before it is turned into gamelvl.
	/// </summary>
	float tempgamelvl;
	public Button changebutton;
	// Use this for initialization
	void Start () {
		// Stops the screen dimming; timeScale 0 holds the scene still until StartFight.
		Screen.sleepTimeout=SleepTimeout.NeverSleep;
		Time.timeScale = 0f;
		temp = null;
		// Query returns the row's columns; index 1 holds the counter value.
		temp = sql.Query ("SELECT * from Progress WHERE Name='Killed'", 2);
		killed = int.Parse (temp [1]);
		temp = null;
		temp = sql.Query ("SELECT * from Progress WHERE Name='Dead'", 2);
		dead = int.Parse (temp [1]);
		// Stored stock is Base64 of UTF-8 digits; decoding it here makes the Text fields the
		// working copy for the rest of the scene.
		decodedBytes = System.Convert.FromBase64String(PlayerPrefs.GetString("bullets"));
		mybulletstext.text= System.Text.Encoding.UTF8.GetString(decodedBytes);

		decodedBytes = System.Convert.FromBase64String(PlayerPrefs.GetString("meds"));
		mymedstext.text= System.Text.Encoding.UTF8.GetString(decodedBytes);

		// Difficulty grows with the log of all-time kills: 512 kills gives log2 9, floored to 9,
		// minus 5 is 4; 200 kills gives 7.64, so 7 - 5 = 2.
		tempgamelvl=(Mathf.Log (int.Parse(sql.Query ("SELECT * FROM Progress WHERE Name='Totalkilled'", 2) [1]), 2));
		if (tempgamelvl > 7) {
			gamelvl = Mathf.FloorToInt (tempgamelvl)-5;
		}
		else {
			// At 128 kills or fewer the log is not above 7, and at zero kills Mathf.Log returns
			// negative infinity, so both cases get level 1.
			gamelvl=1;
		}
		// Captured after the PlayerPrefs load and before any payment, so it is the baseline for
		// loss figures.
		startbullets = int.Parse (mybulletstext.text);
		startmeds = int.Parse (mymedstext.text);
		// Order matters: gamelvl must be set before LoadEnemies uses it for enemy gun levels, and
		// the stock texts must be filled before LoadStatus may size the enemy demand from them.
		LoadPeople ();
		LoadEnemies ();
		LoadStatus ();

	}
	/// <summary>
	/// Leaves to scene 3 after saving stock; if the raid squad table is empty the saved stock is
	/// reset to "0" instead of kept.
	/// </summary>
	public void GoHome(){
		click.Play ();
		if (sql.Query ("SELECT COUNT(*) FROM Raidpeople", 1) [0] != "0") {
			bytesToEncode = System.Text.Encoding.UTF8.GetBytes (mybulletstext.text);
			PlayerPrefs.SetString("bullets",System.Convert.ToBase64String(bytesToEncode));
			bytesToEncode = System.Text.Encoding.UTF8.GetBytes (mymedstext.text);
			PlayerPrefs.SetString("meds",System.Convert.ToBase64String(bytesToEncode));
		}
		else{
			bytesToEncode = System.Text.Encoding.UTF8.GetBytes ("0");
			PlayerPrefs.SetString("bullets",System.Convert.ToBase64String(bytesToEncode));
			bytesToEncode = System.Text.Encoding.UTF8.GetBytes ("0");
			PlayerPrefs.SetString("meds",System.Convert.ToBase64String(bytesToEncode));
		}
		SceneManager.LoadScene (3);
	}
	/// <summary>
	/// Spawns one clone per raid squad member, taking gun, level and skin from the Raidpeople row.
	/// </summary>
	public void LoadPeople(){
		names=null;
		// MassQuery is asked for up to 100 names; null slots are skipped below.
		names = sql.MassQuery("SELECT Name from Raidpeople",100);
		for (int i=0; i < names.Length;i++) {
			if (names [i] != null) {
				temp = null;
				// Row layout used below: [1] gun name, [2] gun level, [3] skin folder under
				// Characters/People. Quotes are doubled so names containing an apostrophe still
				// match.
				temp = sql.Query ("SELECT * from Raidpeople WHERE Name='" + names [i].Replace ("'", "''") + "'", 4);
				// The prefab template itself is configured, then cloned, so each clone carries the
				// values set here; a gun name with no case leaves Surv as it was.
				switch (temp [1]) {
				case("AK47"):
					Surv = SAK47;
					Surv.GetComponent<BattleAK47> ().lvl = int.Parse (temp [2]);
					break;
				case("DE"):
					Surv = SDE;
					Surv.GetComponent<BattleDE> ().lvl = int.Parse (temp [2]);
					break;
				case("Dragunov"):
					Surv = SDragunov;
					Surv.GetComponent<BattleDragunov> ().lvl = int.Parse (temp [2]);
					break;
				case("Glock"):
					Surv = SGlock;
					Surv.GetComponent<BattleGlock> ().lvl = int.Parse (temp [2]);
					break;
				case("Ingram"):
					Surv = SIngram;
					Surv.GetComponent<BattleIngram> ().lvl = int.Parse (temp [2]);
					break;
				case("Ithaca"):
					Surv = SIthaca;
					Surv.GetComponent<BattleIthaca> ().lvl = int.Parse (temp [2]);
					break;
				case("M16"):
					Surv = SM16;
					Surv.GetComponent<BattleM16> ().lvl = int.Parse (temp [2]);
					break;
				case("M21"):
					Surv = SM21;
					Surv.GetComponent<BattleM21> ().lvl = int.Parse (temp [2]);
					break;
				case("Makarov"):
					Surv = SMakarov;
					Surv.GetComponent<BattleMakarov> ().lvl = int.Parse (temp [2]);
					break;
				case("Mossberg"):
					Surv = SMossberg;
					Surv.GetComponent<BattleMossberg> ().lvl = int.Parse (temp [2]);
					break;
				case("MP5"):
					Surv = SMP5;
					Surv.GetComponent<BattleMP5> ().lvl = int.Parse (temp [2]);
					break;
				case("Remington"):
					Surv = SRemington;
					Surv.GetComponent<BattleRemington> ().lvl = int.Parse (temp [2]);
					break;
				case("Winchester"):
					Surv = SWinchester;
					Surv.GetComponent<BattleWinchester> ().lvl = int.Parse (temp [2]);
					break;
				}
				Surv.GetComponent<BattleSurvScript> ().survname = names [i];
				Surv.GetComponent<BattleSurvScript> ().gun = temp [1];
				Surv.GetComponent<BattleSurvScript> ().lvl = int.Parse (temp [2]);
				bodyparts = null;
				bodyparts = Surv.GetComponentsInChildren<SpriteRenderer> ();
				// Swaps every child sprite whose name matches a body part for the same part in the
				// member's skin folder.
				for (int c = 0; c < bodyparts.Length; c++) {
					switch (bodyparts [c].name) {
					case("Head"):
						bodyparts [c].sprite = Resources.Load<Sprite> ("Characters/People/" + temp [3] + "/Head");
						break;
					case("Arm-1"):
						bodyparts [c].sprite = Resources.Load<Sprite> ("Characters/People/" + temp [3] + "/Arm-1");
						break;
					case("Arm-2"):
						bodyparts [c].sprite = Resources.Load<Sprite> ("Characters/People/" + temp [3] + "/Arm-2");
						break;
					case("Body"):
						bodyparts [c].sprite = Resources.Load<Sprite> ("Characters/People/" + temp [3] + "/Body");
						break;
					case("Leg-1"):
						bodyparts [c].sprite = Resources.Load<Sprite> ("Characters/People/" + temp [3] + "/Leg-1");
						break;
					case("Leg-2"):
						bodyparts [c].sprite = Resources.Load<Sprite> ("Characters/People/" + temp [3] + "/Leg-2");
						break;
					}
				}
				// Each branch makes the same call; integer Random.Range excludes its max, so x
				// falls between 72 and 200 and z between 3 and 9.
				switch (UnityEngine.Random.Range(1,4)) {
				case(1):
					Instantiate (Surv, new Vector3 (UnityEngine.Random.Range(72,201),UnityEngine.Random.Range(-127,-139), UnityEngine.Random.Range(3,10)),Surv.transform.rotation);
					break;
				case(2):
					Instantiate (Surv, new Vector3 (UnityEngine.Random.Range(72,201),UnityEngine.Random.Range(-127,-139), UnityEngine.Random.Range(3,10)), Surv.transform.rotation);
					break;
				case(3):
					Instantiate (Surv, new Vector3 (UnityEngine.Random.Range(72,201),UnityEngine.Random.Range(-127,-139), UnityEngine.Random.Range(3,10)), Surv.transform.rotation);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Rolls the enemy group and its stock, then spawns each enemy the same way LoadPeople spawns
	/// the squad.
	/// </summary>
	public void LoadEnemies(){
		peoplecount=int.Parse(sql.Query("SELECT COUNT(*) FROM Raidpeople", 1)[0]);
		// Group size is 2 to peoplecount + 3, since the max is exclusive: three squad members give
		// 2 to 6 enemies.
		enemycount = UnityEngine.Random.Range (2, peoplecount + 4);
		// Enemy stock is 150 to 499 bullets and 10 to 39 medicine; it is the loot on a win.
		enemybulletstext.text = UnityEngine.Random.Range (150, 500).ToString ();
		enemymedstext.text = UnityEngine.Random.Range (10, 40).ToString ();
		for (int i = 0; i < enemycount; i++) {
			
			// Picks a random name from the Names component on this object; the index range assumes
			// NamesArray has at least 1218 entries.
			ename = gameObject.GetComponent<Names> ().NamesArray [UnityEngine.Random.Range (0, 1218)];
			egun = GunsArray [UnityEngine.Random.Range (0, 13)];
			// Enemy gun level runs from 1 to gamelvl + 3; at gamelvl 4 that is 1 to 7.
			egunlvl = UnityEngine.Random.Range (1, gamelvl+4).ToString ();
			// Skin folder number from 1 to 50.
			eskin = UnityEngine.Random.Range (1, 51).ToString ();


			switch (egun) {
			case("AK47"):
				Enemy = EAK47;
				Enemy.GetComponent<EnemyAK47> ().lvl = int.Parse (egunlvl);
				break;
			case("DE"):
				Enemy = EDE;
				Enemy.GetComponent<EnemyDE> ().lvl = int.Parse (egunlvl);
				break;
			case("Dragunov"):
				Enemy = EDragunov;
				Enemy.GetComponent<EnemyDragunov> ().lvl = int.Parse (egunlvl);
				break;
			case("Glock"):
				Enemy = EGlock;
				Enemy.GetComponent<EnemyGlock> ().lvl = int.Parse (egunlvl);
				break;
			case("Ingram"):
				Enemy = EIngram;
				Enemy.GetComponent<EnemyIngram> ().lvl = int.Parse (egunlvl);
				break;
			case("Ithaca"):
				Enemy = EIthaca;
				Enemy.GetComponent<EnemyIthaca> ().lvl = int.Parse (egunlvl);
				break;
			case("M16"):
				Enemy = EM16;
				Enemy.GetComponent<EnemyM16> ().lvl = int.Parse (egunlvl);
				break;
			case("M21"):
				Enemy = EM21;
				Enemy.GetComponent<EnemyM21> ().lvl = int.Parse (egunlvl);
				break;
			case("Makarov"):
				Enemy = EMakarov;
				Enemy.GetComponent<EnemyMakarov> ().lvl = int.Parse (egunlvl);
				break;
			case("Mossberg"):
				Enemy = EMossberg;
				Enemy.GetComponent<EnemyMossberg> ().lvl = int.Parse (egunlvl);
				break;
			case("MP5"):
				Enemy = EMP5;
				Enemy.GetComponent<EnemyMP5> ().lvl = int.Parse (egunlvl);
				break;
			case("Remington"):
				Enemy = ERemington;
				Enemy.GetComponent<EnemyRemington> ().lvl = int.Parse (egunlvl);
				break;
			case("Winchester"):
				Enemy = EWinchester;
				Enemy.GetComponent<EnemyWinchester> ().lvl = int.Parse (egunlvl);
				break;
			}
			Enemy.GetComponent<EnemySurvScript> ().survname = ename;
			Enemy.GetComponent<EnemySurvScript> ().lvl = int.Parse (egunlvl);
			Enemy.GetComponent<EnemySurvScript> ().gun = egun;
			Enemy.GetComponent<EnemySurvScript> ().gunlvl = egunlvl;
			bodyparts = null;
			bodyparts = Enemy.GetComponentsInChildren<SpriteRenderer> ();
			for (int g = 0; g < bodyparts.Length; g++) {
				switch (bodyparts [g].name) {
				case("Head"):
					bodyparts [g].sprite = Resources.Load<Sprite> ("Characters/People/" + eskin + "/Head");
					break;
				case("Arm-1"):
					bodyparts [g].sprite = Resources.Load<Sprite> ("Characters/People/" + eskin + "/Arm-1");
					break;
				case("Arm-2"):
					bodyparts [g].sprite = Resources.Load<Sprite> ("Characters/People/" + eskin + "/Arm-2");
					break;
				case("Body"):
					bodyparts [g].sprite = Resources.Load<Sprite> ("Characters/People/" + eskin + "/Body");
					break;
				case("Leg-1"):
					bodyparts [g].sprite = Resources.Load<Sprite> ("Characters/People/" + eskin + "/Leg-1");
					break;
				case("Leg-2"):
					bodyparts [g].sprite = Resources.Load<Sprite> ("Characters/People/" + eskin + "/Leg-2");
					break;
				}
			}
			// Same spawn pattern as the squad but with negative x, so enemies appear on the
			// opposite side.
			switch (UnityEngine.Random.Range (1,4)) {
			case(1):
				Instantiate (Enemy, new Vector3 (UnityEngine.Random.Range (-34,-166), UnityEngine.Random.Range (-127,-139), UnityEngine.Random.Range (3, 10)), Enemy.transform.rotation);
				break;
			case(2):
				Instantiate (Enemy, new Vector3 (UnityEngine.Random.Range (-34,-166), UnityEngine.Random.Range (-127,-139), UnityEngine.Random.Range (3, 10)), Enemy.transform.rotation);
				break;
			case(3):
				Instantiate (Enemy, new Vector3 (UnityEngine.Random.Range (-34,-166), UnityEngine.Random.Range (-127,-139), UnityEngine.Random.Range (3, 10)), Enemy.transform.rotation);
				break;
			}
		}

	}
	/// <summary>
	/// Hides both pre-fight panels, runs time at double speed and turns on BattleCheck's checkon
	/// flag.
	/// </summary>
	public void StartFight(){
		click.Play ();
		friendscanv.enabled = false;
		enemiescanv.enabled = false;
		Time.timeScale = 2f;
		gameObject.GetComponent<BattleCheck> ().checkon = true;
	}
	/// <summary>
	/// Coin flip: 0 opens the fight panel, 1 opens the enemy's demand.
	/// </summary>
	public void LoadStatus(){
		if (UnityEngine.Random.Range (0, 2)==0) {
			LoadFriendsStatus ();
		} else {
			LoadEnemiesStatus ();
		}
	}
	public void LoadFriendsStatus(){
		friendscanv.enabled = true;
	}
	public void LoadEnemiesStatus(){
		// Demand is from half of the player's stock up to one less than all of it; the halving is
		// integer division, so 101 bullets gives a range of 50 to 100. With zero stock both bounds
		// are 0 and the demand is 0.
		requestbullets.text = (UnityEngine.Random.Range (Mathf.RoundToInt (int.Parse (mybulletstext.text) / 2), int.Parse (mybulletstext.text))).ToString ();
		requestmeds.text = (UnityEngine.Random.Range (Mathf.RoundToInt (int.Parse (mymedstext.text) / 2), int.Parse (mymedstext.text))).ToString ();
		enemiescanv.enabled = true;
	}
	/// <summary>
	/// Moves the demanded amounts from player to enemy, saves the reduced stock and leaves; GoHome
	/// then saves again from the same Text values.
	/// </summary>
	public void Pay(){
		click.Play ();
		enemybulletstext.text = (int.Parse (enemybulletstext.text) + int.Parse (requestbullets.text)).ToString ();
		enemymedstext.text = (int.Parse (enemymedstext.text) + int.Parse (requestmeds.text)).ToString ();
		mybulletstext.text = (int.Parse (mybulletstext.text) - int.Parse (requestbullets.text)).ToString ();
		mymedstext.text = (int.Parse (mymedstext.text) - int.Parse (requestmeds.text)).ToString ();
		bytesToEncode = System.Text.Encoding.UTF8.GetBytes (mybulletstext.text);
		PlayerPrefs.SetString("bullets",System.Convert.ToBase64String(bytesToEncode));
		bytesToEncode = System.Text.Encoding.UTF8.GetBytes (mymedstext.text);
		PlayerPrefs.SetString("meds",System.Convert.ToBase64String(bytesToEncode));
		GoHome ();
	}
	/// <summary>
	/// Ends the fight for status "win", "lose" or "draw"; any other string skips the switch and
	/// only saves the stock and shows the results. BattleCheck is switched off first so it stops
	/// checking the fight.
	/// </summary>
	public void ShowResults(string status){
		gameObject.GetComponent<BattleCheck> ().checkon = false;
		gameObject.GetComponent<BattleCheck> ().enabled = false;
		switch (status) {
		case("win"):
			// Loss is start minus current stock; for example 300 at start and 220 left shows 80.
			lbullets.text = (startbullets - int.Parse (mybulletstext.text)).ToString ();
			lmeds.text = (startmeds - int.Parse (mymedstext.text)).ToString ();
			// On a win no carried guns are lost; the langdata entries are localized labels.
			lguns.text = locale.langdata [1] + " ---";
			if (deadsurvs.Count != 0) {
				lpeople.text = locale.langdata [0] + ": " + deadsurvs [0];
				for (int i = 1; i < deadsurvs.Count; i++) {
					lpeople.text = lpeople.text + ", " + deadsurvs [i];
				}
			} else {
				lpeople.text = locale.langdata [0] + ": ---";
			}
			// The enemy's whole stock is shown as found and then added to the player's stock
			// below.
			fbullets.text = enemybulletstext.text;
			fmeds.text = enemymedstext.text;
			if (foundguns.Count != 0) {
				fguns.text = locale.langdata[1]+": " + foundguns [0] + " "+locale.langdata[2]+" " + foundgunlvls [0];
				// Each found gun is stored in Raidguns with Owner '0', the same form ChangeYes
				// uses for a bought gun.
				sql.NonQuery ("INSERT INTO Raidguns (Gun,Lvl,Owner) values ('" + foundguns [0].Replace ("'", "''") + "', '" + foundgunlvls [0].Replace ("'", "''") + "', '0')");
				for (int i = 1; i < foundguns.Count; i++) {
					fguns.text = fguns.text + ", " + foundguns [i] + " "+locale.langdata[2]+" " + foundgunlvls [i];
					sql.NonQuery ("INSERT INTO Raidguns (Gun,Lvl,Owner) values ('" + foundguns [i].Replace ("'", "''") + "', '" + foundgunlvls [i].Replace ("'", "''") + "', '0')");
				}
			} else {
				fguns.text = locale.langdata[1]+": ---";
			}
			mybulletstext.text = (int.Parse (mybulletstext.text) + int.Parse (enemybulletstext.text)).ToString ();
			mymedstext.text = (int.Parse (mymedstext.text) + int.Parse (enemymedstext.text)).ToString ();
			// Zeroed after the transfer so the enemy fields do not show loot that now belongs to
			// the player.
			enemybulletstext.text = "0";
			enemymedstext.text = "0";
			break;
		case("lose"):
			// On a loss the whole starting stock is reported as lost.
			lbullets.text = startbullets.ToString ();
			lmeds.text = startmeds.ToString();
			lguns.text = locale.langdata[1]+" ---";
			guns = null;
			// Both columns come from separate queries and are paired by index; the first null gun
			// ends the list.
			guns = sql.MassQuery("SELECT Gun from Raidguns",100);
			lvls = null;
			lvls = sql.MassQuery("SELECT Lvl from Raidguns",100);
			for(int i=0;i<guns.Length;i++){
				if (guns [i] == null) {
					break;
				}
				if (i == 0) {
					lguns.text = locale.langdata[1]+" " + guns [i] + " "+locale.langdata[2]+" " + lvls [i];
				} else {
					lguns.text = lguns.text + ", " + guns [i]+" "+locale.langdata[2]+" " + lvls [i];
				}
			}
			// Every carried gun is removed from the raid table after being listed.
			sql.NonQuery("DELETE FROM Raidguns");
			if (deadsurvs.Count != 0) {
				lpeople.text = locale.langdata[0]+": " + deadsurvs [0];
				for (int i = 1; i < deadsurvs.Count; i++) {
					lpeople.text = lpeople.text + ", " + deadsurvs [i];
				}
			}else {
				lpeople.text = locale.langdata[0]+ ": ---";
			}
			fbullets.text = "0";
			fmeds.text = "0";
			fguns.text = locale.langdata[1]+": ---";
			// The player's remaining stock goes to the enemy fields, and the player is left with
			// zero.
			enemybulletstext.text = (int.Parse (mybulletstext.text) + int.Parse (enemybulletstext.text)).ToString ();
			enemymedstext.text = (int.Parse (mymedstext.text) + int.Parse (enemymedstext.text)).ToString ();
			mybulletstext.text = "0";
			mymedstext.text = "0";
			break;
		case("draw"):
			// Freezes time again, which no other outcome here does.
			Time.timeScale = 0f;
			lbullets.text = (startbullets - int.Parse (mybulletstext.text)).ToString ();
			// Bullets and medicine are reported by what was used; no loot is taken.
			lmeds.text = (startmeds - int.Parse (mymedstext.text)).ToString ();
			lguns.text = locale.langdata[1]+" ---";
			if (deadsurvs.Count != 0) {
				lpeople.text = locale.langdata[0]+": " + deadsurvs [0];
				for (int i = 1; i < deadsurvs.Count; i++) {
					lpeople.text = lpeople.text + ", " + deadsurvs [i];
				}
			} else {
				lpeople.text = locale.langdata[0]+": ---";
			}
			fbullets.text = "0";
			fmeds.text = "0";
			// Found guns are listed but not inserted into Raidguns, unlike on a win.
			if (foundguns.Count != 0) {
				fguns.text = locale.langdata[1]+": " + foundguns [0] + " "+locale.langdata[2]+" " + foundgunlvls [0];
				for (int i = 1; i < foundguns.Count; i++) {
					fguns.text = fguns.text + ", " + foundguns [i] + " "+locale.langdata[2]+" " + foundgunlvls [i];
				}
			} else {
				fguns.text = locale.langdata[1]+": ---";
			}
			break;
		}
		// Saves whatever each outcome left in the player fields: the sum on a win, zero on a loss,
		// unchanged on a draw.
		bytesToEncode = System.Text.Encoding.UTF8.GetBytes (mybulletstext.text);
		PlayerPrefs.SetString("bullets",System.Convert.ToBase64String(bytesToEncode));
		bytesToEncode = System.Text.Encoding.UTF8.GetBytes (mymedstext.text);
		PlayerPrefs.SetString("meds",System.Convert.ToBase64String(bytesToEncode));
		resultscanv.enabled = true;
	}
	/// <summary>
	/// Offers one random gun at the current gamelvl for trade, then shows the trade panel over the
	/// fight panel.
	/// </summary>
	public void LoadChange(){
		click.Play ();
		if (!changeloaded) {
			changegun = GunsArray [UnityEngine.Random.Range (0, 13)];
			changegunlvl = gamelvl.ToString();
			// Each case sets the picture's aspect, loads its sprite, appends name and level to the
			// header and sets the price as a per-gun rate times gamelvl; AK47 at gamelvl 4 costs
			// 60 × 4 = 240.
			switch (changegun) {
			case("Dragunov"):
				gunpic.rectTransform.localScale = new Vector3 (1f, 0.6f, 1f);
				gunpic.sprite = Resources.Load<Sprite> ("Guns/gun_dragunov_svd");
				chheader.text = chheader.text + "\nDragunov "+locale.langdata[2]+" " + changegunlvl;
				price = Mathf.RoundToInt (66 * gamelvl);
				break;
			case("M21"):
				gunpic.rectTransform.localScale = new Vector3 (1f, 0.6f, 1f);
				gunpic.sprite = Resources.Load<Sprite> ("Guns/gun_m21_sniper");
				chheader.text = chheader.text + "\nM21 "+locale.langdata[2]+" " + changegunlvl;
				price = Mathf.RoundToInt (66 * gamelvl);
				break;
			case("Remington"):
				gunpic.rectTransform.localScale = new Vector3 (1f, 0.5f, 1f);
				gunpic.sprite = Resources.Load<Sprite> ("Guns/gun_remington700");
				chheader.text = chheader.text + "\nRemington "+locale.langdata[2]+" " + changegunlvl;
				price = Mathf.RoundToInt (66 * gamelvl);
				break;
			case("AK47"):
				gunpic.rectTransform.localScale = new Vector3 (0.8f, 0.8f, 1f);
				gunpic.sprite = Resources.Load<Sprite> ("Guns/gun_ak47");
				chheader.text = chheader.text + "\nAK47 "+locale.langdata[2]+" " + changegunlvl;
				price = Mathf.RoundToInt (60 * gamelvl);
				break;
			case("MP5"):
				gunpic.rectTransform.localScale = new Vector3 (0.7f, 0.8f, 1f);
				gunpic.sprite = Resources.Load<Sprite> ("Guns/gun_hk_mp5_a2");
				chheader.text = chheader.text + "\nMP5 "+locale.langdata[2]+" " + changegunlvl;
				price = Mathf.RoundToInt (57 * gamelvl);
				break;
			case("M16"):
				gunpic.rectTransform.localScale = new Vector3 (1f, 0.8f, 1f);
				gunpic.sprite = Resources.Load<Sprite> ("Guns/gun_m16a2");
				chheader.text = chheader.text + "\nM16 "+locale.langdata[2]+" " + changegunlvl;
				price = Mathf.RoundToInt (60 * gamelvl);
				break;
			case("Makarov"):
				gunpic.rectTransform.localScale = new Vector3 (0.5f, 0.8f, 1f);
				gunpic.sprite = Resources.Load<Sprite> ("Guns/gun_makarov_pm");
				chheader.text = chheader.text + "\nMakarov "+locale.langdata[2]+" " + changegunlvl;
				price = Mathf.RoundToInt (30 * gamelvl);
				break;
			case("Glock"):
				gunpic.rectTransform.localScale = new Vector3 (0.5f, 0.8f, 1f);
				gunpic.sprite = Resources.Load<Sprite> ("Guns/gun_glock18");
				chheader.text = chheader.text + "\nGlock "+locale.langdata[2]+" " + changegunlvl;
				price = Mathf.RoundToInt (33 * gamelvl);
				break;
			case("DE"):
				gunpic.rectTransform.localScale = new Vector3 (0.5f, 0.8f, 1f);
				gunpic.sprite = Resources.Load<Sprite> ("Guns/gun_desert_eagle_50ae");
				chheader.text = chheader.text + "\nDE "+locale.langdata[2]+" " + changegunlvl;
				price = Mathf.RoundToInt (36 * gamelvl);
				break;
			case("Ingram"):
				gunpic.rectTransform.localScale = new Vector3 (0.6f, 0.9f, 1f);
				gunpic.sprite = Resources.Load<Sprite> ("Guns/gun_ingram_mac11");
				chheader.text = chheader.text + "\nIngram "+locale.langdata[2]+" " + changegunlvl;
				price = Mathf.RoundToInt (45 * gamelvl);
				break;
			case("Winchester"):
				gunpic.rectTransform.localScale = new Vector3 (1f, 0.7f, 1f);
				gunpic.sprite = Resources.Load<Sprite> ("Guns/gun_winchester_1300");
				chheader.text = chheader.text + "\nWinchester "+locale.langdata[2]+" " + changegunlvl;
				price = Mathf.RoundToInt (75 * gamelvl);
				break;
			case("Mossberg"):
				gunpic.rectTransform.localScale = new Vector3 (1f, 0.85f, 1f);
				gunpic.sprite = Resources.Load<Sprite> ("Guns/gun_mossberg_590");
				chheader.text = chheader.text + "\nMossberg "+locale.langdata[2]+" " + changegunlvl;
				price = Mathf.RoundToInt (75 * gamelvl);
				break;
			case("Ithaca"):
				gunpic.rectTransform.localScale = new Vector3 (1f, 1f, 1f);
				gunpic.sprite = Resources.Load<Sprite> ("Guns/gun_ithaca37");
				chheader.text = chheader.text + "\nIthaca "+locale.langdata[2]+" " + changegunlvl;
				price = Mathf.RoundToInt (75 * gamelvl);
				break;
			}
			// Bullets pay first and medicine covers the rest: price 240 with 100 bullets asks 100
			// bullets and 140 medicine. With exactly 240 bullets the else branch asks 240 bullets
			// and 0 medicine.
			if (int.Parse (mybulletstext.text) > price) {
				chbullets.text = (price).ToString ();
				chmeds.text = "0";
			} else {
				chbullets.text = mybulletstext.text;
				chmeds.text = (price - int.Parse (mybulletstext.text)).ToString ();
			}
			changeloaded = true;
		}
		changecanv.enabled = true;
		friendscanv.enabled = false;
	}
	/// <summary>
	/// Buys the offered gun only if both parts of the price are covered, saves the reduced stock,
	/// adds the gun to Raidguns and disables the trade button so it is bought at most once.
	/// </summary>
	public void ChangeYes(){
		click.Play (); 
		if (int.Parse (mybulletstext.text) >= int.Parse (chbullets.text) && int.Parse (mymedstext.text) >= int.Parse (chmeds.text)) {

			mybulletstext.text = (int.Parse (mybulletstext.text) - int.Parse (chbullets.text)).ToString ();
			mymedstext.text = (int.Parse (mymedstext.text) - int.Parse (chmeds.text)).ToString ();
			bytesToEncode = System.Text.Encoding.UTF8.GetBytes (mybulletstext.text);
			PlayerPrefs.SetString("bullets",System.Convert.ToBase64String(bytesToEncode));
			bytesToEncode = System.Text.Encoding.UTF8.GetBytes (mymedstext.text);
			PlayerPrefs.SetString("meds",System.Convert.ToBase64String(bytesToEncode));
			sql.NonQuery ("INSERT INTO Raidguns (Gun,Lvl,Owner) values ('" + changegun.Replace ("'", "''") + "', '" + changegunlvl.Replace ("'", "''") + "', '0')");
			changecanv.enabled = false;
			friendscanv.enabled = true;
			changebutton.enabled = false;
		} else {
			// Not enough stock: shows the localized warning in place of the fight panel; WarningOk
			// brings the fight panel back.
			warningtext.text = locale.langdata [3];
			warningcanv.enabled = true;
			friendscanv.enabled = false;
		}
	}
	/// <summary>
	/// Declining keeps the rolled offer, since changeloaded stays set and a later LoadChange
	/// reopens the same gun and price.
	/// </summary>
	public void ChangeNo(){
		click.Play ();
		changecanv.enabled = false;
		friendscanv.enabled = true;
	}
	public void WarningOk(){
		warningcanv.enabled = false;
		friendscanv.enabled = true;
	}
}
