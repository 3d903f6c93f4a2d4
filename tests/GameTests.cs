using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is static: one test after another
[assembly: CollectionBehavior(DisableTestParallelization=true)]

public class GameTests {
	// A new launch over the saved prefs, given as key=value lines
	static void Launch(params string[] prefs){
		File.WriteAllLines(PlayerPrefs.file,prefs);
		Host.Build();
		Engine.Frame();
	}

	static string Cmd(string line){
		Host.Command(line);
		return Host.Show();
	}

	// Play, then the player set beside the room so that no item falls on it
	static Player Play(){
		Cmd("click 400 285");
		Player.instance.transform.position=new Vector3(20,0,-10);
		return Player.instance;
	}

	static GameObject[] Items(string name){
		return Engine.objects.Where(o => o.name==name && o.activeInHierarchy).ToArray();
	}

	[Fact]
	public void MenuShowsSavedTotalAndQuitEnds(){
		Launch("ScoreTotal=42");
		string ecran=Host.Show();
		Assert.Contains("Label (600,210,100,200) Score Total :   42",ecran);
		Assert.Contains("CameraMenu texture FondMenu",ecran);
		foreach(string button in new[]{"(310,200,200,50) Supprimer","(310,260,200,50) Jouer","(310,320,200,50) Ameliorer","(310,380,200,50) Quitter"}){
			Assert.Contains("Button "+button,ecran);
		}
		Assert.Contains("quit",Cmd("click 400 405"));
	}

	[Fact]
	public void RunPlacesPlayerAndItemsAndDrainsBattery(){
		Launch();
		string ecran=Cmd("click 400 285");
		Assert.Equal(Game.STATES.PLAY,Game.instance.state);
		Assert.Contains("Player (20.0, 0.0, 6.0)",ecran);
		Assert.Contains("Label (600,5,100,20) Score : 0",ecran);
		Assert.Contains("DrawTexture (30,10,200,10) Batterie",ecran);
		Assert.DoesNotContain("Essence",ecran);
		Assert.Equal(10,Items("Poussiere").Length);
		Assert.Equal(3,Items("Batterie").Length);
		Player.instance.transform.position=new Vector3(20,0,-10);
		Cmd("wait 1");
		Assert.Equal(19,Player.instance.batterie);
		Cmd("wait 1");
		Assert.Equal(18,Player.instance.batterie);
	}

	[Fact]
	public void RunEndSavesScoreAndSurvivalBonus(){
		Launch("ScoreTotal=100");
		Play().score=30;
		Cmd("wait 19.4");
		Assert.Equal(Game.STATES.PLAY,Game.instance.state);
		string ecran=Cmd("wait 0.2");
		// 19.52 seconds played x 1 x 3
		Assert.Contains("Score Total :   188",ecran);
		Assert.Contains("ScoreTotal=188",File.ReadAllText(PlayerPrefs.file));
		Assert.Empty(Items("Player"));
		Assert.Empty(Items("Poussiere"));
		Assert.Contains("Button (310,260,200,50) Jouer",ecran);
	}
}
