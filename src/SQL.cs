/*
 * The game's store: every scene reads and writes its state through this component on the Main
 * Camera, over the SQLite database in the save folder. Each call opens the database itself, so it
 * works from any component's Awake, before its own. Values read come back as text; new SQL passes
 * its values as parameters @p0, @p1, ... after the statement.
 */
using System.Globalization;
using System.IO;
using Microsoft.Data.Sqlite;
using UnityEngine;

public class SQL : MonoBehaviour {

	public static string DatabasePath {
		get { return Path.Combine(Application.persistentDataPath, "game.db"); }
	}

	/// <summary>
	/// The first row's first n columns; a missing row or column stays null.
	/// </summary>
	public string[] Query(string sql, int n, params object[] args) {
		string[] result = new string[n];
		using (SqliteConnection db = Open())
		using (SqliteDataReader reader = Command(db, sql, args).ExecuteReader()) {
			if (reader.Read()) {
				for (int i = 0; i < n && i < reader.FieldCount; i++) {
					result[i] = Value(reader, i);
				}
			}
		}
		return result;
	}

	/// <summary>
	/// The first column of up to n rows; the rest of the array stays null.
	/// </summary>
	public string[] MassQuery(string sql, int n, params object[] args) {
		string[] result = new string[n];
		using (SqliteConnection db = Open())
		using (SqliteDataReader reader = Command(db, sql, args).ExecuteReader()) {
			for (int i = 0; i < n && reader.Read(); i++) {
				result[i] = Value(reader, 0);
			}
		}
		return result;
	}

	public void NonQuery(string sql, params object[] args) {
		using (SqliteConnection db = Open()) {
			Command(db, sql, args).ExecuteNonQuery();
		}
	}

	/// <summary>
	/// The first row's value of one column, as for Settings.Lang or Player.Name.
	/// </summary>
	public string Request(string table, string column) {
		return Query("SELECT " + column + " FROM " + table, 1)[0];
	}

	private static SqliteConnection Open() {
		SqliteConnection db = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = DatabasePath }.ToString());
		db.Open();
		return db;
	}

	private static SqliteCommand Command(SqliteConnection db, string sql, object[] args) {
		SqliteCommand command = db.CreateCommand();
		command.CommandText = sql;
		for (int i = 0; i < args.Length; i++) {
			command.Parameters.AddWithValue("@p" + i, args[i] ?? System.DBNull.Value);
		}
		return command;
	}

	private static string Value(SqliteDataReader reader, int i) {
		return reader.IsDBNull(i) ? null : System.Convert.ToString(reader.GetValue(i), CultureInfo.InvariantCulture);
	}
}
