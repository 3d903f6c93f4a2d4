// Plays Unity's part: builds the scene that Unity would load (textures blank), runs its frames on the commands read
// from standard input, and prints the screen after each.
using System;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Host {
	/// <summary>
	/// Runs one frame before the first print, so each behaviour's Start and the first OnGUI pass
	/// have run. After that, each input line is one command followed by a printed screen.
	/// </summary>
	public static void Main(){
		Build();
		Engine.Frame();
		Console.Write(Show());
		string line;
		// Stops at the end of input, when ReadLine gives null, or as soon as a frame has set
		// Engine.quit through Application.Quit.
		while(!Engine.quit && (line=Console.ReadLine())!=null){
			Command(line);
			Console.Write(Show());
		}
	}

	static GameObject Obj(string name,Transform parent=null){
		GameObject g=new GameObject();
		g.name=name;
		// A null parent, the default, leaves the object at the root of the scene.
		g.transform.parent=parent;
		return g;
	}

	static Texture2D Tex(string name){
		return new Texture2D{name=name};
	}

	// An item that falls, settles and can then be picked up
	static GameObject Item(string name,Transform prefabs){
		GameObject g=Obj(name,prefabs);
		g.AddComponent<Rigidbody>();
		g.AddComponent<Collider>();
		g.AddComponent<DestroyRigidbody>();
		g.AddComponent<Animation>();
		return g;
	}

	public static void Build(){
		Engine.Reset();
		// The Game object is active, so Game's Awake runs inside AddComponent, before any of the
		// fields below are set. Its Start waits for the first frame.
		Game game=Obj("Game").AddComponent<Game>();
		game.gameObject.AddComponent<AudioSource>();
		Transform prefabs=Obj("Prefabs").transform;// inactive, so its children stay outside the running scene
		prefabs.gameObject.SetActive(false);

		// Built under the inactive Prefabs, so none of its behaviours awakes or gets frames while
		// it stays there.
		GameObject p=Obj("Player",prefabs);
		p.AddComponent<Rigidbody>();
		p.AddComponent<Collider>();
		Player player=p.AddComponent<Player>();
		player.vitesseRotation=30;
		player.vitesseDeplacements=5;
		player.puissanceBoost=5;
		player.batterie=20;
		player.essence=10;
		player.texturesButton=new[]{"Avancer","Reculer","Gauche","Droite","Voler","Booster"}.Select(Tex).ToArray();
		// These four are hidden at once. Show lists only active children, so each one appears only
		// after something activates it.
		GameObject[] meshes=new[]{"MeshBoost","MeshFly","MeshSpeed","Flammes"}.Select(n => Obj(n,p.transform)).ToArray();
		foreach(GameObject m in meshes){
			m.SetActive(false);
		}
		player.meshBoost=meshes[0];
		player.meshFly=meshes[1];
		player.meshSpeed=meshes[2];
		player.flammes=meshes[3];
		player.helices=new[]{"Helice1","Helice2","Helice3"}.Select(n => Obj(n,p.transform)).ToArray();
		foreach(GameObject h in player.helices){
			h.AddComponent<Animation>();
		}

		Level level=Obj("Level").AddComponent<Level>();
		level.boule=Item("Poussiere",prefabs);
		level.batterie=Item("Batterie",prefabs);
		level.essence=Item("Essence",prefabs);
		level.bouleMagique=Obj("BouleMag2",prefabs);
		level.bouleMagique.AddComponent<Collider>().isTrigger=true;
		level.nbBoules=10;
		level.nbBatterie=3;
		level.nbEssence=3;

		GameObject cameraMenu=Obj("CameraMenu");
		cameraMenu.AddComponent<Camera>();
		cameraMenu.AddComponent<AudioSource>();
		CameraMenu camera=cameraMenu.AddComponent<CameraMenu>();
		camera.fond=cameraMenu.AddComponent<GUITexture>();
		camera.fondTexture=new[]{Tex("FondMenu"),Tex("FondUpgrade")};
		GameObject victoire=Obj("CameraVictoire");
		BouleMagique boule=Obj("BouleMagique",victoire.transform).AddComponent<BouleMagique>();
		boule.gameObject.AddComponent<Animation>();
		boule.cameraVictoire=victoire.AddComponent<Camera>();
		// Deactivated only after its components were added, so BouleMagique's Awake has already
		// run. Its frames and its Show lines wait until CameraVictoire is activated.
		victoire.SetActive(false);

		string[] noms={"TempsTune","SpawnEssence","SpawnPile","SpawnPoussiere","Boost","Fly","Speed"};
		Upgrade.STATES[] states={Upgrade.STATES.TEMPS_TUNE,Upgrade.STATES.SPAWN_ESSENCE,Upgrade.STATES.SPAWN_PILE,Upgrade.STATES.SPAWN_POUSSIERE,Upgrade.STATES.BOOST,Upgrade.STATES.FLY,Upgrade.STATES.SPEED};
		game.upgradeTab=new Upgrade[7];
		for(int i=0;i<7;i++){
			Upgrade u=game.upgradeTab[i]=Obj(noms[i]).AddComponent<Upgrade>();
			u.nom=noms[i];
			u.state=states[i];
			// The first four upgrades have five levels priced 10 to 50, and the last three have
			// one level at 50.
			u.prixUpgrade=i<4 ? new[]{10,20,30,40,50} : new[]{50};
			// One texture per level plus one for the bought-out state: TempsTune0 to TempsTune5,
			// or Speed0 and Speed1. ToArray runs the Select inside this pass, so the lambda reads
			// the current i.
			u.etatUpgrade=Enumerable.Range(0,u.prixUpgrade.Length+1).Select(n => Tex(noms[i]+n)).ToArray();
		}

		game.consoBatterie=1;
		game.texturebatterie=Tex("Batterie");
		game.textureEssence=Tex("Essence");
		game.texturesMenu=new[]{Tex("Menu0"),Tex("Menu1"),Tex("Menu2"),Tex("Retour")};
		game.stylesMenu=new[]{"Jouer","Ameliorer","Quitter","Supprimer"}.Select(n => new GUIStyle{name=n}).ToArray();
		game.styleTexte=new GUIStyle{name="Texte"};
		game.playerPrefab=p;
		game.depart=Obj("Depart").transform;
		game.depart.position=new Vector3(20,0,6);
		game.cameraMenu=cameraMenu;
		game.cameraVictoire=victoire;
		game.bouleMagique=boule.gameObject;
		game.bouleMagiqueSound=new AudioClip{name="BouleMagiqueSound"};
	}

	// click X Y | key K N | touch X Y N | wait T
	public static void Command(string line){
		// Extra spaces give no empty entries. A blank line gives an empty array, which matches no
		// case and prints the usage line.
		string[] a=line.Split(' ',StringSplitOptions.RemoveEmptyEntries);
		try{
			// Missing arguments, bad numbers and unknown key names throw one of the caught
			// exceptions and reach the usage line, just as an unknown command does.
			switch(a.Length>0 ? a[0] : ""){
			case "click":
				// The click is held until a button in OnGUI takes it. Frame clears it after each
				// OnGUI pass, so a click that no button takes is lost.
				GUI.click=new Vector2(float.Parse(a[1]),float.Parse(a[2]));
				Frames(2);// the click, then the screen it leads to
				return;
			case "key":
				// Case is ignored, so "key z 10" works. The key is held for N frames, then
				// released.
				Input.keys.Add(Enum.Parse<KeyCode>(a[1],true));
				Frames(int.Parse(a[2]));
				Input.keys.Clear();
				return;
			case "touch":
				Input.touches=new[]{new Touch{position=new Vector2(float.Parse(a[1]),float.Parse(a[2]))}};
				Frames(int.Parse(a[3]));
				Input.touches=new Touch[0];
				return;
			case "wait":
				// Seconds become frames of 0.02 s: wait 1 is 50 frames, wait 19.4 is 970 and wait
				// 0.02 is one. Rounding keeps a quotient such as 9.9999 from losing a frame.
				Frames((int)Math.Round(float.Parse(a[1])/Engine.step));
				return;
			}
		}catch(Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException){
		}
		Console.WriteLine("commands: click X Y | key Q|D|Z|S|F|Space N | touch X Y N | wait T");
	}

	static void Frames(int n){
		// Stops early once the game has quit, so no frame runs after Application.Quit.
		for(int i=0;i<n && !Engine.quit;i++){
			Engine.Frame();
		}
	}

	// The state, the last OnGUI pass, then each active object that has a Collider or a Camera, with its active children
	public static string Show(){
		StringBuilder s=new StringBuilder("state "+Game.instance.state+"\n");
		// Only the last frame's calls, since Frame empties the list just before each OnGUI pass.
		foreach(string call in GUI.calls){
			s.Append(call+"\n");
		}
		// Follows the order of Engine.objects, which is creation order. Children are listed one
		// level deep, and a child with a Collider also gets its own top-level line.
		foreach(GameObject g in Engine.objects.Where(o => o.activeInHierarchy && (o.collider!=null || o.GetComponent<Camera>()!=null))){
			s.Append(Line(g)+"\n");
			foreach(GameObject c in Engine.objects.Where(o => o.activeInHierarchy && o.transform.parent==g.transform)){
				s.Append("  "+Line(c)+"\n");
			}
		}
		if(Engine.quit){
			s.Append("quit\n");
		}
		return s.ToString();
	}

	static string Line(GameObject g){
		string line=g.name;
		if(g.collider!=null){
			// The position prints with one decimal, as in (20.0, 0.0, 6.0).
			line+=" "+g.transform.position+(g.GetComponent<Rigidbody>()!=null ? " rigidbody" : "")+(g.collider.isTrigger ? " trigger" : "");
		}
		if(g.animation!=null && g.animation.isPlaying){
			line+=" animation";
		}
		GUITexture fond=g.GetComponent<GUITexture>();
		if(fond!=null){
			// A GUITexture with no texture still prints "texture", with an empty name.
			line+=" texture "+fond.texture?.name;
		}
		return line;
	}
}
