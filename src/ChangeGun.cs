/*
 * Builds the gun-swap list for the survivor named survname. LoadGuns sizes the scrolling content
 * from the Guns row count, then runs three separate queries for owner, gun and level and creates
 * one gunitem row per result. Each row also carries the current survivor's gun, level and owner as
 * the side being swapped. The player sees guns not owned by 'Player', and other survivors see guns
 * not owned by themselves. ClearGuns destroys rows tagged Gunitem and resets the content width;
 * CloseGuns also hides the canvas.
 */
using UnityEngine;
using UnityEngine.UI;


public class ChangeGun : MonoBehaviour {
	public string survname;
	public string survgun;
	public string survgunlvl;


	public GameObject gunitem;
	public GameObject tempgunitem;
	public SQL sql;

	public RectTransform content;
	public Canvas cgcanvas;

	public Translate3 locale;
	private string[] langdata;

	public Text cgtitle;
	public Text cginfo;

	private string[] names;
	private string[] guns;
	private string[] lvls;

	private string playername;
	private int rowscount;

	private GameObject[] gunitems;

	public void LoadGuns() {
		playername = sql.Request ("Player", "Name");

		//Text locales
		langdata = null;
		langdata = locale.langdata;	

		cgtitle.text = langdata[88];
		cginfo.text = langdata[90];


		content.offsetMax = new Vector2(0f, 0f);
		// The content is widened by 40.8 for each row beyond five. With 8 rows, rowscount is 7 and
		// offsetMin.x is -81.6.
		rowscount = int.Parse(sql.Query ("SELECT COUNT(*) FROM Guns", 1) [0]) - 1;
		if (rowscount > 5) {
			content.offsetMin = new Vector2(-40.8f * (rowscount - 5), 0f);
		}


			// The three queries must return rows in the same order so that index i matches owner,
			// gun and level; each is capped at 100.
			if (survname == playername) {
				names = null;
				names = sql.MassQuery ("SELECT Owner from Guns WHERE Owner!='Player'", 100);
				guns = null;
				guns = sql.MassQuery ("SELECT Gun from Guns WHERE Owner!='Player'", 100);
				lvls = null;
				lvls = sql.MassQuery ("SELECT Lvl from Guns WHERE Owner!='Player'", 100);
				for (int i = 0; i < names.Length; i++) {
					// A null owner ends the filled part of the results.
					if (names [i] == null) {
						break;
					}
					tempgunitem = Instantiate (gunitem, gunitem.transform.position, gunitem.transform.rotation);
					tempgunitem.GetComponent< Gunitem > ().gunname.text = guns [i];
					tempgunitem.GetComponent< Gunitem > ().gunlvl.text = lvls [i];
					// Owner "0" means unowned, as set when a survivor dies.
					if (names [i] == "0") {
						tempgunitem.GetComponent< Gunitem > ().gunowner.text = "---";
					} else {
						tempgunitem.GetComponent< Gunitem > ().gunowner.text = names [i];
					}
					tempgunitem.GetComponent< Gunitem > ().mygunname = survgun;
					tempgunitem.GetComponent< Gunitem > ().mygunlvl = survgunlvl;
					tempgunitem.GetComponent< Gunitem > ().mygunowner = "Player";
					tempgunitem.GetComponent< Gunitem > ().btext.text = langdata[89];

					// On the player's list, only Dragunov, M21 and Remington rows get an active
					// swap button.
					if (guns[i] == "Dragunov" | guns[i] == "M21" | guns[i] == "Remington" ) {
						tempgunitem.GetComponent< Gunitem > ().cgbutton.enabled = true;
					} else {
						tempgunitem.GetComponent< Gunitem > ().cgbutton.enabled = false;
					}

					tempgunitem.transform.SetParent (content);
					tempgunitem.transform.localScale = new Vector3 (1f, 1f, 1f);
					// Rows are laid out leftwards from the prefab origin, 32 units apart.
					tempgunitem.transform.localPosition = new Vector3 (-32f * i, 0f, 0f);
				}
			} else {
				names = null;
				names = sql.MassQuery ("SELECT Owner from Guns WHERE Owner!='" + Escape(survname) + "'", 100);
				guns = null;
				guns = sql.MassQuery ("SELECT Gun from Guns WHERE Owner!='" + Escape(survname) + "'", 100);
				lvls = null;
				lvls = sql.MassQuery ("SELECT Lvl from Guns WHERE Owner!='" + Escape(survname) + "'", 100);
				for (int i = 0; i < names.Length; i++) {
					if (names [i] == null) {
						break;
					}
					tempgunitem = Instantiate (gunitem, gunitem.transform.position, gunitem.transform.rotation);
					tempgunitem.GetComponent< Gunitem > ().gunname.text = guns [i];
					tempgunitem.GetComponent< Gunitem > ().gunlvl.text = lvls [i];
					if (names [i] == "0") {
						tempgunitem.GetComponent< Gunitem > ().gunowner.text = "---";
					} else {
						tempgunitem.GetComponent< Gunitem > ().gunowner.text = names [i];
					}
					tempgunitem.GetComponent< Gunitem > ().mygunname = survgun;
					tempgunitem.GetComponent< Gunitem > ().mygunlvl = survgunlvl;
					tempgunitem.GetComponent< Gunitem > ().mygunowner = survname;
					tempgunitem.GetComponent< Gunitem > ().btext.text = langdata[89];

					// For a survivor, the button is set only on rows owned by Player, based on the
					// survivor's own gun; other rows keep the prefab's button state.
					if (names[i] == "Player") {
						if (survgun == "Dragunov" | survgun == "M21" | survgun == "Remington" ) {
							tempgunitem.GetComponent< Gunitem > ().cgbutton.enabled = true;
						} else {
							tempgunitem.GetComponent< Gunitem > ().cgbutton.enabled = false;
						}
					}

					tempgunitem.transform.SetParent (content);
					tempgunitem.transform.localScale = new Vector3 (1f, 1f, 1f);
					tempgunitem.transform.localPosition = new Vector3 (-32f * i, 0f, 0f);

				}
			}
	}

	private static string Escape(string value) {
		return value == null ? null : value.Replace("'", "''");
	}

	public void ClearGuns() {
		gunitems = GameObject.FindGameObjectsWithTag ("Gunitem");
		for (int i = 0; i < gunitems.Length; i++) {
			Destroy(gunitems[i]);
		}
		// Only offsetMin is reset here, because LoadGuns resets offsetMax itself.
		content.offsetMin = new Vector2(0f, 0f);
	}

	public void CloseGuns() {
		GameObject.Find("Main Camera").GetComponent<InGameUI>().click.Play();
		ClearGuns();
		cgcanvas.enabled = false;
	}


}
