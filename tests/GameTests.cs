/*
 * Drives the whole game through Host the way a player would. Each test writes the saved prefs
 * file, rebuilds the scene with Launch, sends commands with Cmd, then checks the printed screen,
 * the scene objects or the prefs file. Play, Pick and Win are shared steps that start a run, put
 * the player on one item, or put it on the magic ball. The engine, the input and the prefs are
 * static and the prefs file is shared, so tests run one at a time and each one starts with Launch.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is static: one test after another
[assembly: CollectionBehavior(DisableTestParallelization=true)]

public class GameTests {
	// A new launch over the saved prefs, given as key=value lines
	static void Launch(params string[] prefs){
		// Written before Build, whose Engine.Reset drops the cached prefs, so the next read loads
		// this file. With no arguments the file is empty and every GetInt gives 0.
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
		// (400,285) falls inside the Jouer button (310,260,200,50), and the command runs two
		// frames.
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
		// One second is 50 frames, and it takes the battery down by one from the 20 set in Build.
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
		// Ten more frames end the run, at 980 frames in all. 100 saved plus 30 scored plus the
		// 58.56 bonus gives 188 once the fraction is dropped.
		string ecran=Cmd("wait 0.2");
		// 19.52 seconds played x 1 x 3
		Assert.Contains("Score Total :   188",ecran);
		Assert.Contains("ScoreTotal=188",File.ReadAllText(PlayerPrefs.file));
		Assert.Empty(Items("Player"));
		Assert.Empty(Items("Poussiere"));
		Assert.Contains("Button (310,260,200,50) Jouer",ecran);
	}

	// Moves every other item out of the way, then the player onto the first one of that name, for one frame
	static GameObject Pick(Player p,string name){
		// Every active object with a collider except the player. The others are moved 10, 20, 30
		// and so on along z from the chosen item, well past the 1.5 contact distance, so only the
		// chosen item is touched.
		GameObject[] items=Engine.objects.Where(o => o.activeInHierarchy && o.collider!=null && o!=p.gameObject).ToArray();
		GameObject item=items.First(o => o.name==name);
		for(int i=0;i<items.Length;i++){
			if(items[i]!=item){
				items[i].transform.position=item.transform.position+new Vector3(0,0,10*(i+1));
			}
		}
		p.transform.position=item.transform.position;
		// One frame, so Physics sends OnTriggerEnter and anything destroyed in it is gone by the
		// end of the frame.
		Cmd("wait 0.02");
		return item;
	}

	[Fact]
	public void KeysTurnMoveBoostAndLift(){
		Launch("Boost=1","Fly=1");
		Player p=Play();
		Cmd("key Z 10");
		// Ten frames forward take z from -10 to -11, one unit in 0.2 s.
		Assert.Equal(-11,p.transform.position.z,3);
		Cmd("key Q 50");
		Cmd("key S 10");
		Assert.Equal(19,p.transform.position.x,3);
		Cmd("key D 50");
		// Flammes is a child that is active only while the boost runs. Five boosted frames also
		// move the player one more unit and cost 0.5 fuel.
		Assert.Contains("  Flammes",Cmd("key F 5"));
		Assert.Equal(-12,p.transform.position.z,3);
		Assert.Equal(9.5f,p.essence,3);
		// One frame after F is released, the flames are hidden again.
		Assert.DoesNotContain("Flammes",Cmd("wait 0.02"));
		Assert.Contains("  Helice1 animation",Cmd("key Space 3"));
		Assert.True(p.transform.position.y>0);
		// Two seconds without Space stop the propeller animation, and the gravity in Physics
		// brings the player back to y=0.
		Assert.DoesNotContain("Helice1 animation",Cmd("wait 2"));
		Assert.Equal(0,p.transform.position.y);
	}

	[Fact]
	public void TouchButtonsMoveLikeKeys(){
		Launch();
		Player p=Play();
		// Without Fly and Boost, four touch buttons are drawn. Once both are bought, Voler and
		// Booster are added.
		Assert.Equal(4,GUI.calls.Count(c => c.StartsWith("Graphics.DrawTexture")));
		// Touch positions start at the bottom left of the screen. Holding this point for 40 frames
		// moves the player forward like the Z key.
		Cmd("touch 95 115 40");
		Assert.Equal(-11,p.transform.position.z,3);
		Launch("Boost=1","Fly=1");
		Play();
		Assert.Contains("Graphics.DrawTexture (660,380,50,50) Voler",Host.Show());
		Assert.Contains("Graphics.DrawTexture (730,380,50,50) Booster",Host.Show());
	}

	[Fact]
	public void SettledItemsArePickedUp(){
		Launch("Boost=1");
		Player p=Play();
		// 75 frames let the items fall to the ground and settle.
		Cmd("wait 1.5");
		GameObject dust=Items("Poussiere")[0];
		Assert.Equal(0,dust.transform.position.y);
		Assert.Null(dust.GetComponent<Rigidbody>());
		Assert.True(dust.collider.isTrigger);
		Assert.True(dust.animation.isPlaying);
		// The item is destroyed at the end of the picking frame, so it is no longer in
		// Engine.objects.
		Assert.DoesNotContain(Pick(p,"Poussiere"),Engine.objects);
		Assert.Equal(10,p.score);
		int batterie=p.batterie;
		Assert.DoesNotContain(Pick(p,"Batterie"),Engine.objects);
		Assert.Equal(batterie+5,p.batterie);
		Assert.DoesNotContain(Pick(p,"Essence"),Engine.objects);
		// Fuel goes from the 10 set in Build to 15.
		Assert.Equal(15,p.essence);
	}

	[Fact]
	public void ItemsMetAtTheCapStay(){
		Launch("Boost=1");
		Player p=Play();
		Cmd("wait 1.5");
		p.batterie=50;
		p.essence=50;
		// At the cap of 50, the items stay in the scene and the values don't change.
		Assert.Contains(Pick(p,"Batterie"),Engine.objects);
		Assert.Contains(Pick(p,"Essence"),Engine.objects);
		Assert.Equal(50,p.batterie);
		Assert.Equal(50,p.essence);
		p.batterie=49;
		Pick(p,"Batterie");
		// At 49 the pickup is still taken and adds its full 5, which gives 54.
		Assert.Equal(54,p.batterie);
	}

	/// <summary>
	/// Each level equals the number of prices, so every upgrade is bought out.
	/// </summary>
	static readonly string[] Max={"TempsTune=5","SpawnEssence=5","SpawnPile=5","SpawnPoussiere=5","Boost=1","Fly=1","Speed=1"};

	static int Niveau(int upgrade){
		return Game.instance.upgradeTab[upgrade].niveauUpgrade;
	}

	[Fact]
	public void ShopSellsTheNextLevelAndSavesIt(){
		Launch("ScoreTotal=100");
		// (400,345) hits the Ameliorer button (310,320,200,50).
		string ecran=Cmd("click 400 345");
		Assert.Contains("CameraMenu texture FondUpgrade",ecran);
		Assert.Contains("Button (50,160,100,100) TempsTune0",ecran);
		Assert.Contains("Label (50,230,100,100) 10",ecran);
		Assert.Contains("Button (500,320,100,100) Speed0",ecran);
		Assert.Contains("Label (500,390,100,100) 50",ecran);
		// (100,210) hits the TempsTune button. It costs 10, so the total goes from 100 to 90 and
		// level 1 shows its next texture.
		Assert.Contains("Button (50,160,100,100) TempsTune1",Cmd("click 100 210"));
		Assert.True(Game.instance.cameraMenu.audio.isPlaying);
		string prefs=File.ReadAllText(PlayerPrefs.file);
		Assert.Contains("ScoreTotal=90",prefs);
		Assert.Contains("TempsTune=1",prefs);
		Assert.Contains("Score Total :   90",Cmd("click 700 445"));
	}

	[Fact]
	public void ShopRules(){
		Launch("ScoreTotal=45","TempsTune=4","Speed=1");
		Cmd("click 400 345");
		Cmd("click 100 210");// price 50: too dear
		Assert.Equal(4,Niveau(0));
		Cmd("click 250 210");// fuel spawn before Boost
		Assert.Equal(0,Niveau(1));
		string ecran=Cmd("click 550 370");// Speed at its last level
		Assert.Equal(1,Niveau(6));
		Assert.Contains("Button (500,320,100,100) Speed1",ecran);
		Assert.DoesNotContain("Label (500,390,",ecran);
		// Refused purchases write nothing: the file keeps the launched lines in the same order.
		Assert.Equal(new[]{"ScoreTotal=45","TempsTune=4","Speed=1"},File.ReadAllLines(PlayerPrefs.file));
		Launch("ScoreTotal=45","Boost=1");
		Cmd("click 400 345");
		Cmd("click 250 210");
		Assert.Equal(1,Niveau(1));
		Launch(Max);
		// Once every upgrade is bought out, the shop shows the magic ball.
		Assert.Contains("BOULE MAGIQUE",Cmd("click 400 345"));
	}

	[Fact]
	public void UpgradesChangeTheNextRun(){
		Launch("TempsTune=3","SpawnEssence=2","SpawnPile=2","SpawnPoussiere=2","Boost=1","Fly=1","Speed=1");
		string ecran=Cmd("click 400 285");
		Assert.Equal(8,Game.instance.coefTempsTune);
		Assert.Equal(16,Items("Poussiere").Length);// 10 x 1.3^2
		Assert.Equal(6,Items("Batterie").Length);// 3 x 1.45^2
		Assert.Equal(4,Items("Essence").Length);// 3 x 1.2^2
		Assert.Contains("  MeshBoost\n  MeshFly\n  MeshSpeed",ecran);
		Assert.Contains("DrawTexture (30,25,100,10) Essence",ecran);
		Player p=Player.instance;
		// Boost doubles 5 to 10, and Speed doubles the 5 and 30 set in Build.
		Assert.Equal(new[]{10f,2,10,60},new[]{p.puissanceBoost,p.puissanceVol,p.vitesseDeplacements,p.vitesseRotation});
	}

	[Fact]
	public void DeleteSaveZeroesTotalAndLevels(){
		Launch("ScoreTotal=70","TempsTune=3","Boost=1");
		Assert.Contains("Score Total :   0",Cmd("click 400 225"));
		Assert.All(Game.instance.upgradeTab,u => Assert.Equal(0,u.niveauUpgrade));
		string[] prefs=File.ReadAllLines(PlayerPrefs.file);
		// ScoreTotal plus one line for each of the seven upgrades.
		Assert.Equal(8,prefs.Length);
		Assert.All(prefs,line => Assert.EndsWith("=0",line));
	}

	// A run with every upgrade bought, then the player onto the magic ball
	static string Win(){
		Launch(Max);
		Player p=Play();
		GameObject boule=Items("BouleMag2").Single();
		Assert.Equal("(29.6, 3.9, 10.9)",boule.transform.position.ToString());
		p.transform.position=boule.transform.position;
		return Cmd("wait 0.02");
	}

	[Fact]
	public void TouchingTheMagicBallWins(){
		string ecran=Win();
		Assert.Equal(Game.STATES.FIN,Game.instance.state);
		Assert.Contains("CameraVictoire\n  BouleMagique animation",ecran);
		Assert.True(Game.instance.audio.isPlaying);
		Assert.Empty(Items("Player"));
		Assert.Empty(Items("Poussiere"));
		Assert.Empty(Items("BouleMag2"));
		Assert.Contains("Button (200,10,300,30) MENU",ecran);
		ecran=Cmd("click 350 25");
		Assert.Equal(Game.STATES.MENU,Game.instance.state);
		Assert.DoesNotContain("CameraVictoire",ecran);
	}

	[Fact]
	public void RunAfterWinDrainsOncePerSecond(){
		Win();
		Cmd("click 350 25");
		Play();
		Cmd("wait 2");
		// Two seconds, 100 frames, take the battery from 20 to 18, so a new run after a win drains
		// at the same pace.
		Assert.Equal(18,Player.instance.batterie);
	}
}
