/*
 * Moves the spawned vehicle from the keyboard in FixedUpdate and from on-screen touch buttons in
 * OnGUI, applying upgrade effects read from Game. Keys turn it and move it; once unlocked, they
 * also give a fuel-burning impulse boost or an upward lift below height 4.4. Touch buttons do the
 * same with their own speeds. Trigger contacts collect items: points for Poussiere, battery and
 * fuel refills under a cap, and the magic ball, which ends the game through Game.Win. The
 * propeller animations and the flame object show lift and boost.
 */
using UnityEngine;

public class Player : MonoBehaviour {
	public float vitesseRotation,vitesseDeplacements,puissanceBoost,puissanceVol;
	public int score;
	public Texture2D[] texturesButton;
	/// <summary>
	/// Drained by one per Game interval, and the run ends at exactly 0.
	/// </summary>
	public int batterie;
	public float essence;
	public static Player instance;
	public GUIStyle styleButtons;
	public GameObject meshBoost,meshFly,meshSpeed,flammes;
	public GameObject[] helices;
	
	/// <summary>
	/// Set in Awake so the instance exists as soon as Instantiate returns, while Game is still in
	/// initializeGame.
	/// </summary>
	void Awake () {
		instance=this;
	}
	
	/// <summary>
	/// Start runs after Game has set the flags, so boost and speed double the values set in the
	/// inspector and fly sets the lift to 2, once per spawned player.
	/// </summary>
	void Start () {
		if(Game.instance.boost){
			meshBoost.SetActive(true);
			puissanceBoost=puissanceBoost*2;
		}
		if(Game.instance.fly){
			meshFly.SetActive(true);
			puissanceVol=2;
		}
		if(Game.instance.speed){
			meshSpeed.SetActive(true);
			vitesseDeplacements=vitesseDeplacements*2;
			vitesseRotation=vitesseRotation*2;
		}
	}
	
	/// <summary>
	/// Looks for the upgrade object named Boost at level 1, separately from the state-based
	/// Game.boost flag.
	/// </summary>
	public bool TestBoost(){
		bool output=false;
		foreach(Upgrade upgrade in Game.instance.upgradeTab){
			if(upgrade.name=="Boost" && upgrade.niveauUpgrade==1){
				output=true;
			}
		}
		return output;
	}
	
	void FixedUpdate () {
		bool rotblade=false;	//helices pour le vol
		bool boostBlaze=false;	//flamme pour le booster
		
		if(Input.GetKey(KeyCode.Q)){	//rotation gauche
			// Turns at three times vitesseRotation degrees per second.
			transform.Rotate(Vector3.up, -Time.deltaTime*vitesseRotation*3);
		}
		if(Input.GetKey(KeyCode.D)){	//rotation droite
			transform.Rotate(Vector3.up, Time.deltaTime*vitesseRotation*3);
		}
		if(Input.GetKey(KeyCode.Z)){	//avancer
			// Z moves along local back, the same direction the boost pushes along
			// -transform.forward.
			transform.Translate(Vector3.back *Time.deltaTime*vitesseDeplacements);
		}
		if(Input.GetKey(KeyCode.S)){	//reculer
			transform.Translate(Vector3.forward *Time.deltaTime*vitesseDeplacements);
		}
		// Applies one impulse and burns 0.1 fuel per physics step while held, so 5 fuel lasts 50
		// steps.
		if(Input.GetKey(KeyCode.F) && essence > 0 && Game.instance.boost){	//boost
			rigidbody.AddForce(puissanceBoost * -transform.forward,ForceMode.Impulse);
			essence-=0.1f;
			boostBlaze=true;
		}
		if(Input.GetKey(KeyCode.Space)){	//decollage
			// Lift works only below y 4.4, which limits how high holding Space can climb.
			if(transform.position.y < 4.4f && Game.instance.fly){
				rotblade=true;
				rigidbody.AddForce(puissanceVol * Vector3.up,ForceMode.Impulse);
				Debug.Log(transform.position);
			}
		}
//rotation helices
		if(rotblade && !helices[0].animation.isPlaying){
			helices[0].animation.Play();
			helices[1].animation.Play();
			helices[2].animation.Play();
		}
		// Switches off only when there are no touches, so OnGUI keeps control of propellers and
		// flame during touch input.
		if(!rotblade && helices[0].animation.isPlaying && Input.touchCount==0){	//les touches sont gerees dans OnGUI
			helices[0].animation.Stop();
			helices[1].animation.Stop();
			helices[2].animation.Stop();
		}
//gestion allumage flamme		

		if(boostBlaze){
			flammes.SetActive(true);
		}else if(Input.touchCount==0){
			flammes.SetActive(false);
		}
	}	
	
	/// <summary>
	/// Hit rectangles reuse the drawn layout, and touch y is flipped because touch positions start
	/// at the bottom while GUI rects start at the top.
	/// </summary>
	void OnGUI(){//gestion des boutons sur ecran tactile
		bool rotblade=false;
		bool boostBlaze=false;
		Graphics.DrawTexture(Game.MyRect(70,340,50,50),texturesButton[0]);
		Graphics.DrawTexture(Game.MyRect(70,420,50,50),texturesButton[1]);
		Graphics.DrawTexture(Game.MyRect(10,380,50,50),texturesButton[2]);
		Graphics.DrawTexture(Game.MyRect(130,380,50,50),texturesButton[3]);
		if(Game.instance.fly){
			Graphics.DrawTexture(Game.MyRect(660,380,50,50),texturesButton[4]);
		}
		if(Game.instance.boost){
			Graphics.DrawTexture(Game.MyRect(730,380,50,50),texturesButton[5]);
		}
		foreach(Touch touch in Input.touches){//recuperation positions des touches
			Vector2 posTouch=touch.position;
			posTouch.y=Screen.height - posTouch.y;
			Rect buttonAvancer=Game.MyRect(70,340,50,50);
			if(buttonAvancer.Contains(posTouch)){
				// Touch moves at a quarter of keyboard speed, and touch turning uses
				// vitesseDeplacements times 20 rather than vitesseRotation.
				transform.Translate(Vector3.back *Time.deltaTime*(vitesseDeplacements/4));
			}
			Rect buttonReculer=Game.MyRect(70,420,50,50);
			if(buttonReculer.Contains(posTouch)){
				transform.Translate(Vector3.forward *Time.deltaTime*(vitesseDeplacements/4));
			}
			Rect buttonRotG=Game.MyRect(10,380,50,50);
			if(buttonRotG.Contains(posTouch)){
				transform.Rotate(Vector3.up, -Time.deltaTime*vitesseDeplacements*20);
			}
			Rect buttonRotD=Game.MyRect(130,380,50,50);
			if(buttonRotD.Contains(posTouch)){
				transform.Rotate(Vector3.up, Time.deltaTime*vitesseDeplacements*20);
			}
			Rect buttonVol=Game.MyRect(660,380,50,50);
			if(buttonVol.Contains(posTouch)){
				if(transform.position.y < 4.4f && Game.instance.fly){
					rotblade=true;
					// Touch lift uses a fixed 3.1 impulse instead of puissanceVol.
					rigidbody.AddForce(3.1f * Vector3.up,ForceMode.Impulse);
					Debug.Log(transform.position);
				}
			}
			Rect buttonBoost=Game.MyRect(730,380,50,50);
			if(buttonBoost.Contains(posTouch) && Game.instance.boost && essence>0){
				rigidbody.AddForce(puissanceBoost * -transform.forward,ForceMode.Impulse);
				essence-=0.1f;
				boostBlaze=true;
			}
			//helices			
			if(rotblade && !helices[0].animation.isPlaying){
				helices[0].animation.Play();
				helices[1].animation.Play();
				helices[2].animation.Play();
			}
			if(!rotblade && helices[0].animation.isPlaying){
				helices[0].animation.Stop();
				helices[1].animation.Stop();
				helices[2].animation.Stop();
			}
			//gestion flammes

			if(boostBlaze){
				flammes.SetActive(true);
			}else{
				flammes.SetActive(false);
			}
		}
	}
	
	void OnTriggerEnter(Collider collision){//reception des collisions avec des boules batterie essence et boule magique
		Debug.Log("Col : "+collision.gameObject.name);
		// Destroy is deferred to the end of the frame, so the name can still be read after the
		// call.
		if(Level.instance.dicoPoints.ContainsKey(collision.gameObject.name)){
			Destroy(collision.gameObject);//destruction de l'element sur lequel on passe
			if(collision.gameObject.name=="Poussiere"){
				score+=Level.instance.dicoPoints["Poussiere"];
			}
		}
		// Refills only while under 50, so 48 becomes 53; at 50 or more the item stays in the
		// scene.
		if(collision.gameObject.name=="Batterie" && batterie < 50){
			batterie+=5;
			Destroy(collision.gameObject);
		}
		if(collision.gameObject.name=="Essence" && essence<50){
			essence+=5;
			Destroy(collision.gameObject);
		}
		// Win also destroys this player through Clear.
		if(collision.gameObject.name=="BouleMag2"){
			Destroy(collision.gameObject);
			Game.instance.Win();
		}
	}
}
