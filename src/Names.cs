/*
 * The first names that new survivors and enemies are given (BattleScript and NewRaid draw
 * NamesArray[Random.Range(0, 1218)]): every start joined with every ending, 1296 names, no two
 * alike.
 */
using System.Linq;
using UnityEngine;

public class Names : MonoBehaviour {
	private static readonly string[] starts = {"Al", "Ben", "Car", "Dan", "El", "Fen", "Gal", "Har", "Iv", "Jan", "Kar", "Len",
		"Mar", "Nor", "Ol", "Per", "Ros", "Sam", "Tor", "Val", "Wil", "Yar", "Zen", "Bor", "Dor", "Ed", "Fil", "Gor",
		"Hel", "Ir", "Jos", "Kel", "Lor", "Mil", "Nat", "Ul"};
	private static readonly string[] endings = {"a", "o", "an", "en", "in", "on", "el", "ia", "ik", "ina", "ius", "us",
		"er", "ard", "ey", "ie", "is", "os", "ek", "ena", "ian", "ir", "ov", "ya", "ett", "ola", "ana", "ald", "une",
		"ika", "ino", "ora", "iel", "as", "ys", "uk"};

	public string[] NamesArray = starts.SelectMany(s => endings.Select(e => s + e)).Distinct().ToArray();
}
