// Shared by the tests: each test opens a fresh save folder and plays scenes through the host.
using System;
using System.IO;
using System.Text;
using Microsoft.Data.Sqlite;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Scenes : IDisposable {
	readonly string folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid());

	protected Scenes() {
		Host.Open(folder);
	}

	public void Dispose() {
		SqliteConnection.ClearAllPools();
		Directory.Delete(folder, true);
	}

	protected static T Camera<T>() {
		return GameObject.Find("Main Camera").GetComponent<T>();
	}

	protected static SQL Sql {
		get { return new SQL(); }
	}

	protected static string Value(string sql) {
		return Sql.Query(sql, 1)[0];
	}

	protected static string Text(string name) {
		return GameObject.Find(name).GetComponent<Text>().text;
	}

	protected static bool Shown(string canvas) {
		return GameObject.Find(canvas).GetComponent<Canvas>().enabled;
	}

	protected static int Tagged(string tag) {
		return GameObject.FindGameObjectsWithTag(tag).Length;
	}

	protected static string Pref(string key) {
		return Encoding.UTF8.GetString(Convert.FromBase64String(PlayerPrefs.GetString(key)));
	}

	/// <summary>Runs frames until the condition holds, for at most that many seconds.</summary>
	protected static bool RunUntil(Func<bool> done, float seconds) {
		for (float t = 0f; t < seconds && !done(); t += Host.FrameStep) {
			Host.Run(Host.FrameStep);
		}
		return done();
	}
}
