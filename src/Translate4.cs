/*
 * The battle scene's labels that BattleScript reads by index: [0] people, [1] guns, [2] the level
 * abbreviation, [3] the warning ChangeYes shows. Settings.Lang "RU" picks Russian, anything else
 * English.
 */
using UnityEngine;

public class Translate4 : MonoBehaviour {
	public string[] langdata;

	void Awake() {
		if (GetComponent<SQL>().Request("Settings", "Lang") == "RU") {
			langdata = new string[] {"Люди", "Оружие", "Ур.", "Не хватает патронов и лекарств"};
		} else {
			langdata = new string[] {"People", "Guns", "Lvl", "Not enough bullets and meds"};
		}
	}
}
