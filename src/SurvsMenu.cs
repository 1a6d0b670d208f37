/*
 * One tile of the raid map's squad list, filled by NewRaid.LoadList.
 */
using UnityEngine;
using UnityEngine.UI;

public class SurvsMenu : MonoBehaviour {
	public Text survname;
	public Text gunlvl;
	public Text gun;
	public Image headicon;
}
