// Stand-in for the Google Analytics plug-in: the service is not rebuilt; LogScreen writes the
// screen name to the output.
using System;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour {
	public void LogScreen(string title) { Console.WriteLine("analytics: screen " + title); }
}
