/*
 * Watches a battle while checkon is set and ends it once through BattleScript.ShowResults: "win"
 * when no Enemy is left, "lose" when no Surv is left, "draw" when both ammo pools are empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleCheck : MonoBehaviour {
	public bool checkon;

	void Update() {
		if (!checkon) {
			return;
		}
		if (GameObject.FindGameObjectsWithTag("Enemy").Length == 0) {
			GetComponent<BattleScript>().ShowResults("win");
		} else if (GameObject.FindGameObjectsWithTag("Surv").Length == 0) {
			GetComponent<BattleScript>().ShowResults("lose");
		} else if (GameObject.Find("MyBulletsCount").GetComponent<Text>().text == "0" && GameObject.Find("EnemyBulletsCount").GetComponent<Text>().text == "0") {
			GetComponent<BattleScript>().ShowResults("draw");
		}
	}
}
