/*
 * A raid zombie: it walks toward the nearest squad member and bites it once a second when close.
 * Squad bullets (tag Bullet) take their MoveTrail damage off zhealth; at zero or below the zombie
 * is counted once in the raid's killed counter and removed.
 */
using UnityEngine;

public class RaidMove : MonoBehaviour {
	public int zhealth = 100;
	public float speed = 20f;
	public float reach = 6f;
	public int bite = 10;
	public GameObject BloodParticles;

	private float timeToBite;
	private bool dead;

	void Update () {
		if (zhealth <= 0) {
			if (!dead) {
				dead = true;
				gameObject.tag = "ZombieDead";
				GameObject.Find("Main Camera").GetComponent<NewRaid>().killed++;
				Destroy(gameObject);
			}
			return;
		}
		GameObject target = null;
		foreach (GameObject surv in GameObject.FindGameObjectsWithTag("Surv")) {
			if (target == null || Mathf.Abs(surv.transform.position.x - transform.position.x) < Mathf.Abs(target.transform.position.x - transform.position.x)) {
				target = surv;
			}
		}
		if (target == null) {
			return;
		}
		float dx = target.transform.position.x - transform.position.x;
		if (Mathf.Abs(dx) > reach) {
			transform.Translate(new Vector3(Mathf.Sign(dx) * speed * Time.deltaTime, 0, 0), Space.World);
		} else if (Time.time > timeToBite) {
			timeToBite = Time.time + 1f;
			target.GetComponent<RaidSurvScript>().Bite(bite);
		}
	}

	void OnCollisionEnter2D(Collision2D other) {
		if (other.gameObject.tag == "Bullet" & !dead) {
			Instantiate(BloodParticles, transform.position, BloodParticles.transform.rotation);
			zhealth = zhealth - other.gameObject.GetComponent<MoveTrail>().damage;
			Destroy(other.gameObject);
		}
	}
}
