// Home (scene 3): the build menu, the gun swap and the defence block.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Drives the home scene's menus and its defence block through the host and checks labels, button
/// states, sprites and the Guns and Defend tables. The gun swap reads whose gun is swapped from
/// fields set on the main camera, and Rows collects the list entries the swap menu builds as tagged
/// objects. Block health is set directly and one short frame lets the block update its sprites.
/// </summary>
public class HomeTests : Scenes {
	static Gunitem[] Rows() {
		return GameObject.FindGameObjectsWithTag("Gunitem").Select(g => g.GetComponent<Gunitem>()).ToArray();
	}

	[Fact]
	public void BuildMenuShowsEachBuildingWithItsCountInTheSavesLanguage() {
		Host.Load(Host.Home);
		Host.Do("press BuildCount");
		// Labels come from Translate3 with each building's count in parentheses.
		Assert.Equal(new[] {"Bedrooms (1)", "Kitchen (1)", "Workshop (0)", "Storage (0)", "Build"}, new[] {Text("build1"), Text("build2"), Text("build3"), Text("build4"), Text("build12b")});
		Sql.NonQuery("UPDATE Settings SET Lang='RU'");
		// The language is read when the scene loads, so the scene is reloaded after the change.
		Host.Load(Host.Home);
		Host.Do("press BuildCount");
		Assert.Equal("Склад (0)", Text("build4"));
	}

	[Fact]
	public void ThePlayerSwapsForARifleAndClosesTheList() {
		Host.Load(Host.Home);
		Host.Do("set \"Main Camera\" survname Alex");
		Host.Do("set \"Main Camera\" survgun M21");
		Host.Do("set \"Main Camera\" survgunlvl 1");
		Host.Do("press LoadGuns");
		Assert.Equal("Change gun", Text("cgtitle"));
		// Each row is gun, owner and whether its swap button works; the row of a gun that already
		// has an owner is the one disabled.
		Assert.Equal(new[] {"Glock Sam False", "Dragunov --- True", "Makarov --- False"}, Rows().Select(r => r.gunname.text + " " + r.gunowner.text + " " + r.cgbutton.enabled));
		Host.Do("press cgbutton 2");
		// After the swap the rifle the player held is unowned ('0') and the player holds the
		// Dragunov.
		Assert.Equal(new[] {"0 M21", "Player Dragunov"}, Sql.MassQuery("SELECT Owner || ' ' || Gun FROM Guns WHERE Gun IN ('M21', 'Dragunov') ORDER BY Gun DESC", 2));
		Assert.Contains("M21", Rows().Select(r => r.gunname.text));
		Host.Do("press CloseGuns");
		// Closing the list removes every row object as well as hiding the canvas.
		Assert.Empty(Rows());
		Assert.False(Shown("cgcanvas"));
	}

	[Fact]
	public void ASurvivorWithoutARifleCannotSwapWithThePlayer() {
		Host.Load(Host.Home);
		Host.Do("set \"Main Camera\" survname Sam");
		Host.Do("set \"Main Camera\" survgun Glock");
		Host.Do("press LoadGuns");
		// Here the row with the rifle is the disabled one.
		Assert.Equal(new[] {"M21 False", "Dragunov True", "Makarov True"}, Rows().Select(r => r.gunname.text + " " + r.cgbutton.enabled));
	}

	[Fact]
	public void TheBlockShowsItsDamageAndIsGoneAtZero() {
		Host.Load(Host.Home);
		Host.Do("set Block curhealth 350");
		Host.Run(0.02f);
		Assert.Contains("sprite block2: Defend/dwood2", Host.Do("show Block"));
		Host.Do("set Block curhealth 150");
		Host.Run(0.02f);
		Assert.Equal("Defend/dwood3", GameObject.Find("block3").GetComponent<SpriteRenderer>().sprite.name);
		Host.Do("set Block curhealth 0");
		Host.Run(0.02f);
		// At zero health the block object is gone and its saved health is 0.
		Assert.Null(GameObject.Find("Block"));
		Assert.Equal("0", Value("SELECT Health FROM Defend WHERE Name='Block'"));
	}

	[Fact]
	public void AnIronBlockChangesStateAtThreeTimesTheWoodThresholds() {
		Host.Load(Host.Home);
		var go = new GameObject("Iron");
		BlockScript iron = go.AddComponent<BlockScript>();
		iron.type = "Iron";
		iron.curhealth = 1300;
		iron.block1 = go.AddComponent<SpriteRenderer>();
		// All three renderer fields share one renderer, so every state change shows on block1.
		iron.block2 = iron.block3 = iron.block1;
		Host.Run(0.02f);
		Assert.Equal("Defend/diron1", iron.block1.sprite.name);
		iron.curhealth = 1100;
		Host.Run(0.02f);
		Assert.Equal("Defend/diron2", iron.block1.sprite.name);
		// 599 falls below the lower iron threshold, giving the third sprite.
		iron.curhealth = 599;
		Host.Run(0.02f);
		Assert.Equal("Defend/diron3", iron.block1.sprite.name);
	}
}
