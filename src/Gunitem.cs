/*
 * One row of the home screen's gun-swap list, filled by ChangeGun.LoadGuns: the row's gun, level
 * and owner ("---" for none), and the gun of the survivor the list is open for. Its button swaps
 * the two guns' owners in Guns and reloads the list for the survivor's new gun.
 */
using UnityEngine;
using UnityEngine.UI;

public class Gunitem : MonoBehaviour {
	public Text gunname;
	public Text gunlvl;
	public Text gunowner;
	public Text btext;
	public Button cgbutton;
	public string mygunname;
	public string mygunlvl;
	public string mygunowner;

	void Awake () {
		cgbutton.onClick.AddListener(Swap);
	}

	public void Swap () {
		GameObject camera = GameObject.Find("Main Camera");
		camera.GetComponent<InGameUI>().click.Play();
		SQL sql = camera.GetComponent<SQL>();
		string owner = gunowner.text == "---" ? "0" : gunowner.text;
		string mine = sql.Query("SELECT rowid FROM Guns WHERE Owner=@p0 AND Gun=@p1 AND Lvl=@p2", 1, mygunowner, mygunname, mygunlvl)[0];
		string theirs = sql.Query("SELECT rowid FROM Guns WHERE Owner=@p0 AND Gun=@p1 AND Lvl=@p2", 1, owner, gunname.text, gunlvl.text)[0];
		sql.NonQuery("UPDATE Guns SET Owner=@p0 WHERE rowid=@p1", mygunowner, theirs);
		sql.NonQuery("UPDATE Guns SET Owner=@p0 WHERE rowid=@p1", owner, mine);
		ChangeGun changegun = camera.GetComponent<ChangeGun>();
		changegun.survgun = gunname.text;
		changegun.survgunlvl = gunlvl.text;
		changegun.ClearGuns();
		changegun.LoadGuns();
	}
}
