/*
 * Shows a defence block's damage by swapping the three sprites among three states. The thresholds
 * are 200 and 400 times a material factor: 1 for Wood, 2 for Stone and 3 for Iron. At zero health,
 * the block's saved Defend health is set to 0 and the object is destroyed.
 */
using UnityEngine;


public class BlockScript : MonoBehaviour {

	public string type;
	private int koeff;



	public int curhealth = 600;
	private int lasthealth;

	public SpriteRenderer block1;
	public SpriteRenderer block2;
	public SpriteRenderer block3;
 
  	// Use this for initialization
  	void Start () {
	  	lasthealth = curhealth;

		switch(type)
		{
		case "Wood":
			koeff = 1;
			break;
		case "Stone":
			koeff = 2;
			break;
		case "Iron":
			koeff = 3;
			break;
	 	}

	 	// For Stone (koeff 2), 600 / 400 = 1 gives state 2, 800 gives state 1 and 300 gives state
	 	// 3.
	 	if (curhealth / (200 * koeff) < 1) {
	 		BlockState(type, 3);
	 	} else if (curhealth / (200 * koeff) < 2) {
	 		BlockState(type, 2);
	 	} else {
	 		BlockState(type, 1);
	 	}
  	}
   
  	// Update is called once per frame
  	void Update () {
	  	if (curhealth <= 0) {
	  		GameObject.Find("Main Camera").GetComponent<SQL>().NonQuery("UPDATE Defend SET Health='0' WHERE Name='Block'");
	  		Destroy(this.gameObject);
	  	}	else if (curhealth < lasthealth & lasthealth >= 400 * koeff & curhealth < 400 * koeff) {
	  		lasthealth = curhealth;
	  		BlockState(type, curhealth < 200 * koeff ? 3 : 2);
	  	} else if (curhealth < lasthealth & lasthealth >= 200 * koeff & curhealth < 200 * koeff) {
	  		lasthealth = curhealth;
	  		BlockState(type, 3);
	  	}

  	}

  	/// <summary>
  	/// The path is built from the lowercased type and the state; Iron in state 2 loads
  	/// "Defend/diron2".
  	/// </summary>
  	private void BlockState(string type, int state) {
  		block1.sprite = Resources.Load<Sprite>("Defend/d" + type.ToLower() + state);
		block2.sprite = Resources.Load<Sprite>("Defend/d" + type.ToLower() + state);
		block3.sprite = Resources.Load<Sprite>("Defend/d" + type.ToLower() + state);
  	}

}
