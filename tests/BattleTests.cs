// The battle (scene 7): paying, going home, the fight and its endings, medkits, and the trade.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the battle scene through the host's commands, reads its labels and saved values back, and
/// checks them against the tables. Each test loads the battle fresh, often starts the fight, then
/// forces a state by setting health, pools or medkit counts before running frames. Battle reads the
/// BattleScript on the camera, whose fields (deadsurvs, foundguns, EMossberg, the medkit labels)
/// the tests both check and change.
/// </summary>
public class BattleTests : Scenes {
	static BattleScript Battle {
		get { return Camera<BattleScript>(); }
	}

	[Fact]
	public void PayingMovesTheDemandToTheEnemyAndSavesTheRest() {
		Host.Load(Host.Battle);
		// The demand is read from the enemies panel, so when loading did not open it, the panel is
		// filled by calling LoadEnemiesStatus directly.
		if (!Shown("enemiescanv")) {
			Battle.LoadEnemiesStatus();
		}
		int bullets = int.Parse(Text("requestbullets")), meds = int.Parse(Text("requestmeds"));
		Assert.InRange(bullets, 150, 299);
		// Paying ends the battle: the host reports a switch to scene 3, the home scene.
		Assert.Equal("scene 3\n", Host.Do("press Pay"));
		// With 300 bullets in stock and a demand of 200, the saved bullets come out as 100;
		// medkits work the same way from 10.
		Assert.Equal((300 - bullets).ToString(), Pref("bullets"));
		Assert.Equal((10 - meds).ToString(), Pref("meds"));
	}

	[Fact]
	public void GoingHomeSavesTheStockOrResetsItWhenTheSquadIsGone() {
		Host.Load(Host.Battle);
		Host.Do("set mymedstext text 7");
		Host.Do("press GoHome");
		Assert.Equal("7", Pref("meds"));
		// With no squad rows left, going home zeroes both stock values instead of saving the
		// labels.
		Sql.NonQuery("DELETE FROM Raidpeople");
		Host.Load(Host.Battle);
		Host.Do("press GoHome");
		Assert.Equal(new[] {"0", "0"}, new[] {Pref("bullets"), Pref("meds")});
	}

	[Fact]
	public void TheFightEndsWithAResultThatTheTablesAgreeWith() {
		Host.Load(Host.Battle);
		Host.Do("press StartFight");
		// Runs at most 60 seconds of frames and fails if the results panel never opens.
		Assert.True(RunUntil(() => Shown("resultscanv"), 60f));
		Assert.Equal(Battle.deadsurvs.Count.ToString(), Value("SELECT Value FROM Progress WHERE Name='Dead'"));
		Assert.Equal(Battle.foundguns.Count.ToString(), Value("SELECT Value FROM Progress WHERE Name='Killed'"));
		// The squad starts with two members, so the rows left are two minus the dead.
		Assert.Equal((2 - Battle.deadsurvs.Count).ToString(), Value("SELECT COUNT(*) FROM Raidpeople"));
		Assert.False(Camera<BattleCheck>().enabled);
	}

	[Fact]
	public void KillingEveryEnemyWinsTheirStockAndGuns() {
		Host.Load(Host.Battle);
		Host.Do("press StartFight");
		int enemies = Tagged("Enemy"), loot = int.Parse(Text("EnemyBulletsCount"));
		// The enemies' medkit count is zeroed so fallen enemies stay down, as the squad does with
		// its count at zero in the medkit test.
		Battle.enemymedstext.text = "0";
		foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy")) {
			enemy.GetComponent<EnemySurvScript>().shealth = 0;
		}
		Host.Run(0.1f);
		Assert.True(Shown("resultscanv"));
		Assert.Equal(loot.ToString(), Text("fbullets"));
		Assert.Equal((300 + loot).ToString(), Pref("bullets"));
		// Each killed enemy adds one gun to the two the squad already carries.
		Assert.Equal((2 + enemies).ToString(), Value("SELECT COUNT(*) FROM Raidguns"));
		Assert.Equal(enemies.ToString(), Value("SELECT Value FROM Progress WHERE Name='Killed'"));
		Assert.StartsWith("Guns: " + Battle.foundguns[0] + " Lvl ", Text("fguns"));
	}

	[Fact]
	public void LosingTheSquadLosesTheStockAndTheCarriedGuns() {
		Host.Load(Host.Battle);
		Host.Do("press StartFight");
		// With no medkits the zeroed health cannot be healed, so the whole squad falls in the next
		// frames.
		Battle.mymedstext.text = "0";
		foreach (GameObject surv in GameObject.FindGameObjectsWithTag("Surv")) {
			surv.GetComponent<BattleSurvScript>().shealth = 0;
		}
		Host.Run(0.1f);
		Assert.True(Shown("resultscanv"));
		Assert.Equal("Guns AK47 Lvl 1, Remington Lvl 2", Text("lguns"));
		// Losing the squad clears both raid tables and records both members as dead.
		Assert.Equal(new[] {"0", "0", "2"}, new[] {Value("SELECT COUNT(*) FROM Raidpeople"), Value("SELECT COUNT(*) FROM Raidguns"), Value("SELECT Value FROM Progress WHERE Name='Dead'")});
		Assert.Equal("0", Pref("bullets"));
	}

	[Fact]
	public void EmptyAmmoPoolsOnBothSidesEndTheFightInADraw() {
		Host.Load(Host.Battle);
		Host.Do("press StartFight");
		Host.Do("set MyBulletsCount text 0");
		Host.Do("set EnemyBulletsCount text 0");
		Host.Run(0.1f);
		Assert.True(Shown("resultscanv"));
		Assert.Equal(new[] {"300", "0"}, new[] {Text("lbullets"), Text("fbullets")});
		// The results stop the game clock by setting timeScale to 0.
		Assert.Equal(0f, Time.timeScale);
	}

	/// <summary>Keeps every fighter alive, so that only the guns and their pools change.</summary>
	static void NoOneFalls() {
		foreach (GameObject surv in GameObject.FindGameObjectsWithTag("Surv")) {
			surv.GetComponent<BattleSurvScript>().shealth = 1000000;
		}
		foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy")) {
			enemy.GetComponent<EnemySurvScript>().shealth = 1000000;
		}
	}

	[Fact]
	public void AWinchesterReloadsAQuarterOfAShortPool() {
		// One member with a Winchester makes every bullet trail come from that gun.
		Sql.NonQuery("DELETE FROM Raidpeople WHERE Name='Dana'; UPDATE Raidpeople SET Gun='Winchester' WHERE Name='Mike'");
		Host.Load(Host.Battle);
		Host.Do("press StartFight");
		NoOneFalls();
		// The enemy pool is made huge so only the squad's pool runs out.
		Host.Do("set EnemyBulletsCount text 1000000");
		Host.Do("set MyBulletsCount text 19");
		var trails = new HashSet<GameObject>();
		for (float t = 0f; t < 15f; t += Host.FrameStep) {
			Host.Run(Host.FrameStep);
			// The set collects each trail object once, though it stays alive over several frames.
			trails.UnionWith(GameObject.FindGameObjectsWithTag("Bullet"));
		}
		// Five shots of eight pellets from the first clip, then 19 / 4 = 4 from the pool.
		Assert.Equal(9 * 8, trails.Count);
		Assert.Equal("0", Text("MyBulletsCount"));
	}

	[Fact]
	public void AnEmptyMossbergReloadsOnceWhenThePoolHasRoundsAgain() {
		Host.Load(Host.Battle);
		Host.Do("press StartFight");
		foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy")) {
			// The regular enemies are removed so the one cloned Mossberg is the only enemy drawing
			// on the pool.
			Object.Destroy(enemy);
		}
		Battle.EMossberg.GetComponent<EnemyMossberg>().lvl = 1;
		Object.Instantiate(Battle.EMossberg, new Vector3(-100f, -130f, 5f), Battle.EMossberg.transform.rotation);
		Host.Run(Host.FrameStep);
		NoOneFalls();
		Host.Do("set EnemyBulletsCount text 0");
		// Twelve seconds on an empty pool let the clip run dry before rounds come back.
		Host.Run(12f);
		Host.Do("set EnemyBulletsCount text 100");
		Host.Run(1.5f);
		// A single reload took 36 of the 100 rounds; a second reload would have left fewer.
		Assert.Equal("64", Text("EnemyBulletsCount"));
	}

	[Fact]
	public void MedkitsReviveAFallenMemberUntilThereAreNoneLeft() {
		Host.Load(Host.Battle);
		Host.Run(0.1f);
		BattleSurvScript mike = GameObject.FindGameObjectsWithTag("Surv").Select(s => s.GetComponent<BattleSurvScript>()).Single(s => s.survname == "Mike");
		// Health below zero with medkits left uses one kit and brings the member back at 30
		// health, keeping the Surv tag.
		mike.shealth = -50;
		Host.Run(0.1f);
		Assert.Equal(new[] {"8", "Surv"}, new[] {Text("mymedstext"), mike.gameObject.tag});
		Assert.Equal(30, mike.shealth);
		Battle.mymedstext.text = "0";
		// With no kits left the member falls: tagged SurvDead, its gun script disabled, its row
		// deleted and its gun left without that owner.
		mike.shealth = -1;
		Host.Run(0.1f);
		Assert.Equal("SurvDead", mike.gameObject.tag);
		Assert.False(mike.GetComponent<BattleAK47>().enabled);
		Assert.Equal(new[] {"0", "0", "1"}, new[] {Value("SELECT COUNT(*) FROM Raidpeople WHERE Name='Mike'"), Value("SELECT Owner FROM Raidguns WHERE Gun='AK47'"), Value("SELECT Value FROM Progress WHERE Name='Dead'")});
	}

	[Fact]
	public void TradingBuysTheOfferedGunOnce() {
		Host.Load(Host.Battle);
		Host.Do("press LoadChange");
		Assert.True(Shown("changecanv"));
		Assert.EndsWith(" Lvl 1", Text("chheader"));
		int price = int.Parse(Text("chbullets"));
		// The offer is a level 1 gun at 30 to 75 bullets.
		Assert.InRange(price, 30, 75);
		Host.Do("press ChangeYes");
		Assert.Equal((300 - price).ToString(), Pref("bullets"));
		// The two carried guns plus the bought one.
		Assert.Equal("3", Value("SELECT COUNT(*) FROM Raidguns WHERE Owner='0' OR Owner IN ('Mike', 'Dana')"));
		Assert.True(Shown("friendscanv"));
		// After one purchase the trade button is disabled, so it cannot be bought twice.
		Assert.Equal("LoadChange is disabled\n", Host.Do("press LoadChange"));
	}

	[Fact]
	public void TradingWithoutTheStockWarnsInTheSavesLanguage() {
		// The warning text comes from Translate4, so switching the saved language to RU gives the
		// Russian line.
		Sql.NonQuery("UPDATE Settings SET Lang='RU'");
		Host.Load(Host.Battle);
		// An empty bullet pool makes the purchase fail.
		Host.Do("set MyBulletsCount text 0");
		Host.Do("press LoadChange");
		Host.Do("press ChangeNo");
		Assert.True(Shown("friendscanv") && !Shown("changecanv"));
		Host.Do("press LoadChange");
		Host.Do("press ChangeYes");
		Assert.True(Shown("warningcanv"));
		Assert.Equal("Не хватает патронов и лекарств", Text("warningtext"));
		// The failed trade adds no gun.
		Assert.Equal("2", Value("SELECT COUNT(*) FROM Raidguns"));
		Host.Do("press WarningOk");
		Assert.True(Shown("friendscanv") && !Shown("warningcanv"));
	}
}
