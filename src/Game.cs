/*
 * Runs the game as a state machine driven from Update and OnGUI, and holds the global instance
 * that the other scripts read. Starting a run from the menu spawns the player, reloads the saved
 * upgrade levels and has Level scatter items. A repeating invoke then drains the player's battery;
 * at zero, the run score plus a time bonus is added to the saved total and the scene is cleared.
 * The upgrade screen spends that total on levels that are saved in PlayerPrefs under each upgrade
 * object's name. Buying every level spawns the magic ball, and picking it up calls Win.
 */
using UnityEngine;

public class Game : MonoBehaviour {
	/// <summary>
	/// FIN is entered only through Win, and leaving it goes back to MENU.
	/// </summary>
	public enum STATES {MENU,LOADING_IN_PROGRESS,PLAY,SCORE,UPGRADE,FIN};
	public STATES state;
	/// <summary>
	/// Seconds between battery decrements; the first decrement comes 0.5 s after a run starts.
	/// </summary>
	public float consoBatterie=1f;//conso de la batterie en sec
	/// <summary>
	/// Assigned in Start; Player, Level and CameraMenu all reach the game through it.
	/// </summary>
	public static Game instance;
	public Texture2D texturebatterie,textureEssence;
	public Texture2D[] texturesMenu;
	public GameObject playerPrefab,cameraVictoire,bouleMagique;
	public AudioClip bouleMagiqueSound;
	public Transform depart;
	public GUIStyle[] stylesMenu;
	public GameObject cameraMenu;
	/// <summary>
	/// Set from the saved upgrade levels in initializeUpgrade and read by Player in its Start, so
	/// they must be current before the player spawns.
	/// </summary>
	public bool boost,fly,speed;
	public GUIStyle styleTexte;
	public Player playerScript;
	/// <summary>
	/// The saved currency: runs add to it and purchases subtract from it, and each change is
	/// written under the ScoreTotal key.
	/// </summary>
	private int scoreTotal;
	/// <summary>
	/// Set to 2 to the power of the TEMPS_TUNE level, e.g. 1 at level 0 and 8 at level 3.
	/// </summary>
	public float coefTempsTune;//coef de multiplication pour le score en fonction du temps
	public Upgrade[] upgradeTab;
	/// <summary>
	/// Time.time when the current run started, used for the time bonus.
	/// </summary>
	private float debutPartie;
	private bool debloqueBouleMagique=false;
	
	void Start () {
		styleTexte.fontSize=getFontSize(20f);
		instance=this;
		scoreTotal=PlayerPrefs.GetInt("ScoreTotal");
		Screen.fullScreen=true;
		// Loads the upgrade levels here so the upgrade screen shows saved levels before any run
		// has started.
		initializeUpgrade();
	}
	
	/**
	 * Position is based on a 800x480 pixel layout
	 */
	public static Rect MyRect( float x, float y, float sizeX, float sizeY ){
		// Scales position and size by the real screen over 800x480; on 1600x960,
		// MyRect(600,5,100,20) becomes (1200,10,200,40).
		return new Rect( x * Screen.width / 800, 
		                y * Screen.height / 480,
		                sizeX * Screen.width / 800,
		                sizeY * Screen.height / 480);
	}
	
	/// <summary>
	/// Scales by width only and truncates; on a 1280-wide screen, 20 gives 32.
	/// </summary>
	public int getFontSize(float x){
		return (int)(x*(Screen.width/800f));
	}

	void Update () {
		switch(state){
		case STATES.PLAY:
			if(cameraMenu.activeSelf){
				cameraMenu.SetActive(false);
			}
			// Tests for exactly zero; consommationBatterie lowers the battery by one per interval.
			if(Player.instance.batterie == 0){
				scoreTotal+=Player.instance.score;
				// The bonus is seconds played times coefTempsTune times 3, truncated, so 40 s at
				// coefficient 2 adds 240.
				scoreTotal+=(int)((Time.time-debutPartie)*coefTempsTune*3f);//score temps
				PlayerPrefs.SetInt("ScoreTotal",scoreTotal);

				// Stops the drain before the player is destroyed, because consommationBatterie
				// dereferences Player.instance.
				CancelInvoke();
				Clear();
				state=STATES.MENU;
			}
			break;
		case STATES.MENU:
			// On the first menu frame, re-enables the menu camera and stops this object's audio
			// source; the victory view is also switched off.
			if(!cameraMenu.activeSelf){
				cameraMenu.SetActive(true);
				audio.Stop();
			}
			if(cameraVictoire.activeSelf){
				cameraVictoire.SetActive(false);
			}
			break;
		case STATES.UPGRADE:
			if(!cameraMenu.activeSelf){
				cameraMenu.SetActive(true);
			}
			break;
		}
	}
	

	/// <summary>
	/// Buttons set state directly, so Update acts on the new state on the next frame.
	/// </summary>
	void OnGUI(){
		switch(state){
		case STATES.PLAY:
			GUI.Label(MyRect(600,5,100,20), "Score : " + Player.instance.score,styleTexte);//message de score
			// 10 layout pixels per battery unit, so 20 units draw 200 wide before scaling.
			GUI.DrawTexture(MyRect(30,10,10*Player.instance.batterie,10),texturebatterie);//jauge batterie
			if(Player.instance.TestBoost() && Player.instance.essence > 0){
				GUI.DrawTexture(MyRect(30,25,10*Player.instance.essence,10),textureEssence);//jauge essence
			}
			break;
		case STATES.MENU:
			GUI.Label(MyRect(600,210,100,200), "Score Total : \n\n"+scoreTotal,styleTexte);//message score total
			// Clears the saved total and every level; coefficients and flags keep their values
			// until initializeUpgrade runs at the next run start.
			if(GUI.Button(MyRect(310,200,200,50),string.Empty,stylesMenu[3])){// supprimer sauvegarde
				PlayerPrefs.SetInt("ScoreTotal",0);
				scoreTotal=0;
				foreach(Upgrade upgr in upgradeTab){
					upgr.niveauUpgrade=0;
					PlayerPrefs.SetInt(upgr.name,0);
				}
			}
			if(GUI.Button(MyRect(310,260,200,50),string.Empty,stylesMenu[0])){// Menu Jouer
				// initializeGame ends by setting PLAY.
				state = STATES.LOADING_IN_PROGRESS;
				initializeGame();
			}
			if(GUI.Button(MyRect(310,320,200,50),string.Empty,stylesMenu[1])){// Menu Ameliorer
				state=STATES.UPGRADE;
			}
			if(GUI.Button(MyRect(310,380,200,50),string.Empty,stylesMenu[2])){// Menu quitter
				Application.Quit();
			}
			
			break;
		case STATES.LOADING_IN_PROGRESS:
			
			GUI.Label( MyRect( 0,0, 400,300), "Loading in progress..." );
			break;
		case STATES.SCORE:
			
			GUI.Label( MyRect( 0,0, 400,300), "SCORE..." );		
			GUI.Label(MyRect(200, 10, 100, 200), "Score Total : "+scoreTotal);
			if(GUI.Button(MyRect(200,35,300,30),"MENU")){
				state=STATES.MENU;
			}
			if(GUI.Button(MyRect(200,80,300,30),"PLAY")){
				state = STATES.LOADING_IN_PROGRESS;
				initializeGame();		
			}
			break;
		case STATES.UPGRADE:
			int tot=0;
			int maxUpgrade=0;
			// The unlock needs the summed levels to equal the summed price-array lengths, i.e.
			// every upgrade bought to the length of its price list.
			foreach(Upgrade upgr in upgradeTab){//calcul du total du niveau de toutes les ameliorations
				tot+=upgr.niveauUpgrade;
				maxUpgrade+=upgr.prixUpgrade.Length;
			}
			if(tot==maxUpgrade){//si on a debloque toutes les ameliorations
				Debug.Log("Boule magique debloquee !!!");
				GUI.Label( MyRect( 250, 430, 300, 30),"Vous avez débloqué la BOULE MAGIQUE !!!\nEssayez de la trouver pour finir le jeu",styleTexte);
				if(!debloqueBouleMagique){
					debloqueBouleMagique=true;
				}
			}
			if(GUI.Button(MyRect(600,430,300,30),texturesMenu[3],styleTexte)){
				state = STATES.MENU;
			}
			
			// The icon is indexed by the current level, so etatUpgrade needs one more entry than
			// the cap, e.g. six textures for levels 0 to 5. The price label is shown only below
			// the cap because prixUpgrade is indexed the same way.
			if(GUI.Button(MyRect(50,160,100,100),upgradeTab[0].etatUpgrade[upgradeTab[0].niveauUpgrade],styleTexte)){
				if(upgradeTab[0].niveauUpgrade<5){
					acheterUpgrade(0);
				}
			}
			if(upgradeTab[0].niveauUpgrade<5){
				GUI.Label(MyRect(50,230,100,100),upgradeTab[0].prixUpgrade[upgradeTab[0].niveauUpgrade].ToString(),styleTexte);
			}
			
			if(GUI.Button(MyRect(200,160,100,100),upgradeTab[1].etatUpgrade[upgradeTab[1].niveauUpgrade],styleTexte)){
				// Index 1 can be bought only once index 4 has its single level.
				if(upgradeTab[1].niveauUpgrade<5 && upgradeTab[4].niveauUpgrade == 1){
					acheterUpgrade(1);	
				}
			}
			if(upgradeTab[1].niveauUpgrade<5){
				GUI.Label(MyRect(200,230,100,100),upgradeTab[1].prixUpgrade[upgradeTab[1].niveauUpgrade].ToString(),styleTexte);
			}
			
			if(GUI.Button(MyRect(50,320,100,100),upgradeTab[2].etatUpgrade[upgradeTab[2].niveauUpgrade],styleTexte)){
				if(upgradeTab[2].niveauUpgrade<5){
					acheterUpgrade(2);
				}
			}
			if(upgradeTab[2].niveauUpgrade<5){
				GUI.Label(MyRect(50,390,100,100),upgradeTab[2].prixUpgrade[upgradeTab[2].niveauUpgrade].ToString(),styleTexte);
			}
			
			if(GUI.Button(MyRect(200,320,100,100),upgradeTab[3].etatUpgrade[upgradeTab[3].niveauUpgrade],styleTexte)){
				if(upgradeTab[3].niveauUpgrade<5){
					acheterUpgrade(3);
				}
			}
			if(upgradeTab[3].niveauUpgrade<5){
				GUI.Label(MyRect(200,390,100,100),upgradeTab[3].prixUpgrade[upgradeTab[3].niveauUpgrade].ToString(),styleTexte);
			}
			
			// Indices 4 to 6 are capped at one level. The unlock test above succeeds only if the
			// price lengths match these caps: 5 for indices 0 to 3 and 1 for 4 to 6.
			if(GUI.Button(MyRect(500,160,100,100),upgradeTab[4].etatUpgrade[upgradeTab[4].niveauUpgrade],styleTexte)){
				if(upgradeTab[4].niveauUpgrade<1){
					acheterUpgrade(4);
				}
			}
			if(upgradeTab[4].niveauUpgrade<1){
				GUI.Label(MyRect(500,230,100,100),upgradeTab[4].prixUpgrade[upgradeTab[4].niveauUpgrade].ToString(),styleTexte);
			}
			
			if(GUI.Button(MyRect(650,160,100,100),upgradeTab[5].etatUpgrade[upgradeTab[5].niveauUpgrade],styleTexte)){
				if(upgradeTab[5].niveauUpgrade<1){
					acheterUpgrade(5);
				}
			}
			if(upgradeTab[5].niveauUpgrade<1){
				GUI.Label(MyRect(650,230,100,100),upgradeTab[5].prixUpgrade[upgradeTab[5].niveauUpgrade].ToString(),styleTexte);
			}
			
			if(GUI.Button(MyRect(500,320,100,100),upgradeTab[6].etatUpgrade[upgradeTab[6].niveauUpgrade],styleTexte)){
				if(upgradeTab[6].niveauUpgrade<1){
					acheterUpgrade(6);
				}
			}
			if(upgradeTab[6].niveauUpgrade<1){
				GUI.Label(MyRect(500,390,100,100),upgradeTab[6].prixUpgrade[upgradeTab[6].niveauUpgrade].ToString(),styleTexte);
			}
			break;
		case STATES.FIN:
			if(GUI.Button(MyRect(200,10,300,30),"MENU",styleTexte)){
				state=STATES.MENU;
			}
			break;
		}
		
	}
	/// <summary>
	/// The player is spawned first so Player.instance exists when GenererItems checks for boost,
	/// and the coefficients are refreshed before Level reads them.
	/// </summary>
	void initializeGame(){//init du joueur + le niveau
		GameObject player= Instantiate(playerPrefab,depart.position,Quaternion.identity) as GameObject;
		// Drops the (Clone) suffix Unity adds to instantiated names.
		player.name=playerPrefab.name;
		
		initializeUpgrade();
		
		cameraVictoire.SetActive(false);
		Level.instance.GenererItems();
		// Cancelled by CancelInvoke at game over or in Win.
		InvokeRepeating("consommationBatterie",0.5f,consoBatterie);
		state=STATES.PLAY;
		debutPartie=Time.time;
		int tot=0;
		int maxUpgrade=0;
		foreach(Upgrade upgr in upgradeTab){
			tot+=upgr.niveauUpgrade;
			maxUpgrade+=upgr.prixUpgrade.Length;
		}
		// Same full-upgrade test as the upgrade screen; it has to follow GenererItems, which
		// creates the container the ball is parented to.
		if(tot==maxUpgrade){
			Level.instance.GenererBouleMagique();
		}
		Debug.Log("Delay : "+debutPartie);
	}
	
	/// <summary>
	/// Reads each level by the object's name, which is 0 when no key is saved, then turns it into a
	/// coefficient or flag according to its state; SPAWN_PILE at level 2 gives 1.45^2 = 2.1025.
	/// </summary>
	void initializeUpgrade(){
		foreach(Upgrade upgr in upgradeTab){
			Debug.Log("InitializeUpdate : "+upgr.state);
			upgr.niveauUpgrade=PlayerPrefs.GetInt(upgr.name);
			switch(upgr.state){
			case Upgrade.STATES.TEMPS_TUNE:
				coefTempsTune=Mathf.Pow(2,upgr.niveauUpgrade);
				break;
			case Upgrade.STATES.SPAWN_PILE:
				upgr.coeff=Mathf.Pow(1.45f,upgr.niveauUpgrade);
				break;
			case Upgrade.STATES.SPAWN_ESSENCE:
				upgr.coeff=Mathf.Pow(1.2f,upgr.niveauUpgrade);
				break;
			case Upgrade.STATES.SPAWN_POUSSIERE:
				upgr.coeff=Mathf.Pow(1.3f,upgr.niveauUpgrade);
				break;
			case Upgrade.STATES.BOOST:
				// Each flag is true only at exactly level 1.
				if(upgr.niveauUpgrade==1){
					boost=true;
				}else{
					boost=false;
				}
				break;
			case Upgrade.STATES.FLY:
				if(upgr.niveauUpgrade==1){
					fly=true;
				}else{
					fly=false;
				}
				break;
			case Upgrade.STATES.SPEED:
				if(upgr.niveauUpgrade==1){
					speed=true;
				}else{
					speed=false;
				}
				break;												
			}
		}
	}
	
	void consommationBatterie(){
		Player.instance.batterie--;
	}
	
	/// <summary>
	/// Charges the price of the current level, then raises the level and saves both values; nothing
	/// happens if the total is too low. Callers check the level cap first, since the price lookup
	/// is indexed by level.
	/// </summary>
	void acheterUpgrade(int numUpgrade){
		if(scoreTotal>=upgradeTab[numUpgrade].prixUpgrade[upgradeTab[numUpgrade].niveauUpgrade]){
			scoreTotal-=upgradeTab[numUpgrade].prixUpgrade[upgradeTab[numUpgrade].niveauUpgrade];
			upgradeTab[numUpgrade].niveauUpgrade+=1;
			PlayerPrefs.SetInt(upgradeTab[numUpgrade].name,upgradeTab[numUpgrade].niveauUpgrade);
			PlayerPrefs.SetInt("ScoreTotal",scoreTotal);
			// Plays the menu camera's audio source after a successful purchase.
			cameraMenu.audio.Play();
		}
	}
	
	/// <summary>
	/// Called by Player on touching the magic ball; unlike game over, the run score is not added to
	/// the total.
	/// </summary>
	public void Win(){
		cameraVictoire.SetActive(true);
		bouleMagique.animation.Play();
		audio.PlayOneShot(bouleMagiqueSound);
		CancelInvoke();// arret de la conso de batterie, comme en fin de partie
		Clear();
		state=STATES.FIN;
	}
	
	public void Clear(){
		// Finds the container by the name Level gives it, then destroys it with all the items
		// parented under it.
		Destroy(GameObject.Find("conteneur"));
		Destroy(Player.instance.gameObject);
	}
}
