/*
 * The home scene's labels that BuildMenu and ChangeGun read by index: 26 to 29 the four buildings,
 * in the order of the Buildings columns, 34 the build button, 88 the gun-swap title, 89 the swap
 * button, 90 the gun-swap hint. Settings.Lang "RU" picks Russian, anything else English.
 */
using UnityEngine;

public class Translate3 : MonoBehaviour {
	public string[] langdata = new string[91];

	void Awake() {
		bool ru = GetComponent<SQL>().Request("Settings", "Lang") == "RU";
		langdata[26] = ru ? "Спальни" : "Bedrooms";
		langdata[27] = ru ? "Кухня" : "Kitchen";
		langdata[28] = ru ? "Мастерская" : "Workshop";
		langdata[29] = ru ? "Склад" : "Storage";
		langdata[34] = ru ? "Строить" : "Build";
		langdata[88] = ru ? "Обмен оружия" : "Change gun";
		langdata[89] = ru ? "Обменять" : "Swap";
		langdata[90] = ru ? "Выберите оружие для обмена" : "Choose a gun to swap for";
	}
}
