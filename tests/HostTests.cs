// The start and the store: each scene opens from a new save, LoadScene
// moves between scenes, and the store reads what the scripts expect.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HostTests : Scenes {
	[Fact]
	public void BattleOpensWithTheSquadTheStockAndOnePanel() {
		// Loading the battle reports scene 7. A new save has two squad members, two to five
		// enemies, 300 bullets and 10 medkits.
		Assert.Equal("scene 7\n", Host.Load(Host.Battle));
		Assert.Equal(2, Tagged("Surv"));
		Assert.InRange(Tagged("Enemy"), 2, 5);
		Assert.Equal("300", Text("MyBulletsCount"));
		Assert.Equal("10", Text("mymedstext"));
		// Exactly one of the two side panels is enabled. A time scale of zero means the battle
		// opens with game time stopped.
		Assert.NotEqual(Shown("friendscanv"), Shown("enemiescanv"));
		Assert.Equal(0f, Time.timeScale);
	}

	[Fact]
	public void RaidMapOpensWithLabelsStockSquadAndSevenHouses() {
		Host.Load(Host.Raid);
		Assert.Equal("Go Home", Text("homebutton"));
		// A new save opens the raid with 3 raid time, 300 bullets and 10 medkits. The two members
		// appear as tiles in the order Mike, Dana.
		Assert.Equal(new[] {"3", "300", "10"}, new[] {Text("raidtimetext"), Text("bulletstext"), Text("medstext")});
		Assert.Equal(new[] {"Mike", "Dana"}, GameObject.FindGameObjectsWithTag("Raidtile").Select(t => t.GetComponent<SurvsMenu>().survname.text));
		Assert.StartsWith("city", GameObject.Find("mapimage").GetComponent<Image>().sprite.name);
		for (int i = 1; i <= 7; i++) {
			// Each of the seven house sprites is named by one of three kinds followed by one
			// letter from g, y or r.
			Assert.Matches("^(unknown|guns|people)[gyr]$", GameObject.Find("house" + i).GetComponent<Image>().sprite.name);
		}
		Assert.True(Camera<Camera>().enabled);
		Assert.False(GameObject.Find("fightcamera").GetComponent<Camera>().enabled);
	}

	[Fact]
	public void HomeOpensWithTheBlockInItsHealthState() {
		Host.Load(Host.Home);
		Assert.Equal("Defend/dwood1", GameObject.Find("block1").GetComponent<SpriteRenderer>().sprite.name);
		Assert.True(Shown("cgcanvas"));
	}

	[Fact]
	public void LoadSceneMovesToTheNextSceneAndTheSaveIsKept() {
		Host.Load(Host.Battle);
		// The changed count must survive a move to scene 3 and a host reopened on the save path,
		// so leaving the battle stores its state.
		Host.Do("set MyBulletsCount text 123");
		Assert.Equal("scene 3\n", Host.Do("press GoHome"));
		Assert.Equal(Host.Home, Host.Scene);
		Host.Open(Application.persistentDataPath);
		Host.Load(Host.Battle);
		Assert.Equal("123", Text("MyBulletsCount"));
		Assert.StartsWith("unknown command", Host.Do("jump"));
		Assert.StartsWith("no button", Host.Do("press Nothing"));
	}

	[Fact]
	public void StoreReadsRowsAsTheScriptsDo() {
		Assert.Equal(new[] {"Killed", "0"}, Sql.Query("SELECT * from Progress WHERE Name='Killed'", 2));
		string[] names = Sql.MassQuery("SELECT Name from Raidpeople", 100);
		Assert.Equal(new[] {"Mike", "Dana"}, names.TakeWhile(n => n != null));
		Assert.All(names.Skip(2), n => Assert.Null(n));
		// The second argument sets the column count, so a query with no match comes back as that
		// many nulls.
		Assert.Equal(new string[2], Sql.Query("SELECT * from Progress WHERE Name='None'", 2));
		Assert.Equal("EN", Sql.Request("Settings", "Lang"));
		Sql.NonQuery("INSERT INTO People (Name) VALUES (@p0)", "O'Neil");
		Assert.Equal("1", Sql.Query("SELECT COUNT(*) FROM People WHERE Name=@p0", 1, "O'Neil")[0]);
		// Prefs are stored as base64 text. Decoded, a new save holds raid time 3, 300 bullets, 10
		// meds, 2 beds and day 1.
		Assert.Equal(new[] {3, 300, 10, 2, 1}, new[] {"raidtime", "bullets", "meds", "beds", "day"}.Select(k => int.Parse(Pref(k))));
	}
}
