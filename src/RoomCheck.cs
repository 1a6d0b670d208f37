/*
 * Watches a raid fight while checkon is set and ends it once through NewRaid.RunAway: when no
 * Enemy zombie is left (room cleared) or no Surv member is left (squad lost).
 */
using UnityEngine;

public class RoomCheck : MonoBehaviour {
	public bool checkon;

	void Update() {
		if (checkon && (GameObject.FindGameObjectsWithTag("Enemy").Length == 0 || GameObject.FindGameObjectsWithTag("Surv").Length == 0)) {
			GetComponent<NewRaid>().RunAway();
		}
	}
}
