/*
 * The home screen's shared UI sound, on the Main Camera.
 */
using UnityEngine;

public class InGameUI : MonoBehaviour {
	public AudioSource click;
}
