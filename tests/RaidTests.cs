// The raid map (scene 5): raiding a house, the fight against zombies, the results and going home.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RaidTests : Scenes {
	/// <summary>
	/// The raid state these tests read, such as kills, deaths, lost members and the raid medkit
	/// text, sits on the main camera's NewRaid component.
	/// </summary>
	static NewRaid Raid {
		get { return Camera<NewRaid>(); }
	}

	/// <summary>
	/// Unity removes destroyed objects at the end of the frame, so callers run the host briefly
	/// before they check what is left.
	/// </summary>
	static void KillAll(string tag) {
		foreach (GameObject go in GameObject.FindGameObjectsWithTag(tag)) {
			Object.Destroy(go);
		}
	}

	[Fact]
	public void RaidingAHouseBuildsTheFightAndSpendsRaidTime() {
		Host.Load(Host.Raid);
		string kind = GameObject.Find("house1").GetComponent<Image>().sprite.name;
		Host.Do("press house1");
		// Raiding a house lowers raid time from 3 to 2 and spawns 5 to 39 zombies. Each zombie
		// starts with 55 health in an unknown house and 75 in any other kind.
		Assert.Equal("2", Text("raidtimetext"));
		Assert.Equal(2, Tagged("Surv"));
		RaidMove[] zombies = GameObject.FindGameObjectsWithTag("Enemy").Select(z => z.GetComponent<RaidMove>()).ToArray();
		Assert.InRange(zombies.Length, 5, 39);
		Assert.All(zombies, z => Assert.Equal(kind.StartsWith("unknown") ? 55 : 75, z.zhealth));
		Assert.True(Camera<RoomCheck>().enabled && GameObject.Find("fightcamera").GetComponent<Camera>().enabled);
		// A raided house shows a red cross, and pressing it again is refused.
		Assert.Equal("redcross", GameObject.Find("house1").GetComponent<Image>().sprite.name);
		Assert.Equal("house1 is disabled\n", Host.Do("press house1"));
	}

	[Fact]
	public void WithNoRaidTimeLeftAHouseOnlyWarns() {
		Host.Load(Host.Raid);
		// With raid time at 0, pressing a house only shows the warning and spawns no zombies.
		Host.Do("set raidtimetext text 0");
		Host.Do("press house2");
		Assert.True(Shown("warningcanv"));
		Assert.Equal("You have no more time. Go home", Text("warningtext"));
		Assert.Equal(0, Tagged("Enemy"));
	}

	[Fact]
	public void TheFightRunsUntilRoomCheckEndsIt() {
		Host.Load(Host.Raid);
		Host.Do("press house1");
		// The fight gets at most 120 seconds of game time and must end with at least one kill or
		// one lost member.
		Assert.True(RunUntil(() => Shown("raidcomplete"), 120f));
		Assert.True(Raid.killed > 0 || Raid.deadsurvs.Count > 0);
		int recruits = Text("fpeople") == "People: ---" ? 0 : 1;
		// The members left are the starting two, minus the dead, plus one when the people find is
		// not empty.
		Assert.Equal((2 - Raid.deadsurvs.Count + recruits).ToString(), Value("SELECT COUNT(*) FROM Raidpeople"));
		Assert.Equal(Raid.killed.ToString(), Value("SELECT Value FROM Progress WHERE Name='Killed'"));
		Assert.Equal(Raid.dead.ToString(), Value("SELECT Value FROM Progress WHERE Name='Dead'"));
		Assert.False(Camera<RoomCheck>().enabled);
	}

	[Fact]
	public void AClearedRoomGrantsTheRolledFind() {
		Host.Load(Host.Raid);
		Host.Do("press house1");
		KillAll("Enemy");
		Host.Run(0.1f);
		Assert.True(Shown("raidcomplete"));
		// Clearing the room adds the rolled bullet find to the starting 300. A recruit goes into
		// both the table and the map tiles, and every Mebel object is removed.
		Assert.Equal(300 + int.Parse(Text("fbullets")), int.Parse(Text("bulletstext")));
		int recruits = Text("fpeople") == "People: ---" ? 0 : 1;
		Assert.Equal((2 + recruits).ToString(), Value("SELECT COUNT(*) FROM Raidpeople"));
		Assert.Equal(2 + recruits, Tagged("Raidtile"));
		Assert.Equal(0, Tagged("Mebel"));
	}

	[Fact]
	public void FleeingGrantsNothing() {
		Host.Load(Host.Raid);
		Host.Do("press house1");
		Host.Do("press RunAway");
		Assert.Equal(new[] {"0", "0", "People: ---", "Guns: ---"}, new[] {Text("fbullets"), Text("fwood"), Text("fpeople"), Text("fguns")});
		Assert.Equal("2", Value("SELECT COUNT(*) FROM Raidguns"));
		Assert.Equal(0, Tagged("Enemy"));
	}

	[Fact]
	public void LosingTheSquadEndsTheFightAndLosesTheGuns() {
		Host.Load(Host.Raid);
		Host.Do("press house1");
		// Medkits are set to zero before every member's health is zeroed. The whole squad and both
		// guns are lost, Dead becomes 2 and bullets drop to 0.
		Raid.raidmedstext.text = "0";
		foreach (GameObject surv in GameObject.FindGameObjectsWithTag("Surv")) {
			surv.GetComponent<RaidSurvScript>().shealth = 0;
		}
		Host.Run(0.1f);
		Assert.True(Shown("raidcomplete"));
		Assert.Equal("Guns: AK47 Lvl 1, Remington Lvl 2", Text("lguns"));
		Assert.Contains("Mike", Text("lpeople"));
		Assert.Equal(new[] {"0", "0", "2"}, new[] {Value("SELECT COUNT(*) FROM Raidpeople"), Value("SELECT COUNT(*) FROM Raidguns"), Value("SELECT Value FROM Progress WHERE Name='Dead'")});
		Assert.Equal("0", Text("bulletstext"));
	}

	[Fact]
	public void ABittenMemberSpendsMedkitsFirst() {
		Host.Load(Host.Raid);
		Host.Do("press house1");
		RaidSurvScript dana = GameObject.FindGameObjectsWithTag("Surv").Select(s => s.GetComponent<RaidSurvScript>()).Single(s => s.survname == "Dana");
		// One frame runs before the bite and one after. A bite of 100 costs one medkit, from 10 to
		// 9, and leaves Dana tagged as a member with 60 health.
		Host.Run(0.02f);
		dana.Bite(100);
		Host.Run(0.02f);
		Assert.Equal(new[] {"9", "Surv"}, new[] {Text("raidmedstext"), dana.gameObject.tag});
		Assert.Equal(60, dana.shealth);
	}

	[Fact]
	public void AZombieDiesAndIsCountedOnce() {
		Host.Load(Host.Raid);
		Host.Do("press house1");
		int zombies = Tagged("Enemy");
		RaidMove zombie = GameObject.FindGameObjectsWithTag("Enemy")[0].GetComponent<RaidMove>();
		zombie.zhealth = 0;
		Host.Run(0.02f);
		// Health pushed below zero on a later frame must not count the same zombie again, so kills
		// stay at 1 and enemies drop by exactly one.
		zombie.zhealth = -10;
		Host.Run(0.02f);
		Assert.Equal(1, Raid.killed);
		Assert.Equal(zombies - 1, Tagged("Enemy"));
	}

	[Fact]
	public void GoingHomeStoresTheFindAndOpensAnotherScene() {
		Host.Load(Host.Raid);
		Host.Do("press house1");
		KillAll("Enemy");
		Host.Run(0.1f);
		string food = Text("ffood"), bullets = Text("bulletstext");
		string said = Host.Do("press GoHome");
		// Going home may open scene 3 or scene 7. Either way the food find is added to the stored
		// 10, and the bullets pref equals the map text read before leaving.
		Assert.True(said == "scene 3\n" || said == "scene 7\n", said);
		Assert.Equal((10 + int.Parse(food)).ToString(), Value("SELECT Food FROM Resources"));
		Assert.Equal(bullets, Pref("bullets"));
	}
}
